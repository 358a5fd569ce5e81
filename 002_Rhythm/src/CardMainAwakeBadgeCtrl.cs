/*
 * Shows or hides the card menu's badge according to whether any card in the user's stock can
 * currently be awakened. The badge transform is looked up once in Awake. Each OnEnable then
 * re-runs CheckAwake, so the badge reflects the stock every time the menu is shown. CheckAwake
 * pairs every stocked card with every stocked card through CardMain.IsAwakeEnableCard. It also
 * skips a pair of unawakened cards when the awakened result is already owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// カードメニューの覚醒バッジ制御クラス
/// </summary>
public class CardMainAwakeBadgeCtrl : MonoBehaviour
{
	#region 変数
	/// <summary>
	/// Resolved once in Awake, which Unity runs before the first OnEnable that uses it.
	/// </summary>
	private Transform m_badge;
	#endregion

	#region Unity標準関数
	private void Awake()
	{
		m_badge = this.transform.SafeFind("CardMainList/CardOptFrame3/Badge");
	}

	private void OnEnable()
	{
		// Runs on every enable, so the badge is recomputed from the current stock each time the
		// menu opens, not only once.
		m_badge.gameObject.SetActive(CheckAwake());
	}
	#endregion

	#region 非公開関数
	/// <summary>
	/// 覚醒対象のカードがあるかをチェック
	/// </summary>
	/// <returns>覚醒可能ならtrue、不可能ならfalseを返す</returns>
	private bool CheckAwake()
	{
		// With no card stock there is nothing to awaken, so the badge stays hidden.
		if (Singleton<UserStatus>.GetInstance().cardStock == null)
		{
			return false;
		}

		List<CardData> enableCardDatas = new List<CardData>();
		Hashtable notCardIdList = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
		List<CardData> cardDataStock = Singleton<UserStatus>.GetInstance().cardStock;
		if (cardDataStock != null && notCardIdList != null)
		{
			// Every card is tried against every card, including itself, so a stock of 50 cards
			// means up to 2500 IsAwakeEnableCard calls; whether a card may pair with itself is
			// decided there.
			for (int cntCard = 0; cntCard < cardDataStock.Count; cntCard++)
			{
				CardData mainCard = cardDataStock[cntCard];
				for (int cntSubCard = 0; cntSubCard < cardDataStock.Count; cntSubCard++)
				{
					CardData subCard = cardDataStock[cntSubCard];
					if (CardMain.IsAwakeEnableCard(mainCard, subCard, notCardIdList))
					{
						//どちらも未覚醒の場合、覚醒後のカードを既に所持していれば対象外
						if (mainCard.awake == 0 && subCard.awake == 0)
						{
							CardData awakeCard = Singleton<UserStatus>.GetInstance().GetCardPictorial(mainCard.awakeAfterId);
							if (awakeCard.totalNum > 0)
							{
								// Leaves the inner loop without adding mainCard, so this main card
								// is skipped entirely and no further partners are tried for it.
								break;
							}
						}
						enableCardDatas.Add(mainCard);
						// The first valid partner is enough; stop searching for this main card.
						break;
					}
				}
			}
		}

		// One found card is enough to show the badge; the list only serves as the count.
		bool isEnable = enableCardDatas.Count > 0;
		if (!isEnable)
		{
			return false;
		}

		return true;
	}
	#endregion
}
