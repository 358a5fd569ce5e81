/*
 * Holds the state of one rhythm-game play and the math behind it. The constructor builds this
 * state from a MusicalGameData, the user status and a deck index. It works out deck performance
 * and toughness through the nested DeckParameter, then fills in per-panel bonus points, the
 * starting life and the first combo border. PutHitResult is then called once per judged note to
 * update combo, score, life, judgement counts and combo-reward flags. Once m_isFinish is set,
 * GetRewardPoint and GetEnableRewardList add up base, bonus, rank, combo, play-count, MC and
 * event-point rewards. The ConfigData singleton is shared state: the constructor calls Setup on it
 * and writes the damage table into its m_addToughness, which PutHitResult then reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Rhythm
{
	public class RhythmGameData
	{
		/// <summary>
		/// A value of -1 means the version was never assigned. Until the setter stores a value, the
		/// getter logs an error and returns 0.
		/// </summary>
		private static float _m_version = -1f;
		public static float m_version {
			get{
				if(_m_version == -1f)
				{
					Debug.LogError("Error:RhythmGameData.m_version目前是參照之前的設定");
					return 0;
				}
				return _m_version;
			}
			set{
				_m_version = value;
			}
		}
		
		/// <summary>
		/// Clear type reached by the current m_score for this musical. rewardGetTypeList compares
		/// it with the stored clear rank, and GetRewardPoint passes it to the friend and love point
		/// lookups.
		/// </summary>
		public MusicalData.ClearType scoreClearType{
			get{
				return MusicalGameUtill.Score2ClearType(m_personal,m_score);
			}
		}

		/// <summary>
		/// Sizes m_charaLevel and m_panelAddPoint. The constructor's panel loop and the eight-entry
		/// slot tables in GetCardDataByRhythmIndex and GetDeckIndex all assume this count.
		/// </summary>
		public static readonly int PanelNum = 8;
		
		/// <summary>
		/// Per-note outcome returned by PutHitResult. getComboPresentIndex stays -1 unless a combo
		/// border was newly reached on that hit. panelRatioPoint stays 0 in tutorial 1, in
		/// calibration, or when the panel bonus is 0.
		/// </summary>
		public class PutHitTriggerResult
		{
			public int panelRatioPoint = 0;
			public bool getMcPresent = false;
			public int getComboPresentIndex = -1;
			public bool isComboEffect = false;
			public bool isScoreEffect = false;
			public bool isLifeEffect = false;
			public bool isLoveEffect = false;
		}

		/// <summary>
		/// m_combo rises by at most one per PutHitResult call, so equality with the chip count
		/// requires one unbroken streak across every chip.
		/// </summary>
		public bool isFullCombo{
			get{
				return m_maxCombo == m_maxChipNum;
			}
		}
		
		public bool isPerfectCombo{
			get{
				return m_perfectNum == m_maxChipNum;
			}
		}
		
		/// <summary>
		/// Starts from a per-type base: EXP uses mm_addExp, FRIENDLY and LOVELY use clear-type
		/// lookups, and GACHA uses the friend's gacha points. Other types start at 0. The tension
		/// bonus is added only when its current effect matches the asked type. Unless isDefaultOnly
		/// is set, the nums from GetEnableRewardList are added as well. Example: EXP base 50, an
		/// EXP_BONUS effect of 10 and one new rank reward of 20 EXP give 80.
		/// </summary>
		public int GetRewardPoint(AssetData.TYPE type,bool isDefaultOnly = false)
		{
			MusicalData.ClearType ctype = scoreClearType;
			int point = 0;
			switch(type)
			{
			case AssetData.TYPE.EXP:
				point = m_personal.mm_addExp;
				if(m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EXP_BONUS)
				{
					point += m_personal.md_tensionBonusResult.currentEffect.value;
				}
				break;
			case AssetData.TYPE.FRIENDLY:
				point = m_personal.GetClearFriendPoint(ctype);
				if(m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS)
				{
					point += m_personal.md_tensionBonusResult.currentEffect.value;
				}
				break;
			case AssetData.TYPE.LOVELY:
				point = m_personal.GetClearLovePoint(ctype);
				if(m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS)
				{
					point += m_personal.md_tensionBonusResult.currentEffect.value;
				}
				break;
			case AssetData.TYPE.GACHA:
				if(m_friendData != null)
				{
					point = m_friendData.gachaPoint;
				}
				if(m_personal.md_tensionBonusResult != null && m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.GACHA_BONUS)
				{
					point += m_personal.md_tensionBonusResult.currentEffect.value;
				}
				break;
			}
			// GetEnableRewardList is empty while m_isFinish is false, so before the finish only
			// the base and the tension bonus count.
			if(!isDefaultOnly){
				
				List<MusicalData.RewardData> list = GetEnableRewardList(type);
				for(int i=0;i<list.Count;i++)
				{
					point += list[i].num;
				}
			}
			// This check runs last, so a leader that is not a main character zeroes the whole
			// LOVELY total, list rewards included. A null leader leaves the total as is.
			CardData leader = GetCardDataByLeader();
			if(type == AssetData.TYPE.LOVELY && leader != null){
				if(!leader.isMainCharacter){
					point = 0;
				}
			}
			return point;
		}
		
		/// <summary>
		/// Only SAFE, GREAT and BRAVO keep a combo going; every other result returns false.
		/// </summary>
		public static bool ChipResultState2ComboEnable(MusicalData.NoteResult r){
			switch(r){
			case MusicalData.NoteResult.SAFE:
			case MusicalData.NoteResult.GREAT:
			case MusicalData.NoteResult.BRAVO:return true;
			default:break;
			}
			return false;
		}
		
		public bool m_isDebugMode = false;
		public int m_calibrationMode = 0;
		public int m_tutorialMode = 0;
		public int m_tutorialModeSub = 0;
		public DeckData m_playDeckData;
		public PlayerData.Friend m_friendData;
		public readonly MasterData.PerformMusicalGroup m_groupMaster;
		public readonly int m_defaultSoloVoiceID = 0;
		public readonly MusicalGameData m_personal;
		public CardData m_leaderCard;
		public readonly MasterData.CardMst m_leaderMasterData;
		/// <summary>
		/// Lovely level of each panel's character. It stays 0 when there is no deck data or when
		/// the character is not found.
		/// </summary>
		public readonly int[] m_charaLevel = new int[PanelNum];
		
		public long[] m_partBorder = new long[2];
		public long[] m_partBorderInterval = new long[2];
		
		/// <summary>
		/// Total chip count. isFullCombo compares it with m_maxCombo and isPerfectCombo with
		/// m_perfectNum.
		/// </summary>
		public int m_maxChipNum = 0;
		
		/// <summary>
		/// Counts combo-keeping hits made in MC mode. When it equals m_mcMaxChipNum, PutHitResult
		/// sets getMcPresent.
		/// </summary>
		public int m_mcChipNum = 0;
		public int m_mcMaxChipNum = 0;
		public long m_mcStartTime = 0;
		public long m_mcEndTime = 0;
		public long m_mcVoiceTime = 0;
		
		public int m_score = 0;
		public int m_combo = 0;
		public int m_maxCombo = 0;
		public int m_perfectNum = 0;
		/// <summary>
		/// Judgement counts indexed by (int)NoteResult. Reset reallocates this array with six
		/// slots, so every result counted must have an enum value below 6.
		/// </summary>
		public int[] m_chipRankNum = new int[6];
		
		public int m_preHighScore = 0;
		public int m_highScore = 0;

		/// <summary>
		/// 3000 is only the starting value. The constructor's Reset copies it into m_life, and
		/// later CalcDeckParameter, or the 1000 fallback, replaces it.
		/// </summary>
		public int m_totalToughness = 3000;
		public int m_life = 0;
		public int m_totalPerformance = 0;
		public int[] m_panelAddPoint = new int[PanelNum];
		
		public int m_retryNum = 0;
		public bool m_isFinish = false;
		
		public bool m_isMcModeClear = false;
		/// <summary>
		/// Next combo border still to reach. PutHitResult sets it to 0 once the last border is
		/// claimed.
		/// </summary>
		public int m_nextRewardNoteIndex = 0;
		/// <summary>
		/// One flag per combo reward. PutHitResult sets a flag when its border is first reached,
		/// and GetEnableRewardList reads the flags back.
		/// </summary>
		public bool[] m_getCombRewardList = new bool[MusicalData.MAX_COMBO_REWARD_NUM];
		/// <summary>
		/// Snapshot of the user's state taken by the constructor before play, outside tutorial 1
		/// and calibration. Its m_nextPointReward decides where event point rewards start counting.
		/// </summary>
		public RhythmSnapGameData m_preGameData = new RhythmSnapGameData();

		public RhythmSkillController m_skillController = new RhythmSkillController();
		
		// スペシャルフラグ
		public bool m_spFlag_isDisableScoreBattle = false;	// スコアバトルを無効にするか
	
		/// <summary>
		/// Four rank-reward slots. Slot i is ALREADY when below the stored clear rank, NEW when
		/// below this score's clear type, and NOT otherwise. Example: stored rank 1 and ctype 3
		/// give [ALREADY, NEW, NEW, NOT]. If the stored rank is at or above ctype, no slot is NEW.
		/// </summary>
		public RewardGetType[] rewardGetTypeList
		{
			get{
				MusicalData.ClearType ctype = scoreClearType;
				RewardGetType[] list = new RewardGetType[4];
				for(int i=0;i<4;i++)
				{
					if(i < (int)m_personal.md_clearRank){
						list[i] = RewardGetType.RT_ALREADY;
					}
					else if(i < (int)ctype){
						list[i] = RewardGetType.RT_NEW;
					}
					else{
						list[i] = RewardGetType.RT_NOT;
					}
				}
				return list;
			}
		}
		/// <summary>
		/// Collects the rewards of one asset type earned by this play. These are new rank rewards,
		/// flagged combo rewards, the play-count reward for this clear, the MC reward and the event
		/// point rewards now reached. Each entry is kept separately, so GetRewardPoint sums them.
		/// </summary>
		public List<MusicalData.RewardData> GetEnableRewardList(AssetData.TYPE type)
		{
			List<MusicalData.RewardData> ret = new List<MusicalData.RewardData>();
			if(m_isFinish)
			{
				RewardGetType[] new_list = rewardGetTypeList;
				for(int i=0;i<new_list.Length;i++)
				{
					if(new_list[i] == RewardGetType.RT_NEW)
					{
						if(m_personal.mm_rankRewardList[i].type == type)
						{
							ret.Add(m_personal.mm_rankRewardList[i]);
						}
					}
				}
				// Loops over MAX_COMBO_REWARD_NUM flags and indexes mm_comboRewardList with each,
				// so that list needs at least that many entries.
				for(int i=0;i<m_getCombRewardList.Length;i++)
				{
					if(m_getCombRewardList[i] )
					{
						if(m_personal.mm_comboRewardList[i].type == type)
						{
							ret.Add(m_personal.mm_comboRewardList[i]);
						}
					}
				}
				int index = GetPlayNumRewardIndexByNow();
				if(index >= 0)
				{
					if(m_personal.mm_playNumRewardList[index].type == type)
					{
						ret.Add(m_personal.mm_playNumRewardList[index]);
					}
				}
				if(m_isMcModeClear)
				{
					if(m_personal.mm_mcReward.type == type)
					{
						ret.Add(m_personal.mm_mcReward);
					}
				}
				
				//今達成しているポイント報酬を返却する
				if(EventDataAccessor.Common.isEventEnable && m_preGameData.m_nextPointReward != null)
				{
					// Takes every event point reward from the first one still unreached at
					// snapshot time up to the last one the user has released, inclusive. Each
					// asset of the matching type is turned into a RewardData.
					for(int i = m_preGameData.m_nextPointReward.index; i <= EventDataAccessor.Common.UserReleasePointRewardsLastIndex; i++)
					{
						foreach(AssetData.Asset asset in	EventDataAccessor.Common.GetPointRewardList()[i].rewardList)
						{
							if(asset.assetType == (int)type)
							{
								MusicalData.RewardData data = new MusicalData.RewardData();
								data.mstId = asset.assetId;
								data.type = type;
								data.num = asset.assetNum;
								ret.Add(data);
							}
						}
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Finds the play-count border equal to md_totalClearNum + 1, which is the border this
		/// clear reaches. Example: 9 clears and borders {5,10,20} give index 1. The first match
		/// wins; the result is -1 when nothing matches or the list is null.
		/// </summary>
		public int GetPlayNumRewardIndexByNow()
		{
			if(m_personal.mm_playNumBorderList != null)
			{
				for(int i=0;i<m_personal.mm_playNumBorderList.Length;i++)
				{
					if(m_personal.mm_playNumBorderList[i] == m_personal.md_totalClearNum + 1)
						return i;
				}
			}
			return -1;
		}

		
		/// <summary>
		/// Returns NO while play is unfinished. Perfect is tested before full, so a run that is
		/// both reports ACHIEVED_PERFECT.
		/// </summary>
		public MusicalData.ComboStatus comboStatus{
			get{
				if(m_isFinish){
					if(isPerfectCombo)return MusicalData.ComboStatus.ACHIEVED_PERFECT;
					if(isFullCombo)return MusicalData.ComboStatus.ACHIEVED_FULL;
					return MusicalData.ComboStatus.NO_ACHIEVED;
				}
				return MusicalData.ComboStatus.NO;
			}
		}

		/// <summary>
		/// Reset runs first so that later assignments, such as m_highScore and m_life, are not
		/// wiped. m_life is set only after the deck parameters are computed, so play starts at full
		/// toughness. The friend is the entry whose id matches RhythmRamData's selectFriendId.
		/// </summary>
		public RhythmGameData(MusicalGameData mgd,UserStatus us,int deckIndex,int tutorialMode,int tutorialModeSub,int calibrationMode,bool isDebugMode)
		{
			Reset();
			ConfigData.GetInstance().Setup(mgd);
			// Only a true value is copied; false keeps the field's default.
			if(isDebugMode)m_isDebugMode = isDebugMode;
			m_tutorialMode = tutorialMode;
			m_tutorialModeSub = tutorialModeSub;
			m_calibrationMode = calibrationMode;
			m_playDeckData = us.playerDecks[deckIndex];
			if(us.musicalFriendActorList != null){
				m_friendData = us.musicalFriendActorList.Find((item) =>
						{
					return item.id == Singleton<RhythmRamData>.GetInstance().selectFriendId;
				});
			}
			// Tutorial 1 and calibration have no leader, so the leader master data stays null in
			// those modes unless debug mode supplies a stand-in below.
			if(m_tutorialMode != 1 && calibrationMode == 0)
			{
				CardData leaderData = GetCardDataByLeader();
				m_preGameData.SnapParameter(us,leaderData.characterId);
				m_leaderCard = leaderData;
				// A missing card master is replaced by an empty CardMst with rarity 2.
				MasterData.CardMst cmst = Singleton<MasterStatus>.GetInstance().GetCardMst(leaderData.mstId);
				if(cmst != null){
					m_leaderMasterData = cmst;
				}
				else{
					m_leaderMasterData = new MasterData.CardMst();
					m_leaderMasterData.rarity = 2;
				}
			}
			else {
				m_leaderCard = new CardData();
			}

			// In debug mode, a tutorial or calibration run gets an empty m_leaderMasterData
			// here.
			if(m_isDebugMode){
				if(m_leaderMasterData == null)m_leaderMasterData = new MasterData.CardMst();
				//リーダーがいないのでデバッグ用に代替処理を行っている
				m_leaderMasterData.character_mst_id = Singleton<RhythmTestData>.GetInstance().mainCharaId;
				m_leaderCard.characterId = Singleton<RhythmTestData>.GetInstance().mainCharaId;
			}
			
			m_personal = mgd;
			m_groupMaster = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(mgd.mm_groupID);
			
			if(m_groupMaster == null){
				// Falls back to dummy group data so that series_mst_id and group_mst_id can still
				// be read later.
				m_groupMaster = SelectorMusicalData.GetDummyData (0, MusicalData.Rank.EASY,false).m_mstGroup;
			}
			
			// Default solo voice, kept when the user status lacks basic or state data or when no
			// PerformSystem record matches.
			m_defaultSoloVoiceID = 601;
			
			if(us != null && us.playerBasic != null && us.playerState != null)
			{
				// Reads the time and the system id from the UserStatus singleton, not from the us
				// parameter.
				int now = Singleton<UserStatus>.GetInstance().playerBasic.now ();
				int performMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId (MasterManager.MASTER_TYPE.PERFORM_SYSTEM);
				MasterData.PerformSystem system = Singleton<MasterStatus>.GetInstance().GetPerformSystem (now, performMstId);
				if(system != null)
				{
					m_defaultSoloVoiceID = system.default_mc_voice_id;
				}
			}
			
			// m_preHighScore keeps the high score from before this play so it can be compared with
			// m_highScore afterwards.
			m_preHighScore = m_highScore = mgd.md_highScore;
			
			if(us != null && us.playerDecks != null)
			{
				CalcDeckParameter(us,m_playDeckData,mgd.mm_attribute,m_groupMaster.series_mst_id);
			}
			else{
				// Without deck data, performance comes from ConfigData's dummy value and toughness
				// is fixed at 1000.
				m_totalPerformance = ConfigData.GetInstance().m_dummyTotalPersonalPoint;
				m_totalToughness = 1000;
			}
			
			for(int i=0;i<m_panelAddPoint.Length;i++)
			{
				int lv = 0;
				if(us != null && us.playerDecks != null){
					CardData cardData = GetCardDataByRhythmIndex(i);
					if(cardData != null){
						CharacterData chara = us.GetCharaData(cardData.characterId);
						if(chara != null){
							lv = chara.lovelyLvNum;
							m_charaLevel[i] = lv;
						}
						else
							m_charaLevel[i] = 0;
					}
				}
				else{
					lv = i % 3;
				}
				
				// Lovely levels 0 and 1 both become 0. Without user data, the level is i % 3
				// instead.
				if(lv > 0)lv -= 1;
				else lv = 0;
				
				float c = 0.003f;//割合　この値が少さいほど小さい数での影響が出やすくなる
				float lvMax = 270f;//Lvが0の時の最初に足される数
				
				// Works out to 270 - 270^(1 - lv*0.0015) and rounds up. lv 0 gives 0. Lovely level
				// 10 (lv 9) gives about 270 - 250.2, which rounds up to 20. The result climbs
				// toward 270 as the level grows.
				float point = lvMax - Mathf.Pow(Mathf.Sqrt(lvMax),(2 - lv*c));
				m_panelAddPoint[i] = Mathf.CeilToInt(point);
			}
			
			m_life = m_totalToughness;
			
			// Requires mm_comboBorderList to have at least one entry.
			m_nextRewardNoteIndex = m_personal.mm_comboBorderList[0];

			
			// 一律ダメージ
			if(mgd.mm_damageList != null) {
				for(int i=0; i<mgd.mm_damageList.Length; i++) {
					ConfigData.GetInstance().m_addToughness[i] = -mgd.mm_damageList[i];
				}
			}
		}

		/// <summary>
		/// Clears per-play counters, combo-reward flags and the MC clear flag. m_life is refilled
		/// from m_totalToughness as it stands at call time. m_mcChipNum and m_preHighScore are left
		/// untouched.
		/// </summary>
		public void Reset()
		{
			//判定数のリセット
			m_score = 0;
			m_maxCombo = m_combo = 0;
			m_life = m_totalToughness;
			m_chipRankNum = new int[6];
			m_getCombRewardList = new bool[MusicalData.MAX_COMBO_REWARD_NUM];
			m_highScore = 0;
			m_perfectNum = 0;

			m_retryNum = 0;
			m_isFinish = false;
			
			m_isMcModeClear = false;
		}

		/// <summary>
		/// Delegates to DeckParameter, passing the friend data, then copies its two totals back and
		/// logs them.
		/// </summary>
		private void CalcDeckParameter(UserStatus us,DeckData deck,CardData.ATTRIBUTE targetAttr,int _seriesId)
		{
			m_totalPerformance = 0;
			m_totalToughness = 0;
			
			DeckParameter dp = new DeckParameter();
			dp.CalcDeckParameter(us,deck,_seriesId,targetAttr,m_friendData);
			m_totalPerformance = dp.TotalPerformance;
			m_totalToughness = dp.TotalToughness;

			Dorbetor.Log.w("Toughness:"+m_totalToughness);
			Dorbetor.Log.w("Performance:"+m_totalPerformance);
		}

		/// <summary>
		/// Every term must pass, so an empty term list returns true. Attribute and rarity terms
		/// test one bit of val per value. Example: val 5 lets MUSIC and STORY cards pass. A
		/// character term tests bit characterId - 1 for main characters and bit 7 for all others.
		/// STT_13 requires an enabled skill whose first type equals val. STT_14 fails for series 0.
		/// Unhandled term types log an error and fail.
		/// </summary>
		private static bool IsEnableLeaderSkillEffect(CardData.LeaderSkill lSkill ,CardData targetCard)
		{
			for(int i=0;i<lSkill.targetTerms.Count;i++)
			{
				SkillTargetType type = lSkill.targetTerms[i].type;
				int val = lSkill.targetTerms[i].value;
				bool b = false;
				switch (type)
				{
				case SkillTargetType.STT_NONE:b = true;break;
				case SkillTargetType.STT_01://属性条件
					switch (targetCard.attribute) {
					case CardData.ATTRIBUTE.MUSIC: b = ((val >> 0) & 0x1) != 0; break;
					case CardData.ATTRIBUTE.DANCE: b = ((val >> 1) & 0x1) != 0; break;
					case CardData.ATTRIBUTE.STORY: b = ((val >> 2) & 0x1) != 0; break;
					}
					break;
				case SkillTargetType.STT_03://キャラ条件
					if(targetCard.isMainCharacter)
						b = ((val >> (targetCard.characterId - 1)) & 0x1) != 0;
					else
						b = ((val >> 7) & 0x1) != 0;
					break;
				case SkillTargetType.STT_04://レアリティ条件
					switch (targetCard.rarity) {
					case CardData.RARITY.N: b = ((val >> 0) & 0x1) != 0; break;
					case CardData.RARITY.R: b = ((val >> 1) & 0x1) != 0; break;
					case CardData.RARITY.SR: b = ((val >> 2) & 0x1) != 0; break;
					case CardData.RARITY.UR: b = ((val >> 3) & 0x1) != 0; break;
					}
					break;
				case SkillTargetType.STT_13:
					if(targetCard.isSkillEnable)
						b = (int)(targetCard.skill[0].type) == val;
					break;
				case SkillTargetType.STT_14:
					if (targetCard.seriesMstId != 0)
						b = targetCard.seriesMstId == val;
					break;
				default:Dorbetor.Log.e("尚未實裝的隊長技能");break;
				}
				if(!b){
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Builds deck totals along with a breakdown into base, series, attribute and leader-skill
		/// shares. Each share is tracked separately for the friend's leader card and skills. The
		/// ExceptFriend properties subtract the friend share.
		/// </summary>
		public class DeckParameter
		{
			int m_totalPerformance;
			int m_totalToughness;
			
			int m_basePerformance;
			int m_baseToughness;
			
			int m_friendBasePerformance;
			int m_friendBaseToughness;
			
			int m_seriesBonusPerformance;
			int m_friendSeriesBonusPerformance;
			
			int m_attributeBonusPerformance;
			int m_friendAttributeBonusPerformance;
			
			int m_leaderSkillPerformance;
			int m_leaderSkillToughness;
			int m_friendLeaderSkillPerformance;
			int m_friendLeaderSkillToughness;
			
			public DeckParameter ()
			{}
			
			public int TotalPerformance
			{ 
				get{ 
					return m_totalPerformance; 
				}
			}
			public int TotalToughness
			{ 
				get{ 
					return m_totalToughness;
				}
			}
			
			public int BasePerformance
			{ 
				get{ 
					return m_basePerformance;
				}
			}
			public int BaseToughness
			{
				get{ 
						return m_baseToughness;
				}
			}
			
			public int FriendBasePerformance
			{ 
				get{ 
					return m_friendBasePerformance;
				}
			}
			public int FriendBaseToughness
			{
				get{ 
						return m_friendBaseToughness;
				}
			}
			
			public int BasePerformanceExceptFriend
			{ 
				get{ 
					return m_basePerformance - m_friendBasePerformance;
				}
			}
			public int BaseToughnessExceptFriend
			{
				get{ 
						return m_baseToughness - m_friendBaseToughness;
				}
			}
			
			public int SeriesBonusPerformance
			{ 
				get{ 
					return m_seriesBonusPerformance;
				}
			}
			
			public int FriendSeriesBonusPerformance
			{ 
				get{ 
					return m_friendSeriesBonusPerformance;
				}
			}
			
			public int SeriesBonusPerformanceExceptFriend
			{ 
				get{ 
					return m_seriesBonusPerformance - m_friendSeriesBonusPerformance;
				}
			}
			
			public int AttributeBonusPerformance
			{ 
				get{ 
					return m_attributeBonusPerformance;
				}
			}
			
			public int FriendAttributeBonusPerformance
			{ 
				get{ 
					return m_friendAttributeBonusPerformance;
				}
			}
			
			public int AttributeBonusPerformanceExceptFriend
			{ 
				get{ 
					return m_attributeBonusPerformance - m_friendAttributeBonusPerformance;
				}
			}
			
			public int LeaderSkillPerformance
			{ 
				get{ 
					return m_leaderSkillPerformance;
				}
			}
			
			public int FriendLeaderSkillPerformance
			{ 
				get{ 
					return m_friendLeaderSkillPerformance;
				}
			}
			public int FriendLeaderSkillToughness
			{ 
				get{ 
						return m_friendLeaderSkillToughness;
				}
			}
			
			/// <summary>
			/// Each card adds its base stats, matching single-target leader skills and a 50%
			/// attribute bonus. The series dress bonus is then added based on seriesCount.
			/// Team-wide leader skills are applied last to the running totals, so percentage skills
			/// also scale the series bonus and earlier team skills.
			/// </summary>
			public void CalcDeckParameter(UserStatus us,DeckData deck,int musicalSeriesID = 0,CardData.ATTRIBUTE targetAttr = CardData.ATTRIBUTE.NO,PlayerData.Friend friendData = null)
			{
				m_totalPerformance = 0;
				m_totalToughness = 0;
				
				m_basePerformance = 0;
				m_baseToughness = 0;
				
				m_seriesBonusPerformance = 0;
				m_attributeBonusPerformance = 0;
				m_leaderSkillPerformance = 0;
				m_leaderSkillToughness = 0;
				m_friendLeaderSkillPerformance = 0;
				m_friendLeaderSkillToughness = 0;
				
				m_friendBasePerformance = 0;
				m_friendBaseToughness = 0;
				m_friendSeriesBonusPerformance = 0;
				m_friendAttributeBonusPerformance = 0;
				
				int seriesCount = 0;
				
				// Without a deck or leader card, the totals are fixed at 1 and the breakdown stays
				// 0.
				if(deck == null || deck.leaderDeckDetail == null || deck.leaderDeckDetail.cardData == null){
					//デッキのパワーがわからないので最固定数字で返す
					m_totalPerformance = 1;
					m_totalToughness = 1;
					return;
				}
				
				// Copies the leader's skill list so that AddRange below does not change the card's
				// own list.
				List<CardData.LeaderSkill> leaderSkills = new List<CardData.LeaderSkill>();
				if(deck.leaderDeckDetail.cardData.leaderSkill != null){
					leaderSkills = new List<CardData.LeaderSkill>(deck.leaderDeckDetail.cardData.leaderSkill);
				}
				// Skill indexes below this count are the deck leader's own; the rest are the
				// friend's. Each skill's gain goes to the matching breakdown field.
				int ownLeaderSkillMax = leaderSkills.Count;
				
				// Friend skills are added only when friendData.friend is set. The friend's card is
				// still counted in the loop below whenever friendData is non-null.
				if(friendData != null && friendData.friend){
					leaderSkills.AddRange(friendData.leaderCardData.leaderSkill);
				}
				
				//デッキのカードとフレンドのリーダーカードを処理する
				for(int i=0;i<deck.cardList.Count + 1;i++)
				{
					// The extra last iteration handles the friend's leader card. A null card is
					// skipped.
					bool isFriend = (i >= deck.cardList.Count);
					CardData cardData = null;
					if(!isFriend)
						cardData = us.GetCardData(deck.cardList[i].cardDataId);
					else if(friendData != null)
						cardData = friendData.leaderCardData;
					
					if(cardData == null)continue;
					
					
					int additionalPerformance = cardData.performance;
					int additionalToughness = cardData.toughness;
					
					m_basePerformance += cardData.performance;
					m_baseToughness += cardData.toughness;
					
					if(isFriend){
						m_friendBasePerformance += cardData.performance;
						m_friendBaseToughness += cardData.toughness;
					}
					
					// Percentage skills and the attribute bonus use the card's base performance,
					// so stacked bonuses do not compound within one card.
					int premium=cardData.performance;
					
					MasterData.CardMst card = Singleton<MasterStatus>.GetInstance().GetCardMst(cardData.mstId);
					if(card != null && card.series_mst_id != 0 && card.series_mst_id == musicalSeriesID)
					{
						// An awakened card counts twice toward the series total used for the dress
						// bonus.
						seriesCount += cardData.awake > 0 ? 2 : 1;
					}
					
					//スペシャルスキル[左上のやつ]発動  開始
					for(int j=0;j<leaderSkills.Count;j++)
					{
						CardData.LeaderSkill leaderSkill = leaderSkills[j];
						if(IsEnableLeaderSkillEffect(leaderSkill,cardData))
						{
							int toughnessValue = 0;
							int performanceValue = 0;
							switch (leaderSkill.type) 
							{
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE: //対象者のLIFE値●●%UP  対象者の体力を％上昇させる 
								// The product is truncated before the division. Example: toughness
								// 1234 with value 10 gives 12340 / 100 = 123.
								toughnessValue = (int)(cardData.toughness * leaderSkill.value) / 100;
								break;
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE: //対象者のLIFE値+●●上昇する 対象者の体力を絶対値上昇させる  
								toughnessValue = (int)leaderSkill.value;
								break;
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE: //対象者の総合力値●●%UP 対象者の演技力％を上昇させる
								performanceValue = (int)(premium * leaderSkill.value) / 100;
								break;
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE: //対象者の総合力値+●●上昇する 対象者の演技力を絶対値上昇させる
								performanceValue = (int)leaderSkill.value;
								break;
							}
							
							additionalToughness += toughnessValue;
							additionalPerformance += performanceValue;
							
							if(j < ownLeaderSkillMax)
							{
								m_leaderSkillToughness += toughnessValue;
								m_leaderSkillPerformance += performanceValue;
							}
							else
							{
								m_friendLeaderSkillToughness += toughnessValue;
								m_friendLeaderSkillPerformance += performanceValue;
							}
						}
					}
					//スペシャルスキル発動  終了
					
					if(cardData.attribute == targetAttr)
					{
						// Half of base performance, despite the variable's name. Example: 801
						// gives 400. It goes to performance and to the attribute-bonus breakdown.
						int toughnessValue = premium * 50 / 100;
						additionalPerformance += toughnessValue;
						m_attributeBonusPerformance += toughnessValue;
						
						if(isFriend){
							m_friendAttributeBonusPerformance += toughnessValue;
						}
					}
					//統合力加算
					m_totalPerformance += additionalPerformance;
					//Lifeに加算
					m_totalToughness += additionalToughness;
				}
				
				MasterData.PerformDressBonus bonus = Singleton<MasterStatus>.GetInstance().GetPerformDressBonusMst(seriesCount);
				if(bonus != null)
				{
					m_seriesBonusPerformance = bonus.bonus;
					m_totalPerformance += m_seriesBonusPerformance;
				}
				
				//他のスペシャルスキル[個別じゃなくてチームに与える方]発動　開始
				for(int i=0;i<leaderSkills.Count;i++)
				{
					// Skills are applied in list order, with each percentage taken from the
					// running total. Example: total 10000 with an own 10% gives 11000; a friend
					// 10% after it gives 12100.
					CardData.LeaderSkill leaderSkill = leaderSkills[i];
					int toughnessValue = 0;
					int performanceValue = 0;
					switch (leaderSkill.type) 
					{
					case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL: //対象者のLIFE値●●%UP  対象者の体力を％上昇させる 
						toughnessValue = (int)(m_totalToughness * leaderSkill.value) / 100;
						break;
					case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL: //対象者のLIFE値+●●上昇する 対象者の体力を絶対値上昇させる  
						toughnessValue = (int)leaderSkill.value;
						break;
					case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL: //対象者の総合力値●●%UP 対象者の演技力％を上昇させる
						performanceValue = (int)(m_totalPerformance * leaderSkill.value) / 100;
						break;
					case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL: //対象者の総合力値+●●上昇する 対象者の演技力を絶対値上昇させる
						performanceValue = (int)leaderSkill.value;
						break;
					}
					
					m_totalToughness += toughnessValue;
					m_totalPerformance += performanceValue;
					
					if(i < ownLeaderSkillMax)
					{
						m_leaderSkillToughness += toughnessValue;
						m_leaderSkillPerformance += performanceValue;
					}
					else
					{
						m_friendLeaderSkillToughness += toughnessValue;
						m_friendLeaderSkillPerformance += performanceValue;
					}
				}
				//スペシャルスキル発動  終了
			}
		}
		
		
		// PUT成功
		public PutHitTriggerResult PutHitResult(RhythmChipData rcd,MusicalData.NoteResult rank,RhythmController.PlaySkillResult psr,bool isMcMode)
		{
			// Score starts from m_totalPerformance * 10. It is multiplied step by step by percent
			// ratios, each with integer division, and divided by 100 at the end. Example:
			// performance 1200 gives 12000; timing 100 keeps 12000; combo ratio 110 gives 13200;
			// skill ratio 100 keeps 13200; the final division gives 132. The panel bonus is added
			// after all the ratios.
			PutHitTriggerResult ret = new PutHitTriggerResult();
			int add_score = m_totalPerformance * 10;// * 1000/100
			int add_life = 0;

			ConfigData cd = ConfigData.GetInstance();
			
			MusicalData.NoteResult now = rank;
			// On a hold, when the earlier judgement compares lower than rank, the earlier one is
			// recorded. BOO is promoted to SAFE.
			if(rcd.m_holdTime != 0 && rcd.m_preNoteResult < rank)
			{
				now = rcd.m_preNoteResult == MusicalData.NoteResult.BOO ? MusicalData.NoteResult.SAFE : rcd.m_preNoteResult;
			}
			if(now == MusicalData.NoteResult.BRAVO){
				m_perfectNum++;
			}
			// Tutorial 1 and calibration never build a combo. A good result equal to the skill's
			// comboOutResult resets the combo. Other good results extend it. A bad result extends
			// it only if the skill connects it, which also sets isComboEffect.
			if(m_tutorialMode == 1 || m_calibrationMode != 0)
			{
				m_combo = 0;
			}
			else if(ChipResultState2ComboEnable(now) && psr.comboOutResult == now)
			{
				m_combo = 0;
			}
			else if(ChipResultState2ComboEnable(now))
			{
				m_combo++;
			}
			else if(psr.isComboConnect(rank))
			{
				ret.isComboEffect = true;
				m_combo++;
			}
			else
			{
				m_combo = 0;
			}
			
			int[] addToughness = cd.m_addToughness;
			
			//ダメージ計算、タイミング・ホールド・スライド・対象 倍率計算
			if(rcd.m_holdTime > 0)
			{
				// A hold adds the life change and timing ratio for both of its judgements.
				// Example: 10000 with ratios 100 and 80 gives 18000, and a hold ratio of 50 halves
				// that to 9000.
				add_life = addToughness[(int)rank] + addToughness[(int)rcd.m_preNoteResult];
				add_score = add_score * 
					(cd.m_timingRatio[(int)rank] + cd.m_timingRatio[(int)rcd.m_preNoteResult]) / 100;
				add_score = add_score * cd.m_holdRatio / 100;
			}
			else
			{
				add_life = addToughness[(int)rank];
				add_score = add_score * cd.m_timingRatio[(int)rank] / 100;
			}
			
			if(rcd.m_slideType != RhythmChipData.SlideType.NONE)
			{
				add_score = add_score * cd.m_slideRatio / 100;
			}
			
			if(rcd.m_isSync)
			{
				add_score = add_score * cd.m_syncRatio / 100;
			}
			
			//ブレイク計算
			if(rcd.m_breakResult)
			{
				if(rcd.m_holdTime > 0)
				{
					// A break on a hold uses half the break ratio.
					add_score = add_score * (cd.m_breakRatio / 2) / 100;
				}
				else
				{
					add_score = add_score * cd.m_breakRatio / 100;
				}
			}
			
			
			//コンボブースト計算
			add_score = add_score * cd.ComboNum2Ratio(m_combo) / 100;
			
			//能力結果倍率計算
			add_score = add_score * psr.scoreRatio / 100;
			
			//計算を桁を下げる
			add_score = add_score / 100;
			
			if(add_life < 0)
			{
				// Damage is scaled by the skill's damageRatio. Min with 0 keeps the scaled value
				// from turning into healing.
				add_life = Mathf.Min(add_life * psr.damageRatio / 100,0);
				//わざと失敗なので演技力を落とす必要性がない
				if(isMcMode)
				{
					add_life = 0;
				}
			}
			
			if(m_tutorialMode == 1 || m_calibrationMode != 0){
				add_life = 0;
			}

			// In MC mode, a broken combo clears m_isMcModeClear. A kept combo adds 10% to the
			// score and counts an MC chip. getMcPresent fires only when the count exactly equals
			// the MC maximum.
			if(isMcMode)
			{
				if(m_combo == 0)
				{
					m_isMcModeClear = false;
				}
				else
				{
					add_score = add_score * 110 / 100;
					m_mcChipNum++;
					ret.isScoreEffect = true;
					if(m_mcChipNum == m_mcMaxChipNum)
					{
						ret.getMcPresent = true;
					}
				}
			}

			if(now != MusicalData.NoteResult.BOO)
			{
				//見えないパネルポイント計算
				add_score += m_panelAddPoint[rcd.m_panelIndex];
			}
			// Tutorial 1 replaces the computed score with a flat 100 for SAFE, GREAT or BRAVO, and
			// 0 for anything else.
			if(m_tutorialMode == 1)
			{
				add_score = 0;
				switch(now)
				{
				case MusicalData.NoteResult.SAFE:
				case MusicalData.NoteResult.GREAT:
				case MusicalData.NoteResult.BRAVO:
					add_score = 100;
					break;
				}
			}
			//計算結果適応
			AddScore(add_score);
			AddLife(add_life);

			if (m_panelAddPoint[rcd.m_panelIndex] > 0 && m_tutorialMode != 1 && m_calibrationMode == 0) {
				ret.panelRatioPoint = m_panelAddPoint[rcd.m_panelIndex];
			}


			//判定回数カウント
			m_chipRankNum[(int)now]++;
			
			//コンボ数更新
			if(m_maxCombo < m_combo)
			{
				m_maxCombo = m_combo;
			}
			
			//コンボ報酬獲得判定
			for(int i=0;i<m_personal.mm_comboBorderList.Length;i++)
			{
				// Every unclaimed border reached on this hit is flagged. If several are reached
				// together, getComboPresentIndex and m_nextRewardNoteIndex reflect the last one.
				// mm_comboBorderList must not be longer than m_getCombRewardList.
				if(!m_getCombRewardList[i])
				{
					if( m_combo >= m_personal.mm_comboBorderList[i])
					{
						ret.getComboPresentIndex = i;
						m_getCombRewardList[i] = true;
						if(i+1 < m_personal.mm_comboBorderList.Length)
						{
							m_nextRewardNoteIndex = m_personal.mm_comboBorderList[i+1];
						}
						else
						{
							m_nextRewardNoteIndex = 0;
						}
					}
				}
			}
			
			return ret;
		}
		
		public void AddLife(int gainLife)
		{
			// Life stays between 0 and m_totalToughness. Tutorial mode 2 raises the floor to 1, so
			// life never reaches 0 there.
			m_life = Mathf.Clamp(m_life + gainLife, 
                           m_tutorialMode == 2 ? 1 : 0, 
			                     m_totalToughness);
		}
		
		public void AddScore(int gainScore)
		{
			m_score += gainScore;
		}
		
		public bool isSpecialMcEffect
		{
			get
			{
				CardData leaderCard = GetCardDataByLeader();
				// True only for a main-character leader of rarity SR or UR.
				return leaderCard != null && leaderCard.isMainCharacter &&
						(leaderCard.rarity == CardData.RARITY.UR || leaderCard.rarity == CardData.RARITY.SR);
			}
		}
		
		public static bool CheckBreak(RhythmChipData rcd,MusicalData.NoteResult rank,long lag,RhythmController.PlaySkillResult psr,bool isPreActionStart)
		{
			// Break type filters come first. BACK needs no pre-action. FRONT on a hold needs the
			// pre-action.
			if(rcd.m_breakType == RhythmChipData.BreakType.NONE)return false;
			if(rcd.m_breakType == RhythmChipData.BreakType.BACK && isPreActionStart)return false;
			if(rcd.m_breakType == RhythmChipData.BreakType.FRONT 
			   && !isPreActionStart && rcd.m_holdTime > 0)return false;
			
			bool b = false;
			long alag = System.Math.Abs(lag);
			// By default, a break needs |lag| below ConfigData's border.
			b = ConfigData.GetInstance().m_temporaryBreakBorder > alag;
			
			if(psr.borderUpMask > 0 && rank == MusicalData.NoteResult.BRAVO)
			{
				// When the skill mask is set and the hit is BRAVO, a mask sharing any bit with 22
				// forces a break. Otherwise the lag test stands.
				if((psr.borderUpMask & 22) != 0)
				{
					b = true;
				}
			}
			else if(psr.borderUpValue > 0)
			{
				// Otherwise the skill widens the border. Example: border 50, lag -70 and
				// borderUpValue 30 give 40, which counts as a break.
				long l = alag - psr.borderUpValue;
				if(l < 0)l = 0;
				b = ConfigData.GetInstance().m_temporaryBreakBorder > l;
			}
			
			return b;
		}
		
		public CardData GetCardDataByRhythmIndex(int rindex)
		{
			// Maps a rhythm index to a deck slot number and returns the card in that slot.
			// Example: rindex 0 looks up the card whose index is 4.
			int[] index2panel = new int[]{ 4,2,1,3,7,5,1,6 };
			int pindex = index2panel[rindex];
			return m_playDeckData.cardList.Find((item)=>{return item.index == pindex;}).cardData;
		}
		
		public CardData GetCardDataByLeader()
		{
			return m_playDeckData.leaderDeckDetail.cardData;
		}

		public bool IsScoreBattlePlay
		{
			get
			{
				// True only for an EVENT musical while an event is enabled and configured as
				// SCORE.
				return (m_personal.mm_type == MusicalData.Type.EVENT && EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
			}
		}

		// イベント時スペシャルフラグ計算 
		public int specialFlag
		{
			get
			{
				// Bit 0x1 marks score battle as disabled. No other bits are set here.
				int ret = 0;
				if(m_spFlag_isDisableScoreBattle) {
					ret |= 0x1;
				}

				return ret;
			}
		}

		// 現在使われているソロボイスの取得
		public int GetSoloVoideID()
		{
			// Debug mode uses the test voice. Otherwise the leader card's MC voice for this group
			// is used when one exists, with m_defaultSoloVoiceID as the fallback.
			if(m_isDebugMode)
				return Singleton<RhythmTestData>.GetInstance().soloVoiceId;
			
			if(m_leaderMasterData != null)
			{		
				MasterData.PerformPubliclyMcCard publicMCMst = Singleton<MasterStatus>.GetInstance().
					GetPerformPubliclyMcCardMst(m_leaderMasterData.card_mst_id,m_groupMaster.group_mst_id);
				
				if(publicMCMst != null)
					return publicMCMst.mc_voice_id;
			}
			
			return m_defaultSoloVoiceID;
		}
		
		// ゲーム開始時に出現するキャラの、キャラ毎IDの取得
		public int GetCharacterID(int _index)
		{
			// Indexes cardDataList directly, without the panel table used by
			// GetCardDataByRhythmIndex.
			return m_playDeckData.cardDataList[_index].characterId;
		}

		// 覚醒オブジェクトの使用かどうかの判定
		public bool isAwakeCharacter(int _index)
		{
			return m_playDeckData.cardDataList[_index].awake > 0;
		}
		
		public int GetDeckIndex(int _index)
		{
			// Uses the same table as GetCardDataByRhythmIndex and converts it to zero-based.
			// Example: index 0 gives 3.
			int[] indexList = new int[]{ 4,2,1,3,7,5,1,6 };
			return indexList[_index] - 1;
		}
	}
}
