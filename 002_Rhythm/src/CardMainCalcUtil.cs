/*
 * Previews the results of merging material cards into a base card and sets up how a card's level
 * and limit-break state are displayed. GetMergLevelAndPercent and GetMergSkill read the active
 * fusion system and the grow tables through the UserStatus and MasterStatus singletons.
 * MergGrowCardData builds a card's stats for a given level, and GetMaxParamCardData reuses it to
 * fill in a card built from the master data. The remaining methods fill UI sprites and labels, and
 * LevelLabelColorSetting carries the label styles, which default to the static colors below.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardMainCalcUtil
{
	/// <summary>
	/// These four colors are only read by the LevelLabelColorSetting constructor as its defaults.
	/// </summary>
	static readonly Color DefaultLevelLabelColor = Color.white;
	static readonly Color DefaultLevelLabelEffectColor = new Color32(81, 81, 81, 255);
	static readonly Color OverLimitLevelLabelColor = new Color32(255, 255, 0, 255);
	static readonly Color OverLimitLevelLabelEffectColor = new Color32(152, 35, 75, 255);

    //========================================================================================
    // マージによるレベルの計算
	public static float GetMergLevelAndPercent(CardData _baseCardData, List<CardData> _matCardDataList)
	{
		// The integer part of the result is the number of levels gained and the fraction is
		// progress toward the next level, so 1.5 means one level gained and halfway through the
		// following one.
		if (_baseCardData == null)
		{
			return 0.0f;
		}
       
		if (_matCardDataList == null || _matCardDataList.Count == 0)
		{
			// With no materials, the result is just the current exp fraction, and an expMax of 0
			// gives 0 instead of dividing by zero.
			float fLevelAndExtPercentT1 = (_baseCardData.expMax > 0) ? ((float)_baseCardData.expNum / (float)_baseCardData.expMax) : 0.0f;
			return fLevelAndExtPercentT1;
		}

		// マージ相手あり
		int Now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int nCardFusionSystem = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM);
		MasterData.CardFusionSystem cardFusionSystem = Singleton<MasterStatus>.GetInstance().GetCardFusionSystem(Now, nCardFusionSystem);
		float fBonusExp = cardFusionSystem.merg_attribute_exp_bonus;
        
		int exp_next = _baseCardData.expNum;
        
		foreach (CardData matCardData in _matCardDataList)
		{
			// Each material is worth its mergExp plus half its expTotal, truncated. For example,
			// mergExp 100 and expTotal 300 give 250, which becomes 375 when a bonus of 1.5
			// applies.
			int nMergExpTotal = matCardData.mergExp + matCardData.expTotal/2;
            
			float plus_rate = 1.0f;
			// A material with attribute ALL gets the bonus whatever the base card's attribute is.
			if ( _baseCardData.attribute == matCardData.attribute
			    || matCardData.attribute == CardData.ATTRIBUTE.ALL )
			{
				plus_rate = fBonusExp;
			}
			exp_next += (int)((float)nMergExpTotal*plus_rate);
		}
        
		int resultAdd = 0;//次Levelまで加算可能獲得経験値
		int resultExp = 0;//Levelマスタから取る
		// Each pass subtracts the cost of the next level from the pooled exp. For example, a pool
		// of 350 with level costs 200 and 300 goes to 150 (resultAdd 1) and then to -150, which
		// ends the loop.
		do
		{
			int next_lv = _baseCardData.levelNum+1 + resultAdd;
			if (next_lv > _baseCardData.levelMax)
			{
				// Reaching levelMax returns a fraction of 0.999, so the bar shows nearly full
				// without counting another level.
				return resultAdd + 0.999f;
			}
			
			MasterData.CardGrowType grow_type = Singleton<MasterStatus>.GetInstance().GetCardGrowType(_baseCardData.growType, next_lv);
			if (grow_type == null)
			{
				break;
			}
            
			resultExp = grow_type.exp;
			exp_next -= resultExp;
            
			if(exp_next >= 0)
			{
				resultAdd++;
			}
		}
		while(exp_next >= 0);
		// Adding back the cost of the level that was not reached leaves the leftover exp. In the
		// example, -150 + 300 = 150, giving 150/300 = 0.5 and a result of 1.5.
		exp_next += resultExp;
		float levelPercent = (resultExp > 0 )? ((float)exp_next / (float)resultExp):0;
		float fLevelAndExtPercentT2 = (float)resultAdd + levelPercent;
        
		return fLevelAndExtPercentT2;
	}
    
    
	//-----------------------
	public static float GetMergSkill(CardData _baseCardData, List<CardData> _matCardDataList)
	{
		// For each base skill, the contributions of all materials are summed. The largest sum over
		// the skills is the result, rounded up to one decimal place.
		if (_baseCardData == null || _matCardDataList == null || _matCardDataList.Count == 0)
		{
			return 0.0f;
		}
		if (_baseCardData.skill == null || _baseCardData.skill.Count == 0)
		{
			return 0.0f;
		}
		float fSkillParam = 0.0f;
		foreach (CardData.Skill baseSkill in _baseCardData.skill)
		{
			float fSkillTotal = 0.0f;
			foreach (CardData matCardData in _matCardDataList)
			{
				// Materials with rarity 1 or lower add nothing, and neither does any material when
				// the base skill is already at max_lv.
				if ((int)matCardData.rarity <= 1)
				{	// N は該当なし
					continue;
				}
				if (baseSkill.level >= baseSkill.max_lv)
				{	// max_lv はマージ対象外。
					continue;
				}
				
				int nCardType = (int)matCardData.cardType;
				int nRarity = (int)matCardData.rarity;
				MasterData.CardSkillGrowType tMaster = Singleton<MasterStatus>.GetInstance().GetCardSkillGrowType(nCardType, nRarity, baseSkill.level);
				if (tMaster == null)
				{
					continue;
				}
				float nSkillAdd = 0.0f;
				// A material with a nonzero card type always adds the grow value. A type-0
				// material adds 100 when it holds the same skill detail id, otherwise it adds
				// grow.
				if (nCardType > 0)
				{
					// カードタイプが指定されている場合、成長幅を加算して終了
					nSkillAdd = tMaster.grow;
				}
				else
				{	// スキルマージ
					if (matCardData.skill == null || matCardData.skill.Count == 0)
					{	// 素材にスキルが無ければ対象外
						continue;
					}
					
					// 素材カードのスキルリストで、同じスキルが見つからない場合は成長幅を返す。
					nSkillAdd = tMaster.grow;
					foreach (CardData.Skill matSkill in matCardData.skill)
					{
						if (baseSkill.card_skill_detail_mst_id == matSkill.card_skill_detail_mst_id)
						{	// スキル一致
							nSkillAdd = 100.0f;
							break;
						}
					}
				}
                
				fSkillTotal += nSkillAdd;	// 加算対象が見つからなかったら、tMaster.grow が返っていると思うので、そのまま足す。
			}
			//最大強化値を求める
			if (fSkillTotal > fSkillParam)
			{
				fSkillParam = fSkillTotal;
			}
		}
		
		if (fSkillParam > 0.0f)
		{
			// For example, sums of 100 and 12.34 give 112.34, which rounds up to 112.4.
			fSkillParam = ToRoundUp(fSkillParam, 1);
			return fSkillParam;
		}
		return 0.0f;
	}
    
	/// <summary>
	/// The level is clamped to the maximum allowed by the limit-break count. Each stat is
	/// interpolated from default toward max by the grow percentage. For example, def 100, max 300
	/// and 50% give 200. A missing grow row leaves both stats at 0.
	/// </summary>
	public static CardData MergGrowCardData(int _cardMstId, int _level, int _limitBreakNum = 0)
	{
		MasterData.CardMst tMaster = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);
		CardData tCardData = new CardData();
		tCardData.mstId = _cardMstId;
		tCardData.rarity = (CardData.RARITY)tMaster.rarity;
		int nLevelMax = tCardData.GetMaxLvFromLimitBreakNum(_limitBreakNum);
		_level = (_level > nLevelMax) ? nLevelMax : _level;
		int nPerformance = 0;
		int nToughness = 0;
		MasterData.CardGrowType tMasterGrow = Singleton<MasterStatus>.GetInstance().GetCardGrowType(tMaster.grow_type, _level);
		if (tMasterGrow != null)
		{
			nPerformance = tMaster.def_performance + (int)((tMaster.max_performance - tMaster.def_performance) * tMasterGrow.performance / 100.0f	);
			nToughness = tMaster.def_toughness + (int)((tMaster.max_toughness- tMaster.def_toughness) * tMasterGrow.toughness / 100.0f);
		}
		tCardData.levelNum = _level;
		tCardData.levelMax = nLevelMax;
		tCardData.performance = nPerformance;
		tCardData.toughness = nToughness;
		tCardData.limitNum = _limitBreakNum;
        
		return tCardData;
	}
    
	public static CardData GetMaxParamCardData(int _cardMstId)
	{
		MasterData.CardMst tMaster = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);
		// Levels are computed with a limit-break count of 0, so max_level is capped by
		// GetMaxLvFromLimitBreakNum(0).
		CardData tBaseCardData = MergGrowCardData(_cardMstId, tMaster.max_level, 0);
		CardData tCardData = new CardData(tMaster, null, null);
		if (tCardData.skill != null)
		{
			foreach (CardData.Skill skill in tCardData.skill)
			{
				// Every skill is forced to its max_lv so the card shows its highest possible
				// values.
				skill.level = skill.max_lv;
			}
		}
		tCardData.levelNum = tBaseCardData.levelNum;
		tCardData.performance = tBaseCardData.performance;
		tCardData.toughness = tBaseCardData.toughness;
        
		return tCardData;
	}
    
	// 小数点以下N位で切り上げ
	static float ToRoundUp(float _fValue, int  _iDigits)
	{
		float fWork = Mathf.Pow(10.0f, _iDigits);
		// Rounds away from zero at the given digit. With one digit, 1.23 gives ceil(12.3)/10 = 1.3
		// and -1.23 gives floor(-12.3)/10 = -1.3.
		float fResult = (_fValue > 0.0f) ? Mathf.Ceil(_fValue * fWork) / fWork : Mathf.Floor(_fValue * fWork) / fWork;
		return fResult;
	}
	/* 
	   string 人物名（ストーリーに登場する人物名）を取得する
	   無い場合はstring.Empty
	 */
	public static string GetStoryMemberTitle(int _cardMstId)
	{
		MasterData.CardMst cardMaster = Singleton<MasterStatus>.GetInstance().GetCardMst(_cardMstId);

		// ストーリーメンバーを検索
		if(cardMaster != null && cardMaster.awake == 0)
		{
			// A card with awake 0 is looked up through its awaking_id, so both forms of a card
			// resolve to the same title.
			cardMaster = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMaster.awaking_id);
		}
		if(cardMaster != null)
		{
			// A nonzero group id means the card has a title only when it belongs to a main
			// character, and it then never falls through to the story member lookup.
			if(cardMaster.card_group_mst_id != 0)
			{
				// 日常系列のカードの場合
				if (CardData.IsMainCharacterID(cardMaster.character_mst_id))
				{
					CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)cardMaster.character_mst_id);
					if (mainProfile != null)
					{
						return mainProfile.name + "的日常系列";
					}
				}
			}
			else if(cardMaster.story_member_mst_id != 0)
			{
				MasterData.StoryMember storyMember = Singleton<MasterStatus>.GetInstance().GetStoryMember(cardMaster.story_member_mst_id);
				if(storyMember != null)
				{
					return storyMember.flavor_text;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// 名前の横にあるカード限界突破ステータスを表示する
	/// </summary>
	/// <param name='_dat'>
	/// _dat カードデータ
	/// </param>
	/// <param name='_limitBreakFrame'>
	/// _limitBreakFrame 名前の横にあるLimitBreakフレーム
	/// </param>
	public static void ShowLimitBreakStatus(CardData _dat, Transform _limitBreakFrame, bool isLarge)
	{
		string spriteNameHeader = (isLarge) ? "cast_gentotsu_l_" : "cast_gentotsu_s_";

		// The frame is shown only for awakened NORMAL cards. Children "Step0" up to the max
		// limit-break count minus one each get a sprite.
		if(_dat.awake > 0 && _dat.cardType == CardData.CARD_TYPE.NORMAL)
		{
			_limitBreakFrame.gameObject.SetActive(true);
			for(int i=0; i<CardData.GetMaxLimitBreakNum(); ++i)
			{
				UISprite sprite = _limitBreakFrame.SafeFind("Step" + i).GetComponent<UISprite>();
				// Step i shows sprite i+1 when limitNum is greater than i, otherwise sprite "0".
				// For example, limitNum 2 lights Step0 and Step1 with "_1" and "_2".
				if(_dat.limitNum > i)
				{
					string sprname = spriteNameHeader + (i+1).ToString();
					sprite.spriteName = sprname;
				}
				else
				{
					sprite.spriteName = spriteNameHeader + "0";
				}
			}
		}
		else
		{
			_limitBreakFrame.gameObject.SetActive(false);
		}
	}
	

	/// <summary>
	/// レベルラベルの色を設定し、背景になっている画像にキャラ限界突破していることを分かりやすくする。
	/// </summary>
	/// <param name='_label'>
	/// _label 色を変更するUILabel
	/// </param>
	/// <param name='isLimitOver'>
	/// isLimitOver キャラ限界時、true
	/// General時、false
	/// </param>
	public static void SetLevelLabelColor(UILabel _label, bool isLimitOver, LevelLabelColorSetting _setting = null)
	{
		// When no setting is passed, a new default instance is created on each call.
		LevelLabelColorSetting setting = (_setting == null) ? new LevelLabelColorSetting() : _setting;
		if (isLimitOver)
		{
			_label.color = setting.overLimitColor;
			_label.effectStyle = setting.overLimitEffectStyle;
			_label.effectColor = setting.overLimitEffectColor;
			_label.effectDistance = setting.overLimitEffectDistance;
		}
		else
		{
			_label.color = setting.defaultColor;
			_label.effectStyle = setting.defaultEffectStyle;
			_label.effectColor = setting.defaultEffectColor;
			_label.effectDistance = setting.defaultEffectDistance;
		}
	}

	/// <summary>
	/// Holds one style set for normal levels and one for over-limit levels. Callers can change
	/// fields before passing an instance to SetLevelLabelColor.
	/// </summary>
	public class LevelLabelColorSetting
	{
		public Color defaultColor;
		public UILabel.Effect defaultEffectStyle;
		public Color defaultEffectColor;
		public Vector2 defaultEffectDistance;
		public Color overLimitColor;
		public UILabel.Effect overLimitEffectStyle;
		public Color overLimitEffectColor;
		public Vector2 overLimitEffectDistance;

		public LevelLabelColorSetting()
		{
			defaultColor = DefaultLevelLabelColor;
			defaultEffectColor = DefaultLevelLabelEffectColor;
			defaultEffectStyle = UILabel.Effect.Outline;
			defaultEffectDistance = new Vector2(1f, 1f);
			overLimitColor = OverLimitLevelLabelColor;
			overLimitEffectColor = OverLimitLevelLabelEffectColor;
			overLimitEffectStyle = UILabel.Effect.Outline;	//OverLimitLevelLabelEffectColorとあわせてOutlineにすると色がついた輪郭が出る。
			overLimitEffectDistance = new Vector2(1f, 1f);	//Outlineにすると輪郭の幅
		}
	}
}
