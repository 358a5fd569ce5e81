// Result, then back on the song select: the result shows what the play gained against the snapshot taken
// before it, and the songs it unlocked join the song select's open list; each main-quest clear the play brought is
// shown as a dialog on the song select, one at a time until none is left.
using System.Collections.Generic;
using System.Linq;
using Rhythm;
using Xunit;
using S = MusicalData.PlayStatus;

public class SnapGameDataTests
{
	static List<MusicalGameData> Songs(params S[] status)
	{
		return status.Select((s, i) => new MusicalGameData { mm_mstID = i + 1, md_playStatus = s }).ToList();
	}

	[Fact]
	public void TheResultShowsTheGainsAndTheSongsThePlayUnlocked()
	{
		UserStatus us = RhythmPlay.Player();
		us.playerState.level = 5;
		us.playerState.exp = 80;
		us.playerState.gacha = 3;
		CharacterData leader = new CharacterData { characterId = 1, lovelyExp = 10, lovelyLvNum = 2 };
		us.characterList.Add(leader);
		us.musicalGameDataList = Songs(S.LOCK, S.NO_PLAY, S.LOCK);
		RhythmSnapGameData before = new RhythmSnapGameData();
		before.SnapParameter(us, 1);

		us.playerState.level = 6;
		us.playerState.exp = 120;
		us.playerState.gacha = 5;
		leader.lovelyExp = 30;
		leader.lovelyLvNum = 3;
		us.musicalGameDataList = Songs(S.NO_PLAY, S.CLAER, S.LOCK, S.NO_PLAY);
		RhythmSnapGameData gain = new RhythmSnapGameData();
		gain.SnapParameter(us, 1);
		gain.Sub(before);

		Assert.Equal(1, gain.m_userRank);
		Assert.Equal(40, gain.m_userExp);
		Assert.Equal(2, gain.m_gachaPoint);
		Assert.Equal(20, gain.m_lovelyExp);
		Assert.Equal(1, gain.m_lovelyLevel);
		Assert.Equal(new[] { 1, 4 }, gain.m_musicalSnapData.Select(m => m.mm_mstID));
	}

	[Fact]
	public void EachMainQuestClearIsShownUntilNoneIsLeft()
	{
		RhythmRamData ram = new RhythmRamData();
		Assert.False(ram.hasMainQuestClearInfo);
		ram.m_mainQuestClearInfoList = new List<PlayerData.MainQuestInfo>();
		Assert.False(ram.hasMainQuestClearInfo);
		ram.m_mainQuestClearInfoList.Add(new PlayerData.MainQuestInfo { rewardType = PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA });
		Assert.True(ram.hasMainQuestClearInfo);
	}
}
