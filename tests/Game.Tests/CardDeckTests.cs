// Decks: the card screen (CardMain) reached from Home's footer through the Player's start, with the starter cast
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

	// Through the card screen's taps: the second deck cast from the card list, its leader swapped in on the exchange
	// panel (a card dragged onto the leader's place), its name typed; then the first deck auto-cast from its dialog's
	// music button.
	[Fact]
	public void ADeckIsCastLedNamedAndAutoCastByTheScreensTaps()
	{
		CardFlow.PastTutorial();
		Frames.Tap("OnClickDeckMenu");
		Tap<CardMainController>(CardMainController.MODE.MAIN, "PressOpenDeckMain");
		Settled<CardMainController>(CardMainController.MODE.DECK_MAIN);   // on deck 1: its leader's skill shown
		Assert.Equal(Decks[0].cardList.OrderBy(s => s.index).First().cardData.leaderSkill[0].name, Find<DeckMainListBase>().LeaderSkillLabel[0].text);
		Tap<CardMainController>(CardMainController.MODE.DECK_MAIN, "PressOpenDeckChange BtnArrowRight");
		Assert.True(Frames.StepUntil(() => Find<DeckMainListBase>().DeckSelectIndex == 1 && !Find<DeckMainListBase>().isMovingScrollView));
		Tap<CardMainController>(CardMainController.MODE.DECK_MAIN, "@DeckMainList/1/CastFrame/0 PressSelectThumbnail");
		Settled<CardMainController>(CardMainController.MODE.DECK_CASTING_MULTIPLE);
		var picked = new List<int>();
		for (int i = 6; i >= 0; i--)   // the list's last card first: it leads
		{
			picked.Add(Shown("Container/" + i / 2 + "/" + i).mstId);
			Device.Line("@Container/" + i / 2 + "/" + i + " PressSelectThumbnail");
		}
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("PressCardDecide");
		Assert.True(CardFlow.Answered("card_deck/change_deck_card", from));
		Assert.Equal(picked, Cast(2));

		Tap<CardMainController>(CardMainController.MODE.DECK_MAIN, "onPressPositionChange");
		Tap<CardMainController>(CardMainController.MODE.DECK_POSITION_CHENGE, "press DeckExchangeBase/cardDeckFrame/CastFrame/3");
		foreach (string line in new[] { "drag -300 0", "release DeckExchangeBase/cardDeckFrame/CastFrame/0" })   // dropped on the leader's
		{
			Frames.Step(2);
			Device.Line(line);
		}
		Frames.Step(60);   // the two cards slide into each other's place
		Frames.Tap("OnPressDecide");
		Assert.True(CardFlow.Answered("card_deck/change_deck_card", from, 2));
		Assert.Equal(new[] { picked[3], picked[1], picked[2], picked[0] }.Concat(picked.Skip(4)), Cast(2));

		Tap<CardMainController>(CardMainController.MODE.DECK_MAIN, "@DeckMainList/1 PressOpenDeckRename");
		Frames.Step(20);
		Device.Line("type CardDialog/Input 第二隊");
		Frames.Tap("OnClickPositive");
		Assert.True(CardFlow.Answered("card_deck/change_deck_name", from));
		Assert.Equal("第二隊", Decks[1].name);

		Tap<CardMainController>(CardMainController.MODE.DECK_MAIN, "PressOpenDeckChange BtnArrowLeft");
		Assert.True(Frames.StepUntil(() => Find<DeckMainListBase>().DeckSelectIndex == 0 && !Find<DeckMainListBase>().isMovingScrollView));
		Tap<CardMainController>(CardMainController.MODE.DECK_MAIN, "onPressAutoCasting");
		Frames.Step(20);
		Frames.Tap("OnClickMusic");
		Assert.True(CardFlow.Answered("card_deck/auto_deck", from));
		// the music (or all-round) cards first, the strongest first
		Assert.Equal(new[] { 10001, 10004, 10007, 10002, 10003, 10005, 10006 }, Cast(1));
		Assert.Equal(DeckData.TYPE.MAIN, Decks[0].mainFlg);

		Device.Line("press DeckMainList/0/CastFrame/1");   // a card of the deck held: its detail shows that card
		System.Threading.Thread.Sleep(1000);
		Frames.Step(2);
		Assert.Equal(Shown("DeckMainList/0/CastFrame/1").mstId, Find<DeckMainListBase>().mCardDetailDisp.GetComponent<CardDetailDisp>().DispCardData.mstId);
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
