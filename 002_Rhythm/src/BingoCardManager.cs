/*
 * Holds the results of bingo requests: card data, the reward and updated index for a tapped cell,
 * line rewards and the completion reward. REQUEST_TASK names these request kinds. All lists start
 * empty and nothing here fills them.
 */
using System.Collections.Generic;
using UnityEngine;
public class BingoCardManager
{
	public enum REQUEST_TASK
	{
		NONE,
		BINGO_CARD_DATA,
		REWARD_AND_UPDATE_INDEX,
		REWARD_LINE,
		REWARD_COMPLETE,

        //　ビンゴカードを完了させた事をサーバへ伝えて報酬を受け取る
		BINGO_CARD_COMPLETE_DATA
	}

	/// <summary>
	/// 1つのビンゴカード情報
	/// </summary>
	public List<BingoCardData> bingoCardData = new List<BingoCardData>();

	/// <summary>
	/// 特定の項目を押した際の報酬＆更新する情報
	/// </summary>
	public class RewardAndUpdateIndex
	{
		/// <summary>
		/// These three ids are private with no accessor, so from outside only the reward list of an
		/// entry can be read.
		/// </summary>
		int manager_mst_id;
		int index_line;
        int index_column;
		public List<AssetData.Asset> reward = new List<AssetData.Asset>();
	}
	public List<RewardAndUpdateIndex> rewardAndUpdateIndex = new List<RewardAndUpdateIndex>();

	/// <summary>
	/// 特定の縦 or 横のビンゴを揃えた際の報酬
	/// </summary>
	public List<BingoCardData.RewardBingoCardLine> rewardLine = new List<BingoCardData.RewardBingoCardLine>();

	/// <summary>
	/// ビンゴカードが終了 (すべて達成) した際の報酬
	/// </summary>
	public class RewardComplete
	{
		public List<AssetData.Asset> reward = new List<AssetData.Asset>();
	}
	public RewardComplete rewardComplete = new RewardComplete();

}
