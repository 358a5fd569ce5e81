// The running event from Home through the Player's start (Home played as the scene open in the editor)
// against the server stand-in, whose master holds a score event running now: its top from Home's banner, its
// ranking, its rewards, the reward quests, the bingo cards and the score battle's players; and the game's own "event
// over" once its end has passed (the server's clock run ahead).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;
using static TitleTests;

public class EventTests
{
	const int EventSong = 2001;   // the event's song, EASY

	// A play of a song with the score, its result sent as the rhythm screen sends it (setup: the rhythm screen's own
	// play is the rhythm jobs').
	static void Play(int song, int score)
	{
		int from = GameServerProcess.Lines().Length;
		Requests.RequestMusicalList(true);
		Assert.True(Answered("musical/get_musical_list", from));
		Requests.RequestOrderSpendByMusical(song, 1);
		Assert.True(Answered("musical/spend_by_musical", from));
		Requests.RequestOrderFinishByMusical(song, Status.GetMusicalGameData(song).md_playingLogId, score, 0, 10, new List<int>(), 0, MusicalData.ComboStatus.NO_ACHIEVED, false, 0, 0, 0, 0);
		Assert.True(Answered("musical/finish_by_musical", from, 1));
	}

	// A song played for the event's tickets, then the event's song with the score; the player's id.
	static long Played(int score)
	{
		Play(1001, 10000);
		Assert.Equal(10, Status.musicalFinishResult.addEventTicket);
		Play(EventSong, score);
		return Status.playerBasic.id;
	}

	// An object shown whose path ends with the path.
	static bool Shown(string path)
	{
		return Frames.StepUntil(() => Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.activeInHierarchy && (t.parent?.name + "/" + t.name).EndsWith(path)));
	}

	// A new player with the starter cast on Home, its banners shown.
	static void Home()
	{
		StarterCastIn("Home", "home_scene/index");
		Assert.True(Shown("FixEventBannerBase/BannerFrameBase"));
	}

	// Home's event banner opens the event's top, its scene started in the mode of the event.
	static EventAllTopController OpenTop()
	{
		Frames.Tap("OnClickFixEventBanner");
		Assert.True(Frames.StepUntil(() => Find<EventAllTopController>()?.sceneMain.gameObject.activeSelf == true && !Requests.GetIsRequesting()));
		return Find<EventAllTopController>();
	}

	static EventAllTopController Top()
	{
		Home();
		return OpenTop();
	}

	[Fact]
	public void HomesBannerOpensTheRunningScoreEventsTop()
	{
		EventAllTopController top = Top();
		Assert.Equal(EventAllTopController.EVENT_TOP_MODE.SCORE, EventAllTopController.topMode);
		Transform score = top.sceneMain.Find("TypeScoreBase");
		Assert.True(score.gameObject.activeSelf);
		Assert.Equal("0", score.Find("TotalEvPtBase/NumTotalEvPtLabel").GetComponent<UILabel>().text);
		Assert.Equal("100", score.Find("TargetEvPtBase/TargetEvPtBaseSpr/NumTargetEvPtLabel").GetComponent<UILabel>().text);   // to the first point reward
	}

	// Two players who played the event's song: the second, with the higher score (clear rank S), is ranked above the
	// first (rank C) in the event's ranking, which the event top's ranking button opens.
	[Fact]
	public void TheRankingListsThePlayersOfTheEventsSongByTheirPoints()
	{
		StarterCastIn("Home", "home_scene/index");
		long first = Played(10000);
		Home();
		long second = Played(60000);
		Assert.Equal(250, Status.musicalFinishResult.addEventPoint);   // 100, twice for S, 1.5 times for the battle's first place
		Assert.Equal("250", OpenTop().sceneMain.Find("TypeScoreBase/TotalEvPtBase/NumTotalEvPtLabel").GetComponent<UILabel>().text);

		Frames.Tap("OnClickRanking");
		Assert.True(Frames.StepUntil(() => Find<ScorePtRankingMain>()?.gameObject.activeInHierarchy == true && !Requests.GetIsRequesting()));
		List<long> ranked = Find<ScorePtRankingMain>().DataList.Select(d => d.mstId).ToList();
		Assert.True(ranked.IndexOf(second) >= 0 && ranked.IndexOf(second) < ranked.IndexOf(first));
		Assert.Equal(new[] { 250, 150 }, Find<ScorePtRankingMain>().DataList.Where(d => d.mstId == first || d.mstId == second).Select(d => d.evPt));
	}

	// The event top's reward button opens the reward list: a frame for each point reward, by its points, and for each
	// of the ranking's rewards, by its places.
	[Fact]
	public void TheRewardListShowsThePointAndRankingRewards()
	{
		Top();
		Frames.Tap("OnClickReward");
		Assert.True(Frames.StepUntil(() => Find<EventRewardController>() != null));
		Transform windows = Find<EventRewardController>().transform.Find("PanelInfoFrame");
		Assert.True(Frames.StepUntil(() => windows.Find("ContainerWindow01").childCount > 0));
		string[] Titles(string window) => windows.Find(window).Cast<Transform>().Select(f => f.Find("LabelTitle").GetComponent<UILabel>().text).ToArray();
		Assert.Equal(new[] { "獲得條件：100pt", "獲得條件：500pt", "獲得條件：1500pt" }, Titles("ContainerWindow00"));
		Assert.Equal(new[] { "獲得條件：1～1名", "獲得條件：2～10名" }, Titles("ContainerWindow01"));
	}

	// Home's quest button opens the reward quest: its first step (seven cards held) is clear with the starter cast, and
	// its button takes the step's reward, five jewels, which the player holds at once.
	[Fact]
	public void ARewardQuestsClearStepGivesItsReward()
	{
		Home();
		int jewels = Status.playerState.jewelFree, from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickBeginnerBtn");
		Assert.True(Answered("quest/get_reward_quest", from));
		Assert.True(Frames.StepUntil(() => Find<RewardQuestBaseMain>()?.gameObject.activeInHierarchy == true));
		Frames.Tap("OnClickGetBtn", "RewardQuestMainBase/QuestBase_0/GetBtn");
		Assert.True(Frames.StepUntil(() => Find<RewardQuestController>().GetRewardDialogCtrl().gameObject.activeSelf));
		Frames.Step(30);
		Frames.Tap("OnClickGetReward");
		Assert.True(Answered("quest/order_reward_quest_get", from));
		Assert.Contains("(step 101)", GameServerProcess.Calls("quest/order_reward_quest_get", from)[0]);
		Assert.Equal(jewels + 5, Status.playerState.jewelFree);
		Assert.Equal(jewels + 5, State().jewelFree);
	}

	// The event top's bingo button opens the event's bingo card, which shows its nine tasks, the seven cards of the
	// starter cast already done.
	[Fact]
	public void TheEventsBingoCardShowsItsTasks()
	{
		Top();
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickBingo");
		Assert.True(Answered("bingocard/get_bingo_card_infomation", from));
		Assert.True(Frames.StepUntil(() => Find<BingoCardMain>()?.CurrentBingoCard != null));
		BingoCard card = Find<BingoCardMain>().CurrentBingoCard;
		Assert.Equal(2, card.ManagerMstId);   // the event's card, as opened from the event top
		BingoCardButton[] tasks = card.GetComponentsInChildren<BingoCardButton>();
		Assert.Equal(9, tasks.Length);
		Assert.Contains(tasks, t => t.bingoCardStatus.term_text == "演出1次樂曲" && t.infoState == BingoCardButton.InfoState.Open);
		Assert.Contains(tasks, t => t.bingoCardStatus.term_text == "持有7名演員" && t.bingoCardStatus.is_get == 1);
	}

	// The song select settled on its list.
	static bool SongList()
	{
		var step = typeof(Rhythm.SelRhythmMusicalController).GetField("m_step", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		return Frames.StepUntil(() => Find<Rhythm.SelRhythmMusicalController>() is var c && c != null && c.gameObject.activeInHierarchy && step.GetValue(c).ToString() == "POLLING" && !Requests.GetIsRequesting());
	}

	// The event top's start button opens the song select on the event's song; its song data downloaded and the song
	// chosen with a deck, the score battle's matching finds another player of the event's song as an opponent.
	[Fact]
	public void TheScoreBattleFindsAnOpponent()
	{
		StarterCastIn("Home", "home_scene/index");
		Played(30000);
		Home();
		Play(1001, 10000);   // a song for the tickets the event's song asks
		OpenTop();
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickStartPerform");
		Assert.True(SongList());
		Frames.Tap("OnClickDownloadButton");
		Frames.Step(30);
		Frames.Tap("OnClickButton", "ContainerBtn/1");
		int asked = 0;
		Assert.True(Frames.StepUntil(() =>
		{
			CommonDialogCtrl ask = Find<DownloadDispMain>()?.m_loadStartWindow;
			if (ask != null && ask.gameObject.activeInHierarchy && ++asked == 30) Frames.Tap("Close", "DialogPanel/InfoDialogBase/DecideBtn");
			return GameServerProcess.Lines().Skip(from).Any(l => l.Contains("RhythmDL_1001_000.cpk"));
		}));
		Assert.True(SongList());
		Frames.Tap("ButtonDecideMusical", "ButtonEventPlay/ButtonEventPlay3");
		Assert.True(Frames.StepUntil(() => Find<Rhythm.SelRhythmCastingController>()?.gameObject.activeInHierarchy == true));
		Frames.Step(60);
		Frames.Tap("ButtonDecideCasting");
		Transform user = null;
		Assert.True(Frames.StepUntil(() => (user = Find<Rhythm.SelMatchingInfoController>()?.transform.Find("ContainerMatchingInfo/PanelEventMatchingUserInfo1/ContainerUser")) != null
			&& Status.musicalMatchingUserInfoList?.Count > 0 && user.Find("SpriteRank/LabelRankNum").GetComponent<UILabel>().text == Status.musicalMatchingUserInfoList[0].level.ToString()));
		Assert.True(user.Find("SpriteIcon").gameObject.activeSelf);   // another player's, not the player's own
		Assert.Contains("(song 2001, ", GameServerProcess.Calls("event_battle/get_battle_user_list", from)[0]);
	}

	// Once the event's end and its follow time have passed (the server stand-in started again with its clock nine days
	// ahead), Home's banner of the event opens the game's own "event over" dialog, whose OK goes back to the title.
	[Fact]
	public void PastTheEventsEndItsBannerTellsItIsOver()
	{
		StarterCastIn("Home", "home_scene/index");
		using (GameServerProcess.Restarted("--days-ahead", "9"))
		{
			GameServerProcess.NextRun("Home");
			Assert.True(Shown("FixEventBannerBase/BannerFrameBase"));
			Assert.Equal(1, Status.playerState.eventMangerMstId);
			Assert.False(Status.playerState.eventEnableFlag);
			Frames.Tap("OnClickFixEventBanner");
			Assert.True(Shown("BannerErrorDialog"));
			Assert.Null(Find<EventAllTopController>());
			Frames.Answer();
			Assert.True(Frames.StepUntil(() => Find<TitleController>() != null));
		}
	}

	// The story event runs from day 10 of the stand-in's calendar: Home's banner then opens its top in the story mode,
	// whose chapters list the first one open and the next one's points.
	[Fact]
	public void TheStoryEventsBannerOpensItsTop()
	{
		StarterCastIn("Home", "home_scene/index");
		using (GameServerProcess.Restarted("--days-ahead", "11"))
		{
			GameServerProcess.NextRun("Home");
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_EVENT);   // as the title's master sync has it
			Assert.True(Shown("FixEventBannerBase/BannerFrameBase"));
			Transform drama = OpenTop().sceneMain.Find("TypeDramaBase");
			Assert.Equal(EventAllTopController.EVENT_TOP_MODE.DRAMA, EventAllTopController.topMode);
			Assert.True(drama.gameObject.activeSelf);
			Assert.Equal("活動劇情 第2話", drama.Find("TopPanel/NextDramaBase/NameNextDramaLabel").GetComponent<UILabel>().text);
			Assert.Equal("300", drama.Find("TopPanel/NextDramaBase/NumNextDramaEvPtLabel").GetComponent<UILabel>().text);
		}
	}

	// The story event's first story, opened from its top's story list, plays its script and is read.
	[Fact]
	public void TheStoryEventsStoryPlaysFromItsTop()
	{
		StoryMainTests.Home();
		using (GameServerProcess.Restarted("--days-ahead", "11"))
		{
			int from = GameServerProcess.Lines().Length;
			GameServerProcess.NextRun("Home");
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_EVENT);   // as the title's master sync has it
			Assert.True(Shown("FixEventBannerBase/BannerFrameBase"));
			OpenTop();
			Frames.Tap("OnClickStartDrama");
			Frames.Step(60);
			Frames.Tap("OnClickOpenDrama", "SelectPanel/ScrollPanel/CellBase_0/OpenDramaBtn");
			Assert.True(Frames.StepUntil(() => Object.FindObjectsOfType<LAppModelTheatreBase>().Any(m => m.name == "L2DCanvas_kyo"), 30));
			Assert.True(Frames.StepUntil(() => { Frames.Tap("TapTextArea"); return GameServerProcess.Calls("story_data/finish_story", from).Length == 1; }, 30));
			Assert.EndsWith("(EVENT 20001, read 1)", GameServerProcess.Calls("story_data/finish_story", from)[0]);
		}
	}
}
