// The backstage and presents for the idols: the backstage (played as the scene open in the editor) shows the
// player's leader and the idols they are fondest of; its present button opens GiftMain, where a present given raises
// the idol's affection by the present's lovely (BACKSTAGE_PRESENT_MST), counted out in CHARACTER_LOVELY levels, and
// the player's tension by its tension. The server stand-in takes a present the player holds first, else its price in
// emotional points, and refuses a present neither pays for.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;

public class GiftTests
{
	// A new player with the starter cast (character 1 leads), in the backstage.
	static void Backstage()
	{
		StarterCastIn("Backstage", "backstage/update_backstage_status");
	}

	static CharacterData Idol(int id) { return Status.GetCharaData(id); }

	static int Present(int stdId) { return Status.giftItemList.FindIndex(g => g.stdId == stdId); }

	static GiftData.GiftResult Give(int idol, int present)
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderGiftItem(idol, present);
		Assert.True(Answered("backstage/send_present", from));
		return Status.giftResult;
	}

	static PlayerData.State State()
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestPlayerState(true);
		Requests.RequestGiftItemList(true);
		Assert.True(Answered("backstage/get_present_list", from));
		return Status.playerState;
	}

	[Fact]
	public void APresentFromTheBackstageRaisesTheIdolsAffection()
	{
		Backstage();
		Assert.Equal(3, Status.giftCharList.Count);
		Assert.Equal(1, Status.giftCharList[0].characterId);   // the leader waits first
		Assert.NotEmpty(Status.characterList[0].theatreTalk);

		int from = GameServerProcess.Lines().Length;
		GiftMainController.SetGiftCharaID(5);   // the backstage's present button for an idol
		Application.LoadLevel("GiftMain");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<GiftMain>() != null && TitleTests.Find<GiftMain>().gameObject.activeInHierarchy));
		GiftMain gift = TitleTests.Find<GiftMain>();
		gift.OnClickID(Present(2));   // the cake: 150 emotional points, lovely 100, tension 50
		Frames.Step(5);
		gift.PressChangeSubMode();
		Assert.True(Answered("backstage/send_present", from));
		GiftData.GiftResult result = Status.giftResult;
		Assert.Equal(100, result.love_up);
		Assert.Equal(2, result.lovelyLvNum);   // level 1 needs 100
		Assert.Equal(0, result.lovelyExp);
		Assert.Equal(200, result.lovelyExpMax);
		Assert.Equal(100, Idol(5).lovelyExpTotal);
		Assert.Equal(50, result.tension_after);
		Assert.Equal(150, State().emotional);

		from = GameServerProcess.Lines().Length;
		Requests.RequestUpdateBackstageStatus();
		Assert.True(Answered("backstage/update_backstage_status", from));
		Assert.Equal(new[] { 1, 5 }, Status.giftCharList.Take(2).Select(c => c.characterId));   // then the idol the player is fondest of
	}

	// A present the player holds is given first; without one, its price in emotional points is paid; with neither
	// the server refuses. Tension stops at USER_DATA_SYSTEM's tension_limit.
	[Fact]
	public void PresentsAreHeldOrBoughtAndTensionStopsAtItsLimit()
	{
		Backstage();
		int from = GameServerProcess.Lines().Length;
		Requests.RequestGetItemShopList(true);   // the item shop's list, as its screen loads it
		Assert.True(Answered("item_shop/get_item_list", from));
		Requests.RequestOrderBuyItemShopItem(3);   // the item shop's set: three bouquets
		Assert.True(Answered("item_shop/buy_item", from));
		Assert.Equal(300, State().emotional);
		Assert.Equal(3, Status.giftItemList[Present(1)].num);

		Give(1, 1);   // a bouquet held: no points
		Assert.Equal(300, State().emotional);
		Assert.Equal(2, Status.giftItemList[Present(1)].num);
		Assert.Equal(10, Give(1, 2).tension_before);   // cakes: 150 points each
		Assert.Equal(100, Give(1, 2).tension_after);   // 10 + 50 + 50, at most 100
		Assert.Equal(0, State().emotional);
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderGiftItem(1, 2);
		Refused("backstage/send_present", from);
		Assert.Equal(210, Idol(1).lovelyExpTotal);
		Assert.Equal(2, Status.giftItemList[Present(1)].num);
	}

	// In the backstage, a door tapped twice (opened, then entered), a present tapped in the present list (none: the
	// one chosen at first) and given; the server's line for it. Its idol's reaction is read, or the refusal answered,
	// back to the backstage.
	static string Visit(string present)
	{
		Assert.True(Frames.StepUntil(() => TitleTests.Find<BackstageBaseMain>() != null && !Requests.GetIsRequesting()));
		Frames.Step(60);   // the backstage fades in
		Device.Line("@Door_1");
		Frames.Step(60);
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == Status.giftCharList[1].message);   // the idol talks
		int from = GameServerProcess.Lines().Length;
		Device.Line("@Door_1");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<GiftMain>() != null && !Requests.GetIsRequesting(), 30));
		Frames.Step(30);
		if (present != null) Device.Line("@" + present);
		Frames.Tap("PressChangeSubMode");
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("backstage/send_present", from).Length == 1));
		Assert.True(Frames.StepUntil(() =>
		{
			if (SystemDialogController.GetInstance().IsActiveDialog()) Frames.Tap("Close", "DialogPanel/InfoDialogBase/DecideBtn");
			else Frames.Tap("TapTextArea");
			return TitleTests.Find<BackstageBaseMain>() != null;
		}, 60));
		return GameServerProcess.Calls("backstage/send_present", from)[0];
	}

	// By the Player's taps: the backstage from the theatre; a door opened shows its idol talking, the same
	// door again leads to the presents; a cake raises the idol's affection; once the emotional points are too few
	// for any present the server refuses it.
	[Fact]
	public void BackstageDoorsLeadToPresentsThatRaiseAffectionUntilThePointsRunOut()
	{
		StoryMainTests.Home();
		Sent(() => Requests.RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN008, true), "user_data/update_tutorial_main", true);   // the backstage's own tutorial done
		TheatreTests.Theatre();
		Frames.Tap("OnClickBackstage");
		int idol = Status.giftCharList[1].characterId;
		Assert.Contains("(present 2 to " + idol + ", affection 0 -> 100 (level 2), tension 0 -> 50)", Visit("GiftItem1"));   // a cake: 150 EP of 300
		Assert.Equal(100, Idol(idol).lovelyExpTotal);
		Assert.Contains("(present 1 to " + idol + ", affection 100 -> 110", Visit("GiftItem0"));   // a bouquet: 100 EP
		Assert.Contains("refused (no present 1 held, EP 50 < 100)", Visit(null));
		Assert.Equal(110, Idol(idol).lovelyExpTotal);
	}

	// The first backstage visit after the main tutorial's theatre part: a door tapped before the guide points at one
	// stays shut; its guide's messages, the door knocked and entered, a present given, which takes no visit and no EP;
	// the tutorial's present ends it (MAIN008), so the next visit of the session is a normal one.
	[Fact]
	public void TheBackstagesTutorialEndsWithItsPresent()
	{
		StoryMainTests.Home();
		TheatreTests.Theatre();
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickBackstage");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<BackstageBaseMain>() != null && !Requests.GetIsRequesting()));
		Frames.Step(60);
		Device.Line("@Door_0");
		Frames.Step(60);
		Assert.True(TitleTests.Find<BackstageBaseMain>().transform.Find("MainPanel/BackstageMain/Door_0/Num_0").gameObject.activeSelf);   // its room number: not opened
		Assert.True(Frames.StepUntil(() =>
		{
			if (Time.frameCount % 20 == 0) Frames.Tap("OnClickTouchEventPanel");
			if (Time.frameCount % 20 == 10) Device.Line("@Door_1");
			return TitleTests.Find<GiftMain>() != null && TitleTests.Find<GiftMain>().gameObject.activeInHierarchy && !Requests.GetIsRequesting();
		}, 90));
		Frames.Step(30);
		Device.Line("@GiftItem0");
		Frames.Tap("PressChangeSubMode");
		Assert.True(Answered("backstage/send_present_tutorial", from));
		Assert.True(Frames.StepUntil(() =>
		{
			Frames.Tap("TapTextArea");
			return TitleTests.Find<BackstageBaseMain>() != null;
		}, 60));
		Assert.True(Answered("backstage/update_backstage_status", from, 2));
		Assert.True(Status.IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008));
		Assert.Equal((5, 300), (Status.playerState.giftSendNum, Status.playerState.emotional));
		Assert.Contains("(present 1 to ", Visit("GiftItem0"));   // no tutorial again: the door's idol talks
	}
}
