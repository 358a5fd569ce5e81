// Boot and the Tellarel SDK bridge, through the Player's start and the server stand-in.
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Theory]
	[InlineData(null)]
	[InlineData("tellarel/create_user")]   // the sign-up's link to the Tellarel account gets no answer at first
	public void FirstRunSignsUpAndNextRunLogsInAsTheSamePlayer(string dropped)
	{
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.DropNext = dropped;
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		string uuid = PlayerPrefs.GetString("GaiaUserUUID");
		Assert.NotEmpty(uuid);
		Assert.NotNull(Singleton<UserStatus>.GetInstance().sKey.sid);
		Assert.Equal(uuid, Singleton<UserStatus>.GetInstance().lKey.uuid);
		string player = Assert.Single(GameServerProcess.Calls("ralnezo/create", from)).Split(' ')[3];
		Assert.Contains("made now", Assert.Single(GameServerProcess.Calls("user_data/create_user", from)));

		from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun();
		Assert.True(GameServerProcess.StepToTitle());
		Assert.Equal(player, Assert.Single(GameServerProcess.Calls("ralnezo/login", from)).Split(' ')[3]);
		Assert.Empty(GameServerProcess.Calls("ralnezo/create", from));
		Assert.Equal(uuid, PlayerPrefs.GetString("GaiaUserUUID"));
	}

	[Fact]
	public void LandingAnswerReachesBootAndCloseWithoutSessionReopensLanding()
	{
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.FirstRun();
		// Boot listens for the SDK once it has asked for the landing screen; the SDK is closed first.
		Assert.True(Frames.StepUntil(() => TellarelPluginManager.CallBack != null));
		MonoSingleton<TellarelPluginManager>.GetInstance().getResponse("close SDK");
		Assert.True(Frames.StepUntil(() => Singleton<UserStatus>.GetInstance().sKey != null));

		string token = File.ReadAllText(Path.Combine(Application.persistentDataPath, "tellarel_session")).Trim();
		Assert.Equal(token, Singleton<UserStatus>.GetInstance().tellarelSession);
		Assert.Single(GameServerProcess.Calls("tellarel/find_user", from));
		Assert.NotNull(Singleton<UserStatus>.GetInstance().tellarelAccount.account);
		Assert.Null(TellarelPluginManager.CallBack);
	}

	// A reinstall (saved data gone, the SDK's session kept) whose login gets no answer: Boot starts again with the
	// session already known, and the SDK is closed; Boot goes on with that session and its player.
	[Fact]
	public void CloseWithASessionAlreadyKnownGoesOnWithThatSession()
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		string uuid = PlayerPrefs.GetString("GaiaUserUUID");
		PlayerPrefs.DeleteAll();
		Boot.uuid = string.Empty;   // the new install's program
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.DropNext = "ralnezo/login";
		GameServerProcess.NextRun();
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("ralnezo/connector", from).Length == 2 && TellarelPluginManager.CallBack != null));
		MonoSingleton<TellarelPluginManager>.GetInstance().getResponse("close SDK");
		Assert.True(GameServerProcess.StepToTitle());

		string token = File.ReadAllText(Path.Combine(Application.persistentDataPath, "tellarel_session")).Trim();
		Assert.Equal(token, Singleton<UserStatus>.GetInstance().tellarelSession);
		Assert.Equal(uuid, PlayerPrefs.GetString("GaiaUserUUID"));
		Assert.Empty(GameServerProcess.Calls("ralnezo/create", from));
	}

	// Calls held under the 15 s limit are each answered, however many wait at once; one held past it is sent again
	// without a dialog, and the title goes on.
	[Fact]
	public void SlowCallsKeepTheirOwnTimeOutAndOnePastItIsSentAgainSilently()
	{
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		int from = GameServerProcess.Lines().Length;
		foreach (string call in new[] { "story_data/get_story_data_list", "theatre_avatar/get_avatar_list", "backstage/get_present_list" })
			GameServerProcess.SlowNext[call] = 9;
		GameServerProcess.SlowNext["user_data/get_state"] = 16;
		Assert.True(TitleTests.TapToStart(typeof(TutorialNameEntryController)));
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/get_state", from).Length == 2));   // held, then again
		foreach (string call in new[] { "story_data/get_story_data_list", "theatre_avatar/get_avatar_list", "backstage/get_present_list" })
			Assert.Single(GameServerProcess.Calls(call, from));
	}
}
