// Training and letting go: the card screen's merge (level up), awakening and selling against the server stand-in,
// with the starter cast and the cards of a box gacha (three R 10102, one UR 10103, two SR 10104, whose awakened form
// is 10114). The server keeps the screen's checks: materials are free cards (in no deck, not locked, not the base),
// an awakening takes a card of the same line, and locked or deck cards are never let go.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static TitleTests;
using static CardFlow;

public class CardTrainingTests
{
	// The starter cast of character 1 (in deck 1) and the whole box of gacha 4.
	static void Cards()
	{
		CardFlow.Home(character: 1);
		for (int i = 0; i < 6; i++) CardFlow.Draw(4, 1);
		Assert.Equal(13, CardFlow.Status.cardStock.Count);
	}

	static List<ulong> Of(int mstId) { return CardFlow.Status.cardStock.Where(c => c.mstId == mstId).Select(c => c.dataId).ToList(); }

	// Through the card screen's taps: a base picked from the list, two materials for its frame, the decide button
	// and the rare-material warning's OK.
	[Fact]
	public void MergingLevelsTheBaseWithItsMaterialsExperience()
	{
		CardFlow.PastTutorial(box: true);
		ulong baseId = Of(10001).Single();
		Frames.Tap("OnClickDeckMenu");
		Tap<CardMainController>(CardMainController.MODE.MAIN, "PressOpenMergShow");
		Settled<CardMainController>(CardMainController.MODE.MERG_BASE_TOP);
		Device.Line("@" + Listed(10001) + " PressSelectThumbnail");
		Frames.Tap("PressCardDecide");
		Tap<CardMainController>(CardMainController.MODE.MERG_MAIN, "OnClickTgtListThumnail ThumbnailListBase/Thumb_0");
		Settled<CardMainController>(CardMainController.MODE.MERG_MATERIAL_SELECT);
		foreach (string card in new[] { Listed(10102, 0), Listed(10102, 1) }) Device.Line("@" + card + " PressSelectThumbnail");
		Frames.Tap("PressCardDecide");
		int from = GameServerProcess.Lines().Length;
		Tap<CardMainController>(CardMainController.MODE.MERG_MAIN, "OnClickDecide");
		CardFlow.Answer(1);
		Assert.True(CardFlow.Answered("card_data/merg_card_list", from));
		Assert.True(CardFlow.At<CardMainController>(CardMainController.MODE.MERG_RESULT));   // its show ended in the result

		// two R materials of another attribute: 2 x 300 experience, levels 2-4 (100 + 150 + 200), 150 towards 5
		CardData after = CardFlow.Status.orderMerg.afterCard;
		Assert.Equal(new[] { 4, 150, 250, 600 }, new[] { after.levelNum, after.expNum, after.expMax, after.expTotal });
		Assert.Equal(300 + (1500 - 300) * 9 / 100, after.performance);   // 9% of the way at level 4
		Assert.Equal(20, CardFlow.Status.orderMerg.money);   // 10 a material for the base's level 1
		Assert.Equal(10000 - 20, CardFlow.State().money);
		Assert.Equal(baseId, after.dataId);
	}

	// Through the card screen's taps: an SR picked as the base, its twin as the other card, the decide button.
	[Fact]
	public void AnSrIsAwakenedWithItsTwinByTheScreensTaps()
	{
		CardFlow.PastTutorial(box: true);
		List<ulong> sr = Of(10104);
		Frames.Tap("OnClickDeckMenu");
		Tap<CardMainController>(CardMainController.MODE.MAIN, "PressOpenAwakeShow");
		Settled<CardMainController>(CardMainController.MODE.AWAKE_BASE_TOP);
		string twin = Listed(10104, 1);
		Device.Line("@" + Listed(10104) + " PressSelectThumbnail");
		Frames.Tap("PressCardDecide");
		Tap<CardMainController>(CardMainController.MODE.AWAKE_MAIN, "OnClickOtherChange");
		Settled<CardMainController>(CardMainController.MODE.AWAKE_MATERIAL_SELECT);
		Device.Line("@" + twin + " PressSelectThumbnail");
		Frames.Tap("PressCardDecide");
		int from = GameServerProcess.Lines().Length;
		Tap<CardMainController>(CardMainController.MODE.AWAKE_MAIN, "OnClickDecide");
		Assert.True(CardFlow.Answered("card_data/awake_card_list", from));
		Assert.True(CardFlow.At<CardMainController>(CardMainController.MODE.AWAKE_RESULT));   // its show ended in the result
		OrderData.Awake awake = CardFlow.Status.orderAwake;
		Assert.Equal(OrderData.Awake.AWAKE_MODE.AWAKE, awake.mode);
		Assert.Equal(10114, awake.afterCard.mstId);
		Assert.Contains(awake.afterCard.dataId, sr);
	}

	// Through the card screen's taps: a card's detail from the list, locked with its lock button and so refused
	// when its let-go button is pressed; another let go, confirmed twice (once for its rarity).
	[Fact]
	public void ALockedCardIsRefusedAndAnotherLetGoByTheScreensTaps()
	{
		CardFlow.PastTutorial(box: true);
		List<ulong> r = Of(10102);
		int gacha = CardFlow.Status.playerState.gacha, from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickDeckMenu");
		Tap<CardMainController>(CardMainController.MODE.MAIN, "PressOpenTableShow");
		Settled<CardMainController>(CardMainController.MODE.TABLE_SHOW);
		string other = Listed(10102, 1);
		ulong locked = Shown(Listed(10102)).dataId, sold = Shown(other).dataId;
		Device.Line("@" + Listed(10102) + " PressSelectThumbnail");
		Frames.Step(30);
		Frames.Tap("OnPressLock");
		Assert.True(CardFlow.Answered("card_data/change_protected", from));
		Assert.Equal(1, CardFlow.Status.GetCardData(locked).isLock);
		Tap<CardMainController>(CardMainController.MODE.TABLE_SHOW, "OnPressBuy");
		CardFlow.Answer(0);   // 設為喜愛的演員無法退團
		Frames.Tap("OnPressDecide");
		Frames.Step(60);
		Device.Line("@" + other + " PressSelectThumbnail");
		Frames.Step(30);
		Frames.Tap("OnPressBuy");
		CardFlow.Answer(1);
		CardFlow.Answer(1);
		Assert.True(CardFlow.Answered("card_data/buy_card_list", from));
		Assert.Empty(GameServerProcess.Calls("card_data/buy_card_list", from).Where(l => !l.Contains("(1 cards)")));
		Assert.Null(CardFlow.Status.GetCardData(sold));
		Assert.NotNull(CardFlow.Status.GetCardData(locked));
		Assert.Equal(gacha + 300, CardFlow.State().gacha);
	}

	[Fact]
	public void MaterialsAreTheFreeCardsOfThePlayer()
	{
		Cards();
		ulong baseId = Of(10103).Single();
		List<ulong> r = Of(10102);
		Sent(() => Requests.RequestOrderCardMerg(baseId, new List<ulong> { Of(10002).Single() }, true), "card_data/merg_card_list", false);   // in deck 1
		Sent(() => Requests.RequestOrderCardMerg(baseId, new List<ulong> { baseId }, true), "card_data/merg_card_list", false);
		Sent(() => Requests.RequestOrderCardChangeProtected(r[0], 1, true), "card_data/change_protected", true);
		Assert.Equal(1, CardFlow.Status.GetCardData(r[0]).isLock);
		Sent(() => Requests.RequestOrderCardMerg(baseId, new List<ulong> { r[0] }, true), "card_data/merg_card_list", false);
		Assert.Equal(13, CardFlow.Status.cardStock.Count);

		// a material of the base's attribute counts half again: SR 10104's 500 are 750
		Sent(() => Requests.RequestOrderCardMerg(Of(10001).Single(), new List<ulong> { Of(10104)[0] }, true), "card_data/merg_card_list", true);
		Assert.Equal(750, CardFlow.Status.orderMerg.exp);
		Assert.Equal(5, CardFlow.Status.orderMerg.afterCard.levelNum);
	}

	[Fact]
	public void AwakeningTakesACardOfTheSameLineAndBringsItsAwakenedForm()
	{
		Cards();
		List<ulong> sr = Of(10104);
		Sent(() => Requests.RequestOrderCardAwake(sr[0], Of(10102)[0], true), "card_data/awake_card_list", false);   // another line
		Sent(() => Requests.RequestOrderCardAwake(Of(10102)[0], Of(10102)[1], true), "card_data/awake_card_list", false);   // no awakened form
		Sent(() => Requests.RequestOrderCardChangeShowType(sr[0], 1, true), "card_data/change_showtype", false);   // not awakened

		Sent(() => Requests.RequestOrderCardAwake(sr[0], sr[1], true), "card_data/awake_card_list", true);
		OrderData.Awake awake = CardFlow.Status.orderAwake;
		Assert.Equal(OrderData.Awake.AWAKE_MODE.AWAKE, awake.mode);
		Assert.Equal(new object[] { sr[0], 10114, 70 }, new object[] { awake.afterCard.dataId, awake.afterCard.mstId, awake.afterCard.levelMax });
		Assert.Equal(100, awake.money);   // awake_level_up_cash_base for the base's level 1
		int from = GameServerProcess.Lines().Length;
		Requests.RequestCardList(true, true, true);
		Requests.RequestCardPictorial(true, true, true);
		Assert.True(CardFlow.Answered("card_data/pictorial_data", from));
		Assert.Equal(12, CardFlow.Status.cardStock.Count);
		Assert.True(CardFlow.Status.IsAlreadyObtainedCard(10114));
		Sent(() => Requests.RequestOrderCardChangeShowType(sr[0], 1, true), "card_data/change_showtype", true);
		Assert.Equal(1, CardFlow.Status.GetCardData(sr[0]).showType);
	}

	[Fact]
	public void LettingCardsGoPaysTheirPriceButNeverForALockedOrDeckCard()
	{
		Cards();
		List<ulong> r = Of(10102);
		Sent(() => Requests.RequestOrderCardChangeProtected(r[0], 1, true), "card_data/change_protected", true);
		Sent(() => Requests.RequestOrderCardSell(r, true), "card_data/buy_card_list", false);
		Sent(() => Requests.RequestOrderCardSell(new List<ulong> { Of(10001).Single() }, true), "card_data/buy_card_list", false);   // in deck 1
		Sent(() => Requests.RequestOrderCardChangeProtected(r[0], 0, true), "card_data/change_protected", true);
		int gacha = CardFlow.Status.playerState.gacha, ticket = CardFlow.Status.playerState.ticket;
		Sent(() => Requests.RequestOrderCardSell(r.Concat(Of(10103)).ToList(), true), "card_data/buy_card_list", true);
		Assert.Equal(gacha + 3 * 300 + 3000, CardFlow.Status.playerState.gacha);
		Assert.Equal(ticket + 3 * 2 + 10, CardFlow.Status.playerState.ticket);
		int from = GameServerProcess.Lines().Length;
		Requests.RequestCardList(true, true, true);
		Assert.True(CardFlow.Answered("card_data/get_card_list", from));
		Assert.Equal(9, CardFlow.Status.cardStock.Count);
	}
}
