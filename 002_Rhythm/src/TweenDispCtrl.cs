/*
 * Shows or hides an object by interpolating between from and to, applied to local position or,
 * using the x component, to widget or panel alpha. Show plays forward and Hide plays in reverse.
 * Each one swaps in its own finished handler, so only the matching one fires. Hide disables the
 * listed colliders at once, and they come back only when a show finishes. A finished hide
 * deactivates the object.
 */
using UnityEngine;

public class TweenDispCtrl : TweenBase
{
	public enum DISP_TYPE : int
	{
		POSITION	= 0,
		WIDGET_ALPHA,
		PANEL_ALPHA,
	}

	public DISP_TYPE dispType;
	public Vector3 from;
	public Vector3 to;
	public EventDelegate onFinishedShow;
	public EventDelegate onFinishedHide;
	public BoxCollider[] ctrlColliderList;

	private UIWidget m_widget;
	private UIPanel m_panel;
	private bool m_isSetting = false;

	private void Setting()
	{
		// The widget or panel is looked up once, by the first of Show, Hide, IsShow or IsHide;
		// until then OnUpdate does nothing.
		if (m_isSetting)
			return;

		switch (dispType)
		{
			case DISP_TYPE.POSITION:
				break;
			case DISP_TYPE.WIDGET_ALPHA:
				m_widget = this.transform.GetSafeComponent<UIWidget>();
				break;
			case DISP_TYPE.PANEL_ALPHA:
				m_panel = this.transform.GetSafeComponent<UIPanel>();
				break;
		}
		m_isSetting = true;
	}

	public void Show()
	{
		Setting();

		this.gameObject.SetActive(true);
		RemoveOnFinished(OnFinishedDispCtrlHide);
		AddOnFinished(OnFinishedDispCtrlShow);
		PlayForward();
	}
	public void Hide()
	{
		Setting();

		// The object must be active for the reverse tween to run, even though it is being hidden.
		this.gameObject.SetActive(true);
		RemoveOnFinished(OnFinishedDispCtrlShow);
		AddOnFinished(OnFinishedDispCtrlHide);
		PlayReverse();

		if( ctrlColliderList != null )
		{
			foreach( BoxCollider col in ctrlColliderList)
				col.enabled = false;
		}
	}

	private Vector3 CalcFactor(float factor_)
	{
		// Linear blend: a factor of 0 gives from and 1 gives to; e.g. from.x 0, to.x 1 and a
		// factor of 0.25 give an alpha of 0.25.
		return (this.from * (1.0f - factor_)) + (this.to * factor_);
	}

	protected override void OnUpdate(float factor_, bool isFinished_)
	{
		if (m_isSetting == false)
			return;

		switch (dispType)
		{
			case DISP_TYPE.POSITION:
				this.transform.localPosition = CalcFactor(factor_);
				break;
			case DISP_TYPE.WIDGET_ALPHA:
				m_widget.alpha = CalcFactor(factor_).x;
				break;
			case DISP_TYPE.PANEL_ALPHA:
				m_panel.alpha = CalcFactor(factor_).x;
				break;
		}
	}

	private void OnFinishedDispCtrlShow()
	{
		if (onFinishedShow != null)
			onFinishedShow.Execute();

		RemoveOnFinished(OnFinishedDispCtrlShow);

		if( ctrlColliderList != null )
		{
			foreach( BoxCollider col in ctrlColliderList)
				col.enabled = true;
		}
	}

	private void OnFinishedDispCtrlHide()
	{
		if (onFinishedHide != null)
			onFinishedHide.Execute();

		RemoveOnFinished(OnFinishedDispCtrlHide);

		this.gameObject.SetActive(false);
	}

	public bool IsShow()
	{
		Setting();

		switch (dispType)
		{
			case DISP_TYPE.POSITION:
				// Exact equality, so a position or alpha just short of the end counts as not
				// shown.
				return this.transform.localPosition == this.to;
			case DISP_TYPE.WIDGET_ALPHA:
				return m_widget.alpha == to.x;
			case DISP_TYPE.PANEL_ALPHA:
				return m_panel.alpha == to.x;
			default:
				return false;
		}
	}

	public bool IsHide()
	{
		Setting();

		switch (dispType)
		{
			case DISP_TYPE.POSITION:
				return this.transform.localPosition == from;
			case DISP_TYPE.WIDGET_ALPHA:
				return m_widget.alpha == from.x;
			case DISP_TYPE.PANEL_ALPHA:
				return m_panel.alpha == from.x;
			default:
				return false;
		}
	}
}
