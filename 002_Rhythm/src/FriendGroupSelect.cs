using UnityEngine;

/// <summary>
/// Group list view of the group chat panel; its new-group button goes to the friend selection
/// (FriendGroupFriendSelect, which comes and goes the same way). Without tweens it hides at once.
/// </summary>
public class FriendGroupSelect : MenuPanelBase {
	protected override void SetEndAnim()
	{
		if( ActiveTweeners.Length == 0 ) {
			gameObject.SetActive(false);
			return;
		}
		base.SetEndAnim();
	}
}
