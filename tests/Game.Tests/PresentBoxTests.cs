// Present box: through the Player's start (Home's present button), the server stand-in and taps on the box's
// list panel (PresentBoxListMain) as the scene holds it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;
using static TitleTests;

public class PresentBoxTests
{
	// A new player on Home, then in the present box with the day's login bonus waiting; arrived runs as the box's list
	// arrives, before the box shows it.
	static PresentBoxSceneController OpenBox(Action arrived = null)
	{
		HomeTests.NewPlayerHome();
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickPresent");
		Assert.True(Frames.StepUntil(() => Find<PresentBoxSceneController>() != null));
		Status.presentBoxList = null;
		Assert.True(Frames.StepUntil(() =>
		{
			if (Status.presentBoxList != null && arrived != null) { arrived(); arrived = null; }
			return Find<PresentBoxListMain>() != null && !Requests.GetIsRequesting();
		}));
		Frames.Step(30);
		return Find<PresentBoxSceneController>();
	}

	// The box's list panel, as the scene holds it, built once the box's data came.
	static PresentBoxListMain Panel()
	{
		PresentBoxListMain panel = Find<PresentBoxListMain>();
		Assert.True(Frames.StepUntil(() => List(panel).IsInit, 5));
		Frames.Step(30);
		return panel;
	}

	static ScrollListBuilder List(PresentBoxListMain panel) { return panel.AccessComponent<ScrollListBuilder>("ScrollListBuilderBase"); }

	static string Row(PresentBoxListMain panel, int i) { return List(panel).CellList[i].Contents.AccessComponent<UILabel>("DetailLabel").text; }

	static DialogBuilder Dialog(PresentBoxSceneController scene) { return scene.dialogBuilder; }

	[Fact]
	public void AcceptingTheDaysBonusGivesItAndMovesItToTheHistory()
	{
		PresentBoxSceneController scene = OpenBox();
		PresentBoxListMain panel = Panel();
		PresentBoxData bonus = Assert.Single(Status.presentBoxList);
		Assert.Single(List(panel).CellList);
		Assert.Contains(bonus.message, Row(panel, 0));
		int money = Status.playerState.money;

		int from = GameServerProcess.Lines().Length;
		Frames.Tap("@Cell_0/contents/ReceiveBtn");
		Assert.True(Frames.StepUntil(() => Dialog(scene).AccessComponent<UILabel>("TitleBaseLabel").text == "領取結束"));
		Assert.Single(GameServerProcess.Calls("present_box/accept_present", from));
		Frames.Tap("@BtnBase");
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/get_state", from).Length == 1 && !Requests.GetIsRequesting()));
		Frames.Step(30);

		Assert.Empty(Status.presentBoxList);
		Assert.Empty(List(panel).CellList);
		Assert.Equal(money + bonus.asset.assetNum, Status.playerState.money);
		// opened again, the box's history tab lists it (the list is not asked again before)
		from = GameServerProcess.Lines().Length;
		Host.LoadScene("PresentBox");
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("present_box/get_log", from).Length == 1 && !Requests.GetIsRequesting()));
		Frames.Step(30);
		panel = Panel();
		Assert.Empty(List(panel).CellList);
		Frames.Tap("OnClickTab", "HistoryTab");
		Assert.True(Frames.StepUntil(() => List(panel).IsInit, 5));
		Assert.Contains(bonus.message, Row(panel, 0));
	}

	// A claim of two cards or more opens the card list; its decide shows the summary of the claim already sent.
	[Fact]
	public void AClaimOfCardsThroughTheCardListIsSentOnce()
	{
		PresentBoxSceneController scene = OpenBox(() => Status.presentBoxList.Add(new PresentBoxData { id = 9001, asset = new AssetData.Asset(0, AssetData.TYPE.CARD, 10002, 2, "藤村　伊織"), message = "", createDate = "" }));
		PresentBoxListMain panel = Panel();
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickAllReceive");
		Assert.True(Frames.StepUntil(() => !panel.gameObject.activeInHierarchy && !Requests.GetIsRequesting()));
		// the card list's decide, as PresentBoxCardList.OnClickDecide does it (the Player's CardListPanel is a bare node)
		Find<PresentBoxMain>().ActiveNode("PresentBoxListPanel", true);
		panel.OnFinishedReceiveCardList();
		Assert.True(Frames.StepUntil(() => Dialog(scene).AccessComponent<UILabel>("TitleBaseLabel").text == "領取結束"));
		Assert.Single(GameServerProcess.Calls("present_box/accept_present", from));
	}

	// Accepting all takes a card present only while the whole of it still fits in the card storage (the rest are
	// named in the summary); the server gives only what is in the box, once.
	[Fact]
	public void AcceptingAllSkipsCardsThatDoNotFitAndEachPresentIsGivenOnce()
	{
		// two card presents the box shows (the server stand-in hands out no cards by present), one card of room
		PresentBoxSceneController scene = OpenBox(() =>
		{
			Status.presentBoxList.Add(new PresentBoxData { id = 9001, asset = new AssetData.Asset(0, AssetData.TYPE.CARD, 10001, 2, "朝日奈　響也"), message = "", createDate = "" });
			Status.presentBoxList.Add(new PresentBoxData { id = 9002, asset = new AssetData.Asset(0, AssetData.TYPE.CARD, 10002, 1, "藤村　伊織"), message = "", createDate = "" });
		});
		PresentBoxData bonus = Status.presentBoxList[0];
		Status.playerState.cardMax = Status.CardStockNum + 1 - Status.playerState.cardAdd;
		PresentBoxListMain panel = Panel();
		Assert.Equal(3, List(panel).CellList.Count);
		int money = Status.playerState.money;

		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickAllReceive");
		Assert.True(Frames.StepUntil(() => Dialog(scene).AccessComponent<UILabel>("TitleBaseLabel").text == "領取結束"));
		string sent = Assert.Single(GameServerProcess.Calls("present_box/accept_present", from));
		Assert.Contains("1 of 2 accepted", sent);   // the bonus and the card of one, not the card of two
		Assert.Contains("因已達演員持有上限", Dialog(scene).AccessComponent<UILabel>("MessageBaseLabel").text);
		Assert.DoesNotContain(Status.presentBoxList, b => b.id == bonus.id);

		// asked again for the same present (as after the card list), the server gives nothing more
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderPresentBoxAccept(new List<ulong> { bonus.id }, true);
		Requests.RequestPlayerState(true);
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/get_state", from).Length == 1 && !Requests.GetIsRequesting()));
		Assert.Contains("0 of 1 accepted", Assert.Single(GameServerProcess.Calls("present_box/accept_present", from)));
		Assert.Equal(money + bonus.asset.assetNum, Status.playerState.money);
	}
}
