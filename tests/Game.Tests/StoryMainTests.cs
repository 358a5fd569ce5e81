// Story mode: StoryMain, the story scene's list. A kind opens its episode list (all chapters in one
// list) and tells the controller; a tapped episode hands the controller its kind, id and script file and starts
// playback (a collection entry plays as the kind it overrides to); back from a story the list is built again with
// current read marks; the back button returns from an episode list to the top, and does nothing at the top.
// Then, from Home by the Player's taps, the stories play the scripts the server serves and give their rewards once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;

public class StoryMainTests
{
	// The scene's StoryMainController with its own state; its Awake and Update, which set up the scene's menu,
	// playback view and connection indicator, are left out.
	class StoryController : StoryMainController
	{
		void Awake() { }
		void Update() { }
	}

	static DramaData.EpisodeData Episode(int id, int readCount = 0, int overrideType = 0)
	{
		return new DramaData.EpisodeData { id = id, title = "title" + id, subtitle = "sub" + id, readCount = readCount, override_story_type = overrideType };
	}

	static GameObject Frame()
	{
		GameObject frame = new GameObject("EpFrame");
		frame.SetActive(false);
		foreach (string name in new[] { "LabelTitle", "LabelSubTitle" })
			new GameObject(name).AddComponent<UILabel>().transform.parent = frame.transform;
		new GameObject("NewIcon").transform.parent = frame.transform;
		frame.AddComponent<BtnMessageOnClickID>();
		return frame;
	}

	[Fact]
	public void EpisodeTapStartsItsStoryAndBackReturnsToTheTop()
	{
		Frames.Reset();
		Singleton<UserStatus>.Destroy();
		MonoSingleton<RequestManager>.GetInstance().isNoHost = true;   // the start-story order answers at once
		DramaData.EpisodeData read = Episode(103);
		Singleton<UserStatus>.GetInstance().dramaList = new DramaData
		{
			MainDrama = new List<DramaData.ChapterData>
			{
				new DramaData.ChapterData { number = 1, Episode = new List<DramaData.EpisodeData> { Episode(101, 1), Episode(102, 1) } },
				new DramaData.ChapterData { number = 2, Episode = new List<DramaData.EpisodeData> { read } },
			},
			CollectionDrama = new List<DramaData.EpisodeData> { Episode(7, 0, (int)DramaData.STORY_TYPE.MEMBER), Episode(8) },
		};
		StoryController controller = new GameObject("StoryMainController").AddComponent<StoryController>();

		GameObject go = new GameObject("StoryMain");
		go.SetActive(false);
		new GameObject("StoryListBase").transform.parent = go.transform;
		GameObject epSelect = new GameObject("EpSelectMain");
		epSelect.transform.parent = go.transform;
		new GameObject("EpList").transform.parent = epSelect.transform;
		TweenPosition tween = go.AddComponent<TweenPosition>();
		tween.duration = 0.1f;
		StoryMain story = go.AddComponent<StoryMain>();
		story.ActiveTweeners = new UITweener[] { tween };
		story.m_EpFramePrefab = Frame();
		Transform list = go.transform.Find("EpSelectMain/EpList");
		System.Func<int, Transform> frame = i => list.Find("EpFrame" + i);

		// the controller shows the top
		story.InitStoryListBase();
		go.SetActive(true);
		Frames.Step(2);

		story.OnClickMainStory();
		Assert.Equal(StoryMainController.MODE.story_MAIN_MAIN_LIST, controller.Mode);
		Assert.True(epSelect.activeSelf);
		Assert.Equal(3, list.childCount);
		Assert.Equal("title103", frame(2).Find("LabelTitle").GetComponent<UILabel>().text);
		Assert.True(frame(2).Find("NewIcon").gameObject.activeSelf);

		frame(2).SendMessage("OnClick");
		Assert.Equal(DramaData.STORY_TYPE.MAIN, controller.StoryType);
		Assert.Equal(103, controller.StoryID);
		Assert.Equal("md_0103", controller.StoryFileName);
		Assert.Equal(StoryMainController.MODE.story_SCENE, controller.Mode);
		Assert.False(story.GetIsReturn());
		frame(1).SendMessage("OnClick");
		Assert.Equal(103, controller.StoryID);

		// the controller hides the list for playback and shows it again after
		story.SetEnd();
		Assert.True(Frames.StepUntil(() => !go.activeSelf, 2));
		read.readCount = 1;
		go.SetActive(true);
		Frames.Step(2);
		Assert.Equal(3, list.childCount);
		Assert.False(frame(2).Find("NewIcon").gameObject.activeSelf);

		Assert.True(story.GetIsReturn());
		Assert.Equal(StoryMainController.MODE.story_MAIN_TOP, controller.Mode);
		Assert.True(go.transform.Find("StoryListBase").gameObject.activeSelf);
		Assert.False(epSelect.activeSelf);
		Assert.False(story.GetIsReturn());
		Frames.Step(1);

		story.OnClickCollectionStory();
		frame(0).SendMessage("OnClick");
		Assert.Equal(DramaData.STORY_TYPE.MEMBER, controller.StoryType);
		Assert.Equal("sd_000007", controller.StoryFileName);
	}

	// A player past the tutorial (named, if a name is given) whose first cast is the character's, on Home through the
	// title (which downloads the stages' CPKs), its data taken; the server log's length before.
	internal static int Home(int character = 1, string name = null)
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.MAIN007);
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderCreateCardDeck(character);
		if (name != null) Requests.RequestOrderEntryPlayerName(name);
		Assert.True(Answered(name != null ? "user_data/entry_player_name" : "card_deck/create_starter", from));
		Assert.True(TitleTests.TapToStart(typeof(HomeController)));
		Assert.True(Answered("home_scene/index", from));
		Frames.Step(60);
		return from;
	}

	// An episode of the open list tapped and read to its end (its reward window closed), as the Player taps the text
	// area; the server's line for its finish.
	static string Read(string episode)
	{
		int from = GameServerProcess.Lines().Length;
		Assert.True(Frames.StepUntil(() => TitleTests.Find<StoryMainController>().Mode == StoryMainController.MODE.story_MAIN && TitleTests.Find<StoryMain>() != null && !Requests.GetIsRequesting()));   // the list shown
		Device.Line("@" + episode);
		Assert.True(Frames.StepUntil(() => Object.FindObjectsOfType<LAppModelTheatreBase>().Any(m => m.name == "L2DCanvas_kyo")));   // the script shows its character
		StorySceneMain scene = TitleTests.Find<StorySceneMain>();
		Assert.True(Frames.StepUntil(() =>
		{
			Frames.Tap(scene.RewardFrame.activeSelf ? "CloseRewardWindow" : "TapTextArea");
			return GameServerProcess.Calls("story_data/finish_story", from).Length == 1 && !Requests.GetIsRequesting();
		}, 30));
		return GameServerProcess.Calls("story_data/finish_story", from)[0];
	}

	// The story button on Home, the main story, back to the top, then the member story of the first cast; each
	// plays its script and gives its reward the first time only.
	[Fact]
	public void StoriesFromHomePlayTheirScriptsAndRewardOnce()
	{
		Home();
		Frames.Tap("OnClickStorySel");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<StoryMain>()?.gameObject.activeInHierarchy == true && !Requests.GetIsRequesting()));
		Frames.Tap("OnClickMainStory");
		Assert.EndsWith("(MAIN 101, read 1, gave ITEM 1002 x5)", Read("EpFrame0"));
		Assert.EndsWith("(MAIN 101, read 2)", Read("EpFrame0"));
		Device.Line("@ButtonReturn");
		Frames.Step(30);
		Frames.Tap("OnClickCharaStory");
		Assert.EndsWith("(MEMBER 10001, read 1, gave MONEY 0 x1000)", Read("EpFrame0"));
		Assert.EndsWith("(MEMBER 10001, read 2)", Read("EpFrame0"));
	}
}
