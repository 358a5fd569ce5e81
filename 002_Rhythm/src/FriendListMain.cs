using UnityEngine;

/// <summary>
/// Friend list panel. Lists the players who are already friends.
/// </summary>
public class FriendListMain : MenuPanelBase {
	public FriendList m_FriendList;

	protected virtual PlayerData.FRIEND_STAT ListStat { get { return PlayerData.FRIEND_STAT.FRIEND; } }

	protected override void SetEndAnim()
	{
		base.SetEndAnim();
		m_FriendList.SetEnd();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		m_FriendList.gameObject.SetActive(true);
		// Rebuilt on every enable from the current player data.
		m_FriendList.Init(ListStat, gameObject);
	}
}
