// CardData as the card screens, the album, gacha results and the rhythm game's skills read it:
// skills from the master in priority order with their 1-based term slots, skill growth by level, awakening against the
// album, limit-break level caps, image names.
using System.Collections.Generic;
using System.Collections;
using Xunit;
using M = MasterData;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so the singletons these
/// tests fill never outlive a single test.
/// </summary>
public class CardDataTests : System.IDisposable
{
	public void Dispose() { Singleton<UserStatus>.Destroy(); Singleton<MasterStatus>.Destroy(); }   // leave no test data to other tests

	/// <summary>
	/// Builds the master rows all four tests share: 1001 awakens into 1002, 1003 has no awakened
	/// form, and 1001 carries three skills and one leader skill whose term rows each fill single
	/// numbered slots.
	/// </summary>
	static MasterStatus Masters()
	{
		// Both singletons are dropped first, so GetInstance returns a fresh MasterStatus holding
		// only the rows set below.
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		MasterStatus ms = Singleton<MasterStatus>.GetInstance();
		ms.SetCardMst(new M.CardMst { card_mst_id = 1001, rarity = 2, max_level = 40, awaking_id = 1002 });
		ms.SetCardMst(new M.CardMst { card_mst_id = 1002, rarity = 2, awake = 1, awaking_original_id = 1001, max_level = 50, image = "aoi_aw", deck_image = "deck_aoi" });
		ms.SetCardMst(new M.CardMst { card_mst_id = 1003, rarity = 1, max_level = 30 });
		ms.SetCardSkillMst(new M.CardSkillMst { card_mst_id = 1001, card_skill_detail_mst_id = 501, priority = 1, active_flg = true });
		ms.SetCardSkillMst(new M.CardSkillMst { card_mst_id = 1001, card_skill_detail_mst_id = 502, priority = 5, active_flg = true });
		ms.SetCardSkillMst(new M.CardSkillMst { card_mst_id = 1001, card_skill_detail_mst_id = 599, priority = 3, active_flg = true });   // no detail row
		ms.SetCardSkillDetail(new M.CardSkillDetail { card_skill_detail_mst_id = 501, type = 1, max_lv = 5, grow_value_max = 30, proc_terms_mst_id = 701, text = "up [num0]%" });
		ms.SetCardSkillDetail(new M.CardSkillDetail { card_skill_detail_mst_id = 502, type = 3, value = 12, max_lv = 1, grow_value_max = 12, text = "x[num0]" });
		ms.SetSkillProcTerms(new M.SkillProcTerms { terms_mst_id = 701, type_1 = 2, value_1 = 7, type_2 = 1, value_2 = 10 });
		ms.SetCardLeaderSkillMst(new M.CardLeaderSkillMst { card_mst_id = 1001, leader_skill_detail_mst_id = 801, active_flg = true });
		ms.SetCardLeaderSkillDetail(new M.CardLeaderSkillDetail { leader_skill_detail_mst_id = 801, type = 5, value = 10, target_terms_mst_id = 901 });
		ms.SetSkillTargetTerms(new M.SkillTargetTerms { terms_mst_id = 901, type_3 = 4, value_3 = 2 });
		return ms;
	}

	[Fact]
	public void SkillsComeHighestPriorityFirstWithTheirTermSlotsAndGrowByLevel()
	{
		// Priorities 1, 5 and 3 give 502 before 501, the higher number first; 599 is left out
		// because its detail row is missing.
		var card = new CardData(Masters().GetCardMst(1001));
		Assert.Equal(new[] { 502, 501 }, card.skill.ConvertAll(s => s.card_skill_detail_mst_id));   // 599 has no detail
		CardData.Skill grow = card.skill[1];
		// The list has three slots though the terms row sets only type_1 and type_2; slot n-1
		// holds type_n.
		Assert.Equal(3, grow.procTerms.Count);
		Assert.Equal((SkillProcType)2, grow.procTerms[0].type);
		Assert.Equal(7, grow.procTerms[0].value);
		Assert.Equal(SkillProcType.SPT_001, grow.procTerms[1].type);
		Assert.Equal(10, grow.procTerms[1].value);
		// type_3 and value_3 land at index 2, the same shift from 1-based slot to list index as
		// the proc terms.
		Assert.Equal(SkillTargetType.STT_04, card.leaderSkill[0].targetTerms[2].type);
		Assert.Equal(2, card.leaderSkill[0].targetTerms[2].value);

		grow.level = 3;   // from 10 at level 1 to 30 at level 5
		// The three checks fit a step of 5 a level: 10 + (3 - 1) * 5 = 20, put in place of [num0].
		Assert.Equal("up 20%", grow.effectText);
		Assert.Equal("up 10%", grow.GetGrowSkillText(1));
		Assert.Equal("up 30%", grow.GetGrowSkillText(5));
		Assert.Equal("x12", card.skill[0].effectText);

		// 40 is 1001's max_level and 1 is skill 502's max_lv, so both are at their cap here.
		card.levelNum = 40;
		card.skill[0].level = 1;
		Assert.True(card.isMaxParameter);   // the level and the first (top-priority) skill are at their maximum
		card.levelNum = 39;
		Assert.False(card.isMaxParameter);
	}

	[Fact]
	public void AwakeningLooksAtTheAwakenedFormAndItsLevelCap()
	{
		MasterStatus ms = Masters();
		UserStatus us = Singleton<UserStatus>.GetInstance();
		// The album table is keyed by master id; a CardData built without a Pictorial is listed
		// but not obtained.
		us.cardPictorialTable = new Hashtable
		{
			{ 1001, new CardData(ms.GetCardMst(1001), new CardData.Pictorial { card_mst_id = 1001, total_num = 1 }) },
			{ 1002, new CardData(ms.GetCardMst(1002)) },   // in the album, not yet obtained
		};
		var card = new CardData(ms.GetCardMst(1001)) { levelNum = 50 };
		var awoken = new CardData(ms.GetCardMst(1002)) { levelNum = 50 };
		Assert.True(us.IsAlreadyObtainedCard(1001));
		Assert.False(us.IsAlreadyObtainedCard(1002));
		Assert.False(card.isAlreadyAwake);
		Assert.False(awoken.isAlreadyAwake);
		us.AddCardPictorial(new CardData(ms.GetCardMst(1002)));   // obtained
		// Both the original and the awakened card answer by whether 1002 itself has been obtained.
		Assert.True(card.isAlreadyAwake);
		Assert.True(awoken.isAlreadyAwake);

		// Both forms resolve to the awakened id 1002, so the level cap checked below is 1002's
		// max_level of 50.
		Assert.Equal(1002, card.GetMasterAwakeAfterId());
		Assert.Equal(1002, awoken.GetMasterAwakeAfterId());
		Assert.False(card.IsLvLimitOver());   // 50 fits the awakened form's cap
		card.levelNum = 51;
		Assert.True(card.IsLvLimitOver());
		Assert.False(new CardData(ms.GetCardMst(1003)) { levelNum = 99 }.IsLvLimitOver());   // no awakened form
	}

	[Fact]
	public void LimitBreaksRaiseTheAlbumLevelCapByTheRaritysStep()
	{
		MasterStatus ms = Masters();
		UserStatus us = Singleton<UserStatus>.GetInstance();
		// The common system row is bounded by a start and end date; the player's server time set
		// here falls inside that window.
		us.playerBasic = new PlayerData.Basic { serverTimeNow = 1600000000, localTime = (int)UnityEngine.Time.realtimeSinceStartup };
		ms.SetCardCommonSystemMst(new M.CardCommonSystemMst
		{
			id = 1, active_flg = true, start_date = "2000-01-01 00:00:00", end_date = "2099-01-01 00:00:00",
			limit_break_max = 4, limit_break_n_add_level = 2, limit_break_r_add_level = 5, limit_break_sr_add_level = 7, limit_break_ur_add_level = 10,
		});
		us.cardPictorialTable = new Hashtable { { 1001, new CardData(ms.GetCardMst(1001)) }, { 1003, new CardData(ms.GetCardMst(1003)) } };
		Assert.Equal(4, CardData.GetMaxLimitBreakNum());
		// R adds 5 a break: 1001's max_level 40 + 2 * 5 = 50.
		Assert.Equal(50, new CardData { mstId = 1001, rarity = CardData.RARITY.R }.GetMaxLvFromLimitBreakNum(2));
		// N adds 2 a break: 1003's max_level 30 + 3 * 2 = 36.
		Assert.Equal(36, new CardData { mstId = 1003, rarity = CardData.RARITY.N }.GetMaxLvFromLimitBreakNum(3));
	}

	[Fact]
	public void ImageNamesUseTheMasterImageAndShowType1ShowsTheOriginalCard()
	{
		MasterStatus ms = Masters();
		// 1001 has no image in its master, so its id is used; 1002's image aoi_aw takes the place
		// of the id.
		Assert.Equal("card_s_1001", CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, 1001));
		Assert.Equal("card_l_aoi_aw", CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.L, 1002));
		var awoken = new CardData(ms.GetCardMst(1002));
		Assert.Equal("card_c_aoi_aw", awoken.fileCutinByShowType);
		Assert.Equal("card_bg_aoi_aw", awoken.fileIconBG);
		// Show type 1 switches the awakened card's image names to its awaking_original_id, 1001.
		awoken.showType = 1;
		Assert.Equal("card_c_1001", awoken.fileCutinByShowType);
		Assert.Equal("card_l_1001", awoken.fileIconLByShowType);
		string deck;
		Assert.True(awoken.GetDeckImage(out deck));
		Assert.Equal("deck_aoi", deck);
		// Without a deck_image the call returns false and still fills the out value, here with the
		// card's cut-in name.
		Assert.False(new CardData(ms.GetCardMst(1001)).GetDeckImage(out deck));
		Assert.Equal("card_c_1001", deck);
	}
}
