// The player's in-memory bookkeeping (UserStatus) that the menus read between server calls: tutorial steps (title
// routing), jewels and items after a grant or a spend, the card stock and
// deck slots, the idols.
using System.Collections.Generic;
using Xunit;
using Main = PlayerData.TutorialMainID;
using Mini = PlayerData.TutorialMiniID;

/// <summary>
/// xUnit makes a new instance of this class for each test and disposes it afterwards, so both
/// singletons are torn down after every test as well as before it, in Fresh.
/// </summary>
public class UserStatusTests : System.IDisposable
{
	public void Dispose() { Singleton<UserStatus>.Destroy(); Singleton<MasterStatus>.Destroy(); }   // leave no test data to other tests

	/// <summary>
	/// Destroys both singletons before fetching UserStatus, so each test starts from empty state.
	/// MasterStatus is reset too because card data is filled from its master rows.
	/// </summary>
	static UserStatus Fresh()
	{
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		return Singleton<UserStatus>.GetInstance();
	}

	[Fact]
	public void TutorialStepsCountAsDoneUpToTheCounterAndMiniStepsByTheirBit()
	{
		UserStatus us = Fresh();
		Assert.False(us.IsCompleteTutorialMain(Main.MAIN001));   // no basic data: the title sends the player to name entry
		Assert.True(us.IsCompleteTutorialMini(Mini.MINI003));    // no basic data: no hint pops up
		// The counter MAIN006 marks every main step up to and including MAIN006 as done. The mini
		// flag 1 << 3 = 8 sets only bit 3, which the asserts below read as MINI003.
		us.playerBasic = new PlayerData.Basic { tutorialMainCounter = (int)Main.MAIN006, tutorialMiniFlag = 1 << 3 };
		Assert.True(us.IsCompleteTutorialMain(Main.MAIN001));
		Assert.True(us.IsCompleteTutorialMain(Main.MAIN006));
		Assert.False(us.IsCompleteTutorialMain(Main.MAIN007));   // still in the tutorial home, not yet Home
		Assert.Equal(Main.MAIN006, us.GetNowTutorialMain());
		Assert.True(us.IsCompleteTutorialMini(Mini.MINI003));
		Assert.False(us.IsCompleteTutorialMini(Mini.MINI002));
		Assert.False(us.IsCompleteTutorialMini(Mini.MINI004));
	}

	[Fact]
	public void GrantsAndSpendsMoveTheItemStockAndTheJewelTotalWithItsPaidOrFreeShare()
	{
		UserStatus us = Fresh();
		us.itemStock = new List<ItemData>
		{
			new ItemData { mstId = 1001, type = ItemData.TYPE.JEWEL, num = 5 },
			new ItemData { mstId = 1002, type = ItemData.TYPE.JEWEL, num = 10 },
			new ItemData { mstId = 3001, type = ItemData.TYPE.GACHA_TICKET, num = 2 },
		};
		// The jewel total of 15 is the paid 5 plus the free 10. These match the stock of item 1001
		// (5) and item 1002 (10), so the test treats 1001 as paid jewels and 1002 as free ones.
		us.playerState = new PlayerData.State { jewel = 15, jewelBuy = 5, jewelFree = 10, gacha = 100 };
		// The asserts read st after each grant or spend, so they depend on the status changing
		// this same State object rather than replacing it.
		PlayerData.State st = us.playerState;

		// Traced: item 1001 goes from 5 to 8, the total from 15 to 18, the paid share from 5 to 8,
		// and the free share stays at 10.
		us.AddPlayerAsset(new AssetData.Asset((int)AssetData.TYPE.ITEM, 1001, 3));   // a bought pack
		Assert.Equal(8, us.GetItemStockNumByMstId(1001));
		Assert.Equal(new[] { 18, 8, 10 }, new[] { st.jewel, st.jewelBuy, st.jewelFree });
		Assert.True(us.ItemListHasChanged);
		Assert.False(us.ItemListHasChanged);   // read once

		// Item 1002 goes from 10 to 0 and its entry leaves the list. The total drops from 18 to 8
		// and the free share from 10 to 0.
		us.UsedPlayerAsset(new AssetData.Asset((int)AssetData.TYPE.ITEM, 1002, 10));   // all free jewels spent
		Assert.Equal(0, us.GetItemStockNumByMstId(1002));
		Assert.DoesNotContain(us.itemStock, i => i.mstId == 1002);
		Assert.Equal(new[] { 8, 8, 0 }, new[] { st.jewel, st.jewelBuy, st.jewelFree });
		Assert.Equal(8, us.GetItemStockNumByType(ItemData.TYPE.JEWEL));

		us.UsedPlayerAsset(new AssetData.Asset((int)AssetData.TYPE.ITEM, 3001, 1));   // a ticket: no jewel moves
		Assert.Equal(1, us.GetItemStockNumByMstId(3001));
		Assert.Equal(8, st.jewel);
		Assert.True(us.HaveItemType(ItemData.TYPE.GACHA_TICKET));

		// A GACHA asset is not an item, so its master id is 0. Traced: 100 + 50 - 30 leaves 120.
		us.AddPlayerAsset(new AssetData.Asset((int)AssetData.TYPE.GACHA, 0, 50));
		us.UsedPlayerAsset(new AssetData.Asset((int)AssetData.TYPE.GACHA, 0, 30));
		Assert.Equal(120, st.gacha);
	}

	[Fact]
	public void CardStockIsRebuiltFromTheMasterKeyedByDataIdAndLeavesRoomUpToTheStateCap()
	{
		UserStatus us = Fresh();
		Singleton<MasterStatus>.GetInstance().SetCardMst(new MasterData.CardMst { card_mst_id = 1001, name = "Aoi", max_level = 40, rarity = 2 });
		// Room is cardMax plus cardAdd, 3 + 2 = 5. With two cards held, 3 are vacant.
		us.playerState = new PlayerData.State { cardMax = 3, cardAdd = 2 };

		us.AddCardData(new CardData { mstId = 1001, dataId = 11, levelNum = 5 });
		us.AddCardData(new CardData { mstId = 1001, dataId = 12, levelNum = 1 });
		us.AddCardData(new CardData { mstId = 9999, dataId = 13 });                  // no master row: dropped
		// Cards are keyed by dataId, so this replaces card 11 and the count stays at 2.
		us.AddCardData(new CardData { mstId = 1001, dataId = 11, levelNum = 9 });   // the same card again: replaced
		Assert.Equal(2, us.CardStockNum);
		Assert.Equal(9, us.GetCardData(11).levelNum);
		Assert.Equal("Aoi", us.GetCardData(11).nameMain);
		Assert.Equal(CardData.RARITY.R, us.GetCardData(12).rarity);
		Assert.Equal(3, us.GetVacantCardStock());

		us.RemoveCards(new List<ulong> { 12 });   // sold or merged away
		Assert.Null(us.GetCardData(12));
		// One card left: 5 - 1 = 4 vacant.
		Assert.Equal(4, us.GetVacantCardStock());
	}

	/// <summary>
	/// Slot indexes start at 1 and follow the argument order.
	/// </summary>
	static DeckData Deck(params ulong[] ids)
	{
		var deck = new DeckData { cardList = new List<DeckData.DeckDetail>() };
		for (int i = 0; i < ids.Length; i++) deck.cardList.Add(new DeckData.DeckDetail { index = i + 1, cardDataId = ids[i] });
		return deck;
	}

	[Fact]
	public void DeckSlotsOfARemovedCardEmptyInPlaceAndAChangedCardTakesItsSlot()
	{
		UserStatus us = Fresh();
		// The two decks hold the same seven cards in opposite orders. Card 3 sits at list position
		// 2 in the first deck and position 4 in the second.
		us.playerDecks = new List<DeckData> { Deck(1, 2, 3, 4, 5, 6, 7), Deck(7, 6, 5, 4, 3, 2, 1) };
		Assert.True(us.playerDecks[0].isEnableDeckByRhythm);

		us.RemoveDeckDetailCards(new List<ulong> { 3 });
		Assert.Equal(0UL, us.playerDecks[0].cardList[2].cardDataId);
		Assert.Equal(0UL, us.playerDecks[1].cardList[4].cardDataId);
		Assert.Equal(7, us.playerDecks[0].cardList.Count);
		Assert.False(us.playerDecks[0].isEnableDeckByRhythm);   // an empty slot: the song cannot start

		// Card 1 is at slot index 1 of the first deck, which the next assert reads as the leader,
		// and at the last position of the second deck.
		us.ChangeDeckDetailCard(1, 50);
		Assert.Equal(50UL, us.playerDecks[0].leaderDeckDetail.cardDataId);
		Assert.Equal(50UL, us.playerDecks[1].cardList[6].cardDataId);
		// The result is keyed by card data id, so card 1, replaced everywhere, is gone while
		// untouched card 2 remains.
		var inDecks = us.GetCardDataIdListByDeckIn();
		Assert.True(inDecks.ContainsKey(50UL));
		Assert.False(inDecks.ContainsKey(1UL));
		Assert.True(inDecks.ContainsKey(2UL));
	}

	[Fact]
	public void IdolsAreKeptOncePerIdInIdOrderAndFoundById()
	{
		UserStatus us = Fresh();
		us.SetCharaData(new CharacterData { characterId = 3, name = "c" });
		us.SetCharaData(new CharacterData { characterId = 1, name = "a" });
		// A repeated id replaces the stored entry instead of adding one. The list stays sorted by
		// id even though id 3 was added before id 1.
		us.SetCharaData(new CharacterData { characterId = 3, name = "c2", lovelyLvNum = 4 });
		Assert.Equal(new[] { 1, 3 }, us.characterList.ConvertAll(c => c.characterId));
		Assert.Equal(4, us.GetCharaData(3).lovelyLvNum);
		Assert.Null(us.GetCharaData(2));
		Assert.Equal("c2", CharacterData.Id2Name(3));
	}
}
