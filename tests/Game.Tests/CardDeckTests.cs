// J30 decks: the card screen (CardMain) reached from Home's footer through the Player's start, with the starter cast
// the tutorial's cast select makes, and the deck orders the screen sends, against the server stand-in, which keeps the deck rules of the screen: a deck is
// seven different cards of the player, only a full deck becomes the main deck, and the main or an empty deck is not
// reset.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static TitleTests;
using static CardFlow;

public class CardDeckTests
{
	static List<DeckData> Decks { get { return CardFlow.Status.playerDecks; } }

	static List<int> Cast(int deck) { return Decks[deck - 1].cardList.OrderBy(s => s.index).Select(s => s.cardData != null ? s.cardData.mstId : 0).ToList(); }

	// The card screen opens on the player's cast; its deck panel (DeckMainListBase) is not in the scene stand-in, so the
	// auto casting its dialog's music button asks for (DECK_AUTO_SELECT) is sent as the controller sends it.
	[Fact]
	public void TheCardScreenOpensOnTheCastAndAutoCastingRecastsTheDeck()
	{
		CardFlow.Home(character: 2);
		Frames.Tap("OnClickDeckMenu");
		Assert.True(CardFlow.At<CardMainController>(CardMainController.MODE.MAIN));
		Assert.Equal(7, CardFlow.Status.cardStock.Count);
		Assert.Equal(new[] { 10002, 10001, 10003, 10004, 10005, 10006, 10007 }, Cast(1));   // the chosen character leads
		Assert.Equal(new int[7], Cast(2));
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderAutoDeck(1, DeckData.AUTO.MUSIC, false, true, true);
		Assert.True(CardFlow.Answered("card_deck/auto_deck", from));
		// the music (or all-round) cards first, the strongest first
		Assert.Equal(new[] { 10001, 10004, 10007, 10002, 10003, 10005, 10006 }, Cast(1));
		Assert.Equal(DeckData.TYPE.MAIN, Decks[0].mainFlg);
	}

	[Fact]
	public void ADeckIsSevenDifferentCardsOfThePlayer()
	{
		CardFlow.Home(character: 1);
		List<ulong> mine = CardFlow.Status.cardStock.Select(c => c.dataId).ToList();
		Sent(() => Requests.RequestOrderChangeDeckCard(2, mine.Take(6).ToList(), true), "card_deck/change_deck_card", false);
		Sent(() => Requests.RequestOrderChangeDeckCard(2, mine.Take(6).Concat(mine.Take(1)).ToList(), true), "card_deck/change_deck_card", false);
		Sent(() => Requests.RequestOrderChangeDeckCard(2, mine.Take(6).Concat(new[] { mine.Max() + 100 }).ToList(), true), "card_deck/change_deck_card", false);
		Assert.Equal(new int[7], Cast(2));
		mine.Reverse();
		Sent(() => Requests.RequestOrderChangeDeckCard(2, mine, true), "card_deck/change_deck_card", true);
		Assert.Equal(new[] { 10007, 10006, 10005, 10004, 10003, 10002, 10001 }, Cast(2));
		Sent(() => Requests.RequestOrderChangeDeckName(2, "  ", true), "card_deck/change_deck_name", false);
		Sent(() => Requests.RequestOrderChangeDeckName(2, "第二隊", true), "card_deck/change_deck_name", true);
		Assert.Equal("第二隊", Decks[1].name);
	}

	[Fact]
	public void OnlyAFullDeckBecomesTheMainDeckAndTheMainDeckIsNotReset()
	{
		CardFlow.Home(character: 1);
		Sent(() => Requests.RequestOrderSetMainDeck(2, true), "card_deck/set_main_deck", false);
		Sent(() => Requests.RequestOrderResetDeck(1, true), "card_deck/reset_deck", false);
		Sent(() => Requests.RequestOrderResetDeck(2, true), "card_deck/reset_deck", false);   // nothing to reset

		Sent(() => Requests.RequestOrderChangeDeckCard(2, CardFlow.Status.cardStock.Select(c => c.dataId).ToList(), true), "card_deck/change_deck_card", true);
		Sent(() => Requests.RequestOrderSetMainDeck(2, true), "card_deck/set_main_deck", true);
		Assert.Equal(new[] { DeckData.TYPE.NONE, DeckData.TYPE.MAIN }, Decks.Take(2).Select(d => d.mainFlg));
		Sent(() => Requests.RequestOrderResetDeck(1, true), "card_deck/reset_deck", true);
		Assert.Equal(new int[7], Cast(1));
		Assert.False(Decks[0].isEnableDeckByRhythm);
	}
}
