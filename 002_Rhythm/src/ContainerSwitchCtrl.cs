/*
 * Turns an NGUI slider into a two-state switch. A tap without dragging animates the value to the
 * opposite end with a TweenParam. A drag snaps the value to the nearer end on release. Either way,
 * when the state has changed, the on or off sound effect plays and m_onChangeValueSw runs with
 * UIProgressBar.current set to this switch.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Container Switch")]
public class ContainerSwitchCtrl : UISlider
{
	public EventDelegate m_onChangeValueSw;

	public string m_onSeName = "yt_22";

	public string m_offSeName = "yt_22";
	
	BoxCollider[] m_collList;

	bool m_pressValueSw;

	bool m_isValChange;

	TweenParam m_tweenParam;

	public bool valueSw
	{
		// A value above 0.5 reads as on; setting writes exactly 1 or 0.
		get { return value > 0.5f; }
		set { this.value = value ? 1 : 0; }
	}

	public bool ColliderEnable
	{
		set
		{
			if (m_collList != null)
			{
				foreach (var boxCollider in m_collList)
				{
					boxCollider.enabled = value;
				}
			}
		}
	}

	public bool IsTweenEnable{ get { return m_tweenParam != null && m_tweenParam.enabled; } }

	void Awake()
	{
		m_collList = transform.GetComponentsInChildren<BoxCollider>();
		m_tweenParam = transform.GetComponent<TweenParam>();
	}

	void Update()
	{
		// While the tween runs, its x component drives the slider value every frame.
		if (m_tweenParam.enabled)
			value = m_tweenParam.value.x;
	}

	protected override void OnStart()
	{
		// onChange only marks that the value moved during the current press, which lets the
		// release handler tell a drag from a plain tap.
		onChange.Add(new EventDelegate(OnValChange));
		m_tweenParam.onFinished.Add(new EventDelegate(OnFinishedTween));

		// Press and drag are handled on the background if it has a 3D or 2D collider, and
		// otherwise on this object.
		var go = mBG != null && (mBG.collider != null || mBG.GetComponent<Collider2D>() != null) ? mBG.gameObject : gameObject;
		var uiEventListener = UIEventListener.Get(go);
		uiEventListener.onPress += OnPressObj;
		uiEventListener.onDrag += OnDragBackground;

		if (thumb != null)
		{
			if (thumb.collider != null || thumb.GetComponent<Collider2D>() != null)
			{
				if (mFG == null || thumb != mFG.cachedTransform)
				{
					var uiEventListener_fb = UIEventListener.Get(thumb.gameObject);
					uiEventListener_fb.onPress += OnPressObj;
					uiEventListener_fb.onDrag += OnDragForeground;
				}
			}
		}
	}

	void OnValChange()
	{
		m_isValChange = true;
	}

	void OnFinishedTween()
	{
		AdxSoundManager.GetInstance().PlayAdx(
			AdxSoundManager.CueSheetType.COMMON_SE, valueSw ? m_onSeName : m_offSeName, false);
		ColliderEnable = true;

		// ※EventDelegateからのValue値の変更はNG
		if (m_onChangeValueSw != null)
		{
			UIProgressBar.current = this;
			m_onChangeValueSw.Execute();
			UIProgressBar.current = null;
			// After the callback, the value is snapped back to exactly 1 or 0 in case the callback
			// moved it.
			value = valueSw ? 1 : 0;
		}
		


	}

	void OnPressObj(GameObject go, bool isPressed)
	{
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
			return;

		if (isPressed)
		{
			m_pressValueSw = valueSw;
			m_isValChange = false;
		}
		else if (m_isValChange)
		{
			// After a drag, the value snaps to the nearer end, for example 0.7 becomes 1 and 0.3
			// becomes 0. Sound and callback follow only if that differs from the state at press
			// time.
			value = value > 0.5f ? 1 : 0;

			if (m_pressValueSw != valueSw)
			{
				AdxSoundManager.GetInstance().PlayAdx(
					AdxSoundManager.CueSheetType.COMMON_SE, valueSw ? m_onSeName : m_offSeName, false);

				if (m_onChangeValueSw != null)
				{
					UIProgressBar.current = this;
					m_onChangeValueSw.Execute();
					UIProgressBar.current = null;
				}

			}
		}
		else
		{
			// On a tap, the colliders stay off for the whole tween so no new press can start.
			// OnFinishedTween turns them back on and plays the sound.
			ColliderEnable = false;
			m_tweenParam.from.x = valueSw ? 1 : 0;
			m_tweenParam.to.x = valueSw ? 0 : 1;
			m_tweenParam.ResetToBeginning();
			m_tweenParam.PlayForward();
		}
	}

	void OnDisable()
	{
		if (m_tweenParam.enabled)
			ColliderEnable = true;
		m_tweenParam.enabled = false;
		// Assigning valueSw to itself snaps a value left mid-tween to 0 or 1.
		valueSw = valueSw;
	}

}
