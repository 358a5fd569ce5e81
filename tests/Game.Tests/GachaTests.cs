// Gacha: the gacha screen (GachaMain) reached from Home's footer through the Player's start (Home played as the scene
// open in the editor) against the server stand-in, which draws from the master's lineup with the GACHA_SYSTEM rates
// and keeps the screen's checks: the paid or all jewels a button counts, tickets, gacha points, a button's presses,
// the cards left in a box and its reset.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;
using static TitleTests;

// The steps the card and gacha tests share.
static class CardFlow
{
	public static RequestManager Requests { get { return MonoSingleton<RequestManager>.GetInstance(); } }

	public static UserStatus Status { get { return Singleton<UserStatus>.GetInstance(); } }

	public static bool Answered(string call, int from, int count = 1)
	{
		return Frames.StepUntil(() => GameServerProcess.Calls(call, from).Count(l => l.Contains(" answered")) >= count && !Requests.GetIsRequesting());
	}

	// The screen's controller has settled in the step (its requests done, its menu's background loaded): a button
	// pressed now starts that step's next mode.
	public static bool At<T>(object step) where T : UnityEngine.MonoBehaviour
	{
		var field = typeof(T).GetField("m_step", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		return Frames.StepUntil(() => Find<T>() != null && Equals(field.GetValue(Find<T>()), step) && !Requests.GetIsRequesting());
	}

	// The server refused the call: the game shows the refusal in its system dialog, whose OK lets the screen go on.
	public static void Refused(string call, int from)
	{
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls(call, from).Any(l => l.Contains(" refused"))));
		Assert.True(Frames.StepUntil(() => SystemDialogController.GetInstance().IsActiveDialog()));
		Frames.Answer();
		Assert.True(Frames.StepUntil(() => !Requests.GetIsRequesting()));
		Assert.Empty(GameServerProcess.Calls(call, from).Where(l => l.Contains(" answered")));
	}

	// A request sent, then answered or refused.
	public static void Sent(System.Action request, string call, bool answered)
	{
		int from = GameServerProcess.Lines().Length;
		request();
		if (answered) Assert.True(Answered(call, from));
		else Refused(call, from);
	}

	// The player's state, asked again (the screens ask it at their next step).
	public static PlayerData.State State()
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestPlayerState(true, true, true, true);
		Assert.True(Answered("user_data/get_state", from));
		return Status.playerState;
	}

	// A new player on Home; with a character, the starter cast the tutorial's cast select makes for it.
	public static void Home(int character = 0)
	{
		PlayerAt(PlayerData.TutorialMainID.NONE);
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("Home");
		Assert.True(Answered("home_scene/index", from));
		Frames.Step(60);
		if (character == 0) return;
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderCreateCardDeck(character, false, true, true);
		Assert.True(Answered("card_data/get_card_list", from));
	}

	// A player past the tutorial (the starter cast of character 1, and with box the whole box of gacha 4 drawn) on Home,
	// reached through the title as a user reaches it.
	public static void PastTutorial(bool box = false)
	{
		PlayerAt(PlayerData.TutorialMainID.MAIN007);
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderCreateCardDeck(1);
		Assert.True(Answered("card_deck/create_starter", from));
		Assert.True(TapToStart(typeof(HomeController)));
		Assert.True(Answered("home_scene/index", from));
		Frames.Step(60);
		for (int i = 0; box && i < 6; i++) Draw(4, 1);
	}

	// A line of the Player's standard input, once the screen has settled in the step its controller is led to (and its
	// panels have faded in).
	public static void Tap<T>(object step, string line) where T : UnityEngine.MonoBehaviour
	{
		Settled<T>(step);
		Device.Line(line);
	}

	public static void Settled<T>(object step) where T : UnityEngine.MonoBehaviour
	{
		Assert.True(At<T>(step));
		Frames.Step(30);
	}

	// The card shown by a thumbnail (PATH as the Player's input names it).
	public static CardData Shown(string path) { return Device.Find(path).GetComponent<CardThumbnail>().ThumbnailCardData; }

	// The path of the card list's nth thumbnail that shows a card of the master row (PATH as the Player's input names it).
	public static string Listed(int mstId, int nth = 0)
	{
		return UnityEngine.Object.FindObjectsOfType<CardThumbnail>()
			.Where(t => t.transform.parent.GetComponent<ThumbnailContainer>() != null && t.ThumbnailCardData?.mstId == mstId)
			.OrderBy(t => int.Parse(t.name)).Select(t => "Container/" + t.transform.parent.name + "/" + t.name).ElementAt(nth);
	}

	// The open simple dialog's button (by its index), once the dialog has opened.
	public static void Answer(int button)
	{
		Assert.True(Frames.StepUntil(() => Find<SimpleDialogCtrl>() != null));
		Frames.Step(20);
		Device.Line("OnClickButton ContainerBtn/" + button);
		Frames.Step(30);   // closed, its callback run (which may open the next)
	}

	// A new player with the starter cast (character 1 leads, as after the tutorial), started in the scene (as the scene
	// open in the editor) until its call is answered.
	public static void StarterCastIn(string scene, string call)
	{
		PlayerAt(PlayerData.TutorialMainID.NONE);
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderCreateCardDeck(1);
		Assert.True(Answered("card_deck/create_starter", from));
		GameServerProcess.NextRun(scene);
		Assert.True(Answered(call, from));
	}

	// AP spent on a song (10 of a new player's 20), with the starter deck.
	public static void PlaySong()
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestMusicalList(true);
		Assert.True(Answered("musical/get_musical_list", from));
		Requests.RequestOrderSpendByMusical(1001, 1);
		Assert.True(Answered("musical/spend_by_musical", from));
	}

	// The gachas listed, then a press of a button as the gacha screen sends it.
	public static OrderData.GachaResultData Draw(int gacha, int button)
	{
		int from = GameServerProcess.Lines().Length;
		if (Status.gachaDataList == null)
		{
			Requests.RequestGachaV2DataList(false, true, true);
			Assert.True(Answered("gachanew/get_gacha_list", from));
		}
		Requests.RequestOrderGachaV2Result(new OrderData.GachaResultRequestParam { gachaID = gacha, buttonID = button }, true, true, true);
		Assert.True(Answered("gachanew/draw_gacha", from));
		return Status.orderGachaResult;
	}
}

public class GachaTests
{
	static GachaMain Screen(bool box = false)
	{
		CardFlow.PastTutorial(box);
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickGacha");
		Assert.True(CardFlow.Answered("gachanew/get_gacha_list", from));
		CardFlow.Settled<GachaMainController>(GachaMainController.MODE.MAIN);
		return Find<GachaMain>();
	}

	static GachaData Gacha(int id) { return CardFlow.Status.gachaDataList.Single(g => g.gachaID == id); }

	// A draw button pressed (PATH: its tab, its kind) and the draw confirmed; the draw's cover then peeled off with a
	// swipe (the finger down on it, moved up and right, lifted) and the cards' show skipped to the result.
	static OrderData.GachaResultData Draw(string button)
	{
		int from = GameServerProcess.Lines().Length;
		Device.Line("@" + button + "/buttonCustom");
		CardFlow.Answer(1);
		Assert.True(CardFlow.Answered("gachanew/draw_gacha", from));
		GachaGrindAnimeController sheet = null;
		Assert.True(Frames.StepUntil(() => (sheet = Find<GachaGrindAnimeController>()) != null && sheet.m_infoAttention.activeSelf));
		foreach (string line in new[] { "press", "@m_animeCtrl/m_gachaAnimeCtrl OnPress true", "drag 200 150", "release" })
		{
			Device.Line(line);
			Frames.Step(2);
		}
		Assert.True(Frames.StepUntil(() => { Frames.Tap("RequestSkip"); return Find<GachaResultBaseV2>() != null; }));
		CardFlow.Settled<GachaMainController>(GachaMainController.MODE.RESULT);
		return CardFlow.Status.orderGachaResult;
	}

	// Through the gacha screen's taps: a single draw with the player's ticket, then, with the gacha points of an
	// UR let go, the friend gacha's ten-draw, each shown on the result screen.
	[Fact]
	public void ASingleAndATenDrawArePeeledOpenOnTheResultScreen()
	{
		CardFlow.PastTutorial(box: true);
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderCardSell(CardFlow.Status.cardStock.Where(c => c.mstId == 10103).Select(c => c.dataId).ToList(), true);
		Assert.True(CardFlow.Answered("card_data/buy_card_list", from));
		Frames.Tap("OnClickGacha");
		CardFlow.Settled<GachaMainController>(GachaMainController.MODE.MAIN);

		CardData card = Assert.Single(Draw("Ticket/Once").getBox).card;
		Assert.Contains(card.mstId, new[] { 10101, 10102, 10103, 10104 });
		Assert.Equal(card.mstId, Shown("TransResultSingle/1").mstId);
		Assert.Equal(0, CardFlow.Status.GetItemStockNumByType(ItemData.TYPE.GACHA_TICKET));

		Frames.Tap("PressToGachaTop");
		CardFlow.Settled<GachaMainController>(GachaMainController.MODE.MAIN);
		OrderData.GachaResultData ten = Draw("Friend/Times");
		Assert.Equal(10, ten.getBox.Count);
		Assert.Equal(1000, ten.usedGachaPt);
		Assert.Equal(ten.getBox.Select(b => b.card.mstId), Enumerable.Range(1, 10).Select(i => Shown("TransResultList/" + i).mstId));
	}

	[Fact]
	public void JewelButtonsSpendWhatTheScreenCountsAndStopAtTheirPresses()
	{
		GachaMain screen = Screen();
		// the ten-draw takes paid jewels only: the screen stops it (offering the jewel shop), and so does the server
		int from = GameServerProcess.Lines().Length;
		Device.Line("@Recommended/Times/buttonCustom");
		Frames.Step(30);
		Assert.Equal("購買夢石", Find<SimpleDialogCtrl>().transform.Find("ContainerBtn/0/ButtonImage/ButtonLabel").GetComponent<UILabel>().text);
		Assert.Empty(GameServerProcess.Calls("gachanew/draw_gacha", from));
		Frames.Tap("OnClickCloseButton");
		Requests.RequestOrderGachaV2Result(new OrderData.GachaResultRequestParam { gachaID = 1, buttonID = 2 }, true, true, true);
		CardFlow.Refused("gachanew/draw_gacha", from);

		// the first draw at a sale price, once
		Assert.Equal(1, Gacha(1).GetButtonData(3).canPlayCounts);
		Draw("Recommended/Special");
		Assert.Equal(0, Gacha(1).GetButtonData(3).canPlayCounts);
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderGachaV2Result(new OrderData.GachaResultRequestParam { gachaID = 1, buttonID = 3, isSale = 1 }, true, true, true);
		CardFlow.Refused("gachanew/draw_gacha", from);

		// 20 jewels left: a 50-jewel draw is refused
		Assert.Equal(20, CardFlow.State().jewel);
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderGachaV2Result(new OrderData.GachaResultRequestParam { gachaID = 1, buttonID = 1 }, true, true, true);
		CardFlow.Refused("gachanew/draw_gacha", from);
	}

	[Fact]
	public void TheTicketAndFriendGachasSpendTheirTicketAndGachaPoints()
	{
		CardFlow.Home();
		int from = GameServerProcess.Lines().Length;
		Requests.RequestItemList(true, true, true);
		Assert.True(CardFlow.Answered("item_data/get_list", from));
		Assert.Equal(1, CardFlow.Status.GetItemStockNumByType(ItemData.TYPE.GACHA_TICKET));
		OrderData.GachaResultData ticket = CardFlow.Draw(2, 1);
		Assert.Equal(3001, Assert.Single(ticket.usedAssets).assetId);
		Assert.Equal(0, CardFlow.Status.GetItemStockNumByType(ItemData.TYPE.GACHA_TICKET));
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderGachaV2Result(new OrderData.GachaResultRequestParam { gachaID = 2, buttonID = 1 }, true, true, true);
		CardFlow.Refused("gachanew/draw_gacha", from);

		Assert.Equal(100, CardFlow.Status.playerState.gacha);
		OrderData.GachaResultData friend = CardFlow.Draw(3, 1);
		Assert.Equal(100, friend.usedGachaPt);
		Assert.Equal(0, CardFlow.Status.playerState.gacha);
		Assert.Contains(Assert.Single(friend.getBox).card.mstId, new[] { 10001, 10002, 10003, 10004, 10005, 10006, 10007, 10102, 10104 });
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderGachaV2Result(new OrderData.GachaResultRequestParam { gachaID = 3, buttonID = 1 }, true, true, true);
		CardFlow.Refused("gachanew/draw_gacha", from);
	}

	[Fact]
	public void TheRateScreenSharesEachRaritysMasterRateAmongItsCards()
	{
		Screen();
		int from = GameServerProcess.Lines().Length;
		Device.Line("@Recommended/rateButtonObject");
		Assert.True(CardFlow.Answered("gachanew/get_gacha_rate", from));
		Assert.True(CardFlow.At<GachaMainController>(GachaMainController.MODE.LINEUP_RATE_INFO));
		GachaRateData.RateDataAll rates = CardFlow.Status.gachaRateData.tabInfoDataList[0].rateDataAllList[0];
		// GACHA_SYSTEM's jewel rates: R 80, SR 17, UR 3 (N 0)
		Assert.Equal(new[] { "10101 8.500%", "10102 80.000%", "10103 3.000%", "10104 8.500%" }, rates.cardLineupDataList.Select(c => c.id + " " + c.rate));
		Assert.Equal(new[] { "R 80.000", "SR 17.000", "UR 3.000" }, rates.rateDataNowList.Select(r => r.rarity + " " + r.RateString));
		Assert.Equal(new[] { "1次", "10次", "1次" }, CardFlow.Status.gachaRateData.tabInfoDataList.Select(t => t.tabName));
		// the friend gacha takes the free rates (N 80, R 17, SR 3), N shared among its seven cards
		Assert.Equal(new[] { "11.429%", "17.000%", "3.000%" }, new[] { 10001, 10102, 10104 }.Select(id => Gacha(3).cardLineupList.Single(c => c.id == id).RateString));
	}

	[Fact]
	public void ABoxEmptiesAsItIsDrawnAndIsResetOnlyOnceItsTopCardIsOut()
	{
		Screen();
		GachaData box = Gacha(4);
		Assert.Equal("6", box.GetRemainText(CardData.RARITY.NO));
		Assert.False(box.IsBoxResetOK());
		int from = GameServerProcess.Lines().Length;
		Requests.RequestBoxGachaReset(4, box.BoxID, true, true, true);
		CardFlow.Refused("gachanew/box_reset", from);

		// the box's banner (the recommended tab's second), drawn from, then again from the result screen's button
		Device.Line("PressArrowRight");
		var banner = typeof(GachaMainTopBaseV2).GetField("kIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.True(Frames.StepUntil(() => (int)banner.GetValue(Find<GachaMainTopBaseV2>()) == 1));
		var drawn = new List<int> { Draw("Recommended/Once").getBox.Single().card.mstId };
		for (int i = 1; i < 6; i++) drawn.Add(Draw("gachaNextInfo/gachaButton").getBox.Single().card.mstId);
		Assert.Equal(new[] { 10102, 10102, 10102, 10103, 10104, 10104 }, drawn.OrderBy(id => id));
		box = CardFlow.Status.orderGachaResult.afterData;   // the cached list keeps the buttons of the answer only
		Assert.Equal(0, Gacha(4).GetButtonData(1).remainBox);
		Assert.Equal("[ff0000]0", box.GetRemainText(CardData.RARITY.NO));
		Assert.True(box.IsBoxResetOK());
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderGachaV2Result(new OrderData.GachaResultRequestParam { gachaID = 4, buttonID = 1 }, true, true, true);
		CardFlow.Refused("gachanew/draw_gacha", from);

		// the banner's reset button, confirmed: the next box, full
		Frames.Tap("PressToGachaTop");
		CardFlow.Settled<GachaMainController>(GachaMainController.MODE.MAIN);
		from = GameServerProcess.Lines().Length;
		Device.Line("@BannerListFrame/02/boxResetButton");
		CardFlow.Answer(1);
		Assert.True(CardFlow.Answered("gachanew/box_reset", from));
		GachaData next = CardFlow.Status.orderBoxGachaReset.afterData;
		Assert.Equal(2, next.BoxID);
		Assert.Equal("6", next.GetRemainText(CardData.RARITY.NO));
		Assert.Equal(6, Gacha(4).GetButtonData(1).remainBox);
		Assert.Equal(7 + 6, CardFlow.Status.cardStock.Count);
	}
}
