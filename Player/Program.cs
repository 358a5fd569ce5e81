// The start: does the host's part that Unity (not rebuilt) does for the game, and no more. It holds the table of
// scene names to the controller classes that drive them, registers the Java side of the Tellarel SDK and the object
// that receives its answers, points the game's HTTP at the server stand-in, and runs the frame loop from scene Boot
// (or the scene named on the command line). Touch input is a device: each line of standard input names a public
// method that a button of the open scene would call, with an optional string argument, and is sent to the scene's
// objects as Unity's SendMessage does.
//   Player [SCENE] [--server http://127.0.0.1:PORT] [--data FOLDER]
// --server (or the standard http_proxy variable) sends every HTTP call to the server stand-in; --data (or
// PERSISTENT_DATA_PATH) is the folder of Application.persistentDataPath, "save" in the current folder by default.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;

string scene = "Boot", server = null, data = null;
for (int i = 0; i < args.Length; i++)
{
	if (args[i] == "--server") server = args[++i];
	else if (args[i] == "--data") data = args[++i];
	else scene = args[i];
}
if (server != null) HttpClient.DefaultProxy = new WebProxy(server);
if (data != null || Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") == null)
	Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.GetFullPath(data ?? "save"));

(string, Type)[] scenes =
{
	("Boot", typeof(Boot)),
	("Title", typeof(TitleController)),
	("TutorialNameEntry", typeof(TutorialNameEntryController)),
	("TutorialCastSelectOnly", typeof(TutorialCastSelectController)),
	("TutorialCastGachaOnly", typeof(TutorialCastSelectController)),
	("TutorialCastDeckOnly", typeof(TutorialCastSelectController)),
	("TutorialHome", typeof(TutorialHomeController)),
	("TutorialTheatre", typeof(TutorialTheatreController)),
	("TutorialSkip", typeof(TutorialSkip)),
	("Home", typeof(HomeController)),
	("SelRhythm", typeof(Rhythm.SelMusicalManager)),
	("Rhythm", typeof(Rhythm.RhythmController)),
	("RhythmTest", typeof(Rhythm.RhythmTestController)),
	("StoryMain", typeof(StoryMainController)),
	("CardMain", typeof(CardMainController)),
	("EtcMenu", typeof(EtcMenuMainController)),
	("Album", typeof(AlbumController)),
	("AlbumTop", typeof(AlbumTopController)),
	("Trophy", typeof(TrophyController)),
	("GachaMain", typeof(GachaMainController)),
	("GoodsShop", typeof(GoodsShopController)),
	("ItemShop", typeof(ItemShopController)),
	("ShopAllTop", typeof(ShopAllTopController)),
	("CharaProfile", typeof(CharaProfileController)),
	("Backstage", typeof(BackstageController)),
	("GiftMain", typeof(GiftMainController)),
	("ItemSelect", typeof(ItemSelectController)),
	("RewardQuest", typeof(RewardQuestController)),
	("EventAllTop", typeof(EventAllTopController)),
	("EventAllRanking", typeof(EventAllRankingController)),
	("EventReward", typeof(EventRewardMainController)),
	("EventStoryView", typeof(EventStoryViewController)),
	("PresentBox", typeof(PresentBoxSceneController)),
	("FriendTheatre", typeof(FriendTheatreController)),
	("BingoCardMain", typeof(BingoCardMainController)),
	("CastTree", typeof(CastTreeController)),
	("CastTreeMenu", typeof(CastTreeMenuController)),
	("CastTreeReward", typeof(CastTreeRewardController)),
	("Theatre", typeof(TheatreController)),
	("Sample", typeof(SampleController)),
	("SoundTest", typeof(SoundTestController)),
	("WebCamTest", typeof(WebCamTestController)),
	("SocketTest", typeof(SocketTestController)),
};
foreach (var (name, controller) in scenes) Host.RegisterScene(name, controller);
TellarelUnityGameActivity.Register();

// The objects of the first scene that the code finds there and keeps across scenes: the SDK's object, which the
// Java side answers by UnitySendMessage, and the sound manager with the CRIWARE objects it looks up by name.
UnityEngine.Object.DontDestroyOnLoad(new GameObject("TellarelPluginManager", typeof(TellarelPluginManager)));
GameObject sound = new GameObject("AdxSoundManager");
new GameObject("CriWareLibraryInitializer", typeof(CriWareInitializer)).transform.parent = sound.transform;
new GameObject("CRIWARE", typeof(CriAtom), typeof(CriAtomSource), typeof(CriAtomSource), typeof(CriAtomSource), typeof(CriAtomSource)).transform.parent = sound.transform;
UnityEngine.Object.DontDestroyOnLoad(sound.AddComponent<AdxSoundManager>());
Host.LoadScene(scene);

new Thread(() =>
{
	for (string line; (line = Console.ReadLine()) != null;)
	{
		string[] tap = line.Trim().Split(' ', 2);
		if (tap[0].Length == 0) continue;
		Host.Post(() =>
		{
			GameObject[] targets = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
				.Where(mb => mb.GetType().GetMethods().Any(m => m.Name == tap[0])).Select(mb => mb.gameObject).Distinct().ToArray();
			if (targets.Length == 0) UnityEngine.Debug.LogError("tap " + tap[0] + ": no object of the open scene has it");
			foreach (GameObject go in targets) go.SendMessage(tap[0], tap.Length > 1 ? tap[1] : null, SendMessageOptions.DontRequireReceiver);
		});
	}
}) { IsBackground = true }.Start();

Stopwatch clock = Stopwatch.StartNew();
for (double last = 0; ;)
{
	double now = clock.Elapsed.TotalSeconds;
	Host.Step((float)(now - last));
	last = now;
	Thread.Sleep(Math.Max(0, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
}
