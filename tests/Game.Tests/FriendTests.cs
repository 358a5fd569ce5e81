// Friends: players find each other by public id, name or level, ask, accept, reject and remove, through
// RequestManager's friend calls and the friend screen (FriendMainController) against the server stand-in, which
// keeps a request waiting with the other player and holds each player to the friend_max of their level.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;

public class FriendTests
{
	// A player signed up on a fresh device, named, with the starter cast; their session key acts as them.
	class Someone
	{
		public Ralnezo.CmnAccount.SessionKey key;
		public ulong id;
		public string publicId;
		// This player's session, with their basic data and state, as the game holds them after Home.
		public void Act()
		{
			Status.sKey = key;
			int from = GameServerProcess.Lines().Length;
			Requests.RequestPlayerBasic(true);
			Requests.RequestPlayerState(true);
			Assert.True(Answered("user_data/get_state", from));
		}
	}

	static Someone SignUp(string name)
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderCreateCardDeck(1);
		Requests.RequestOrderEntryPlayerName(name);
		Assert.True(Answered("user_data/entry_player_name", from));
		var someone = new Someone { key = Status.sKey };
		someone.Act();
		someone.id = (ulong)Status.playerBasic.id;
		someone.publicId = Status.playerBasic.publicId;
		return someone;
	}

	// The friend screen as the EtcMenu scene holds it (FriendMenuPanel; its tabs with their two slide tweens, its sort
	// panel's slots), opened, once it has taken the player's friends and pending requests.
	static FriendMainController Screen(string name = "FriendMenuPanel")
	{
		GameObject panel = TitleTests.Find<TitleController>().transform.Find(name).gameObject;
		panel.SetActive(false);
		foreach (string tab in new[] { "TabHave", "TabPending", "TabSearch" })
			for (int group = 0; group < 2; group++) panel.transform.Find(tab).gameObject.AddComponent<TweenPosition>().tweenGroup = group;
		for (int slot = 0; slot < 6; slot++) panel.transform.Find("SortPanel/CmnWindowPanel/BaseSprite/SortContainer/Sort" + slot);
		FriendMainController screen = panel.AddComponent<FriendMainController>();
		int from = GameServerProcess.Lines().Length;
		panel.SetActive(true);
		Assert.True(Answered("friend_data/get_friend_accept_list", from));
		Frames.Step(5);
		return screen;
	}

	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
	}

	// A button of the screen pressed (UIButtonCustom.current is the button the handler reads).
	static void Press(Transform button, System.Action handler)
	{
		UIButtonCustom.current = button.GetComponent<UIButtonCustom>() ?? button.gameObject.AddComponent<UIButtonCustom>();
		handler();
		Frames.Step(5);
	}

	static string Window(FriendMainController screen)
	{
		return screen.transform.Find("CmnWindowPanel/BaseSprite/DetailLabel").GetComponent<UILabel>().text;
	}

	static ScrollListBuilderObject Cell(FriendMainController screen, int contentsNo)
	{
		return Field<ScrollListBuilder>(screen, "m_scrollView").CellList.First(c => c.ContentsNo == contentsNo);
	}

	// A friend's button in the list, then the confirm window's right button.
	static void Order(FriendMainController screen, ScrollListBuilderObject cell, string button, string call)
	{
		Press(cell.Contents.transform.Find(button), () => screen.OnClickFriendButton(cell));
		int from = GameServerProcess.Lines().Length;
		Press(screen.transform.Find("CmnWindowPanel/BaseSprite/RightBtn"), screen.OnClickWindowButton);
		Assert.True(Answered(call, from));
		Frames.Step(5);
	}

	static OrderData.FRIEND_RESULT Ask(Someone who)
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderFriendReq(new List<ulong> { who.id });
		Assert.True(Answered("friend_data/request_friend", from));
		return Assert.Single(Status.orderFriendReq);
	}

	static List<OrderData.FRIEND_RESULT> Accept(params Someone[] who)
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderFriendAccept(who.Select(w => w.id).ToList());
		Assert.True(Answered("friend_data/accept_friend", from));
		return Status.orderFriendAdmit;
	}

	static List<PlayerData.Friend> List(string call, System.Action request)
	{
		int from = GameServerProcess.Lines().Length;
		request();
		Assert.True(Answered(call, from));
		return call.EndsWith("accept_list") ? Status.playerAcceptFriends : call.EndsWith("request_list") ? Status.playerRequestFriends : call.EndsWith("data_list") ? Status.playerFriends : Status.findFriends;
	}

	static List<PlayerData.Friend> Friends() { return List("friend_data/get_friend_data_list", () => Requests.RequestPlayerFriends(false, true)); }

	static List<PlayerData.Friend> Pending() { return List("friend_data/get_friend_accept_list", () => Requests.RequestPlayerAcceptFriends(false, true)); }

	[Fact]
	public void AFriendFoundByPublicIdIsAskedAndAccepts()
	{
		Someone alice = SignUp("Alice");
		Someone bob = SignUp("Bob");
		FriendMainController screen = Screen();
		Field<UIInput>(screen, "m_searchInput").value = alice.publicId;
		int from = GameServerProcess.Lines().Length;
		Press(screen.transform.Find("SearchPanel/InputSearchButton"), screen.OnClickSearchButton);
		Assert.True(Answered("friend_data/find_friend_list_by_public_id", from));
		Frames.Step(5);
		Order(screen, Cell(screen, 0), "RightBtn", "friend_data/request_friend");
		Assert.Contains("發出好友申請。", Window(screen));
		Assert.Equal(alice.id, Assert.Single(Status.playerRequestFriends).id);

		alice.Act();
		screen = Screen("FriendMenuPanelOfAlice");
		Assert.True(screen.transform.Find("TabPending/Badge").gameObject.activeSelf);   // a new request
		UIButton.current = screen.transform.Find("TabPending").GetComponent<UIButton>() ?? screen.transform.Find("TabPending").gameObject.AddComponent<UIButton>();
		screen.OnClickTab();
		Frames.Step(5);
		Order(screen, Cell(screen, 1), "RightBtn", "friend_data/accept_friend");   // the list's first cell is its reject-all row
		Assert.Contains("承認 [-][ED549B]Bob", Window(screen));
		Assert.Equal(bob.id, Assert.Single(Status.playerFriends).id);

		bob.Act();
		PlayerData.Friend friend = Assert.Single(Friends());
		Assert.Equal(alice.id, friend.id);
		Assert.True(friend.isNew);
	}

	// Asked twice, or asked back, a request is already waiting; friends are asked no more; a rejected request and a
	// removed friend are gone on both sides. The searches find players by name and, by level, those not yet tied.
	[Fact]
	public void RequestsWaitUntilAnsweredAndEndOnBothSides()
	{
		string tag = System.Guid.NewGuid().ToString("N").Substring(0, 6);   // the server keeps the players of other tests
		Someone alice = SignUp("Alice" + tag);
		Someone bob = SignUp("Bob" + tag);
		Someone carol = SignUp("Carol" + tag);
		System.Func<ulong[]> auto = () => List("friend_data/find_auto_friend_list", () => Requests.RequestFindAutoFriends()).Select(f => f.id).ToArray();
		Assert.Contains(alice.id, auto());
		Assert.Equal(OrderData.FRIEND_RESULT.SUCCESS, Ask(alice));
		Assert.DoesNotContain(alice.id, auto());   // asked already
		Assert.Contains(bob.id, auto());
		Assert.Equal(alice.id, Assert.Single(List("friend_data/find_friend_list_by_name", () => Requests.RequestFindFriendsByName("ice" + tag))).id);
		bob.Act();
		Assert.Equal(OrderData.FRIEND_RESULT.SUCCESS, Ask(alice));
		Assert.Equal(OrderData.FRIEND_RESULT.REQUESTED, Ask(alice));

		alice.Act();
		Assert.Equal(OrderData.FRIEND_RESULT.REQUESTED, Ask(bob));   // Bob's request waits for her
		Assert.Equal(2, Pending().Count);
		Assert.Equal(new[] { OrderData.FRIEND_RESULT.SUCCESS }, Accept(bob));
		Assert.Equal(new[] { OrderData.FRIEND_RESULT.ALREADY }, Accept(bob));
		Assert.Equal(OrderData.FRIEND_RESULT.ALREADY, Ask(bob));
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderFriendReject(new List<ulong> { carol.id });
		Assert.True(Answered("friend_data/reject_friend", from));
		Assert.Empty(Pending());

		carol.Act();
		Assert.Empty(List("friend_data/get_friend_request_list", () => Requests.RequestPlayerRequestFriends(true)));
		bob.Act();
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderFriendDel(new List<ulong> { alice.id });
		Assert.True(Answered("friend_data/remove_friend", from));
		Assert.Equal(OrderData.FRIEND_RESULT.SUCCESS, Assert.Single(Status.orderFriendDel));
		Assert.Empty(Friends());
		alice.Act();
		Assert.Empty(Friends());
	}

	// Two players become friends only while both have room: friend_max of their level (10 at level 1).
	[Fact]
	public void FriendsAreHeldToTheLevelsFriendMax()
	{
		Someone alice = SignUp("Alice");
		var others = Enumerable.Range(1, 11).Select(i => SignUp("Fan" + i)).ToList();
		foreach (Someone fan in others)
		{
			fan.Act();
			Assert.Equal(OrderData.FRIEND_RESULT.SUCCESS, Ask(alice));
		}
		alice.Act();
		List<OrderData.FRIEND_RESULT> accepted = Accept(others.ToArray());
		Assert.Equal(Enumerable.Repeat(OrderData.FRIEND_RESULT.SUCCESS, 10).Append(OrderData.FRIEND_RESULT.OVER_BY_SELF), accepted);
		Assert.Equal(10, Status.playerState.friendMax);
		Assert.Equal(10, Friends().Count);
		Someone last = others[10];
		Assert.Single(Pending());
		last.Act();
		Assert.Equal(OrderData.FRIEND_RESULT.REQUESTED, Ask(alice));
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderFriendCancel(new List<ulong> { alice.id });
		Assert.True(Answered("friend_data/cancel_friend", from));
		Assert.Equal(OrderData.FRIEND_RESULT.OVER_BY_FRIEND, Ask(alice));
		alice.Act();
		Assert.Equal(OrderData.FRIEND_RESULT.OVER_BY_SELF, Ask(last));
	}

	// The device's saved data (its player) kept aside, and put back: the Player started again on Home as that player.
	static void Keep(string who) { CopyFolder(Frames.SaveFolder, Frames.SaveFolder + "-" + who); }

	static void Use(string who)
	{
		Host.Reset();
		Directory.Delete(Frames.SaveFolder, true);
		CopyFolder(Frames.SaveFolder + "-" + who, Frames.SaveFolder);
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("Home");
		Assert.True(Answered("home_scene/index", from));
		Frames.Step(60);
	}

	static void CopyFolder(string from, string to)
	{
		if (Directory.Exists(to)) Directory.Delete(to, true);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
	}

	// The friend screen from Home's menu, settled on its first tab.
	static void OpenFriends()
	{
		Frames.Tap("SetChangeFriend");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<FriendMainController>() != null && Field<object>(TitleTests.Find<FriendMainController>(), "m_connectStatus").ToString() == "NONE" && !Requests.GetIsRequesting()));
		Frames.Step(30);
	}

	// Text typed into the search and searched; the answer of the search by public id, then that by name.
	static string[] Search(string text)
	{
		int from = GameServerProcess.Lines().Length;
		Device.Line("type SearchInputPanel/TextInput/Input " + text);
		Frames.Tap("OnClickSearchButton", "SearchPanel/InputSearchButton");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<FriendMainController>().transform.Find("InfoPanel").gameObject.activeSelf && !Requests.GetIsRequesting()));
		Frames.Step(30);
		return GameServerProcess.Lines().Skip(from).Where(l => l.Contains(" friend_data/find_")).ToArray();
	}

	// A row's button pressed, the confirm window's right button, then its result closed; the server's line.
	static string Confirm(int cell, string button, string call)
	{
		int from = GameServerProcess.Lines().Length;
		Device.Line("@Cell_" + cell + "/contents/" + button);
		Frames.Step(30);
		Frames.Tap("OnClickWindowButton", "CmnWindowPanel/BaseSprite/RightBtn");
		Assert.True(Answered(call, from));
		Frames.Step(30);
		Frames.Tap("OnClickWindowButton", "CmnWindowPanel/BaseSprite/CenterBtn");
		Frames.Step(30);
		return GameServerProcess.Calls(call, from)[0];
	}

	// By the Player's taps: from Home's menu, Bob finds Alice by her typed name and by her typed public id and
	// asks her, as Carol does; Alice accepts Bob, rejects Carol, then removes Bob.
	[Fact]
	public void FriendsFoundByTypingAreAskedAcceptedRejectedAndRemoved()
	{
		string tag = System.Guid.NewGuid().ToString("N").Substring(0, 6);   // the server keeps the players of other tests
		StoryMainTests.Home(1, "Alice" + tag);
		string alice = Status.playerBasic.publicId;
		long aliceId = Status.playerBasic.id;
		Keep("alice");
		foreach (string name in new[] { "Carol", "Bob" })
		{
			StoryMainTests.Home(1, name + tag);
			OpenFriends();
			Frames.Tap("OnClickTab", "TabSearch");
			Frames.Step(30);
			if (name == "Bob")
			{
				Assert.EndsWith("(\"Alice" + tag + "\": 1 found)", Search("Alice" + tag).Last());
				Device.Line("@Cell_1/contents/SubButton");   // the row after the found: search again
				Frames.Step(30);
			}
			Assert.EndsWith("(" + alice + ": 1 found)", Assert.Single(Search(alice)));
			Assert.EndsWith("(" + aliceId + " SUCCESS)", Confirm(0, "RightBtn", "friend_data/request_friend"));
		}
		Use("alice");
		OpenFriends();
		Frames.Tap("OnClickTab", "TabPending");
		Frames.Step(30);
		System.Func<string, int> row = name => Status.playerAcceptFriends.FindIndex(f => f.name == name + tag) + 1;   // the first row rejects all
		Assert.Equal(2, Status.playerAcceptFriends.Count);
		Assert.EndsWith("SUCCESS)", Confirm(row("Bob"), "RightBtn", "friend_data/accept_friend"));
		Assert.EndsWith("SUCCESS)", Confirm(row("Carol"), "LeftBtn", "friend_data/reject_friend"));
		Assert.Empty(Status.playerAcceptFriends);
		Frames.Tap("OnClickTab", "TabHave");
		Frames.Step(30);
		Assert.Equal("Bob" + tag, Assert.Single(Status.playerFriends).name);
		Assert.EndsWith("SUCCESS)", Confirm(0, "RightBtn", "friend_data/remove_friend"));
		Assert.Empty(Status.playerFriends);
	}
}
