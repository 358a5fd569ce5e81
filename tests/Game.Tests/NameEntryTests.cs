// Name entry (TutorialNameEntry): the opening story, then the player's name, through the Player's start, the
// server stand-in and taps as the Player sends them.
using UnityEngine;
using Xunit;
using static TitleTests;

public class NameEntryTests
{
	// A new player past the title, the opening story played through, the name entry shown.
	static NameEntryBase NameEntry()
	{
		PlayerAt(PlayerData.TutorialMainID.NONE);
		Assert.True(TapToStart(typeof(TutorialNameEntryController)));
		Transform main = Find<TutorialNameEntryMain>().transform;
		StorySceneMain story = main.Find("StoryScenePrefab").GetComponent<StorySceneMain>();
		Assert.True(Frames.StepUntil(() => !story.FadeMaskFull.activeSelf));   // the story has begun
		Assert.True(Frames.StepUntil(() => { Frames.Tap("TapTextArea"); return !story.gameObject.activeSelf; }));
		NameEntryBase entry = main.Find("NameEntryBase").GetComponent<NameEntryBase>();
		Assert.True(Frames.StepUntil(() => entry.HeroineBase.activeSelf));
		return entry;
	}

	[Fact]
	public void NameReachesTheServerAndTheFirstRhythmTutorialFollows()
	{
		int from = GameServerProcess.Lines().Length;
		NameEntryBase entry = NameEntry();
		entry.nameInput.value = "Aoi";
		Frames.Tap("OnClickNemeEntryDecide");   // the keyboard's submit
		Frames.Answer();
		Assert.True(Frames.StepUntil(() => Find<Rhythm.RhythmController>() != null));
		Assert.Contains("(MAIN 101", Assert.Single(GameServerProcess.Calls("story_data/finish_story", from)));
		Assert.Single(GameServerProcess.Calls("user_data/entry_player_name_both", from));
		Assert.Equal("Aoi", Singleton<UserStatus>.GetInstance().playerBasic.name);
		Assert.True(Frames.StepUntil(() => Singleton<UserStatus>.GetInstance().GetNowTutorialMain() == PlayerData.TutorialMainID.MAIN002));
	}

	// The name as the confirmation shows it (and its decide button sends it): blank takes the default name, a long one
	// is cut to eight characters, one holding NGUI markup or an NG word of the master (1000) is refused after the
	// confirmation, in the error dialog (the word marked red), with nothing sent.
	[Fact]
	public void BlankNameTakesTheDefaultLongNameIsCutAndMarkupIsRefused()
	{
		int from = GameServerProcess.Lines().Length;
		NameEntryBase entry = NameEntry();
		TutorialNameEntryController controller = Find<TutorialNameEntryController>();
		System.Func<string, string> confirm = typed =>
		{
			entry.nameInput.value = typed;
			Frames.Tap("OnClickNemeEntryDecide");
			Frames.Step(30);
			return controller.GetDialogCtrl().transform.Find("DialogPanel/InfoDialogBase/MsgLabel").GetComponent<UILabel>().text;
		};

		Assert.Equal("確認使用\n真戸香 嗎？", confirm(" 　 "));
		Frames.Tap("Close", "DialogPanel/InfoDialogBase/CancelBtn");
		Assert.True(Frames.StepUntil(() => !controller.GetDialogCtrl().gameObject.activeSelf));

		Assert.Equal("確認使用\n[b]Aoi 嗎？", confirm("[b]Aoi"));
		Frames.Tap("Close", "DialogPanel/InfoDialogBase/DecideBtn");
		Frames.Step(60);
		Assert.True(controller.GetErrorCtrl().gameObject.activeSelf);
		Assert.False(controller.GetDialogCtrl().gameObject.activeSelf);
		Assert.Empty(GameServerProcess.Calls("user_data/entry_player_name_both", from));
		Assert.Null(Find<Rhythm.RhythmController>());

		Frames.Tap("Close", "DialogPanel/InfoDialogBase/DecideBtn");   // the error's OK
		Assert.True(Frames.StepUntil(() => !controller.GetErrorCtrl().gameObject.activeSelf));
		confirm("我是管理員");
		Frames.Tap("Close", "DialogPanel/InfoDialogBase/DecideBtn");
		Assert.True(Frames.StepUntil(() => controller.GetErrorCtrl().gameObject.activeSelf));
		Assert.Contains("[ff0000]管理員[-]", controller.GetErrorCtrl().transform.Find("DialogPanel/InfoDialogBase/MsgLabel").GetComponent<UILabel>().text);
		Assert.Empty(GameServerProcess.Calls("user_data/entry_player_name_both", from));

		Assert.Equal("確認使用\nABCDEFGH 嗎？", confirm("ABCDEFGHIJ"));
	}
}
