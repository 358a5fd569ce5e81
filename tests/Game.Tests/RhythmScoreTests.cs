// Deck for a song, rhythm play, result: what one judged note adds to score, combo and life, how a
// hold is judged, when combo rewards fall, the clear rank, reward tiers and combo status the result sends, which
// decks can play, and the deck's performance and toughness from its cards, leader skills and the guest's leader card.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhythm;
using Xunit;
using R = MusicalData.NoteResult;

// A small play as the rhythm screen sets it up: its Config.json, a player with one deck, a song.
static class RhythmPlay
{
	// The keys of CriSound/Config.json; timing ratio and life change run from BRAVO (key 0) to BOO (key 4).
	public static Hashtable Config()
	{
		Hashtable c = new Hashtable { ["BreakRatio"] = 200.0, ["BreakBorder"] = 100.0, ["SubBreakBorder"] = 130.0, ["DummyTotalPersonalPoint"] = 0.0, ["DispOffsetTime"] = 0.0 };
		double[] rank = { 50, 100, 150, 200 }, sub = { 70, 130, 190, 250 }, timing = { 100, 80, 50, 20, 0 }, tough = { 0, 0, 0, -10, -20 };
		double[] comboBorder = { 10, 30, 50, 100, 200, 500, 1000 }, combo = { 100, 150, 160, 170, 180, 190, 200 };
		for (int i = 0; i < 4; i++) { c["RankBorder" + i] = rank[i]; c["SubRankBorder" + i] = sub[i]; }
		for (int i = 0; i < 5; i++) { c["TimingRatio" + i] = timing[i]; c["AddToughness" + i] = tough[i]; }
		for (int i = 0; i < 7; i++) { c["ComboRatioBorder" + i] = comboBorder[i]; c["ComboRatio" + i] = combo[i]; }
		foreach (string k in new[] { "HoldRatio", "SyncRatio", "SlideRatio", "FriendlyRatio", "LovelyAddRatio" }) c[k] = 100.0;
		return c;
	}

	// Deck 0 holds cards 1..7 in slots 1..7 (slot 1 leads), of characters 1..7: DANCE, 100 performance, 200 toughness.
	public static UserStatus Player()
	{
		Frames.Reset();
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		Singleton<RhythmRamData>.Destroy();
		ConfigData.Create(Config());
		UserStatus us = Singleton<UserStatus>.GetInstance();
		us.playerState = new PlayerData.State();
		us.cardStock = Enumerable.Range(1, 7).Select(i => new CardData { dataId = (ulong)i, characterId = i, performance = 100, toughness = 200, attribute = CardData.ATTRIBUTE.DANCE }).ToList();
		us.playerDecks = new List<DeckData> { DeckData.getTestData() };
		us.characterList = new List<CharacterData>();
		us.musicalGameDataList = new List<MusicalGameData>();
		return us;
	}

	public static MusicalGameData Song()
	{
		MusicalGameData mgd = new MusicalGameData { mm_rank = MusicalData.Rank.HARD, mm_attribute = CardData.ATTRIBUTE.MUSIC, mm_rankBorderList = new[] { 1000, 2000, 3000, 4000 }, mm_comboBorderList = new[] { 3, 5, 8, 10 } };
		for (int i = 0; i < 4; i++)
		{
			mgd.mm_rankRewardList[i] = new MusicalData.RewardData { type = AssetData.TYPE.CARD, mstId = 20001 + i };
			mgd.mm_comboRewardList[i] = new MusicalData.RewardData { type = AssetData.TYPE.GACHA };
		}
		return mgd;
	}

	public static RhythmGameData Play(MusicalGameData mgd, UserStatus us, int tutorialMode = 0, int calibrationMode = 0)
	{
		return new RhythmGameData(mgd, us, 0, tutorialMode, 0, calibrationMode, false);
	}

	public static RhythmChipData Note(long hold = 0, R press = R.NO)
	{
		return new RhythmChipData(0, 1000, 200, hold, RhythmChipData.SlideType.NONE, RhythmChipData.BreakType.NONE, false, 1, false, false, false, MusicalData.Segment.FULL) { m_preNoteResult = press };
	}

	public static RhythmGameData.PutHitTriggerResult Hit(this RhythmGameData gd, R result, RhythmChipData note = null, RhythmController.PlaySkillResult psr = null)
	{
		return gd.PutHitResult(note ?? Note(), result, psr ?? new RhythmController.PlaySkillResult(), false);
	}
}

public class RhythmScoreTests
{
	[Fact]
	public void EachJudgementScoresKeepsOrBreaksTheComboAndCostsLife()
	{
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), RhythmPlay.Player());
		Assert.Equal(new[] { 700, 1400 }, new[] { gd.m_totalPerformance, gd.m_life });
		// performance x 10 x timing ratio x combo ratio / 10000: BRAVO 70, GREAT 56, SAFE 35, BAD 14, BOO 0
		foreach (R r in new[] { R.BRAVO, R.GREAT, R.SAFE, R.BAD, R.BOO, R.BRAVO }) gd.Hit(r);
		Assert.Equal(70 + 56 + 35 + 14 + 0 + 70, gd.m_score);
		Assert.Equal(new[] { 0, 1, 1, 1, 1, 2 }, gd.m_chipRankNum);
		Assert.Equal(new[] { 2, 1, 3, 1400 - 10 - 20 }, new[] { gd.m_perfectNum, gd.m_combo, gd.m_maxCombo, gd.m_life });

		int before = gd.m_score;
		for (int i = 0; i < 10; i++) gd.Hit(R.BRAVO);
		Assert.Equal(9 * 70 + 105, gd.m_score - before);   // the 11th of a combo is past the first bracket (ratio 150)
		before = gd.m_score;
		RhythmChipData broken = RhythmPlay.Note();
		broken.m_breakResult = true;
		gd.Hit(R.BRAVO, broken);
		Assert.Equal(210, gd.m_score - before);   // a break doubles it (BreakRatio 200)
	}

	[Theory]
	[InlineData(0, 0, 1050, 0, 1)]      // normal play: the song's damage list replaces the config's loss; life runs out
	[InlineData(2, 0, 1050, 1, 1)]      // first play from the song list: life stays at 1
	[InlineData(0, 1, 1400, 1400, 0)]   // calibration: no loss, no combo
	public void SongDamageEmptiesLifeWhereThePlayCanFail(int tutorial, int calibration, int afterBad, int afterBoos, int combo)
	{
		MusicalGameData song = RhythmPlay.Song();
		song.mm_damageList = new[] { 0, 700, 350, 0, 0, 0 };   // by judgement: BOO 700, BAD 350
		RhythmGameData gd = RhythmPlay.Play(song, RhythmPlay.Player(), tutorial, calibration);
		gd.Hit(R.BAD);
		Assert.Equal(afterBad, gd.m_life);
		gd.Hit(R.BOO);
		gd.Hit(R.BOO);
		Assert.Equal(afterBoos, gd.m_life);
		gd.Hit(R.BRAVO);
		Assert.Equal(combo, gd.m_combo);
	}

	[Fact]
	public void AHoldCountsPressAndReleaseAndIsJudgedByTheWorse()
	{
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), RhythmPlay.Player());
		gd.Hit(R.BRAVO, RhythmPlay.Note(500, R.GREAT));
		Assert.Equal(7000 * (100 + 80) / 100 / 100, gd.m_score);
		Assert.Equal(new[] { 1, 0, 1 }, new[] { gd.m_chipRankNum[(int)R.GREAT], gd.m_perfectNum, gd.m_combo });
		gd.Hit(R.BOO, RhythmPlay.Note(500, R.BAD));
		Assert.Equal(new[] { 1, 0, 1400 - 10 - 20 }, new[] { gd.m_chipRankNum[(int)R.BOO], gd.m_combo, gd.m_life });
	}

	[Fact]
	public void ComboRewardsFallOnceEachAtTheirBorders()
	{
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), RhythmPlay.Player());   // borders 3, 5, 8, 10
		Assert.Equal(3, gd.m_nextRewardNoteIndex);
		List<int> got = new List<int>(), next = new List<int>();
		foreach (R r in new[] { R.BRAVO, R.BRAVO, R.BRAVO, R.BRAVO, R.BRAVO, R.BOO }.Concat(Enumerable.Repeat(R.GREAT, 10)))
		{
			int i = gd.Hit(r).getComboPresentIndex;
			if (i >= 0) { got.Add(i); next.Add(gd.m_nextRewardNoteIndex); }
		}
		Assert.Equal(new[] { 0, 1, 2, 3 }, got);
		Assert.Equal(new[] { 5, 8, 10, 0 }, next);
	}

	[Theory]
	[InlineData(MusicalData.ComboStatus.ACHIEVED_PERFECT, R.BRAVO, R.BRAVO, R.BRAVO)]
	[InlineData(MusicalData.ComboStatus.ACHIEVED_FULL, R.BRAVO, R.SAFE, R.BRAVO)]
	[InlineData(MusicalData.ComboStatus.NO_ACHIEVED, R.BRAVO, R.BAD, R.BRAVO)]
	public void TheComboStatusSentWithTheResult(MusicalData.ComboStatus status, params R[] results)
	{
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), RhythmPlay.Player());
		gd.m_maxChipNum = results.Length;
		foreach (R r in results) gd.Hit(r);
		Assert.Equal(MusicalData.ComboStatus.NO, gd.comboStatus);   // not before the song ends
		gd.m_isFinish = true;
		Assert.Equal(status, gd.comboStatus);
	}

	[Fact]
	public void ClearRankGivesTheNewRewardTiersAndLovePoints()
	{
		UserStatus us = RhythmPlay.Player();
		MusicalGameData song = RhythmPlay.Song();   // borders C 1000, B 2000, A 3000, S 4000
		song.md_clearRank = MusicalData.ClearType.C;
		song.mm_lovePointList = new[] { 1, 2, 3, 4, 5 };
		RhythmGameData gd = RhythmPlay.Play(song, us);
		Assert.Equal(new[] { MusicalData.ClearType.NO, MusicalData.ClearType.C, MusicalData.ClearType.S }, new[] { 999, 1000, 4000 }.Select(s => MusicalGameUtill.Score2ClearType(song, s)));
		gd.m_score = 3500;
		Assert.Equal(MusicalData.ClearType.A, gd.scoreClearType);
		Assert.Equal(new[] { RewardGetType.RT_ALREADY, RewardGetType.RT_NEW, RewardGetType.RT_NEW, RewardGetType.RT_NOT }, gd.rewardGetTypeList);
		Assert.Empty(gd.GetEnableRewardList(AssetData.TYPE.CARD));   // none before the song ends
		gd.m_isFinish = true;
		Assert.Equal(new[] { 20002, 20003 }, gd.GetEnableRewardList(AssetData.TYPE.CARD).Select(r => r.mstId));
		Assert.Equal(2000, song.GetRankRewardPackData(MusicalData.ClearType.B).border);
		Assert.Equal(4, gd.GetRewardPoint(AssetData.TYPE.LOVELY));   // rank A's love points
		us.GetCardData(1).characterId = 50;   // a leader who is not a main character earns none
		Assert.Equal(0, gd.GetRewardPoint(AssetData.TYPE.LOVELY));
	}

	[Fact]
	public void DeckParameterAddsAttributeLeaderAndGuestBonuses()
	{
		UserStatus us = RhythmPlay.Player();
		Assert.True(us.playerDecks[0].isEnableDeckByRhythm);   // seven filled slots
		us.playerDecks[0].cardList[6].cardDataId = 0;
		Assert.False(us.playerDecks[0].isEnableDeckByRhythm);
		us.playerDecks[0].cardList[6].cardDataId = 7;

		CardData leader = us.GetCardData(1);
		leader.attribute = CardData.ATTRIBUTE.MUSIC;   // the song's attribute: +50%
		CardData.LeaderSkill danceUp = new CardData.LeaderSkill { type = CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE, value = 10 };
		danceUp.targetTerms.Add(new SkillTargetTerms { type = SkillTargetType.STT_01, value = 2 });   // DANCE cards
		leader.leaderSkill = new List<CardData.LeaderSkill> { danceUp, new CardData.LeaderSkill { type = CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL, value = 100 } };
		PlayerData.Friend guest = new PlayerData.Friend { id = 9, friend = true, leaderCardData = new CardData { performance = 300, toughness = 100, attribute = CardData.ATTRIBUTE.MUSIC,
			leaderSkill = new List<CardData.LeaderSkill> { new CardData.LeaderSkill { type = CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL, value = 50 } } } };
		RhythmGameData.DeckParameter dp = new RhythmGameData.DeckParameter();
		dp.CalcDeckParameter(us, us.playerDecks[0], 0, CardData.ATTRIBUTE.MUSIC, guest);
		Assert.Equal(1000 + (50 + 150) + 6 * 10 + 50, dp.TotalPerformance);
		Assert.Equal(1400 + 100 + 100, dp.TotalToughness);
		Assert.Equal(new[] { 200, 60, 50, 300 }, new[] { dp.AttributeBonusPerformance, dp.LeaderSkillPerformance, dp.FriendLeaderSkillPerformance, dp.FriendBasePerformance });
		guest.friend = false;   // a guest who is not a friend lends the card, not its leader skill
		dp.CalcDeckParameter(us, us.playerDecks[0], 0, CardData.ATTRIBUTE.MUSIC, guest);
		Assert.Equal(1000 + 200 + 60, dp.TotalPerformance);

		guest.friend = true;   // the play takes the guest chosen on the song select
		us.musicalFriendActorList = new List<PlayerData.Friend> { guest };
		Singleton<RhythmRamData>.GetInstance().selectFriendId = 9;
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), us);
		Assert.Equal(new[] { 1310, 1600 }, new[] { gd.m_totalPerformance, gd.m_life });
	}
}
