// Home and the login bonus: Home through the Player's start (played as the scene open in Unity's editor:
// its test login) and the server stand-in; then the rules by which RequestManager.SceneDataRequests.cs's HomeSceneDataRequest takes
// the pages of home_scene/index into UserStatus.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Dorbetor;
using Ralnezo;
using UnityEngine;
using Xunit;

public class HomeTests
{
	static bool HomeDataTaken(int from)
	{
		return Frames.StepUntil(() => GameServerProcess.Calls("home_scene/index", from).Length == 1 && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting());
	}

	// A new player on Home, its data taken; the server log's length before Home started.
	internal static int NewPlayerHome()
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("Home");
		Assert.True(HomeDataTaken(from));
		return from;
	}

	[Fact]
	public void HomeTakesItsDataAndTheDaysLoginBonusOnlyOnce()
	{
		int from = NewPlayerHome();
		UserStatus status = Singleton<UserStatus>.GetInstance();
		Assert.Single(GameServerProcess.Calls("ralnezo/login", from));
		Assert.NotEmpty(status.playerState.lovelyRanking);
		Assert.True(status.badgeInfo.present);   // the bonus waits in the present box
		Assert.Single(status.loginBonus.bonusInfoList);
		Assert.Single(GameServerProcess.Calls("present_box/get_list", from));

		// the same day again: no bonus, and the present box is not asked again
		from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("Home");
		Assert.True(HomeDataTaken(from));
		Assert.Null(Singleton<UserStatus>.GetInstance().loginBonus);
		Assert.Empty(GameServerProcess.Calls("present_box/get_list", from));
	}

	// The voice CPK comes with the title's download and is bound on Home, whose login bonus, once the news is
	// closed, says its stamp's line from that sheet.
	[Fact]
	public void LoginBonusSaysItsLineFromTheVoiceCpk()
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		Assert.True(TitleTests.TapToStart(typeof(TutorialNameEntryController)));
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("Home");
		FieldInfo opened = typeof(WebViewWindow).GetField("isOpenWindow", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(Frames.StepUntil(() => UnityEngine.Object.FindObjectsOfType<WebViewWindow>().Any(w => (bool)opened.GetValue(w))));   // the day's news first
		Frames.Tap("Close");
		var voice = (CriAtomSource)typeof(AdxSoundManager).GetField("m_criAtomSourceVoice", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdxSoundManager.GetInstance());
		Assert.True(Frames.StepUntil(() => voice.status == CriAtomSource.Status.Playing));
		Assert.Equal("SystemVoice000", voice.cueSheet);
		Assert.NotNull(CriAtom.GetCueSheet("CollaboVoice"));   // the collabo voices' sheet, read from the same download
	}

	// Home's present button opens the present box, which lists the day's login bonus waiting there.
	[Fact]
	public void PresentButtonOpensTheBoxHoldingTheDaysBonus()
	{
		NewPlayerHome();
		string bonus = Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList[0].text;
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickPresent");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<PresentBoxSceneController>() != null));
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("present_box/get_list", from).Length == 1 && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Assert.Equal(bonus, Assert.Single(Singleton<UserStatus>.GetInstance().presentBoxList).message);
	}

	static HomeBaseMain Main() { return TitleTests.Find<HomeBaseMain>(); }

	// The open scene's common menu is up (its requests done): its buttons can be tapped.
	internal static void MenuUp()
	{
		Assert.True(Frames.StepUntil(() => TitleTests.Find<MenuCommonDisp>() != null && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Frames.Step(30);
	}

	static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

	// A tap on the screen, as the Player sends its lines: each at the start of a frame.
	internal static void Tap()
	{
		Host.Post(() => Device.Line("press"));
		Frames.Step(1);
		Host.Post(() => Device.Line("release"));
		Frames.Step(1);
	}

	// How many times the news page has been served since the log's line from.
	static int NewsPages(int from) { return GameServerProcess.Lines().Skip(from).Count(l => l.Contains("news_info/index/") && l.Contains(" page ")); }

	// A player past the tutorial on their first Home, past the day's news and login bonus as a user closes them.
	static void FirstHome()
	{
		int from = GameServerProcess.Lines().Length;
		CardFlow.StarterCastIn("Home", "home_scene/index");
		Assert.True(Frames.StepUntil(() => NewsPages(from) == 1 && WebGUI.isReady()));
		Frames.Step(30);
		Frames.Tap("Close");
		LoginBonusBase2Main bonus = Main().transform.Find("FirstDispPanel/LoginBonusBase2").GetComponent<LoginBonusBase2Main>();
		GameObject got = bonus.transform.Find("CommonDialogBase").GetComponent<CommonDialogCtrl>().gameObject;
		Assert.True(Frames.StepUntil(() => bonus.gameObject.activeSelf && got.activeSelf));
		Frames.Answer();
		Assert.True(Frames.StepUntil(() => { Frames.Tap("OnClickText"); return !bonus.gameObject.activeSelf; }));
	}

	// On the first visit the footer tutorial's tap ends it into Home's UI: the banners come in and the deck's
	// cards turn (the next one after cardChangeTime).
	[Fact]
	public void FirstVisitShowsTheBannersAndTurnsTheCardsAfterTheFooterTutorial()
	{
		FirstHome();
		GameObject footer = Main().transform.Find("FooterTutorialPanel").gameObject;
		Assert.True(Frames.StepUntil(() => { Tap(); return footer.activeSelf; }));   // past the day's mini-drama
		Frames.Step(90);
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnTap");
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/update_tutorial_mini", from).Length == 1 && !footer.activeSelf));
		Assert.True(Field<HomeLoopBannerCtrl>(Main(), "m_bannerCtrl").isButtonEnable);
		HomeCardBaseMain cards = Field<HomeCardBaseMain>(Main(), "m_homeCardBaseMain");
		Assert.True(Frames.StepUntil(() => Field<int>(cards, "m_deckCardIdx") == 1, 15));
	}

	// A player past the tutorial on their second Home of the day (no news or bonus first); the server log's length before it.
	static int SecondHome()
	{
		CardFlow.StarterCastIn("Home", "home_scene/index");
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("Home");
		Assert.True(HomeDataTaken(from));
		return from;
	}

	// Home's news button opens the news page in the web view; the schedule button opens this month's calendar.
	[Fact]
	public void TheNewsAndTheScheduleOpenFromHome()
	{
		int from = SecondHome();
		Frames.Tap("OnClickInformation");
		Assert.True(Frames.StepUntil(() => WebGUI.isReady() && NewsPages(from) == 1));
		Frames.Tap("@BoxBtnBase/ScheduleBtn");
		Transform days = Main().transform.Find("UIPanel/HomeScheduleBase/BasePanel/ScheduleBase/DaysBase");
		int today = Singleton<UserStatus>.GetInstance().playerBasic.Now.Day;
		Assert.True(Frames.StepUntil(() => days.gameObject.activeInHierarchy && days.childCount > 28));
		Assert.Equal(Color.white, days.Find(today.ToString() + "/BackSpr").GetComponent<UISprite>().color);
	}

	// The day's mini-drama plays on Home, a tap takes it to its end, which is sent once: the next Home has none.
	[Fact]
	public void TheMiniDramaPlaysOnHomeAndItsEndIsSent()
	{
		int from = SecondHome();
		Assert.True(Frames.StepUntil(() => { Tap(); return GameServerProcess.Calls("common/sdcommercial/end", from).Length == 1; }));
		Assert.True(Frames.StepUntil(() => !Main().transform.Find("MiniDramaBase").gameObject.activeSelf));
		from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("Home");
		Assert.True(HomeDataTaken(from));
		Assert.Empty(Singleton<UserStatus>.GetInstance().GetSdCommercialDataList());
	}

	// Answers home_scene/index with the pages in turn; other calls get no answer.
	class Pages : HttpConnector
	{
		public static readonly Queue<Hashtable> Replies = new Queue<Hashtable>();
		public static readonly List<string> Sent = new List<string>();
		byte[] m_data;
		public override void connect(HttpHandler handler)
		{
			Sent.Add(handler.url);
			if (handler.url.StartsWith("home_scene/index/"))
				m_data = Encoding.UTF8.GetBytes(Security.encrypt(Security.Mode.X_OR, NewJSON.JsonEncode(new Hashtable { ["data"] = Replies.Dequeue() })));
		}
		public override Status status() { return m_data != null ? Status.LOADED : Status.WAIT; }
		public override float progress() { return 0f; }
		public override byte[] data() { return m_data; }
		public override int error() { return 0; }
	}

	static object Sent(string url, string key)
	{
		return ((Hashtable)NewJSON.JsonDecode(Security.decrypt(Security.Mode.X_OR, url.Split('/')[2])))[key];
	}

	[Fact]
	public void PagesGiveOnlyTheirFlaggedSectionsUntilTheLast()
	{
		Frames.Reset();
		Singleton<UserStatus>.Destroy();
		UserStatus status = Singleton<UserStatus>.GetInstance();
		status.sKey = new CmnAccount.SessionKey { sid = "sid" };
		status.playerBasic = new PlayerData.Basic { name = "before" };
		status.characterList = Enumerable.Range(1, 3).Select(i => new CharacterData { characterId = i }).ToList();
		status.badgeInfo = new PlayerData.BadgeInfo { story = true };
		Pages.Sent.Clear();
		Http.Init(() => new Pages());
		var talk = new List<CharacterData.TheatreTalkInfo> { new CharacterData.TheatreTalkInfo { talkText = "hi" } };
		var bonus = new PlayerData.LoginBonusData { bonusInfoList = new List<PlayerData.LoginBonusInfo> { new PlayerData.LoginBonusInfo { text = "day 1" } } };
		Pages.Replies.Enqueue(new Hashtable
		{
			["homeSceneConnection"] = new UserStatus.HomeSceneConnection { playerState = true, characterTalk = true, badgeInfo = true, loginBonus = true },
			["playerBasic"] = new PlayerData.Basic { name = "not flagged" },
			["playerState"] = new PlayerData.State { leaderCharacter = 3 },
			["characterTalk"] = talk,
			["bingoCardInfoList"] = new List<BingoCardInfo>(),
			["badgeInfo"] = new PlayerData.BadgeInfo { musical = true },
			["loginBonus"] = bonus,
			["isApiFinish"] = false,
		});
		Pages.Replies.Enqueue(new Hashtable
		{
			["homeSceneConnection"] = new UserStatus.HomeSceneConnection { loginBonus = true },
			["loginBonus"] = new PlayerData.LoginBonusData { bonusInfoList = new List<PlayerData.LoginBonusInfo>() },
			["isApiFinish"] = true,
		});

		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
		rm.RequestHomeSceneData(0, true);
		Assert.True(Frames.StepUntil(() => !rm.isRequest("GetHomeData"), 2));

		Assert.Equal(new[] { 0, 1 }, Pages.Sent.Where(u => u.StartsWith("home_scene/index/")).Select(u => System.Convert.ToInt32(Sent(u, "index"))));
		Assert.Equal("before", status.playerBasic.name);
		Assert.Equal(3, status.playerState.leaderCharacter);
		Assert.Equal("hi", status.characterList[2].theatreTalk.Single().talkText);
		Assert.NotNull(status.bingoCardInfoList);
		Assert.True(status.badgeInfo.musical && status.badgeInfo.story);
		Assert.Null(status.loginBonus);   // an empty bonus is none
		// the first page's bonus had the player state and present box asked again, once
		Assert.Equal(new[] { "user_data/get_state", "present_box/get_list", "present_box/get_list_num", "present_box/get_log" },
			Pages.Sent.Where(u => !u.StartsWith("home_scene/index/")).Select(u => u.Substring(0, u.LastIndexOf('/'))));
	}
}
