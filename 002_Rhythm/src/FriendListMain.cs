using UnityEngine;

/// <summary>
/// Friend list panel. Lists the players who are already friends.
/// </summary>
public class FriendListMain : MenuBase {
	public UITweener[] ActiveTweeners;
	public FriendList m_FriendList;

	protected virtual PlayerData.FRIEND_STAT ListStat { get { return PlayerData.FRIEND_STAT.FRIEND; } }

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
		m_FriendList.Init(ListStat, gameObject);
	}

	void Start()
	{
		m_isDecide = false;
		SetBeginAnim();
	}
}
