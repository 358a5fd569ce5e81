// Title, the terms/policy notice, maintenance, version-up and date change, through the Player's start,
// the server stand-in (restarted with its settings where a job needs one) and taps as the Player sends them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Step = PlayerData.TutorialMainID;

public class TitleTests
{
	internal static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	// A player whose tutorial has reached the step, on the title with its master data set up.
	internal static void PlayerAt(Step step)
	{
		GameServerProcess.FirstRun();
		Assert.True(GameServerProcess.StepToTitle());
		if (step == Step.NONE) return;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(step, false, true, true);
		Assert.True(Frames.StepUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		GameServerProcess.NextRun();
		Assert.True(GameServerProcess.StepToTitle());
	}

	// The title's tap, and what follows until the scene opens.
	internal static bool TapToStart(Type scene)
	{
		Frames.Tap("SetSkipMain");
		return StartsInto(scene);
	}

	// Steps until the title opens the scene, with an OK to the download window once it has opened to ask.
	internal static bool StartsInto(Type scene)
	{
		int shown = 0;
		return Frames.StepUntil(() =>
		{
			CommonDialogCtrl ask = Find<TitleController>()?.m_downloadDisp.m_loadStartWindow;
			if (ask != null && ask.gameObject.activeInHierarchy && ++shown == 30) Frames.Tap("Close", "DialogPanel/InfoDialogBase/DecideBtn");
			return UnityEngine.Object.FindObjectOfType(scene) != null;
		}, 60);
	}

	[Theory]
	[InlineData(Step.NONE, typeof(TutorialNameEntryController), 0)]
	[InlineData(Step.MAIN002, typeof(Rhythm.RhythmController), 1)]
	[InlineData(Step.MAIN004, typeof(TutorialCastSelectController), 0)]
	[InlineData(Step.MAIN005, typeof(Rhythm.SelMusicalManager), 2)]
	[InlineData(Step.MAIN006, typeof(TutorialHomeController), 0)]
	[InlineData(Step.MAIN007, typeof(HomeController), 0)]
	public void TapOnTitleOpensTheSceneOfThePlayersTutorialStep(Step step, Type scene, int tutorialType)
	{
		PlayerAt(step);
		int from = GameServerProcess.Lines().Length;
		Assert.True(TapToStart(scene));
		Assert.Null(Find<TitleController>());
		if (tutorialType > 0)   // the rhythm scenes take the tutorial type the title sets
			Assert.Equal(tutorialType, scene.GetField("m_tutorialMode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UnityEngine.Object.FindObjectOfType(scene)));
		// a new player is made and its tutorial begun (MAIN001) on the way, its answer coming as the scene opens
		Assert.True(Frames.StepUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.Equal(step == Step.NONE ? 1 : 0, GameServerProcess.Calls("user_data/create_user", from).Length);
		Assert.Equal(step == Step.NONE ? 1 : 0, GameServerProcess.Calls("user_data/update_tutorial_main", from).Length);
		if (scene == typeof(TutorialCastSelectController))
			Assert.Equal(TutorialCastSelectController.CAST_SELECT_MODE.SELECT, Find<TutorialCastSelectController>().startMode);
	}

	// A server under maintenance answers 503, to Boot's first call (before any key) or to the title's own: Title
	// opens the maintenance page and asks for nothing more; closing the page boots again.
	[Theory]
	[InlineData("ralnezo/connector")]
	[InlineData("user_data/get_basic")]
	public void MaintenanceOpensItsPageOnTitleAndClosingItBootsAgain(string call)
	{
		GameServerProcess.MaintenanceNext = call;
		GameServerProcess.FirstRun();
		Assert.True(Frames.StepUntil(() => Find<TitleController>() != null));
		Assert.True(Frames.StepUntil(() => Find<TitleController>().IsOpenMentenanceWeb()));
		Assert.True(Frames.StepUntil(() => Find<TitleController>().m_webview.IsActive()));
		Frames.Step(60);   // its close button works once it has opened
		Assert.True(Frames.StepUntil(() => WebGUI.isReady()));   // and the page has loaded
		Assert.Null(Singleton<UserStatus>.GetInstance().playerBasic);
		Assert.Equal(call == "ralnezo/connector", Singleton<UserStatus>.GetInstance().sKey == null);

		Frames.Tap("Close");
		Assert.True(Frames.StepUntil(() => Find<Boot>() != null));
		Assert.True(GameServerProcess.StepToTitle());
	}

	// A client older than the server allows (1004: its --min-version) cannot start: the title's buttons come up
	// without the master data, and its tap only opens the update window with the server's message; its 更新 button
	// opens the store and leaves the window open.
	[Fact]
	public void OutdatedClientsTapOnlyOpensTheUpdateWindow()
	{
		using (GameServerProcess.Restarted("--min-version", "2.3.5"))
		{
			int boot = GameServerProcess.Lines().Length;
			GameServerProcess.FirstRun();
			Assert.True(Frames.StepUntil(() => Find<TitleController>()?.m_goMainBtns.activeSelf == true, 30));
			Assert.Contains("game 2.3.4, platform 0, older than 2.3.5: version-up", Assert.Single(GameServerProcess.Calls("ralnezo/connector", boot)));
			int from = GameServerProcess.Lines().Length;
			Frames.Tap("SetSkipMain");
			Assert.True(Frames.StepUntil(() => SystemDialogController.GetInstance().IsActiveDialog()));
			Assert.Equal("有新版本，請更新至最新版本。", SystemDialogController.GetInstance().m_DialogMsgLabel.text);
			Frames.Step(120);
			Assert.NotNull(Find<TitleController>());
			Assert.Empty(GameServerProcess.Calls("user_data/update_tutorial_main", from));
			Frames.Answer("Decide1Btn");   // 更新: the store's page, and the window again, still counted open
			Frames.Step(60);
			Assert.True(SystemDialogController.GetInstance().m_DialogCtrl.gameObject.activeInHierarchy && SystemDialogController.GetInstance().IsActiveDialog());
		}
	}

	// The server's day changes (its --date-change, now) while the player is at Home: song select's first call is
	// refused with 1102, and the dialog's button leads Home.
	[Fact]
	public void DateChangeInSongSelectLeadsHome()
	{
		HomeTests.NewPlayerHome();
		long loggedIn = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.True(Frames.StepUntil(() => DateTimeOffset.UtcNow.ToUnixTimeSeconds() > loggedIn));   // a second later than the login
		// Home's last call, its banners, answered before the server stops
		Assert.True(Frames.StepUntil(() => Singleton<UserStatus>.GetInstance().bannerList != null && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		using (GameServerProcess.Restarted("--date-change", DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(8)).ToString("HH:mm:ss")))
		{
			Frames.Tap("OnClickMusicSel");
			Assert.True(Frames.StepUntil(() => Find<Rhythm.SelMusicalManager>() != null));
			SystemDialogController dialog = SystemDialogController.GetInstance();
			Assert.True(Frames.StepUntil(() => dialog.IsActiveDialog()));
			Assert.Equal("日期更新。\n次到HOME畫面。", dialog.m_DialogMsgLabel.text);   // song select's, not Home's
			Frames.Answer();
			Assert.True(Frames.StepUntil(() => Find<HomeController>() != null));
		}
	}

	// The title's buttons come up with its sponsor logos (and title voice) once the master data are set up; a
	// higher asset version from the server (its --asset-version) cleans the asset bundle cache, the version kept; the
	// terms button opens its page.
	[Fact]
	public void TitleButtonsComeUpAndARisenAssetVersionCleansTheCache()
	{
		using (GameServerProcess.Restarted("--asset-version", "3"))
		{
			GameServerProcess.FirstRun();
			TitleController title = null;
			Assert.True(Frames.StepUntil(() => (title = Find<TitleController>()) != null));
			Assert.False(title.m_goMainBtns.activeSelf || title.m_goMainLogos.activeSelf);
			Assert.True(Frames.StepUntil(() => title.m_goMainBtns.activeSelf, 30));
			Assert.True(title.m_uIMasterController.IsSetupComplete && title.m_goMainLogos.activeSelf && title.m_goMainNewuserTop.activeSelf);
			Assert.Equal(3, PlayerPrefs.GetInt("CleanAssetbundleVersion"));
			Frames.Tap("OnClickOpenTerms");
			Frames.Step(60);
			Assert.True(Frames.StepUntil(() => WebGUI.isReady()));
		}
	}

	// Boot does not wait for the login before it opens Title; Title stays still until the key comes.
	[Fact]
	public void TitleWaitsForTheSessionKey()
	{
		PlayerAt(Step.NONE);
		Ralnezo.CmnAccount.SessionKey key = Singleton<UserStatus>.GetInstance().sKey;
		Singleton<UserStatus>.GetInstance().sKey = null;
		Host.LoadScene("Title");
		int from = GameServerProcess.Lines().Length;
		Frames.Step(60);
		Assert.False(Find<TitleController>().m_goLogo.activeSelf || Find<TitleController>().m_goMain.activeSelf);
		Assert.Empty(GameServerProcess.Calls("user_data/get_basic", from));
		Singleton<UserStatus>.GetInstance().sKey = key;
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/get_basic", from).Length == 1));
	}

	// The server with a notice (the privacy policy's, id 7) in its master file's notice table, until disposed.
	internal static IDisposable NoticeServer()
	{
		string file = Frames.SaveFolder + "-master.json";
		JsonNode master = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "master.json")));
		master["tables"].AsArray().First(t => (string)t["name"] == "notice")["v"].AsArray().Add(new JsonArray("7", "隱私權政策", "更新"));
		File.WriteAllText(file, master.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		return GameServerProcess.Restarted("--master", file);
	}

	// A new player on the title (of a NoticeServer), tapped until the notice shows. from: the server log's length
	// before.
	internal static CommonDialogCtrl NoticeShown(out int from)
	{
		PlayerAt(Step.NONE);
		from = GameServerProcess.Lines().Length;
		CommonDialogCtrl notice = Find<TitleController>().m_informWarnCommonDialogCtrl;
		Frames.Tap("SetSkipMain");
		Assert.True(Frames.StepUntil(() => notice.gameObject.activeSelf));
		return notice;
	}

	// A notice in the player's basic data is shown before the download; the server is told it was read only
	// when its box is ticked, and the game goes on either way.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NoticeIsAcknowledgedOnlyWhenTickedAndNeverHoldsTheGame(bool ticked)
	{
		using IDisposable server = NoticeServer();
		CommonDialogCtrl notice = NoticeShown(out int from);
		Assert.Equal("隱私權政策", notice.transform.Find("DialogPanel/InfoDialogBase/TitleLabel").GetComponent<UILabel>().text);
		Frames.Step(30);
		if (ticked) Frames.Tap("OnClickInformWarnDialogCheckBoxClick");
		Frames.Tap("OnClickInformWarnDialogOK");
		Assert.True(Frames.StepUntil(() => !notice.gameObject.activeSelf));
		if (ticked)   // the call is sent (InformWarnTests follows it to its answer and the title going on)
			Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/set_inform_warn_received", from).Length == 1));
		else
		{
			Assert.True(StartsInto(typeof(TutorialNameEntryController)));
			Assert.Empty(GameServerProcess.Calls("user_data/set_inform_warn_received", from));
		}
	}
}
