// The start's work, for Program and tests: the table of scene names to the controller classes that drive them,
// with the settings the scene files would hold; the Java side of the Tellarel SDK; the first scene with the objects
// that the code finds there and keeps across scenes. Start may run again after Host.Reset().
using System;
using UnityEngine;

public static class PlayerHost
{
	// testLogin: the first scene is played as the scene open in Unity's editor, its controller's isTestLogin
	// ticked (a SceneCtrlBase logs in at the 127.0.0.1 server, which --server or http_proxy reaches).
	public static void Start(string scene, bool testLogin)
	{
		(string, Type, Action<MonoBehaviour>)[] scenes =
		{
			("Boot", typeof(Boot), null),
			("Title", typeof(TitleController), c =>
			{
				// Its download window is hidden until the controller shows it.
				((TitleController)c).m_downloadDisp.gameObject.SetActive(false);
				Download(((TitleController)c).m_downloadDisp, c, "EventOnStartDownload", "EventOnFinishDownload", "EventOnRetryDownload", "EventOnCancelDownload");
			}),
			("TutorialNameEntry", typeof(TutorialNameEntryController), null),
			("TutorialCastSelectOnly", typeof(TutorialCastSelectController), c => ((TutorialCastSelectController)c).startMode = TutorialCastSelectController.CAST_SELECT_MODE.SELECT),
			("TutorialCastGachaOnly", typeof(TutorialCastSelectController), c => ((TutorialCastSelectController)c).startMode = TutorialCastSelectController.CAST_SELECT_MODE.GACHA),
			("TutorialCastDeckOnly", typeof(TutorialCastSelectController), c => ((TutorialCastSelectController)c).startMode = TutorialCastSelectController.CAST_SELECT_MODE.DECK),
			("TutorialHome", typeof(TutorialHomeController), null),
			("TutorialTheatre", typeof(TutorialTheatreController), null),
			("TutorialSkip", typeof(TutorialSkip), null),
			("Home", typeof(HomeController), null),
			("SelRhythm", typeof(Rhythm.SelMusicalManager), c => Download(GameObject.Find("DownloadDisp").GetComponent<DownloadDispMain>(), c, "StartDownload", "FinishDownload", null, null)),
			("Rhythm", typeof(Rhythm.RhythmController), null),
			("RhythmTest", typeof(Rhythm.RhythmTestController), null),
			("StoryMain", typeof(StoryMainController), null),
			("CardMain", typeof(CardMainController), null),
			("EtcMenu", typeof(EtcMenuMainController), null),
			("Album", typeof(AlbumController), null),
			("AlbumTop", typeof(AlbumTopController), null),
			("Trophy", typeof(TrophyController), null),
			("GachaMain", typeof(GachaMainController), null),
			("GoodsShop", typeof(GoodsShopController), null),
			("ItemShop", typeof(ItemShopController), null),
			("ShopAllTop", typeof(ShopAllTopController), null),
			("CharaProfile", typeof(CharaProfileController), null),
			("Backstage", typeof(BackstageController), null),
			("GiftMain", typeof(GiftMainController), null),
			("ItemSelect", typeof(ItemSelectController), null),
			("RewardQuest", typeof(RewardQuestController), null),
			("EventAllTop", typeof(EventAllTopController), null),
			("EventAllRanking", typeof(EventAllRankingController), null),
			("EventReward", typeof(EventRewardMainController), null),
			("EventStoryView", typeof(EventStoryViewController), null),
			("PresentBox", typeof(PresentBoxSceneController), null),
			("FriendTheatre", typeof(FriendTheatreController), null),
			("BingoCardMain", typeof(BingoCardMainController), null),
			("CastTree", typeof(CastTreeController), null),
			("CastTreeMenu", typeof(CastTreeMenuController), null),
			("CastTreeReward", typeof(CastTreeRewardController), null),
			("Theatre", typeof(TheatreController), null),
			("Sample", typeof(SampleController), null),
			("SoundTest", typeof(SoundTestController), null),
			("WebCamTest", typeof(WebCamTestController), null),
			("SocketTest", typeof(SocketTestController), null),
		};
		foreach (var (name, controller, setup) in scenes)
		{
			bool first = testLogin && name == scene;
			Host.RegisterScene(name, controller, c =>
			{
				setup?.Invoke(c);
				// A SceneCtrlBase scene holds its guard mask, a texture, under its guard mask layer.
				if (c is SceneCtrlBase) ((SceneCtrlBase)c).guardMaskLayer.Find("GuardMask").GetComponent<UITexture>();
				if (!first) return;
				c.GetType().GetField("isTestLogin")?.SetValue(c, true);
				if (c is SceneCtrlBase) ((SceneCtrlBase)c).LoginServer = SceneCtrlBase.SERVER_IP.LOCAL;
			});
		}
		TellarelUnityGameActivity.Register();

		// The objects of the first scene that the code finds there and keeps across scenes: the SDK's object, which the
		// Java side answers by UnitySendMessage, and the sound manager with the CRIWARE objects it looks up by name.
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("TellarelPluginManager", typeof(TellarelPluginManager)));
		GameObject sound = new GameObject("AdxSoundManager");
		new GameObject("CriWareLibraryInitializer", typeof(CriWareInitializer)).transform.parent = sound.transform;
		new GameObject("CRIWARE", typeof(CriAtom), typeof(CriAtomSource), typeof(CriAtomSource), typeof(CriAtomSource), typeof(CriAtomSource)).transform.parent = sound.transform;
		UnityEngine.Object.DontDestroyOnLoad(sound.AddComponent<AdxSoundManager>());
		Host.LoadScene(scene);
		// The system dialog that the first scene holds at a root of its own: it keeps itself across scenes.
		GameObject.Find("SystemDialog").GetComponent<SystemDialogController>();
	}

	// The download window's events, as the scene wires them to its controller's methods (none: left blank).
	static void Download(DownloadDispMain window, MonoBehaviour controller, string start, string finish, string retry, string cancel)
	{
		if (start != null) window.OnStartDownload = new EventDelegate(controller, start);
		if (finish != null) window.OnFinishDownload = new EventDelegate(controller, finish);
		if (retry != null) window.OnRetryDownload = new EventDelegate(controller, retry);
		if (cancel != null) window.OnCancelDownload = new EventDelegate(controller, cancel);
	}
}
