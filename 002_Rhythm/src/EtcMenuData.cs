/*
 * Shared state that EtcMenuMainController reads on load to pick its starting panel, OPTION by
 * default.
 */
using UnityEngine;

public class EtcMenuData : Singleton<EtcMenuData>
{
	public EtcMenuMainController.MODE_TYPE currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
	public FriendMainController.INFO_MODE currentModeByFriend;
}
