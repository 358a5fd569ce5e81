using UnityEngine;

/// <summary>
/// Request panel. Lists the friend requests this player has sent and that wait for an answer.
/// </summary>
public class FriendRequestMain : FriendListMain {
	protected override PlayerData.FRIEND_STAT ListStat { get { return PlayerData.FRIEND_STAT.REQUEST; } }
}
