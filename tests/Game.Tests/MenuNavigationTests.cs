// The common menu's navigation (MenuCommonDisp): a footer or header button fades to its scene by LEVEL_ID, and
// the back button returns to the last level remembered, which the pass-through levels (the shops, cast tree,
// rhythm) never are. Through the Player's start from Home (its test login), the server stand-in and taps.
using UnityEngine;
using Xunit;
using static TitleTests;

public class MenuNavigationTests
{
	[Fact]
	public void FooterAndBackButtonsFollowTheRememberedLevels()
	{
		HomeTests.NewPlayerHome();
		Frames.Step(60);

		Frames.Tap("OnClickStorySel");
		Assert.True(Frames.StepUntil(() => Find<StoryMainController>() != null));
		Frames.Step(60);
		Frames.Tap("OnClickShopBtn");
		Assert.True(Frames.StepUntil(() => Find<ShopAllTopController>() != null));
		Frames.Step(60);
		Frames.Tap("OnClickReturn");
		Assert.True(Frames.StepUntil(() => Find<StoryMainController>() != null));
		Assert.Equal(MenuCommonDisp.LEVEL_ID.STORY_MAIN, MenuCommonDisp.GetLastSeqLevel());
	}

	// The menu dialog's entries (each takes an optional isMuteSE) reach their scenes: friends (EtcMenu), the event
	// rewards, the backstage and a friend's theatre.
	[Fact]
	public void MenuEntriesReachTheirScenes()
	{
		CardFlow.StarterCastIn("Home", "home_scene/index");
		foreach (var (entry, scene) in new[] { ("SetChangeFriend", typeof(EtcMenuMainController)), ("SetChangeEventReward", typeof(EventRewardMainController)),
			("SetChangeBackstage", typeof(BackstageController)), ("SetChangeHomeFriend", typeof(FriendTheatreController)) })
		{
			HomeTests.MenuUp();
			Frames.Tap(entry);
			Assert.True(Frames.StepUntil(() => Object.FindObjectOfType(scene) != null), entry);
		}
	}
}
