/*
 * Shows a notice that a song difficulty is unlocked. OpenDialog fills in the label and jacket,
 * scales the dialog in and plays a sound. The decide button scales it out, and when that tween
 * ends the dialog hides and runs m_finishCallback. Calls to open it while it is already visible
 * are ignored.
 */
using UnityEngine;

public class OpenMusicalDialogController : MonoBehaviour
{
	#region Members

	private UILabel m_subTitleLabel;
	private UITexture m_itemTexture;
	private Transform m_dialogTransform = null;
	private TweenScale m_tweenScale;

	public EventDelegate m_finishCallback;

	#endregion

	protected void Awake()
	{
		m_subTitleLabel = transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_itemTexture = transform.SafeFind("Dialog/ItemData/Item_0/Base/Image").GetComponent<UITexture>();

		m_dialogTransform = transform.SafeFind("Dialog");
		m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();
		// The dialog stays hidden until OpenDialog activates it.
		gameObject.SetActive(false);
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void OpenDialog(MusicalGameData mgd, Texture jacket = null)
	{
		if (gameObject.activeSelf)
		{
			return;
		}

		m_subTitleLabel.text = "曲目【" + mgd.mm_title + "】的\n難易度【" + mgd.mm_rank.ToName() + "】已解鎖！";

		if (jacket == null)
		{
			// With no jacket passed in, the image is loaded by file name into m_itemTexture.
			new TextureAssetCallBack(ref m_itemTexture, mgd.GetJacketFileName(false));
		}
		else
		{
			m_itemTexture.mainTexture = jacket;
		}

		// Clearing the list makes sure the forward tween cannot fire a close handler left over
		// from before.
		m_tweenScale.onFinished.Clear();

		m_tweenScale.PlayForward();
		gameObject.SetActive(true);

		//演出のためのサウンドエフェクト
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37");
	}

	public void OnClickBtnDecide()
	{
		EventDelegate ed_finsh = new EventDelegate();
		ed_finsh.Set(this, "OnFinishedScale");
		// The handler is one-shot, so it fires only for this reverse play.
		EventDelegate.Add(m_tweenScale.onFinished, ed_finsh, true);
		m_tweenScale.PlayReverse();
	}

	public void OnFinishedScale()
	{
		// The tween is disabled before the object hides, so the next PlayForward starts fresh.
		m_tweenScale.enabled = false;
		gameObject.SetActive(false);

		if (m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}

	public void OpenTest()
	{
		OpenDialog(Rhythm.SelectorMusicalData.GetDummyData(1, MusicalData.Rank.EASY, false).UnionData);
	}
}
