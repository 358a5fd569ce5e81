// PlayerData: the menu badges kept across runs per account, the server clock the timers run on, the caps
// the state and the user-data-system row named by the state set (present box, card room, spectators,
// tension).
using UnityEngine;
using Xunit;
using Badge = PlayerData.BadgeInfo;

public class PlayerStateTests : System.IDisposable
{
	public void Dispose() { Singleton<UserStatus>.Destroy(); Singleton<MasterStatus>.Destroy(); }   // leave no test data to other tests

	[Fact]
	public void BadgesOnlyTurnOnInAMergeAndAreKeptPerAccount()
	{
		Frames.Reset();
		Singleton<UserStatus>.Destroy();
		UserStatus us = Singleton<UserStatus>.GetInstance();
		us.playerBasic = new PlayerData.Basic { id = 42 };

		var fresh = new Badge { friend = true };                 // the server's answer
		fresh.update(new Badge { story = true, avatar = true }); // merged with the badges held before
		Assert.True(fresh.friend && fresh.story && fresh.avatar);
		Assert.False(fresh.present || fresh.musical);
		Assert.True(us.menuSdInfoList.ContainsKey((long)MenuSdInfoCtrl.MenuSdInfo.ID.FRIEND));   // the footer idol tells of it
		Assert.False(us.menuSdInfoList.ContainsKey((long)MenuSdInfoCtrl.MenuSdInfo.ID.PRESENT));
		Assert.Equal(1, PlayerPrefs.GetInt("42_badge_key_story"));
		Assert.Equal(0, PlayerPrefs.GetInt("42_badge_key_present", -1));

		fresh.saveSet(Badge.ID.STORY, false);   // the story screen was opened
		Assert.False(fresh.story);
		var loaded = new Badge();
		loaded.load();
		Assert.True(loaded.friend && loaded.avatar);
		Assert.False(loaded.story);

		us.playerBasic = new PlayerData.Basic { id = 7 };   // another account on the device
		var other = new Badge();
		other.load();
		Assert.False(other.friend || other.avatar);
	}

	[Fact]
	public void TheClockFollowsTheServerAndTheCapsComeFromTheStateAndItsSystemRow()
	{
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		UserStatus us = Singleton<UserStatus>.GetInstance();
		int local = (int)Time.realtimeSinceStartup - 100;   // the basic data arrived 100 s ago
		us.playerBasic = new PlayerData.Basic { serverTimeNow = 1600000000, localTime = local };
		Assert.InRange(us.playerBasic.now(), 1600000100, 1600000101);
		Assert.InRange(Utility.GetElapSec(1600000000 - 50), 150, 151);

		us.playerState = new PlayerData.State { cardMax = 100, cardAdd = 20, spectatorMax = 30, spectatorAdd = 5, emotionalMax = 10, emotionalAdd = 2, tension = 25, tensionUsed = 10 };
		PlayerData.State st = us.playerState;
		Assert.Equal(120, st.getCardMax());
		Assert.Equal(120, st.CardMax);
		Assert.Equal(35, st.getSpectatorMax());
		Assert.Equal(12, st.getEmotionalMax());
		Assert.Equal(2, st.getTensionStockNum());

		MasterStatus ms = Singleton<MasterStatus>.GetInstance();
		ms.SetUserDataSystem(new MasterData.UserDataSystem { id = 1, tension_limit = 10, present_limit = 100, active_flg = true });
		ms.SetUserDataSystem(new MasterData.UserDataSystem { id = 2, tension_limit = 20, present_limit = 200, active_flg = true });
		us.presentBoxListNum = 30;
		Assert.Equal(10, st.tensionLimit);   // no system ids sent: row 1
		Assert.Equal(70, us.GetVacantPresentBox());
		st.systemMst = new PlayerData.SystemMst { UserDataSystemMst = 2, GachaSystemMst = 3 };
		Assert.Equal(20, st.tensionLimit);
		Assert.Equal(170, us.GetVacantPresentBox());
		Assert.Equal(3, st.GetSystemMstId(MasterManager.MASTER_TYPE.GACHA_SYSTEM));
		Assert.Equal(1, st.GetSystemMstId(MasterManager.MASTER_TYPE.CARD_MST));
	}
}
