/*
 * Holds one avatar interior item: its shop data, open, new and sale flags, unlock condition,
 * effect bonus, skill text and series membership. AvatarSeriesData separately carries a series
 * name, effect, bonus and count. Both AvatarData constructors set idx, the position in the room,
 * to -1.
 */
using System;
using UnityEngine;

public class AvatarData
{
    #region Enum
    /// <summary>
    /// Several names share values. STAGE, WALL, FLOOR and CHAIR alias places 0 to 3, and INTERIOR
    /// aliases place 4. WALL_NUM, WALL_FLOOR_NUM and FLOOR_NUM are also 4, so converting such a
    /// number back to a name may yield any of its aliases. INTERIOR_WALL (0xf) covers bits 0 to 3,
    /// and INTERIOR_FLOOR (0xff0) covers bits 4 to 11.
    /// </summary>
    public enum INTERIOR_PLACE
    {
        INTERIOR_PLACE_0,
        INTERIOR_PLACE_1,
        INTERIOR_PLACE_2,
        INTERIOR_PLACE_3,
        INTERIOR_PLACE_4,
        INTERIOR_PLACE_5,
        INTERIOR_PLACE_6,
        INTERIOR_PLACE_7,
        INTERIOR_PLACE_8,
        INTERIOR_PLACE_9,
        INTERIOR_PLACE_10,
        INTERIOR_PLACE_11,

        MAX = 12,

        STAGE   = INTERIOR_PLACE_0,
        WALL    = INTERIOR_PLACE_1,
        FLOOR   = INTERIOR_PLACE_2,
        CHAIR   = INTERIOR_PLACE_3,

        INTERIOR        = INTERIOR_PLACE_4,
        INTERIOR_WALL   = 0xf,
        INTERIOR_FLOOR  = 0xff0,

        WALL_NUM        = 4,
        WALL_FLOOR_NUM  = 4,
        FLOOR_NUM       = 4,
        TYPE_NUM        = 3,

        /// <summary>
        /// The offsets follow from the counts: WALL_OW is 0, WALL_FLOOR_OW is 0 + 4 = 4, and
        /// FLOOR_OW is 4 + 4 = 8.
        /// </summary>
        WALL_OW         = 0,
        WALL_FLOOR_OW   = WALL_OW + WALL_NUM,
        FLOOR_OW        = WALL_FLOOR_OW + WALL_FLOOR_NUM,
    }

    public enum EFFECT_ID
    {
        EP_BONUS        = 0,
        BORN_SPEED      = 1,
        RARE_PER        = 2,
        MAX             = 3,
        /// <summary>
        /// NONE is placed above MAX, so a loop that runs from 0 up to MAX never reaches it.
        /// </summary>
        NONE            = 4,
    }
    
    public enum UNLOCK_ID
    {
        NONE = 0,
        THEATER_LV,
        OPEN_EPISODE_MAIN,
        OPEN_EPISODE_MEMBER,
        OPEN_EPISODE_EVENT,
        OPEN_MUSIC,
        OPEN_MUSIC_GROUP,
        OPEN_MUSIC_RANK,
        CLEAR_MUSIC_RANK,
        CLEAR_MUSIC_FULLCOMBO,
        CLEAR_MUSIC_PERFECT,

        MAX
    }



    public enum TARGET_ID
    {
        NONE,

        MAIN_0,
        MAIN_1,
        MAIN_2,
        MAIN_3,
        MAIN_4,
        MAIN_5,
        MAIN_6,

    }

    public enum SERIES_ID
    {
        SERIES_A        = 0,
        SERIES_B        = 1,
        SERIES_C        = 2,
        SERIES_KOAKUMA  = 3,
        MAX             = 4,
        /// <summary>
        /// As with EFFECT_ID, SERIES_NONE lies beyond MAX and is skipped by loops bounded by MAX.
        /// </summary>
        SERIES_NONE     = 5,
    }

    public enum UNLOCK_VALUE_DIFF
    {
        EASY = 0,
        NORMAL,
        HARD,
        EXTREAM,

        MAX,
    }

    #endregion

    #region クラス

    public string name;                                                 // インテリア名
    public int id;                                                      // インテリアID
    public int price;                                                   // 値段
    public string assetName;                                            // アセット名
    public int idx;                                                     // 部屋上のID
    public INTERIOR_PLACE interiorPlace;

	public int num;
    public bool isOpen;
    public bool isNew;
    public bool isSale;
    public bool isBuy;

	public string unlockText;											// 開放条件文字列

	public UNLOCK_ID unlockId;											// 開放条件
	public int unlockValue0;
	public int unlockValue1;

	public EFFECT_ID effectId;
	public TARGET_ID effectTarget = TARGET_ID.NONE;
	public float effectBonus = 0.0f;

	public string skillName;											// スキル
	public string skillText;

	public int skillType;
	public int skillTarget;
	public int skillValue;

    public SERIES_ID seriesId;
    public string seriesName;
    public string seriesText;
    public int seriesType;
    public int seriesTarget;
    public int seriesValue;

	public AvatarData() {
		idx = -1;
	}

	/// <summary>
	/// Only the listed parameters are stored. effectTarget stays NONE, and the skill and series
	/// type, target and value fields stay 0. The defaults make an item open, not new and on sale,
	/// with no unlock condition, the EP_BONUS effect at bonus 0, and SERIES_A.
	/// </summary>
	public AvatarData(
		int id_, string name_, int price_, string assetName_, INTERIOR_PLACE place_, int num_, bool isOpen_ = true, bool isNew_ = false, bool isSale_ = true,
		string unlockText_ = "", UNLOCK_ID unlockId_ = UNLOCK_ID.NONE, int unlockValue0_ = 0, int unlockValue1_ = 0,
		EFFECT_ID effectId_ = EFFECT_ID.EP_BONUS, float effectBonus_ = 0f,
		SERIES_ID seriesId_ = SERIES_ID.SERIES_A,                    // シリーズ名
		string skillName_ = "", string skillText_ = "",   // スキル
		string seriesName_ = "", string seriesText_ = ""  // シリーズ効果
		)
	{
		id = id_;
		name = name_;
		price = price_;
		assetName = assetName_;

		interiorPlace = place_;

		num = num_;
		isOpen = isOpen_;
		isNew = isNew_;
		isSale = isSale_;

		unlockText = unlockText_;

		unlockId = unlockId_;
		unlockValue0 = unlockValue0_;
		unlockValue1 = unlockValue1_;

		effectId = effectId_;
		effectBonus = effectBonus_;

		seriesId = seriesId_;

		skillName = skillName_;
		skillText = skillText_;

		seriesName = seriesName_;
		seriesText = seriesText_;

		idx = -1;
	}

    #endregion
}

public class AvatarSeriesData
{
	public string name;

	public AvatarData.EFFECT_ID effectId;
	public float bonus;

	public int num;

	public AvatarSeriesData() {
	}
	
	public AvatarSeriesData(string name_, AvatarData.EFFECT_ID effectId_, float bonus_, int num_) {
		name = name_;

		effectId = effectId_;
		bonus = bonus_;

		num = num_;
	}
}
