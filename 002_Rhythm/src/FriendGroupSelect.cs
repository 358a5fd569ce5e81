using UnityEngine;

/// <summary>
/// Group list view of the group chat panel; its new-group button goes to the friend selection
/// (FriendGroupFriendSelect, which comes and goes the same way).
/// </summary>
public class FriendGroupSelect : MonoBehaviour {
	public UITweener[] ActiveTweeners;

	/// <summary>
	/// Plays the close tweens and hides the view when the first one ends.
	/// </summary>
	public void SetEnd()
	{
		if( ActiveTweeners.Length == 0 ) {
			gameObject.SetActive(false);
			return;
		}
		foreach(var tw in ActiveTweeners) {
			tw.Play(false);
			tw.ResetToBeginning();
			tw.Play(false);
		}
		EventDelegate myEv = new EventDelegate();
		myEv.Set(this, "EventSetActiveFalse");
		EventDelegate.Add(ActiveTweeners[0].onFinished, myEv, true);
	}

	public void EventSetActiveFalse()
	{
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		foreach(var tw in ActiveTweeners) {
			tw.Play(true);
			tw.ResetToBeginning();
			tw.Play(true);
		}
	}
}
