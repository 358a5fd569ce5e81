/*
 * Shows this button only if the user's bingo card list holds a card of its type, or any card when
 * the type is 0. Its badge is shown when such a card has badge_num above 0, and a null list hides
 * both.
 */
using UnityEngine;

public class BingoButtonCtrl : MonoBehaviour {
	public BingoCardInfo.BINGO_CARD_TYPE type;
	private Transform	m_badge;

	// Get BadgeVisiblity
	public void CheckShow() {
		// Get badge gameObject
		m_badge = transform.SafeFind("Badge");

		bool btnVisible = false;
		bool badgeVisible = false;

		if(Singleton<UserStatus>.GetInstance().bingoCardInfoList != null) {
			// Check Badge
			foreach(BingoCardInfo bingoCardInfo in Singleton<UserStatus>.GetInstance().bingoCardInfoList) {
				if(type != 0) {
					if( (int)type == bingoCardInfo.type) {
						btnVisible = true;
						if( bingoCardInfo.badge_num > 0) {
							badgeVisible = true;
							break;
						}
					}
				}else	{	// off button
					btnVisible = true;
					if( bingoCardInfo.badge_num > 0) {
						badgeVisible = true;
						break;
					}
				}
			}
		}
		gameObject.SetActive(btnVisible);
		m_badge.gameObject.SetActive(badgeVisible);
	}
}
