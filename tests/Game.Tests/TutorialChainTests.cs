// The tutorial from its first song to Home, by the Player's taps: the song left for the tutorial's
// next story (TutorialStory2), the first cast chosen; the song select's guide; TutorialHome to Home; the first theatre
// visit. A press or release is posted to the frame loop as the Player posts every line (Input reports it that frame).
using System.Reflection;
using UnityEngine;
using Xunit;
using static TitleTests;
using Step = PlayerData.TutorialMainID;

public class TutorialChainTests
{
	internal static void Post(string line) { Host.Post(() => Device.Line(line)); }

	static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

	// A new player with the starter cast (character 1 leads) whose tutorial has reached the step, on the title.
	static void StarterCastAt(Step step)
	{
		GameServerProcess.FirstRun();
		Assert.True(GameServerProcess.StepToTitle());
		MonoSingleton<RequestManager>.GetInstance().RequestOrderCreateCardDeck(1, false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(step, false, true, true);
		Assert.True(Frames.StepUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		GameServerProcess.NextRun();
		Assert.True(GameServerProcess.StepToTitle());
	}

	[Fact]
	public void TutorialSongLeadsThroughTheNextStoryToTheFirstCast()
	{
		PlayerAt(Step.MAIN002);
		Assert.True(TapToStart(typeof(Rhythm.RhythmController)));
		int from = GameServerProcess.Lines().Length;
		// the practice left: the pause's dialog, its "challenge" button
		SimpleDialogCtrl dialog = (SimpleDialogCtrl)Field(Find<Rhythm.RhythmController>(), "m_dialogCtrl");
		Assert.True(Frames.StepUntil(() => { Frames.Tap("PauseStart"); return dialog.gameObject.activeSelf; }, 30));
		Frames.Step(30);
		Frames.Tap("@ContainerBtn/1");
		Assert.True(Frames.StepUntil(() => Find<TutorialStory2Controller>() != null, 30));

		StorySceneMain story = Find<StorySceneMain>();
		Assert.True(Frames.StepUntil(() => !story.FadeMaskFull.activeSelf));
		Assert.True(Frames.StepUntil(() => { Frames.Tap("TapTextArea"); return Find<TutorialCastSelectController>() != null; }, 30));
		Assert.Contains("(MAIN 102", Assert.Single(GameServerProcess.Calls("story_data/finish_story", from)));
		Assert.Equal(Step.MAIN004, Singleton<UserStatus>.GetInstance().GetNowTutorialMain());
		Assert.Equal(TutorialCastSelectController.CAST_SELECT_MODE.SELECT, Find<TutorialCastSelectController>().startMode);

		// the shown cast chosen, then the starter draw's scene
		Assert.True(Frames.StepUntil(() => Find<TutorialCastSelectMainBaseMain>()?.gameObject.activeInHierarchy == true));
		Frames.Tap("OnClickCastSelectDecide");
		Frames.Answer();
		Assert.True(Frames.StepUntil(() => Find<TutorialCastSelectController>()?.startMode == TutorialCastSelectController.CAST_SELECT_MODE.GACHA, 30));
		Assert.Single(GameServerProcess.Calls("card_deck/create_starter", from));
	}

	// The first cast is the one turned to: the second page's, character 2, leads the starter deck.
	[Fact]
	public void FirstCastIsTheOneTurnedTo()
	{
		PlayerAt(Step.MAIN004);
		Assert.True(TapToStart(typeof(TutorialCastSelectController)));
		int from = GameServerProcess.Lines().Length;
		Assert.True(Frames.StepUntil(() => Find<TutorialCastSelectMainBaseMain>()?.gameObject.activeInHierarchy == true));
		Frames.Tap("OnClickPageScrollNext");
		Frames.Step(60);
		Frames.Tap("OnClickCastSelectDecide");
		Frames.Answer();
		// both calls, answered in either order
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/set_leader_char", from).Length == 1 && GameServerProcess.Calls("card_deck/create_starter", from).Length == 1, 30));
		Assert.Contains("(character 2)", GameServerProcess.Calls("user_data/set_leader_char", from)[0]);
	}

	// The guide's messages move on by a press on the screen (Input's button down), and the guide then lets the
	// difficulty be changed.
	[Fact]
	public void SongSelectGuideMovesOnByPresses()
	{
		PlayerAt(Step.MAIN005);
		Assert.True(TapToStart(typeof(Rhythm.SelMusicalManager)));
		Rhythm.SelRhythmTutorialContoroller guide = Find<Rhythm.SelRhythmTutorialContoroller>();
		Assert.True(Frames.StepUntil(() => guide.isMsgWindowActive));
		Frames.Step(60);
		Assert.True(guide.isMsgWindowActive);
		Assert.True(Frames.StepUntil(() =>
		{
			if (Time.frameCount % 10 == 0) Post("press");
			if (Time.frameCount % 10 == 5) Post("release");
			return !guide.isMsgWindowActive;
		}));
		Assert.Equal("EXPLAN_DIFFICULT", Field(Find<Rhythm.SelRhythmMusicalController>(), "m_tutorialStep").ToString());
	}

	// TutorialHome's messages, each over the part it tells of (the mask layer), its reward dialog, then Home with MAIN007.
	[Fact]
	public void TutorialHomeLeadsToHome()
	{
		StarterCastAt(Step.MAIN006);
		Assert.True(TapToStart(typeof(TutorialHomeController)));
		Assert.True(Frames.StepUntil(() => Find<TutorialHomeBaseMain>() != null));
		TutorialHomeBaseMain home = Find<TutorialHomeBaseMain>();
		CommonDialogCtrl reward = (CommonDialogCtrl)Field(home, "m_rewardDialogCtrl");
		int sent = GameServerProcess.Calls("user_data/update_tutorial_main", 0).Length;
		System.Func<bool, bool> tapUntil = dialog => Frames.StepUntil(() =>
		{
			if (Time.frameCount % 20 == 0) Frames.Tap("OnClickTapArea");
			return dialog ? reward.gameObject.activeSelf : GameServerProcess.Calls("user_data/update_tutorial_main", 0).Length > sent;
		}, 40);
		int from = GameServerProcess.Lines().Length;
		Assert.True(tapUntil(true));
		Assert.True(((MaskLayerCtrl)Field(home, "m_maskLayerCtrl")).transform.Find("Up").GetComponent<UITexture>().height > 0);
		Frames.Answer();
		Assert.True(Frames.StepUntil(() => !reward.gameObject.activeSelf));
		Assert.True(tapUntil(false));
		Frames.Tap("OnClickTapArea");   // one more, while it leaves: the last message's step is not taken again
		Assert.True(Frames.StepUntil(() => Find<HomeController>() != null, 30));
		Assert.Single(GameServerProcess.Calls("user_data/update_tutorial_main", from));
		Assert.True(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(Step.MAIN007));
	}

	// The first theatre visit: TutorialTheatre's messages, its mini-tutorial flag, then the theatre.
	[Fact]
	public void FirstTheatreVisitShowsItsTutorialThenTheTheatre()
	{
		CardFlow.Home(1);
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("SetChangeTheatre");
		Assert.True(Frames.StepUntil(() => Find<TutorialMenuBaseMain>()?.gameObject.activeInHierarchy == true, 30));
		TutorialMenuBaseMain guide = Find<TutorialMenuBaseMain>();
		Assert.True(Frames.StepUntil(() =>
		{
			if (Time.frameCount % 20 == 0 && ((GameObject)Field(guide, "m_tapArea")).activeSelf) Frames.Tap("OnClickText");
			return Field(guide, "m_step").ToString() == "PLAY_WAIT";
		}, 30));
		Assert.Equal(4, Field(guide, "m_messageCount"));
		Assert.Single(GameServerProcess.Calls("user_data/update_tutorial_mini", from));
		Frames.Tap("OnClickSkip");
		Assert.True(Frames.StepUntil(() => Find<TheatreController>() != null, 30));
	}
}
