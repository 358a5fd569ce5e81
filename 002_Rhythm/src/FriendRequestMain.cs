using UnityEngine;

/// <summary>
/// Request panel. Lists the friend requests this player has sent and that wait for an answer.
/// </summary>
public class FriendRequestMain : MenuBase {
	public UITweener[] ActiveTweeners;
	public FriendList m_FriendList;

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

		m_FriendList.SetEnd();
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

		m_FriendList.gameObject.SetActive(true);
		// Rebuilt on every enable from the current player data.
		m_FriendList.Init(PlayerData.FRIEND_STAT.REQUEST, gameObject);
	}

	void Start()
	{
		m_isDecide = false;
		SetBeginAnim();
	}
}
