using UnityEngine;

/// <summary>
/// Search panel of the friend screen.
/// </summary>
public class FriendSearchMain : MenuBase {
	public UITweener[] ActiveTweeners;

	//////////////////////////////////////////////////////////////////////
	// Animation.

	public void SetEnd()
	{
		SetEndAnim();
	}
	void SetBeginAnim()
	{
		foreach(var tw in ActiveTweeners) {
			tw.Play(true);
			tw.ResetToBeginning();
			tw.Play(true);
		}
	}
	void SetEndAnim()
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

	void OnEnable()
	{
		SetBeginAnim();
	}

	void Start()
	{
		m_isDecide = false;
		SetBeginAnim();
	}
}
