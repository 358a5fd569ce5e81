/*
 * Models a deck as a list of DeckDetail slots plus name, index and flags. Each slot resolves its
 * card through UserStatus on every access. The properties derive their views from cardList: all
 * cards, the leader slot at index 1, and whether the deck is playable in the rhythm game. That
 * last check requires exactly seven slots, none with card id 0.
 */
using System.Collections.Generic;

public class DeckData {

	/// <summary>
	/// Shared across all test decks and incremented on each getTestData call, so names run
	/// "TestData1", "TestData2", and so on.
	/// </summary>
	private static int incId = 1;

	public string name;
	public string nickname;
	public int index = 0;//1~5
	public int performanceRank;
	public int toughnessRank;

	//フラグ
	public TYPE mainFlg = TYPE.NONE;
	public USED lastUsedFlg = USED.NONE;

	public List<DeckDetail> cardList;

	public List<CardData> cardDataList {
		get {
			List<CardData> list = new List<CardData>();
			// Builds a new list on every access and throws if cardList is null.
			foreach (var item in cardList) {
				list.Add( item.cardData );
			}
			return list;
		}
	}

	public DeckDetail leaderDeckDetail {
		get {
			// Returns null when no slot has index 1.
			return cardList.Find(item => { 
				return item.index == DeckDetail.LeaderIndex;
			});
		}
	}
		
	/// <summary>
	/// リズムゲームでプレイ可能かどうか
	/// リズムゲームはデッキが7枚で固定
	/// </summary>
	public bool isEnableDeckByRhythm {
		get {
			if ( cardList == null ) {
				return false;
			}
			if ( cardList.Count != 7 ) {
				return false;
			}

			foreach (var item in cardList) {
				if ( item.cardDataId == 0 ) {
					return false;
				}
			}
			return true;
		}
	}

	public enum TYPE
	{
		NONE=0,
		MAIN,
		MAX,
	};

	public enum AUTO
	{
		NONE=0,
		MUSIC,
		DANCE,
		STORY,
		MAXIMAM,
		MAX,
	}

	public enum USED
	{
		NONE=0,
		USED,
		MAX,
	};

	public static DeckData getTestData(int tmp = 0) {
		DeckData dd = new DeckData();
		dd.name = "TestData" + incId;
		// tmp 0 gives index 1.
		dd.index = tmp+1;
		dd.mainFlg = TYPE.NONE;
		dd.lastUsedFlg = USED.NONE;
		dd.cardList = new List<DeckDetail>();
		for( int i = 0; i < 7; i++ ) {
			DeckDetail d = new DeckDetail();
			d.index = i+1;
			// Slots get indexes and card ids 1 to 7. Slot 1 is therefore the leader, and the deck
			// passes isEnableDeckByRhythm.
			d.cardDataId = (ulong)(i+1);
			dd.cardList.Add(d);
		}
		incId++;
		return dd;
	}

	public class DeckDetail
	{
		public ulong cardDataId;
		public int index = 0;

		/// <summary>
		/// カードデータIDから実データ取得
		/// </summary>
		public CardData cardData {
			get {
				return Singleton<UserStatus>.GetInstance().GetCardData( cardDataId );
			}
		}

		/// <summary>
		/// リーダーのインデックス
		/// </summary>
		public static int LeaderIndex {
			get {
				return 1;
			}
		}
	}
}
