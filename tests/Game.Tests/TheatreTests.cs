// The theatre and a friend's theatre, from Home by the Player's taps, against the server stand-in: the
// theatre shows its layout and its seats (friends, then other players), an avatar the player lacks is bought for its
// emotional points, its fruits are harvested by a drag; a friend's theatre is visited from the theatre's friend list
// and cheered with a stamp.
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;

public class TheatreTests
{
	// The theatre from Home's button, settled in its main mode; its first visit's tutorial (TutorialTheatre) taken
	// as done.
	internal static TheatreController Theatre()
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderUpdateTutorialMini((PlayerData.TutorialMiniID)MiniTutorialCtrl.TYPE.THEATRE, true);
		Assert.True(Answered("user_data/update_tutorial_mini", from));
		Frames.Tap("OnClickTheatre");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<TheatreController>()?.TheaterMode == TheatreController.THEATER_MODE.MAIN && !Requests.GetIsRequesting()));
		return TitleTests.Find<TheatreController>();
	}

	static void Mode(TheatreController theatre, TheatreController.THEATER_MODE mode)
	{
		Assert.True(Frames.StepUntil(() => theatre.TheaterMode == mode && !Requests.GetIsRequesting()));
	}

	// The layout opened, its first stage picked and the next button pressed: back on the layout.
	static void PickFirstStage(TheatreController theatre)
	{
		Frames.Tap("OnClickLayout");
		Mode(theatre, TheatreController.THEATER_MODE.LAYOUT);
		Frames.Tap("OnDecideAvator", "AvatorSelect/LayoutPanel/avatorFrame_0_0");
		Mode(theatre, TheatreController.THEATER_MODE.LAYOUT_INTERIOR);
		Frames.Tap("OnClickBtnNext");
		Mode(theatre, TheatreController.THEATER_MODE.LAYOUT);
	}

	[Fact]
	public void TheatreShowsItsLayoutAndSeatsAndBuysAnAvatar()
	{
		string tag = System.Guid.NewGuid().ToString("N").Substring(0, 6);
		StoryMainTests.Home(1, "Alice" + tag);
		StoryMainTests.Home(1, "Bob" + tag);
		TheatreController theatre = Theatre();
		Assert.Equal(1001, Status.theatreDeck.stageId);
		VisitorMain[] seats = Object.FindObjectsOfType<VisitorMain>();
		Assert.Equal(30, seats.Length);
		Assert.Equal(VisitorData.VISITOR_TYPE.OTHER, seats.Single(s => s.GetVisitorData().name == "Alice" + tag).GetVisitorData().visitorType);

		// the layout: the stage the player lacks (1002, 100 EP) picked, taken, the layout decided and the purchase OK'd
		int from = GameServerProcess.Lines().Length;
		PickFirstStage(theatre);
		Frames.Tap("OnClickBtnDecide");
		Mode(theatre, TheatreController.THEATER_MODE.LAYOUT_CHECK);
		Frames.Step(30);   // the purchase dialog opens
		Frames.Tap("OnClickPositive");
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("theatre_avatar/change_avatar_deck", from).Length == 1 && Status.playerState.emotional == 200));
		Assert.EndsWith("(stage 1002, wall 2001, floor 3001, chair 4001, bought 1002 for EP 100)", GameServerProcess.Calls("theatre_avatar/change_avatar_deck", from)[0]);
	}

	// A view hidden and shown again while it still fades out stays shown: the idol comment, on a quick return from
	// the theatre look; the layout's avatar list, after a pick and the next button, when the look button hides it.
	[Fact]
	public void ViewShownAgainWhileHidingStaysOn()
	{
		StoryMainTests.Home(1);
		TheatreController theatre = Theatre();
		Frames.Step(120);
		Frames.Tap("OnClickTheaterLook");
		Mode(theatre, TheatreController.THEATER_MODE.THEATER_LOOK);
		Frames.Tap("OnTouchTheaterLookReturn");
		Mode(theatre, TheatreController.THEATER_MODE.MAIN);
		Frames.Step(120);
		Assert.True(((TweenAlphaDisp)typeof(TheatreController).GetField("m_dispIdolComment", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(theatre)).gameObject.activeSelf);

		PickFirstStage(theatre);
		Frames.Step(120);
		Frames.Tap("OnClickBtnLook");
		Mode(theatre, TheatreController.THEATER_MODE.LAYOUT_LOOK);
		Frames.Step(120);
		Assert.True(TitleTests.Find<LayoutMain>().GetDispAvatorSelect().gameObject.activeSelf);
	}

	// The fruits of the first three seats, harvested by one drag across them: their seats sent, their points stored.
	[Fact]
	public void FruitsDraggedAcrossAreHarvested()
	{
		StoryMainTests.Home(1);
		Theatre();
		Assert.True(Frames.StepUntil(() => Object.FindObjectsOfType<FruitMain>().Length == 30 && AssetbundleLoader.getInstance().isLoaded("theatre_star_common"), 10));
		int from = GameServerProcess.Lines().Length, ep = Status.playerState.emotional;
		foreach (string line in new[] { "press Visitor_0/Fruit", "drag 110 0", "drag 110 0", "release" })
		{
			TutorialChainTests.Post(line);
			Frames.Step(5);
		}
		Assert.True(Answered("theatre_visitor/harvest_spectator_list", from));
		Assert.EndsWith("(seats 1,2,3: EP +30 -> " + (ep + 30) + ")", GameServerProcess.Calls("theatre_visitor/harvest_spectator_list", from)[0]);
	}

	// Bob, Alice's friend, goes from his theatre's friend list to hers, where his cheer leaves its stamp and
	// gives him gacha points.
	[Fact]
	public void FriendsTheatreIsVisitedFromTheFriendListAndCheered()
	{
		string tag = System.Guid.NewGuid().ToString("N").Substring(0, 6);
		StoryMainTests.Home(1, "Alice" + tag);
		Ralnezo.CmnAccount.SessionKey alice = Status.sKey;
		ulong aliceId = (ulong)Status.playerBasic.id;
		StoryMainTests.Home(1, "Bob" + tag);
		Ralnezo.CmnAccount.SessionKey bob = Status.sKey;
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderFriendReq(new System.Collections.Generic.List<ulong> { aliceId });   // friends already
		Assert.True(Answered("friend_data/request_friend", from));
		Status.sKey = alice;
		Requests.RequestOrderFriendAccept(new System.Collections.Generic.List<ulong> { (ulong)Status.playerBasic.id });
		Assert.True(Answered("friend_data/accept_friend", from));
		Status.sKey = bob;

		TheatreController theatre = Theatre();
		Frames.Tap("OnClickFriendGo");
		Mode(theatre, TheatreController.THEATER_MODE.FRIENDGO);
		Frames.Step(60);
		from = GameServerProcess.Lines().Length;
		Device.Line("@Cell_0/contents/VisitBtn");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<FriendTheatreStampSelectMain>() != null && Status.visitFriend != null && !Requests.GetIsRequesting(), 30));
		Assert.EndsWith("(friend " + aliceId + ")", Assert.Single(GameServerProcess.Calls("theatre_friend/visit_friend_theatre", from)));
		Frames.Step(60);
		for (int i = 0; i < 3; i++)   // cheer, cancel, cheer: one frame per stamp
		{
			Frames.Tap("OnClickedCheer");
			Frames.Step(30);
		}
		Assert.Equal(Status.cheerStampAssetList.Count, TitleTests.Find<FriendTheatreStampSelectMain>().transform.Find("LayoutPanel").Cast<Transform>().Count(t => t.name != "LayoutFrame"));
		Frames.Tap("OnClickTapArea");
		Assert.True(Answered("theatre_friend/cheer_friend_theatre", from));
		Assert.EndsWith(", gave GACHA x10)", GameServerProcess.Calls("theatre_friend/cheer_friend_theatre", from)[0]);
		Assert.Equal(10, Status.orderCheer.assets.Single().assetNum);
	}
}
