using UnityEngine;

/// <summary>
/// A panel of a menu screen (the friend lists, search and group chat views, the story list) that comes in with its
/// tweens: they play forward from the start when it is shown, backward on SetEnd, and the first
/// one's finish hides it.
/// </summary>
public class MenuPanelBase : MenuBase {
	public UITweener[] ActiveTweeners;

	//////////////////////////////////////////////////////////////////////
	// Animation.

	public void SetEnd()
	{
		SetEndAnim();
	}
	protected void SetBeginAnim()
	{
		foreach(var tw in ActiveTweeners) {
			tw.Play(true);
			tw.ResetToBeginning();
			tw.Play(true);
		}
	}
	protected virtual void SetEndAnim()
	{
		foreach(var tw in ActiveTweeners) {
			tw.Play(false);
			tw.ResetToBeginning();
			tw.Play(false);
		}

		EventDelegate myEv = new EventDelegate();
		myEv.Set(this, "EventSetActiveFalse");
		// The first tweener's finish hides the panel, so ActiveTweeners must not be empty.
		EventDelegate.Add(ActiveTweeners[0].onFinished, myEv, true);
	}

	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		SetBeginAnim();
		gameObject.SetActive(false);
	}

	protected virtual void OnEnable()
	{
		SetBeginAnim();
	}

	void Start()
	{
		m_isDecide = false;
		SetBeginAnim();
	}
}
