// J21 present box: through the Player's start (Home's present button) and the server stand-in, with the box's list
// panel (PresentBoxListMain) built as the missing scene holds it, since the scene stand-in leaves it out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;
using static TitleTests;

public class PresentBoxTests
{
	// A new player on Home, then in the present box with the day's login bonus waiting.
	static PresentBoxSceneController OpenBox()
	{
		HomeTests.NewPlayerHome();
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickPresent");
		Assert.True(Frames.StepUntil(() => Find<PresentBoxSceneController>() != null));
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("present_box/get_list", from).Length == 1 && !Requests.GetIsRequesting()));
		Frames.Step(30);
		return Find<PresentBoxSceneController>();
	}

	static GameObject Part(Transform parent, string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static void Tab(Transform parent, string name)
	{
		GameObject tab = Part(parent, name);
		Part(tab.transform, "Background", typeof(UISprite));
		Part(tab.transform, "Label", typeof(UILabel));
		tab.AddComponent<TweenPosition>().tweenGroup = 0;
		tab.AddComponent<TweenPosition>().tweenGroup = 1;
		tab.AddComponent<UIButton>();
		tab.AddComponent<TabSwitchAction>();
	}

	// The box's list panel as the scene holds it: its tabs, labels and list, a cell's contents, and the parts of the
	// scene's dialog; it wakes with the box's data and builds its list.
	static PresentBoxListMain Panel(PresentBoxSceneController scene)
	{
		foreach (string part in new[] { "DialogBaseSpr", "TitleBaseLabel", "MessageBaseLabel", "BtnBase", "CloseBtnBase" })
			Part(scene.dialogBuilder.transform, part, part.EndsWith("Spr") ? typeof(UISprite) : part.EndsWith("Label") ? typeof(UILabel) : typeof(UIButtonCustom));
		scene.dialogBuilder.SearchBasicComponent(true);
		scene.dialogBuilder.AppendComponent<UIButtonCustom>();

		Transform panel = Part(scene.transform, "PresentBoxListPanel").transform;
		Tab(panel, "PresentTab");
		Tab(panel, "HistoryTab");
		foreach (string label in new[] { "ReceiveAreaLabel", "HelpLabel", "PresentBadgeLabel", "NoItemInfoLabel" }) Part(panel, label, typeof(UILabel));
		Part(panel, "PresentBadgeSpr", typeof(UISprite));
		Part(panel, "ReceiveAreaBtn", typeof(UIPanel));
		GameObject list = Part(panel, "ScrollListBuilderBase");
		list.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 600f, 800f);
		list.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		GameObject contents = Part(list.transform, "Contents");
		Part(Part(contents.transform, "IconTex", typeof(UITexture)).transform, "LoadingIcon");
		foreach (string label in new[] { "TitleLabel", "DetailLabel", "ReceiveLabel" }) Part(contents.transform, label, typeof(UILabel));
		Part(contents.transform, "ReceiveBtn", typeof(UIButtonCustom));
		Part(contents.transform, "CheckBoxBtn", typeof(UIButton));
		Part(contents.transform, "CheckSpr", typeof(UISprite));
		ScrollListBuilder builder = list.AddComponent<ScrollListBuilder>();
		builder.contents = contents.AddComponent<SystemCtrlObject>();
		builder.listCellSize = new Vector2(600f, 150f);
		PresentBoxListMain main = panel.gameObject.AddComponent<PresentBoxListMain>();
		Assert.True(Frames.StepUntil(() => builder.IsInit, 5));
		Frames.Step(30);
		return main;
	}

	static ScrollListBuilder List(PresentBoxListMain panel) { return panel.AccessComponent<ScrollListBuilder>("ScrollListBuilderBase"); }

	static string Row(PresentBoxListMain panel, int i) { return List(panel).CellList[i].Contents.AccessComponent<UILabel>("DetailLabel").text; }

	static DialogBuilder Dialog(PresentBoxSceneController scene) { return scene.dialogBuilder; }

	[Fact]
	public void AcceptingTheDaysBonusGivesItAndMovesItToTheHistory()
	{
		PresentBoxSceneController scene = OpenBox();
		PresentBoxListMain panel = Panel(scene);
		PresentBoxData bonus = Assert.Single(Status.presentBoxList);
		Assert.Single(List(panel).CellList);
		Assert.Contains(bonus.message, Row(panel, 0));
		int money = Status.playerState.money;

		int from = GameServerProcess.Lines().Length;
		EventDelegate.Execute(List(panel).CellList[0].Contents.AccessComponent<UIButtonCustom>("ReceiveBtn").onClick);
		Assert.True(Frames.StepUntil(() => Dialog(scene).AccessComponent<UILabel>("TitleBaseLabel").text == "領取結束"));
		Assert.Single(GameServerProcess.Calls("present_box/accept_present", from));
		Dialog(scene).AccessComponent<UIButtonCustom>("BtnBase").SendMessage("OnClick");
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
		panel = Panel(Find<PresentBoxSceneController>());
		Assert.Empty(List(panel).CellList);
		UIButton.current = panel.AccessComponent<UIButton>("HistoryTab");
		panel.OnClickTab();
		Assert.True(Frames.StepUntil(() => List(panel).IsInit, 5));
		Assert.Contains(bonus.message, Row(panel, 0));
	}

	// Accepting all takes a card present only while the whole of it still fits in the card storage (the rest are
	// named in the summary); the server gives only what is in the box, once.
	[Fact]
	public void AcceptingAllSkipsCardsThatDoNotFitAndEachPresentIsGivenOnce()
	{
		PresentBoxSceneController scene = OpenBox();
		PresentBoxData bonus = Assert.Single(Status.presentBoxList);
		// two card presents the box shows (the server stand-in hands out no cards by present), one card of room
		Status.presentBoxList.Add(new PresentBoxData { id = 9001, asset = new AssetData.Asset(0, AssetData.TYPE.CARD, 10001, 2, "朝日奈　響也"), message = "", createDate = "" });
		Status.presentBoxList.Add(new PresentBoxData { id = 9002, asset = new AssetData.Asset(0, AssetData.TYPE.CARD, 10002, 1, "藤村　伊織"), message = "", createDate = "" });
		Status.playerState.cardMax = Status.CardStockNum + 1 - Status.playerState.cardAdd;
		PresentBoxListMain panel = Panel(scene);
		Assert.Equal(3, List(panel).CellList.Count);
		int money = Status.playerState.money;

		int from = GameServerProcess.Lines().Length;
		panel.OnClickAllReceive();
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
