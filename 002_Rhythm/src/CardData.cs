/*
 * Models one card by merging master data, optional server state and optional pictorial counts,
 * then derives names, image file names, awakening and drama checks and level limits from those
 * fields and the MasterStatus and UserStatus singletons. The master constructor sets defaults
 * first, then applies server values, then pictorial counts, so server data wins for the fields it
 * carries. Image names are a type prefix plus either the master image name or the numeric id.
 * Nested Skill and LeaderSkill expand master term tables into fixed-length lists, and getTestData
 * builds random sample cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardData
{
    public enum ATTRIBUTE : int
    {
        NO = 0,
        MUSIC,  // Voice
        DANCE,  // Dance
        STORY,  // visual
        ALL,
        MAX
    }
    /// <summary>
    /// Values 1 to 4 index rarity_name, so this order must match that array; MAX (5) is the first
    /// value outside it.
    /// </summary>
    public enum RARITY : int
    {
        NO = 0,
        N, // normal
        R, // rare
        SR, // super rare
        UR, // ultimate rare
        MAX,
    }
    /// <summary>
    /// Only NORMAL cards can go into a deck; every other type makes isDeckDisable true.
    /// </summary>
    public enum CARD_TYPE : int
    {
        NORMAL = 0, // 通常
        MERG,       // 合成
        SKILL,      // スキル
        BUY,        // 優待カード
        AWAKE_ONLY, // 覚醒限定
        LIMIT_ONLY, // リミット解除限定
        AWAKE_LIMIT, // ぱしふぃか限定
    }
    /// <summary>
    /// Each value selects one filename prefix below through GetCardImagePrefix.
    /// </summary>
    public enum CARD_IMAGE_TYPE
    {
        S, //アイコン小
        M, //アイコン中
        L, //アイコン大
        C, //生徒手帳
        BG,  //アイコン背景
    }

    const string PREFIX_CARD_IMAGE_S = "card_s_";    //アイコン小
    const string PREFIX_CARD_IMAGE_M = "card_m_";    //アイコン中
    const string PREFIX_CARD_IMAGE_L = "card_l_";    //アイコン大
    const string PREFIX_CARD_IMAGE_C = "card_c_";    //生徒手帳
    const string PREFIX_CARD_IMAGE_BG = "card_bg_";  //アイコン背景

    public int uid;
    public string nameMain;
    public string nameSub;
    public string sdCharaAssetName;
    public UInt64 dataId;
    public int mstId;
    public int characterId;
    public int levelNum;
    public int levelMax;
    public int limitNum;
    public int expNum;
    public int expMax;
    public int expTotal;
    public int toughness;
    public int performance;
    public int toughnessMax;    // 上限
    public int performanceMax;  // 上限
    public ATTRIBUTE attribute;
    public RARITY rarity;
    /// <summary>
    /// Positive when this card is itself the awakened form; the awakening, drama and image checks
    /// switch between mstId and awakeAfterId on it.
    /// </summary>
    public int awake;
    /// <summary>
    /// Set to null rather than left empty when no skill is found, so callers check isSkillEnable
    /// before indexing.
    /// </summary>
    public List<Skill> skill;
    public int friendlyNum;
    public int friendlyMax;
    public int cost;
    public int mergExp;
    public int price;
    public int ticket;
    public int awakeAfterId;        // 覚醒先ID
    /// <summary>
    /// Used in place of mstId for image names when showType is 1.
    /// </summary>
    public int awakeOriginalId;
    public int storyNewbieMstId;    // ルーキーストーリー
    public int storyMemberMstId;    // メンバーストーリー
    public List<LeaderSkill> leaderSkill = new List<LeaderSkill>();
    public int growType;
    public CARD_TYPE cardType;
    public string flavorText;
    public string illustratorName;
    public string cvName;
    public int offset_s_x;  // 未使用
    public int offset_s_y;  // 未使用
    public int offset_l_x;  // 未使用
    public int offset_l_y;  // 未使用
    public UInt64 createDateTime;   // 取得日時
    public int isLock;
    /// <summary>
    /// When 1, the ByShowType image getters return awakeOriginalId's images instead of this card's
    /// own.
    /// </summary>
    public int showType;

    public int seriesMstId;
    public int exSkillVoiceID; // 覚醒スキルボイス
    /// <summary>
    /// These three counts are filled only from pictorial data; the awakening and drama checks read
    /// them from the entry that UserStatus returns.
    /// </summary>
    public int totalNum;    // 学生証表示回数
    public int levelMaxNum; // 放課後ドラマ開始回数
    public int kizunaMaxNum;// 絆ドラマ開始回数

    /// <summary>
    /// Indexed by the RARITY value, with an empty entry at NO so index 0 gives an empty name.
    /// </summary>
    private string[] rarity_name = new string[] {
        string.Empty,
        "N",
        "R",
        "SR",
        "UR",
    };

    public CardData()
    {

    }

    /// <summary>
    /// マスター情報から生成し、図鑑データ・サーバデータがあれば反映する
    /// </summary>
    public CardData(MasterData.CardMst _cardMst, Pictorial _picData = null, CardData _serverData = null)
    {
        // Master-only defaults: no owned instance (uid and dataId 0), level 1 and no experience;
        // server data below replaces these.
        uid = 0;
        nameMain = _cardMst.name;
        nameSub = _cardMst.sub_name;
        dataId = 0;
        mstId = _cardMst.card_mst_id;
        characterId = _cardMst.character_mst_id;
        levelNum = 1;
        levelMax = _cardMst.max_level;
        limitNum = 0;
        expNum = 0;
        expMax = 0;
        expTotal = 0;
        toughness = _cardMst.def_toughness;
        performance = _cardMst.def_performance;
        toughnessMax = _cardMst.max_toughness;
        performanceMax = _cardMst.max_performance;
        attribute = (ATTRIBUTE)_cardMst.attribute;
        rarity = (RARITY)_cardMst.rarity;
        awake = _cardMst.awake;
        friendlyNum = 0;
        friendlyMax = _cardMst.max_kizuna;
        cost = 0;
        mergExp = _cardMst.merg_exp;
        price = _cardMst.price_point;
        ticket = _cardMst.price_ticket;
        seriesMstId = _cardMst.series_mst_id;
        exSkillVoiceID = _cardMst.skill_voice_id;
        awakeAfterId = _cardMst.awaking_id;
        awakeOriginalId = _cardMst.awaking_original_id;
        storyNewbieMstId = _cardMst.story_newbie_mst_id;
        storyMemberMstId = _cardMst.story_member_mst_id;
        growType = _cardMst.grow_type;
        cardType = (CARD_TYPE)_cardMst.card_type;
        flavorText = string.Empty;
        illustratorName = string.Empty;
        cvName = string.Empty;
        offset_s_x = _cardMst.offset_s_x;
        offset_s_y = _cardMst.offset_s_y;
        offset_l_x = _cardMst.offset_l_x;
        offset_l_y = _cardMst.offset_l_y;
        createDateTime = 0;
        isLock = 0;
        showType = 0;

        // スキル
        skill = new List<Skill>();
        List<MasterData.CardSkillMst> skillMstList = Singleton<MasterStatus>.GetInstance().GetCardSkillMst(_cardMst.card_mst_id, 0);
        if (skillMstList != null)
        {
            // Each skill row is resolved to its detail record; a missing detail is logged and
            // skipped, so the list can be shorter than the master rows.
            foreach (MasterData.CardSkillMst skillMst in skillMstList)
            {
                MasterData.CardSkillDetail skillDetail = Singleton<MasterStatus>.GetInstance().GetCardSkillDetail(skillMst.card_skill_detail_mst_id);
                if (skillDetail == null)
                {
                    Debug.LogError(skillMst.card_skill_detail_mst_id.ToString() + " 無技能詳細資訊");
                    continue;
                }
                skill.Add(new Skill(skillDetail));
            }
        }
        // An empty list becomes null so isSkillEnable, and through it isMaxParameter, treat a card
        // without skills the same way.
        if (skill.Count == 0)
        {
            skill = null;
        }

        // リーダースキル
        leaderSkill = new List<LeaderSkill>();
        List<MasterData.CardLeaderSkillMst> leaderSkillMstList = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillMst(_cardMst.card_mst_id, 0);
        if (leaderSkillMstList != null)
        {
            foreach (MasterData.CardLeaderSkillMst leaderSkillMst in leaderSkillMstList)
            {
                MasterData.CardLeaderSkillDetail leaderSkillDetail = Singleton<MasterStatus>.GetInstance().GetCardLeaderSkillDetail(leaderSkillMst.leader_skill_detail_mst_id);
                // As in the skill loop, a missing detail is skipped.
                if (leaderSkillDetail == null)
                {
                    Debug.LogError(leaderSkillMst.leader_skill_detail_mst_id.ToString() + " 無技能詳細資訊");
                    continue;
                }
                leaderSkill.Add(new LeaderSkill(leaderSkillDetail));
            }
        }
        // Same empty-to-null rule as for skills, read by isLeaderSkillEnable.
        if (leaderSkill.Count == 0)
        {
            leaderSkill = null;
        }

        // サーバデータ
        if (_serverData != null)
        {
            // Server values replace the master defaults and the skill lists just built; the lists
            // are taken by reference, so this card and _serverData share them. Names, attribute,
            // rarity, stat maxima and image data stay from master.
            uid = _serverData.uid;
            dataId = _serverData.dataId;
            levelNum = _serverData.levelNum;
            levelMax = _serverData.levelMax;
            limitNum = _serverData.limitNum;
            expNum = _serverData.expNum;
            expMax = _serverData.expMax;
            expTotal = _serverData.expTotal;
            friendlyNum = _serverData.friendlyNum;
            isLock = _serverData.isLock;
            showType = _serverData.showType;
            toughness = _serverData.toughness;
            performance = _serverData.performance;
            leaderSkill = _serverData.leaderSkill;
            skill = _serverData.skill;
        }

        // 図鑑データ
        if (_picData != null)
        {
            // Applied last and independent of server data; without _picData these counts stay 0.
            totalNum = _picData.total_num;
            levelMaxNum = _picData.level_max_num;
            kizunaMaxNum = _picData.kizuna_max_num;
        }
    }

    public string rarityName
    {
        get
        {
            // Values at or above MAX give an empty name instead of indexing past the array; for
            // example SR (3) reads rarity_name[3].
            if ((int)rarity >= (int)RARITY.MAX)
            {
                return string.Empty;
            }
            return rarity_name[(int)rarity];
        }
    }

    public string rewardItemName
    {
        get
        {
            // Same bound as rarityName; in range, the rarity name is appended in parentheses, so
            // UR gives the label followed by (UR).
            if ((int)rarity >= (int)RARITY.MAX)
            {
                return "演員";
            }
            return "演員(" + rarity_name[(int)rarity] + ")";
        }
    }

    /**
     * ゲッター
     */
    public int seriesMstIdIndex
    {
        get
        {
            // The series' show_priority serves as this card's ordering value; a missing series row
            // gives the large fallback 9999.
            MasterData.SeriesMst seriesMst = Singleton<MasterStatus>.GetInstance().GetSeriesMst(seriesMstId);
            if (seriesMst != null)
            {
                return seriesMst.show_priority;
            }
            return 9999;
        }
    }

    public int seriesBonus
    {
        get
        {
            // The bonus row is looked up by rarity and awake together; no matching row gives 0.
            MasterData.PerformSeriesBonus bonusMst = Singleton<MasterStatus>.GetInstance().GetPerformSeriesBonusMst((int)rarity, awake);
            if (bonusMst != null)
            {
                return bonusMst.bonus;
            }
            return 0;
        }
    }

    public bool isDeckDisable
    {
        get
        {
            return cardType != CARD_TYPE.NORMAL;
        }
    }

    /**
     * Lv・スキルが共に最大レベル
     */
    public bool isMaxParameter
    {
        get
        {
            // ステータスが最大レベルかチェック
            bool isMaxStatus = levelNum >= levelMax;

            // スキルは最大レベルかチェック
            bool isMaxSkill = true;
            // Only the first skill's level counts, and a card with no skill counts as skill-maxed,
            // so the result then depends on level alone. For example level 40 of 40 with skill
            // level 3 of 5 gives false.
            if (isSkillEnable == true)
            {
                isMaxSkill = (skill[0].level >= skill[0].max_lv);
            }

            return (isMaxStatus && isMaxSkill);
        }
    }

    public bool isLeaderSkillEnable
    {
        get
        {
            return (leaderSkill != null && leaderSkill.Count > 0);
        }
    }

    public bool isSkillEnable
    {
        get
        {
            return (skill != null && skill.Count > 0);
        }
    }

    public bool isMainCharacter
    {
        get
        {
            return IsMainCharacterID( characterId );
        }
    }

    public static bool IsMainCharacterID( int _characterId )
    {
        // MAIN_0 to MAIN_6 are 1 to 7, so ids 1 through 7 are main characters.
        return _characterId >= (int)CharacterData.ID.MAIN_0 && _characterId <= (int)CharacterData.ID.MAIN_6;
    }

    public bool isCollaboCharacter
    {
        get
        {
            return IsCollaboCharacterID( characterId );
        }
    }

    public static bool IsCollaboCharacterID( int _characterId )
    {
        // Ids from 100001 to 200000 inclusive count as collaboration characters; this range does
        // not overlap the main ids.
        return _characterId >= 100001 && _characterId <= 200000;
    }

    /// <summary>
    /// 現在の状態が覚醒しているかチェック
    /// </summary>
    public bool isAlreadyAwake
    {
        get
        {
            CardData tmp = null;
            // An awakened card checks its own pictorial entry, an unawakened one the entry of its
            // awakened form; a totalNum above 0 means awakened, and a missing entry gives false.
            if (awake > 0)
            {
                // 自身がすでに覚醒している状態ならば自分の図鑑データをチェック
                tmp = Singleton<UserStatus>.GetInstance().GetCardPictorial(mstId);
            }
            else
            {
                // 自身が未だ覚醒していない状態ならば、覚醒先の図鑑データをチェック
                tmp = Singleton<UserStatus>.GetInstance().GetCardPictorial(awakeAfterId);
            }

            return ((tmp != null) && (tmp.totalNum > 0));
        }
    }

    /// <summary>
    /// ドラマが開放されているかチェック
    /// </summary>
    public bool isOpenDrama
    {
        get
        {
            CardData tmp = null;
            if (awake > 0)
            {
                // 自身がすでに覚醒している状態ならば自分の図鑑データをチェック
                tmp = Singleton<UserStatus>.GetInstance().GetCardPictorial(mstId);
            }
            else
            {
                // 自身が未だ覚醒していない状態ならば、覚醒先の図鑑データをチェック
                tmp = Singleton<UserStatus>.GetInstance().GetCardPictorial(awakeAfterId);
            }

            // Same choice of pictorial entry as isAlreadyAwake, but tests levelMaxNum instead of
            // totalNum.
            return ((tmp != null) && (tmp.levelMaxNum > 0));
        }
    }

    /// <summary>
    /// 現在の状態で覚醒スキルボイスを再生可能かチェック
    /// </summary>
    public bool isTestPlaySkillVoiceMain
    {
        get
        {
            CardData cpBefore = null;
            CardData cpAfter = null;
            if (awake > 0)
            {
                // 自身がすでに覚醒している状態ならば覚醒スキルのチェックは「自分の図鑑データ(覚醒後)」と「覚醒先は空の図鑑データ(覚醒前)」
                cpAfter = Singleton<UserStatus>.GetInstance().GetCardPictorial(mstId);
                cpBefore = Singleton<UserStatus>.GetInstance().GetCardPictorial(mstId);
            }
            else
            {
                // 自身が未だ覚醒していない状態ならば、覚醒スキルのチェックは「自分の図鑑データ(覚醒前)」と「覚醒先の図鑑データ(覚醒後)」
                cpBefore = Singleton<UserStatus>.GetInstance().GetCardPictorial(mstId);
                cpAfter = Singleton<UserStatus>.GetInstance().GetCardPictorial(awakeAfterId);
            }

            // True when the after-awakening entry has a totalNum above 0, otherwise when the
            // before-awakening entry has a levelMaxNum above 0. For an awakened card both entries
            // are looked up by its own mstId.
            if ((cpAfter != null) && (cpAfter.totalNum > 0))
            {
                return true;
            }

            if ((cpBefore != null) && (cpBefore.levelMaxNum > 0))
            {
                return true;
            }

            return false;
        }
    }

    /**
     * 画像ファイル名
     */
    public string fileIconS
    {
        get
        {
            // These five getters each map one image type to a name through GetMasterFileName,
            // which always uses mstId.
            return GetMasterFileName(CARD_IMAGE_TYPE.S);
        }
    }

    public string fileIconM
    {
        get
        {
            return GetMasterFileName(CARD_IMAGE_TYPE.M);
        }
    }

    public string fileIconL
    {
        get
        {
            return GetMasterFileName(CARD_IMAGE_TYPE.L);
        }
    }

    public string fileCutin
    {
        get
        {
            return GetMasterFileName(CARD_IMAGE_TYPE.C);
        }
    }

    public string fileIconBG
    {
        get
        {
            return GetMasterFileName(CARD_IMAGE_TYPE.BG);
        }
    }

    /**
     * 画像ファイル名（showTypeによって動的にシャッフルして返却する）
     */
    public string fileCutinByShowType
    {
        get
        {
            // With showType 1 the cut-in, background and large icon come from awakeOriginalId; any
            // other value uses this card's own images.
            return showType == 1 ? GetMasterAwakeOriginalId(CARD_IMAGE_TYPE.C) : fileCutin;
        }
    }

    public string fileIconBGByShowType
    {
        get
        {
            return showType == 1 ? GetMasterAwakeOriginalId(CARD_IMAGE_TYPE.BG) : fileIconBG;
        }
    }

    public string fileIconLByShowType
    {
        get
        {
            return showType == 1 ? GetMasterAwakeOriginalId(CARD_IMAGE_TYPE.L) : fileIconL;
        }
    }

    /// <summary>
    /// マスターからデッキ編成画面用のアートワーク画像を取得する。
    /// </summary>
    /// <param name="filename">名前が記入されたデータが渡されます。</param>
    public bool GetDeckImage(out string filename)
    {
        // Returns true only when the master supplied a deck image; otherwise filename holds the
        // cut-in prefix plus mstId.
        return GetMasterDeckImage(out filename);
    }

    /// <summary>
    /// マスターから画像ファイル名を取得する
    /// </summary>
    protected string GetMasterFileName(CARD_IMAGE_TYPE type)
    {
        return GetCardImageFileName(type, mstId);
    }

    protected string GetMasterAwakeOriginalId(CARD_IMAGE_TYPE type)
    {
        return GetCardImageFileName(type, awakeOriginalId);
    }

    public int GetMasterAwakeAfterId()
    {
        // An awakened card is its own awakened form, so its mstId is returned; otherwise
        // awakeAfterId, which IsLvLimitOver treats as absent when 0 or less.
        if (awake > 0)
        {
            return mstId;
        }

        return awakeAfterId;
    }


    /// <summary>
    /// マスターから最大の限界突破回数を取得
    /// </summary>
    public static int GetMaxLimitBreakNum()
    {
        int nowDay = Singleton<UserStatus>.GetInstance().playerBasic.now();
        // The common system row is chosen by the player's now() value, and its limit_break_max is
        // the cap returned.
        MasterData.CardCommonSystemMst mCCSM = Singleton<MasterStatus>.GetInstance().GetCardCommonSystemMst(nowDay);
        return mCCSM.limit_break_max;
    }

    /// <summary>
    /// 限界突破回数からレベルの最大値を求める
    /// </summary>
    public int GetMaxLvFromLimitBreakNum(int _limitBreakNum)
    {
        int nowDay = Singleton<UserStatus>.GetInstance().playerBasic.now();
        MasterData.CardCommonSystemMst cardCommonSystemMst = Singleton<MasterStatus>.GetInstance().GetCardCommonSystemMst(nowDay);

        // 限界突破で上昇するレベルをカードのレアリティから取得
        int limitBreakUpLv = 0;
        // Each rarity has its own level gain per limit break; NO or an unknown rarity leaves 0, so
        // the result is the base maximum alone.
        switch(rarity)
        {
            case RARITY.N:
                limitBreakUpLv = cardCommonSystemMst.limit_break_n_add_level;
                break;
            case RARITY.R:
                limitBreakUpLv = cardCommonSystemMst.limit_break_r_add_level;
                break;
            case RARITY.SR:
                limitBreakUpLv = cardCommonSystemMst.limit_break_sr_add_level;
                break;
            case RARITY.UR:
                limitBreakUpLv = cardCommonSystemMst.limit_break_ur_add_level;
                break;
        }

        // マスターデータから基のmstIdの最大Lvを取得
        CardData cpData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[mstId];

        // The base maximum comes from the pictorial table entry for mstId, not from this object's
        // levelMax. For example base 40, 5 levels per break and 2 breaks give 40 + 5 * 2 = 50.
        return cpData.levelMax + (limitBreakUpLv * _limitBreakNum);
    }

    /// <summary>
    /// 覚醒先のLv上限を超えているか
    /// </summary>
    public bool IsLvLimitOver()
    {
        // 覚醒先の情報を取得
        int afterAwakenMstId = GetMasterAwakeAfterId();
        // No awakened form (id 0 or less) means there is no limit to exceed.
        if (afterAwakenMstId <= 0)
        {
            return false;
        }

        int limitLv = Singleton<MasterStatus>.GetInstance().GetCardMst(afterAwakenMstId).max_level;
        // True when the current level is above the awakened form's max_level, for example level 55
        // against a max of 50.
        return limitLv < levelNum;
    }

    /**
     * 画像ファイル名接頭辞取得
     */
    public static string GetCardImagePrefix(CARD_IMAGE_TYPE type)
    {
        // Starts as the small icon prefix, which the switch also picks for S; every current enum
        // value has its own case.
        string prefix = PREFIX_CARD_IMAGE_S;
        switch (type)
        {
            case CARD_IMAGE_TYPE.S:
                prefix = PREFIX_CARD_IMAGE_S;
                break;
            case CARD_IMAGE_TYPE.M:
                prefix = PREFIX_CARD_IMAGE_M;
                break;
            case CARD_IMAGE_TYPE.L:
                prefix = PREFIX_CARD_IMAGE_L;
                break;
            case CARD_IMAGE_TYPE.C:
                prefix = PREFIX_CARD_IMAGE_C;
                break;
            case CARD_IMAGE_TYPE.BG:
                prefix = PREFIX_CARD_IMAGE_BG;
                break;
        }
        return prefix;
    }

    /// <summary>
    /// カードIDからファイル名を取得
    /// </summary>
    public static string GetCardImageFileName(CARD_IMAGE_TYPE type, int id)
    {
        string prefix = GetCardImagePrefix(type);
        // Starts as prefix plus numeric id, so card_l_ and 1234 give card_l_1234; a master row
        // with a non-empty image replaces only the id part and keeps the prefix.
        string filename = prefix + id.ToString();

        // master が null の時は普通に id => filename で返却
        if (Singleton<MasterStatus>.GetInstance() != null)
        {
            MasterData.CardMst m = Singleton<MasterStatus>.GetInstance().GetCardMst(id);
            if ((m != null) && (string.IsNullOrEmpty(m.image) == false))
            {
                filename = prefix + m.image;
            }
        }

        return filename;
    }

    /// <summary>
    /// マスターからデッキ編成画面用のアートワーク画像を取得する。
    /// </summary>
    /// <param name="filename">名前が記入されたデータが渡されます。</param>
    protected bool GetMasterDeckImage(out string filename)
    {
        bool isGetMaster = false;
        string prefix = GetCardImagePrefix(CARD_IMAGE_TYPE.C);
        // The fallback uses the cut-in prefix with mstId, while a master deck_image replaces the
        // whole name with no prefix added.
        filename = prefix + mstId.ToString();

        // master が null の時は普通に id => filename で返却
        if (Singleton<MasterStatus>.GetInstance() != null)
        {
            MasterData.CardMst m = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId);
            if ((m != null) && (string.IsNullOrEmpty(m.deck_image) == false))
            {
                filename = m.deck_image;
                isGetMaster = true;
            }
        }

        return isGetMaster;
    }

    /* ------------------------------------------------------------------------------------------
	 * Clone()
     * Since MemberwiseClone()
     */

    /// <summary>
    /// クローン実装
    /// </summary>
    public CardData Clone()
    {
        // MemberwiseClone copies fields shallowly, so the clone shares the skill and leaderSkill
        // lists and changing a skill through one card changes it for the other.
        return (CardData)this.MemberwiseClone();
    }

    /// <summary>
    /// コピーライトグループを取得
    /// </summary>
    public int GetMasterCopyrightGroupMstId()
    {
        // Stays 0 when MasterStatus is absent; GetMasterCopyrightName then looks up group 0.
        int copyrightGroupMstId = 0;
        if (Singleton<MasterStatus>.GetInstance() != null)
        {
            MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId);
            copyrightGroupMstId = cardMst.copyright_group_mst_id;
        }
        return copyrightGroupMstId;
    }

    /// <summary>
    /// マスター名でコピーライト名を取得
    /// </summary>
    public string GetMasterCopyrightName()
    {
        string copyrightName = string.Empty;
        if (Singleton<MasterStatus>.GetInstance() != null)
        {
            // Gives an empty name when MasterStatus or the group row is missing.
            MasterData.CardCopyrightGroup cardCopyrightGroup = Singleton<MasterStatus>.GetInstance().GetCardCopyrightGroup(GetMasterCopyrightGroupMstId());
            if (cardCopyrightGroup != null)
            {
                copyrightName = cardCopyrightGroup.name;
            }
        }
        return copyrightName;
    }

    /// <summary>
    /// 結合グループMstIdを取得
    /// </summary>
    public int GetCombineGroupMstId()
    {
        MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId);
        return cardMst.combine_group_mst_id;
    }

    /// <summary>
    /// Pool of master ids that getTestData picks from at random.
    /// </summary>
    private static int[] testCardData = {
        10001, 10002, 10003, 10004, 10005, 10006, 10007, 10008, 10009, 10010, 10011, 10012, 10013, 10014,
        20001, 20002, 20003, 20004, 20005, 20006, 20007, 20008, 20009, 20010, 20011, 20012, 20013, 20014, 20015, 20016, 20017, 20018, 20019, 20020, 20021, 20022, 20023, 20024, 20025, 20026, 20027, 20028,
        30001, 30002, 30003, 30005, 30007, 30010, 30011, 30013, 
        40001, 40002, 40003, 40004, 40005, 40006, 40007, 40008, 40009, 40010, 40011, 40012, 40013, 40014, 
        40017, 40019, 40021, 40023, 40025, 40027
    };

    /// <summary>
    /// One counter shared by all test cards: each call takes its value for dataId, and the
    /// incremented value feeds level and experience.
    /// </summary>
    private static int incId = 1;
    public static CardData getTestData(int tmp = 0)
    {
        CardData data = new CardData();
        data.uid = 1;
        // For the first call with tmp 0: dataId 1, then incId is 2, so levelNum 2, expNum 200 and
        // expMax 1200.
        data.dataId = (UInt64)(incId++);
        data.mstId = testCardData[UnityEngine.Random.Range(0, testCardData.Length)];
        // Unity's integer Random.Range excludes the upper bound, so characterId is 1 to 7 and the
        // array index stays inside testCardData.
        data.characterId = UnityEngine.Random.Range(1, 8);
        data.levelNum = (int)(incId + tmp);
        data.levelMax = 40;
        data.expNum = (int)(incId * 100);
        data.expMax = (int)(incId * 600);
        data.toughness = (int)(150 + tmp);
        data.performance = (int)(1235 + tmp);
        data.attribute = ATTRIBUTE.MUSIC;
        data.rarity = RARITY.R;
        data.friendlyNum = 9;
        data.friendlyMax = 900;
        data.cost = 4;
        data.mergExp = 800;
        data.price = 10000;
        data.isLock = 0;
        data.awakeAfterId = 40027;
        data.storyNewbieMstId = 10001;
        
        data.seriesMstId = 1;
        data.leaderSkill = new List<LeaderSkill>();
        data.leaderSkill.Add(new LeaderSkill());
        data.leaderSkill[0].leader_skill_mst_id = 1;
        data.leaderSkill[0].type = LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE;
        data.leaderSkill[0].value = 10.0f;
        data.leaderSkill[0].name = "測試啊啊啊" + incId.ToString();
        data.leaderSkill[0].targetTerms = new List<SkillTargetTerms>();
        data.leaderSkill[0].targetTerms.Add(new SkillTargetTerms());
        data.leaderSkill[0].targetTerms[0].type = SkillTargetType.STT_01;
        data.leaderSkill[0].targetTerms[0].value = 1;
        data.leaderSkill[0].text = "効果啊啊啊" + incId.ToString();
        // Skills exist only for a positive tmp; with tmp 0 skill stays null. A generated skill's
        // max_lv is one above its level, so it is never at max.
        if (tmp > 0)
        {
            data.skill = new List<Skill>();
            data.skill.Add(new Skill());
            data.skill[0].card_skill_detail_mst_id = 1;
            data.skill[0].name = "啊啊啊";
            data.skill[0].level = 1 + tmp;
            data.skill[0].exp = 1 + tmp;
            data.skill[0].type = SkillEffectType.SET_01;
            data.skill[0].max_lv = data.skill[0].level + 1;
            data.skill[0].continueTerms = new List<SkillContinueTerms>();
            data.skill[0].continueTerms.Add(new SkillContinueTerms());
        }

        return data;
    }

    /* ------------------------------------------------------------------------------------------
	 * public Classes
     */
    public class Skill
    {
        public int level;
        public int exp;
        public int card_skill_detail_mst_id;
        public List<SkillContinueTerms> continueTerms = new List<SkillContinueTerms>();
        public List<SkillTargetTerms> targetTerms = new List<SkillTargetTerms>();
        public List<SkillProcTerms> procTerms = new List<SkillProcTerms>();
        public SkillEffectType type;
        public double value;
        public int count;
        public string name;
        /// <summary>
        /// Template whose [num0] placeholder effectText and GetGrowSkillText replace with the
        /// computed effect amount.
        /// </summary>
        string text = string.Empty;
        public int max_lv;
        public int grow_value_max;

        public Skill()
        {

        }

        public Skill(MasterData.CardSkillDetail _data)
        {
            this.card_skill_detail_mst_id = _data.card_skill_detail_mst_id;
            this.type = (SkillEffectType)_data.type;
            this.value = _data.value;
            this.count = _data.count;
            this.name = _data.name;
            this.text = _data.text;
            this.max_lv = _data.max_lv;
            this.grow_value_max = _data.grow_value_max;

            MasterData.SkillContinueTerms cmaster = Singleton<MasterStatus>.GetInstance().GetSkillContinueTerms(_data.continue_terms_mst_id);
            MasterData.SkillTargetTerms tmaster = Singleton<MasterStatus>.GetInstance().GetSkillTargetTerms(_data.target_terms_mst_id);
            MasterData.SkillProcTerms pmaster = Singleton<MasterStatus>.GetInstance().GetSkillProcTerms(_data.proc_terms_mst_id);
            this.continueTerms = new List<SkillContinueTerms>();
            this.targetTerms = new List<SkillTargetTerms>();
            this.procTerms = new List<SkillProcTerms>();
            // Builds exactly SkillParamMst.LENGTH entries per list, reading master slots from 1; a
            // missing term master leaves default type and value, so each list still has that
            // length.
            for (int i = 0; i < MasterBase.SkillParamMst.LENGTH; ++i)
            {
                int idx = i + 1;
                SkillContinueTerms ct = new SkillContinueTerms();
                SkillTargetTerms tt = new SkillTargetTerms();
                SkillProcTerms pt = new SkillProcTerms();
                if (cmaster != null)
                {
                    ct.type = (SkillContinueType)cmaster.getType(idx);
                    ct.value = cmaster.getValue(idx);
                }
                if (tmaster != null)
                {
                    tt.type = (SkillTargetType)tmaster.getType(idx);
                    tt.value = tmaster.getValue(idx);
                }
                if (pmaster != null)
                {
                    pt.type = (SkillProcType)pmaster.getType(idx);
                    pt.value = pmaster.getValue(idx);
                }
                this.continueTerms.Add(ct);
                this.targetTerms.Add(tt);
                this.procTerms.Add(pt);
            }

        }


        /// <summary>
        /// 最小成長効果量
        /// </summary>
        public int growValueMin
        {
            get
            {
                // SET_03 skills use value, truncated to int, as the minimum; other types take the
                // value of the first SPT_001 proc term, or 0 if there is none.
                switch (this.type)
                {
                    case SkillEffectType.SET_03:
                        {
                            return (int)this.value;

                        }
                    default:
                        {
                            // プロクが成長基準であれば効果量とする
                            SkillProcTerms p = this.procTerms.Find(item => item.type == SkillProcType.SPT_001);
                            if (p != null)
                            {
                                return p.value;
                            }
                            break;
                        }
                }
                return 0;
            }
        }

        /// <summary>
        /// 現在の成長効果加算量
        /// </summary>
        public int growValueAdd
        {
            get
            {
                // Linear growth from the minimum at level 1 to grow_value_max at max_lv, with
                // integer division that truncates. For example min 10, max 30, max_lv 5, level 3:
                // (30 - 10) * 2 / 4 = 10. A single-level skill adds 0.
                return (this.max_lv > 1) ? ((this.grow_value_max - this.growValueMin) * (this.level - 1)) / (this.max_lv - 1) : 0;
            }
        }

        /// <summary>
        /// 現在量テキスト
        /// </summary>
        public string effectText
        {
            get
            {
                // Shows the amount at the current level, minimum plus growValueAdd.
                return text.Replace("[num0]", (this.growValueMin + this.growValueAdd).ToString());
            }
        }

        /// <summary>
        /// 指定レベル指定スキルのテキスト取得
        /// </summary>
        public string GetGrowSkillText(int tgtLv_)
        {
            // Same growth as growValueAdd but for the given level, which is not clamped; with min
            // 10, max 30 and max_lv 5, level 5 gives 30.
            int addValue = (this.max_lv == 1) ? 0 : ((this.grow_value_max - this.growValueMin) * (tgtLv_ - 1)) / (this.max_lv - 1);
            return text.Replace("[num0]", (this.growValueMin + addValue).ToString());
        }
    }

    public class LeaderSkill
    {
        public int leader_skill_mst_id;
        public string name;
        public enum TYPE : int
        {
            NO = 0,
            // 体力Max強化（指定キャラ）
            TOUGHNESS_MOD_SINGLE,
            // 体力Max強化（同時パーティ）
            TOUGHNESS_MOD_ALL,
            // 体力数値加算（指定キャラ）
            TOUGHNESS_ADD_SINGLE,
            // 体力数値加算（同時パーティ）
            TOUGHNESS_ADD_ALL,
            // パフォーマンスインクリメント（指定キャラ）
            PERFORMANCE_MOD_SINGLE,
            // パフォーマンスインクリメント（同時パーティ）
            PERFORMANCE_MOD_ALL,
            // パフォーマンス数値加算（指定キャラ）
            PERFORMANCE_ADD_SINGLE,
            // パフォーマンス数値加算（同時パーティ）
            PERFORMANCE_ADD_ALL,
            // サイン会抽選の当選率（LOVELY）上昇
            LOTTERY_UP_LOVELY_POINT,
            // サイン会抽選の当選率（FRIENDLY）上昇
            LOTTERY_UP_FRIEND_POINT,
            // サイン会抽選の当選率（ガチャ回転券）上昇
            LOTTERY_UP_GACHA_POINT,
            // サイン会抽選の当選率（レア）上昇
            LOTTERY_UP_RARE_ITEM,
            // サイン会抽選の当選率（高レア）上昇
            LOTTERY_UP_HIGH_RARE_ITEM,
        }
        public LeaderSkill.TYPE type;
        public double value;
        public string text;
        public List<SkillTargetTerms> targetTerms = new List<SkillTargetTerms>();

        public LeaderSkill()
        {

        }

        public LeaderSkill(MasterData.CardLeaderSkillDetail _data)
        {
            // leader_skill_mst_id receives the detail record's id.
            this.leader_skill_mst_id = _data.leader_skill_detail_mst_id;
            this.name = _data.name;
            this.type = (LeaderSkill.TYPE)_data.type;
            this.value = _data.value;
            
            //テキスト
            this.text = _data.text;
            

            MasterData.SkillTargetTerms tmaster = Singleton<MasterStatus>.GetInstance().GetSkillTargetTerms(_data.target_terms_mst_id);
            this.targetTerms = new List<SkillTargetTerms>();
            // Same fixed-length, 1-based slot reading as Skill, limited to target terms.
            for (int i = 0; i < MasterBase.SkillParamMst.LENGTH; ++i)
            {
                int idx = i + 1;
                SkillTargetTerms tt = new SkillTargetTerms();
                if (tmaster != null)
                {
                    tt.type = (SkillTargetType)tmaster.getType(idx);
                    tt.value = tmaster.getValue(idx);
                }
                this.targetTerms.Add(tt);
            }
        }

    }

    /// <summary>
    /// Raw collection counts for one card; the master constructor copies them into totalNum,
    /// levelMaxNum and kizunaMaxNum.
    /// </summary>
    public class Pictorial
    {
        public int user_id;
        public int card_mst_id;
        public int total_num;
        public int level_max_num;
        public int kizuna_max_num;
    }
}
