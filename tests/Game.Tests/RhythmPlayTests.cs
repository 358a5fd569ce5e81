// Song select, deck and guest, rhythm play, skills, continue, result, timing calibration: from Home (its test
// login) to the song select and the rhythm scene, against the server stand-in, by the lines the Player sends: the
// screens' taps, and presses on the lanes at the chart's notes (watched in-process to time them, as a player sees them).
using System.Linq;
using System.Reflection;
using Rhythm;
using UnityEngine;
using Xunit;
using static TitleTests;

public class RhythmPlayTests
{
	// A line as the Player sends it: at the start of the next frame (a press is then seen as it went down).
	static void Send(string line) { Host.Post(() => Device.Line(line)); }

	static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

	static string Step(RhythmController play) { return Field(play, "_m_step").ToString(); }

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	static bool Shown(string path) { return Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.activeInHierarchy && ("/" + PathOf(t)).EndsWith("/" + path)); }

	// A dialog's button tapped once the dialog has opened.
	static void Answer(string dialog, int button)
	{
		Assert.True(Frames.StepUntil(() => Object.FindObjectsOfType<SimpleDialogCtrl>().Any(d => ("/" + PathOf(d.transform)).EndsWith("/" + dialog)
			&& !d.GetComponent<TweenScale>().enabled && d.transform.localScale.x == 1f)));
		Send("@" + dialog + "/ContainerBtn/" + button);
		Frames.Step(1);
	}

	// The song list, once its opening effect has played (a new one, when the scene has loaded again).
	static SelRhythmMusicalController Listed(SelRhythmMusicalController was = null)
	{
		SelRhythmMusicalController list = null;
		Assert.True(Frames.StepUntil(() => (list = Find<SelRhythmMusicalController>()) != null && list != was && list.isStartEffectFinish, 30));
		return list;
	}

	// A new player with the starter cast, from Home on the song select: the song's data downloaded, its preview playing.
	static void SongSelect()
	{
		CardFlow.StarterCastIn("Home", "home_scene/index");
		System.IO.TextWriter console = System.Console.Out;
		var log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		Frames.Tap("OnClickMusicSel");
		SelRhythmMusicalController list;
		try { list = Listed(); }
		finally { System.Console.SetOut(console); }
		Assert.DoesNotContain("Exception: ", log.ToString());   // none as it opens (its footer's badge check among them)
		Frames.Tap("OnClickDownloadButton");
		Answer("m_cmnDialog", 1);
		Assert.True(Frames.StepUntil(() => Find<DownloadDispMain>()?.m_loadStartWindow.gameObject.activeInHierarchy == true));
		Frames.Answer();
		Listed(list);
		Assert.True(Frames.StepUntil(() => Find<SelRhythmSoundContoroller>().isPlaySoundFirst));
	}

	// The song's FULL part chosen and the first guest; the deck list shown.
	static void Guest()
	{
		Frames.Tap("ButtonDecideMusical", "ContainerPart/SpritePartPanel3");
		Assert.True(Frames.StepUntil(() => Shown("m_FriendPanel(Clone)/ButtonFriend") && !CardFlow.Requests.GetIsRequesting()));
		Frames.Tap("ButtonDecideFriend", "SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend");
		Assert.True(Frames.StepUntil(() => Shown("SelRhythmCasting") && !CardFlow.Requests.GetIsRequesting()));
		Frames.Step(60);
	}

	// The shown deck decided, the hints before a first play closed: the play.
	static RhythmController Cast()
	{
		Frames.Tap("ButtonDecideCasting");
		while (Frames.StepUntil(() => Find<RhythmController>() != null || Shown("m_miniTutorialCtrl/DialogScrollPanel/DialogBase(Clone)")) && Find<RhythmController>() == null)
		{
			GameObject page = Object.FindObjectsOfType<Transform>().First(t => t.name == "DialogBase(Clone)" && t.gameObject.activeInHierarchy).gameObject;
			Frames.Step(30);
			Frames.Tap("OnClickDecide");
			Assert.True(Frames.StepUntil(() => page == null));
		}
		return Find<RhythmController>();
	}

	// The song played until it ends or the life runs out; with press, each note's lane pressed at its time and held
	// through its hold. True when a skill fired.
	static bool Play(RhythmController play, bool press)
	{
		RhythmSoundController sound = (RhythmSoundController)Field(play, "m_soundCtrl");
		int next = 0;
		long lift = -1;
		bool skill = false;
		Assert.True(Frames.StepUntil(() =>
		{
			string step = Step(play);
			if (step == "PLAYING") skill |= play.GetRhythmData().m_skillController.stockSkillList.Any(s => s.isActive);
			else return step.StartsWith("END") || step.StartsWith("FAILED");
			var notes = (System.Collections.Generic.List<RhythmChipData>)Field(play, "m_chipDataList");
			long now = sound.getPlayTime();
			if (!press || now == long.MaxValue) return false;
			if (lift >= 0 && now >= lift)
			{
				Send("release");
				lift = -1;
			}
			else if (lift < 0 && next < notes.Count && now >= notes[next].m_hitTime - 8)
			{
				Send("press Panels/PEx" + notes[next].m_panelIndex);
				lift = notes[next].m_hitTime + System.Math.Max(notes[next].m_holdTime, 30);
				next++;
			}
			return false;
		}, 60));
		return skill;
	}

	// A press on the screen where it asks for a tap.
	static void Tap()
	{
		Send("press");
		Frames.Step(2);
		Send("release");
		Frames.Step(2);
	}

	[Fact]
	public void ASongPlayedAtItsNotesWithADeckAndAGuestFiresASkillAndItsResultIsGivenByTheServer()
	{
		PlayerAt(PlayerData.TutorialMainID.NONE);   // another player, whose leader card guests
		int from = GameServerProcess.Lines().Length;
		CardFlow.Requests.RequestOrderCreateCardDeck(2);
		Assert.True(CardFlow.Answered("card_deck/create_starter", from));
		SongSelect();
		PlayerData.State before = CardFlow.State();

		// The rewards window of the FULL part opens on the song's ranking
		from = GameServerProcess.Lines().Length;
		Frames.Tap("ButtonOpenRewardWindow", "ContainerPart/SpritePartPanel3");
		Assert.True(CardFlow.Answered("musical/get_ranking_data", from));
		Assert.True(Frames.StepUntil(() => Shown("SelRhythmMusical/PanelRhythmReward") && Find<SelRhythmRankingController>().isActiveAndEnabled));
		// its play-count page holds the part's two rewards (the master's), not the "no reward" note
		Transform special = Find<SelRhythmRewardController>().transform.Find("SpriteWindow/PanelReward/PanelSpecialReward/_SpriteReward/ListSpecialReward/Grid3/_Container3");
		Assert.Equal(new[] { true, true, false }, new[] { "SpriteSpecialReward0", "SpriteSpecialReward1", "PanelNote" }.Select(n => special.Find(n).gameObject.activeSelf));
		Frames.Tap("OnClickBtnDecide");
		Assert.True(Frames.StepUntil(() => !Shown("SelRhythmMusical/PanelRhythmReward")));

		// The other player guests; a look at the next deck and back, and the main deck plays
		Guest();
		Assert.NotEqual(0ul, CardFlow.Status.musicalFriendActorList[0].id);
		foreach (string arrow in new[] { "BtnArrowRight", "BtnArrowLeft" })
		{
			Frames.Tap("PressOpenDeckChange", arrow);
			Assert.True(Frames.StepUntil(() => Find<SelRhythmCastingController>().CurrentDeckIndex == (arrow == "BtnArrowRight" ? 1 : 0)));
		}
		from = GameServerProcess.Lines().Length;
		RhythmController play = Cast();

		// Every note hit, combo unbroken, a card's skill fired
		Assert.True(Play(play, true));
		RhythmGameData gd = play.GetRhythmData();
		Assert.Equal(before.leaderCardDataId, gd.GetCardDataByLeader().dataId);
		Assert.Equal(new[] { 9, 0, 9 }, new[] { gd.m_maxCombo, gd.m_chipRankNum[(int)MusicalData.NoteResult.BOO], gd.m_maxChipNum });
		Assert.True(gd.m_score > 0);   // a play with no press scores none (below)

		// The result shows the score and rank of the presses, uploaded with the guest; the rewards shown with taps
		Assert.True(Frames.StepUntil(() => Find<RhythmGuiGameResultController>()?.effectStep == 18, 40));
		Transform score = Find<RhythmGuiGameResultController>().transform.Find("SpritePanelScore");
		Assert.Equal(gd.m_score.ToString(), score.Find("LabelScore").GetComponent<UILabel>().text);
		Assert.Equal("rank_" + gd.scoreClearType.ToString().ToLower(), score.Find("SpriteRank/SpriteRank").GetComponent<UISprite>().spriteName);
		Assert.Single(GameServerProcess.Calls("musical/finish_by_musical", from), l => l.Contains("score " + gd.m_score + " (" + gd.scoreClearType + "), combo 9") && l.Contains("guest"));
		Tap();
		Assert.True(Frames.StepUntil(() => Find<RhythmGuiRewardController>()?.effectStep == 1));
		Tap();
		Assert.True(Frames.StepUntil(() => Find<RhythmGuiRewardController>().effectStep == 701));
		Frames.Tap("ClickOkButton");   // the first clear's play-count reward
		Assert.True(Frames.StepUntil(() => Find<RhythmGuiRewardController>().effectStep == 8));
		Tap();
		Answer("DialogPanelSimple/Dialog", 0);   // no friend request to the guest
		Assert.True(Frames.StepUntil(() => Step(play) == "TIPS_WAIT"));

		// given: the song's AP as experience, the rank, combo and play-count rewards, the guest's gacha points
		PlayerData.State after = CardFlow.State();
		Assert.Equal(before.exp + 10, after.exp);
		Assert.True(after.money >= before.money + 1000 + 2000);
		Assert.True(after.gacha >= before.gacha + 20 + 5);
	}

	[Fact]
	public void APlayWithNoPressFailsAndContinuingWithJewelsReplaysIt()
	{
		SongSelect();
		Frames.Tap("ButtonChangeDifficulty");   // the NORMAL chart, long enough for its misses to end the life
		Frames.Step(60);
		Assert.True(Frames.StepUntil(() => Field(Find<SelRhythmMusicalController>(), "m_step").ToString() == "POLLING"));
		Guest();
		int from = GameServerProcess.Lines().Length;
		RhythmController play = Cast();
		Play(play, false);
		Assert.StartsWith("FAILED_EFFECT", Step(play));
		Assert.Equal(0, play.GetRhythmData().m_life);

		// the continue window offers the song's 5 jewels of the player's 50; using them replays from before the failure
		Answer("DialogPanelSimple/Dialog", 1);
		Assert.True(CardFlow.Answered("musical/retry_by_musical", from));
		Assert.Contains("song 1002", GameServerProcess.Calls("musical/spend_by_musical", from).Single());
		Assert.True(Frames.StepUntil(() => Step(play) == "PLAYING"));
		RhythmGameData gd = play.GetRhythmData();
		Assert.Equal(new[] { gd.m_totalToughness, 1, 45 }, new[] { gd.m_life, gd.m_retryNum, CardFlow.Status.playerState.jewel });
		Play(play, false);
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("musical/finish_by_musical", from).Length == 1));
		Assert.Contains("score 0 (NO), combo 0", GameServerProcess.Calls("musical/finish_by_musical", from)[0]);
	}

	// The EASY chart's miss costs one segment (20) of the gauge (life 800 with the first friend listed, more with
	// another): after the first, one segment fewer is shown.
	[Fact]
	public void AMissTakesOneSegmentOffTheLifeGauge()
	{
		SongSelect();
		Guest();
		RhythmController play = Cast();
		Assert.True(Frames.StepUntil(() => Step(play) == "PLAYING" && play.GetRhythmData().m_life < play.GetRhythmData().m_totalToughness, 30));
		RhythmGameData gd = play.GetRhythmData();
		int segments = (gd.m_totalToughness + 19) / 20;
		Assert.Equal(gd.m_totalToughness - 20, gd.m_life);
		Assert.Equal((segments - 1f) / segments, ((UISprite)Field(Find<RhythmGuiController>(), "m_gageLife")).transform.localScale.x, 4);
	}

	[Fact]
	public void TimingCalibrationFromTheOptionsSavesTheOffsetOfTheTaps()
	{
		PlayerAt(PlayerData.TutorialMainID.MAIN007);
		int from = GameServerProcess.Lines().Length;
		CardFlow.Requests.RequestOrderCreateCardDeck(1);
		Assert.True(CardFlow.Answered("card_deck/create_starter", from));
		Assert.True(TapToStart(typeof(HomeController)));   // the title downloads the calibration's chart
		Assert.True(CardFlow.Answered("home_scene/index", from));
		Frames.Step(60);
		Frames.Tap("SetChangeOptionMenu");
		Assert.True(Frames.StepUntil(() => Find<OptionMenuController>()?.isActiveAndEnabled == true));
		Frames.Step(60);
		Frames.Tap("OnClickTiming");
		Assert.True(Frames.StepUntil(() => Find<RhythmController>() != null));
		RhythmController play = Find<RhythmController>();
		RhythmSoundController sound = (RhythmSoundController)Field(play, "m_soundCtrl");
		System.Func<int> calibration = () => (int)Field(play, "m_stepByCalib");

		// the menu's auto adjustment, its start, then a tap 60 ms after each beat
		foreach (int button in new[] { 0, 0 }) Answer("m_dialogCtrl", button);
		int next = 0;
		bool down = false;
		Assert.True(Frames.StepUntil(() =>
		{
			var beats = (System.Collections.Generic.List<RhythmChipData>)Field(play, "m_chipDataList");
			if (down) Send("release");
			down = calibration() == 203 && next < beats.Count && sound.getPlayTime() >= beats[next].m_hitTime + 60 && sound.getPlayTime() != long.MaxValue;
			if (down) Send("press Panels/PEx" + next++);
			return calibration() == 206;
		}, 30));
		Assert.Equal(3, next);
		int shown = int.Parse(play.m_calibNumLabel.text);
		Assert.InRange(shown, 6, 10);   // the taps' lag in 10 ms steps
		// its test play, the end of the adjustment, then the menu's save
		foreach (int button in new[] { 0, 0, 2 }) Answer("m_dialogCtrl", button);
		Assert.True(Frames.StepUntil(() => Find<EtcMenuMainController>() != null, 30));
		Singleton<OptionMenuData>.Destroy();
		Singleton<OptionMenuData>.GetInstance().InitData();   // as saved
		Assert.Equal(shown, Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset);
	}
}
