// The legacy loaders and the developer scenes, each started by name as Unity's editor plays a scene, through
// the Player's start, the server stand-in and the taps (and immediate-mode GUI clicks) as the Player sends them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DeveloperSceneTests
{
	// NetworkTest's start points the legacy loaders at the server, whose page answers their connection check; its
	// buttons send the game's requests. The adventure scene's script comes by the legacy master load, grouped by dungeon.
	[Fact]
	public void LegacyLoadersAndNetworkTestReachTheServer()
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun("NetworkTest");
		Frames.Tap("gui", "START IP_Server");
		Assert.True(Frames.StepUntil(() => DataBase.Base.CheckConnection() == DataBase.WWWSTATE.Connect && Singleton<UserStatus>.GetInstance().sKey != null));
		Assert.Contains(GameServerProcess.Lines().Skip(from), l => l.Contains(" //index.html "));
		Frames.Tap("gui", "PlayerBasic");
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/get_basic", from).Length == 1));

		GameServerProcess.NextRun("Adv");
		Assert.True(Frames.StepUntil(() => Singleton<AdvManager>.GetInstance().isReady));
		Assert.Equal(new[] { 1, 2, 3 }, Singleton<AdvManager>.GetInstance().GetData(1010101, AdvData.TYPE.BEFORE_DUNGEON).Select(d => d.step));
		Assert.Contains("(lang_adv_jp, 3 rows)", Assert.Single(GameServerProcess.Calls("arpg/MasterData/load", from)));
	}

	// The developer scenes that log in as the editor plays them each start by name and show their main once their
	// requests are answered; EncryptionTest's main then logs its text encrypted and decrypted again.
	[Fact]
	public void DeveloperScenesStartByName()
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		TextWriter console = Console.Out;
		var log = new StringWriter();
		foreach (string scene in new[] { "CaptureTex", "TexEffectTest", "TexDrawTest", "MenuCommonDispTest", "ScrollListBuilder", "EncryptionTest" })
		{
			GameServerProcess.NextRun(scene);
			Assert.True(((SceneCtrlBase)UnityEngine.Object.FindObjectOfType(typeof(SceneCtrlBase))).sceneMain.gameObject.activeSelf, scene);
		}
		Console.SetOut(log);
		try { Assert.True(Frames.StepUntil(() => log.ToString().Split(Environment.NewLine).Count(l => l == "TestString") == 2)); }   // before and after
		finally { Console.SetOut(console); }
	}

	// RhythmTest, started by name, fetches the song its popups name and plays its chart in the rhythm scene (offline,
	// as the editor plays it).
	[Fact]
	public void RhythmTestPlaysTheChartItsPopupsName()
	{
		// a fresh program: no song or tutorial chosen before, and the offline test cards numbered from 1 again, as the
		// offline decks name them
		Frames.Reset();
		Singleton<Rhythm.RhythmRamData>.Destroy();
		typeof(CardData).GetField("incId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
		GameServerProcess.NextRun("RhythmTest");
		try
		{
			// the popups at their first items name the chart, whose song's CPK is fetched and bound
			UILabel chart = TitleTests.Find<Rhythm.RhythmTestController>().transform.Find("ButtonPlay/LabelFileName").GetComponent<UILabel>();
			Assert.True(Frames.StepUntil(() => chart.text == "m_100111.json\n cpk × 1" && AdxFileManager.GetInstance().IsBindCpkFile("RhythmDL_1001_000")));
			Frames.Tap("OnClickStartTest");
			PropertyInfo step = typeof(Rhythm.RhythmController).GetProperty("m_step", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(Frames.StepUntil(() => TitleTests.Find<Rhythm.RhythmController>() is Rhythm.RhythmController c && step.GetValue(c).ToString() == "PLAYING", 40));
		}
		finally
		{
			Singleton<Rhythm.RhythmTestData>.Destroy();   // the test mode ends with the program
			Singleton<Rhythm.RhythmRamData>.Destroy();
		}
	}
}
