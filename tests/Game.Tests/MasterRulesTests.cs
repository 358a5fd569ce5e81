// Master-data rules the synced tables are read by: date windows in server time (event gate, CPK stages,
// card skills), the system row in force, NG words (name entry, profile, deck names), the 1-based slots of
// terms / reward / agree rows, avatar unlocks per song (song rewards), and the time texts.
using System;
using System.Linq;
using Xunit;
using M = MasterData;

public class MasterRulesTests : System.IDisposable
{
	public void Dispose() { Singleton<UserStatus>.Destroy(); Singleton<MasterStatus>.Destroy(); }   // leave no test data to other tests

	/// <summary>
	/// Destroys both singletons, so the master tables start empty and no playerBasic (with its
	/// serverTimeDiff) is left over from another test.
	/// </summary>
	static MasterStatus Fresh()
	{
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		return Singleton<MasterStatus>.GetInstance();
	}

	/// <summary>
	/// The tests count windows from this Unix time in whole days of 86400 seconds.
	/// </summary>
	const int Jan1 = 1577836800;   // 2020-01-01 00:00:00 UTC

	[Fact]
	public void DateWindowsAreInclusiveInServerTimeAndTheFollowDateExtendsThem()
	{
		MasterStatus ms = Fresh();   // no basic data yet: master dates are UTC+8
		// With the UTC+8 default, a master start at 08:00:00 is Jan1 itself in UTC; end and follow
		// fall 30 and 37 days later.
		var ev = new MasterBase.ActiveTime { start_date = "2020-01-01 08:00:00", end_date = "2020-01-31 08:00:00", follow_date = "2020-02-07 08:00:00", active_flg = true };
		int end = Jan1 + 30 * 86400, follow = Jan1 + 37 * 86400;
		// Both ends are inclusive: one second before the start and one second after the end fall
		// outside.
		Assert.False(MasterStatus.IsActive(ev, Jan1 - 1));
		Assert.True(MasterStatus.IsActive(ev, Jan1));
		Assert.True(MasterStatus.IsActive(ev, end));
		Assert.False(MasterStatus.IsActive(ev, end + 1));
		Assert.True(MasterStatus.IsActiveEventFollow(ev, end + 1));   // results and rankings still open
		Assert.False(MasterStatus.IsActiveEventFollow(ev, follow + 1));
		Assert.True(MasterStatus.IsActive(ev, 0));   // no time given: only the flag counts
		ev.active_flg = false;
		Assert.False(MasterStatus.IsActive(ev, Jan1 + 10));
		Assert.False(MasterStatus.IsActiveEventFollow(ev, Jan1 + 10));

		// A serverTimeDiff of nine hours reads master times as UTC+9, so the same start moves an
		// hour earlier: Jan1 - 3600 is active, Jan1 - 3601 is not.
		Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic { serverTimeDiff = 9 * 3600 };   // a UTC+9 server
		ev.active_flg = true;
		Assert.True(MasterStatus.IsActive(ev, Jan1 - 3600));
		Assert.False(MasterStatus.IsActive(ev, Jan1 - 3601));
		// Master time and UTC differ here by exactly the server's nine hours in both directions.
		DateTime t = new DateTime(2020, 5, 6, 7, 8, 9);
		Assert.Equal(t.AddHours(-9), MasterBase.ActiveTime.MasterTime2UtcTime(t));
		Assert.Equal(t, MasterBase.ActiveTime.UtcTime2MasterTime(t.AddHours(-9)));

		// Builds an active CpkVersion row of a given stage whose window runs from from to to.
		M.CpkVersion Cpk(int id, string name, int stage, string from, string to) => new M.CpkVersion { id = id, cpk_file_name = name, download_stage = stage, start_date = from, end_date = to, active_flg = true };
		ms.SetCpkFileVersion(Cpk(1, "RhythmDL_1001_1", 0, "2019-01-01 00:00:00", "2099-01-01 00:00:00"));
		ms.SetCpkFileVersion(Cpk(2, "RhythmDL_1001_0", 0, "2019-01-01 00:00:00", "2019-06-01 00:00:00"));   // expired
		ms.SetCpkFileVersion(Cpk(3, "Common_2", 1, "2019-01-01 00:00:00", "2099-01-01 00:00:00"));
		ms.SetCpkFileVersion(Cpk(4, "Common_3", 1, "2030-01-01 00:00:00", "2099-01-01 00:00:00"));      // not yet
		// At Jan1 stage 1 holds ids 3 and 4, but only 3 is inside its window; the Fast lookup must
		// give the same answer as the plain one.
		Assert.Equal(new[] { 3 }, ms.GetCpkFileVersionByStage(1, Jan1).Select(c => c.id));
		Assert.Equal(new[] { 3 }, ms.GetCpkFileVersionByStageFast(1, Jan1).Select(c => c.id));
		// Lookup by full file name honours the window, so the expired id 2 gives null; the prefix
		// matches ids 1 and 2 but only 1 is in force.
		Assert.Equal(1, ms.GetCpkFileVersionByFileName("RhythmDL_1001_1", Jan1).id);
		Assert.Null(ms.GetCpkFileVersionByFileName("RhythmDL_1001_0", Jan1));
		Assert.Equal(new[] { 1 }, ms.GetCpkFileVersionListByPrefixName("RhythmDL_1001", Jan1).Select(c => c.id));
		Assert.Equal(new[] { 1 }, ms.GetCpkFileVersionListByPrefixNameFast("RhythmDL_1001", Jan1).Select(c => c.id));
		// The full list keeps every row set, whatever its window.
		Assert.Equal(4, ms.GetCPKFileVersionList().Count);
	}

	[Fact]
	public void TheSystemRowInForceIsTheOneNamedElseTheNewestInItsWindowAndCommercialsComeInOrder()
	{
		MasterStatus ms = Fresh();
		// Both rows share one window and cost id * 100, so asking without an id gives the newest,
		// id 2, and asking for id 2 gives its cost of 200.
		foreach (int id in new[] { 1, 2 })
			ms.SetGachaSystem(new M.GachaSystem { id = id, gacha_cost_jewel = id * 100, start_date = "2019-01-01 00:00:00", end_date = "2099-01-01 00:00:00", active_flg = true });
		Assert.Equal(2, ms.GetGachaSystem(Jan1).id);
		Assert.Equal(1, ms.GetGachaSystem(Jan1, 1).id);
		Assert.Equal(200, ms.GetGachaSystem(Jan1, 2).gacha_cost_jewel);
		// Ids 5, 3 and 4 belong to gacha 7 and id 6 to gacha 8; index is 10 - id, giving 5, 7 and
		// 6, so in ascending index gacha 7 lists 5, 4, 3.
		foreach (int id in new[] { 5, 3, 4, 6 })
			ms.SetGachaCommercial(new M.GachaCommercial { id = id, gacha_mst_id = id == 6 ? 8 : 7, index = 10 - id });
		Assert.Equal(new[] { 5, 4, 3 }, ms.GetGachaCommercial(7).Select(c => c.id));
	}

	[Fact]
	public void NgWordsOfTheGeneralListAndForNamesTheNameListAreMarkedInTheShownText()
	{
		MasterStatus ms = Fresh();
		ms.SetNgWord(new M.NgWord { type = 0, word = "old" }, true);
		ms.SetNgWord(new M.NgWord { type = 0, word = "bad" }, true);   // a fresh load drops the earlier list
		// Added with false, the name list is kept beside the general list rather than replacing
		// it.
		ms.SetNgWord(new M.NgWord { type = 1, word = "boss" }, false);
		string shown;
		// The given markers wrap the matched word in the shown text.
		Assert.True(ms.CheckNgWord(M.NgWord.TYPE.NAME, "xxbadyy", out shown, "<", ">"));
		Assert.Equal("xx<bad>yy", shown);
		Assert.True(ms.CheckNgWord(M.NgWord.TYPE.NAME, "theboss", out shown));
		// With no markers given, the shown text stays as typed.
		Assert.Equal("theboss", shown);
		Assert.False(ms.CheckNgWord(M.NgWord.TYPE.NONE, "theboss", out shown));   // a comment field: the general list only
		Assert.False(ms.CheckNgWord(M.NgWord.TYPE.NAME, "oldie", out shown));
		// The brackets of the markup become full-width brackets, and the whole match is wrapped in
		// the markers.
		Assert.True(ms.CheckNgWord(M.NgWord.TYPE.NAME, "a[ff0000]b", out shown, "<", ">"));   // NGUI markup
		Assert.Equal("a<［ff0000］>b", shown);
	}

	[Fact]
	public void NumberedSlotsAreReadFromOneUpToTheirLength()
	{
		// Slots 3 and 4 are never set and read 0; length counts up to slot 5.
		var terms = new MasterBase.Terms { type_1 = 4000, value_1 = 11, type_2 = 4002, value_2 = 5, type_5 = 2005, value_5 = 65 };
		Assert.Equal(5, terms.length);
		Assert.Equal(new[] { 4000, 4002, 0, 0, 2005 }, Enumerable.Range(1, terms.length).Select(terms.getType));
		Assert.Equal(new[] { 11, 5, 0, 0, 65 }, Enumerable.Range(1, terms.length).Select(terms.getValue));
		// A slot past length also reads 0.
		Assert.Equal(0, terms.getType(6));
		// 65 sets bits 0 and 6, the DayOfWeek values of Sunday and Saturday, so Monday (bit 1) is
		// off.
		Assert.True(MasterBase.Terms.IsEnableByTermsWeek(DayOfWeek.Saturday, 65));
		Assert.False(MasterBase.Terms.IsEnableByTermsWeek(DayOfWeek.Monday, 65));
		// 0x300 sets bits 8 and 9, so hour 9 is on and hour 10 is off.
		Assert.True(MasterBase.Terms.IsEnableByTermsHour(9, 0x300));
		Assert.False(MasterBase.Terms.IsEnableByTermsHour(10, 0x300));

		// Agree rows have seven slots; slot 8 reads 0.
		var agree = new M.EventRankingRewardAgree { user_agree_mst_id_1 = 71, user_agree_mst_id_4 = 74, user_agree_mst_id_7 = 77 };
		Assert.Equal(new[] { 71, 0, 0, 74, 0, 0, 77 }, Enumerable.Range(1, agree.length).Select(agree.getAgreeMstID));
		Assert.Equal(0, agree.getAgreeMstID(8));

		var reward = new M.EventPointRewardItem { asset_type_1 = 1, asset_id_1 = 1002, asset_num_1 = 50, asset_type_5 = 2, asset_id_5 = 1001, asset_num_5 = 1 };
		Assert.Equal(new[] { 1, 0, 0, 0, 2 }, Enumerable.Range(1, reward.length).Select(reward.getAssetType));
		Assert.Equal(new[] { 1002, 0, 0, 0, 1001 }, Enumerable.Range(1, reward.length).Select(reward.getAssetId));
		Assert.Equal(new[] { 50, 0, 0, 0, 1 }, Enumerable.Range(1, reward.length).Select(reward.getAssetNum));
		// Skill target terms have SkillParamMst.LENGTH slots, three here.
		var skill = new M.SkillTargetTerms { type_1 = 1, value_1 = 2, type_3 = 3, value_3 = 4 };
		Assert.Equal(new[] { 1, 0, 3 }, Enumerable.Range(1, MasterBase.SkillParamMst.LENGTH).Select(skill.getType));
		Assert.Equal(new[] { 2, 0, 4 }, Enumerable.Range(1, MasterBase.SkillParamMst.LENGTH).Select(skill.getValue));
	}

	[Fact]
	public void AvatarsUnlockedByASongAreListedUnderItWithTheirClearCondition()
	{
		MasterStatus ms = Fresh();
		// Type 4000 carries the song id in its value, 4002 a rank value and 4003 full combo; rank
		// 5 gives S_RANK_CLEAR, while rank 4 is excluded.
		MasterBase.Terms[] terms =
		{
			new MasterBase.Terms { terms_mst_id = 1, type_1 = 4000, value_1 = 1001, type_2 = 4002, value_2 = 5 },
			new MasterBase.Terms { terms_mst_id = 2, type_1 = 4003, type_2 = 4000, value_2 = 1001 },
			new MasterBase.Terms { terms_mst_id = 3, type_1 = 4000, value_1 = 1002, type_2 = 4002, value_2 = 4 },   // an A rank: no avatar
			new MasterBase.Terms { terms_mst_id = 4, type_1 = 4002, value_1 = 5 },                                  // no song
		};
		foreach (MasterBase.Terms t in terms)
		{
			ms.SetTheatreAvatarTerms(t);
			// Each avatar uses the terms row of the same id as its main terms, so avatar ids match
			// terms ids.
			ms.SetTheatreAvatarMst(new M.TheatreAvatarMst { theatre_avatar_mst_id = t.terms_mst_id, main_terms_mst_id = t.terms_mst_id });
		}
		// The per-song grouping is built from the rows set so far, so it must run after every Set
		// call.
		ms.UpdateTheatreAvatarMstListByMusical();
		var unlocks = ms.GetTheatreAvatarMstListByMusical(1001).OrderBy(a => a.theaterAvatarMstID).ToList();
		Assert.Equal(new[] { 1, 2 }, unlocks.Select(a => a.theaterAvatarMstID));
		Assert.Equal(MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR, unlocks[0].unlockType);
		Assert.Equal(MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO, unlocks[1].unlockType);
		// Song 1002 has only the rank-4 row, so it has no list at all and gives null rather than
		// an empty list.
		Assert.Null(ms.GetTheatreAvatarMstListByMusical(1002));
	}

	[Fact]
	public void UnixTimesConvertBothWaysAndTimeTextsPickTheLargestWholeUnit()
	{
		Assert.Equal(Jan1, Utility.DateTime2UnixTime(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
		Assert.Equal(new DateTime(2020, 1, 1, 0, 0, 5, DateTimeKind.Utc), Utility.UnixTime2DateTime(Jan1 + 5));
		// The remainder below the largest whole unit is dropped: 2 * 86400 + 5 seconds shows 2
		// days.
		Assert.Equal("2日", Utility.MakeLimitTimeString(2 * 86400 + 5));
		Assert.Equal("5小時", Utility.MakeLimitTimeString(5 * 3600 + 59));
		Assert.Equal("3分", Utility.MakeLimitTimeString(3 * 60 + 1));
		Assert.Equal("45秒", Utility.MakeLimitTimeString(45));
		// A negative time shows as zero seconds.
		Assert.Equal("0秒", Utility.MakeLimitTimeString(-3));
	}
}
