/*
 * Shared definitions for the rhythm game. It holds reward, tension-bonus and avatar-unlock data
 * classes, the enums for song type, difficulty, play status, note result, clear rank, combo status
 * and segment, and lookups from these values to display names and sprite names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicalData
{
	public const int ClearTypeEnableMax = 4;


	public class RewardData
	{
		public enum RARITY
		{
			NONE = 0,
			NORMAL,
			RARE,
			HIGH_RARE,
			MAX,
		}


		public string name;
		public AssetData.TYPE type = 0;
		public int num = 0;
		public RARITY rarity = RARITY.NONE;
		public int mstId = 0;

		/// <summary>
		/// Card rewards shown as non-specific return the shared placeholder texture. Otherwise an
		/// asset is built from type, mstId and name, and its small icon file name is returned.
		/// </summary>
		public string GetTextureName( bool isSpecificCard = true )
		{
			if( type == AssetData.TYPE.CARD && !isSpecificCard )
			{
				return( GetDummyCardTextureName() );
			}

			AssetData.Asset asset = new AssetData.Asset( 0, type, mstId, 0, name );
			return( asset.fileIconS );
		}


		public static string GetDummyCardTextureName()
		{
			return( "item_cast" );
		}
		
		/// <summary>
		/// NONE and MAX rarities get an empty file name.
		/// </summary>
		public string GetSelectorRarityIcon()
		{
			string fileName = string.Empty;

			switch( rarity )
			{
				case RARITY.NORMAL :
					fileName = "reward_base_bronze";
					break;

				case RARITY.RARE :
					fileName = "reward_base_silver";
					break;

				case RARITY.HIGH_RARE :
					fileName = "reward_base_gold";
					break;
			}
			
			return( fileName );
		}

		public string GetGameRarityIcon()
		{
			return Rarity2SpriteName(rarity);
		}

		/// <summary>
		/// Any rarity other than NORMAL, RARE or HIGH_RARE maps to the locked sprite.
		/// </summary>
		public static string Rarity2SpriteName( RARITY _rarity )
		{
			switch( _rarity )
			{
			case RARITY.NORMAL:
				return "present_2";
			case RARITY.RARE:
				return "present_3";
			case RARITY.HIGH_RARE:
				return "present_4";
			default:
				return "present_lock";
			}
		}

		/// <summary>
		/// The count suffix is added only above 1. For example, num 3 gives name followed by ×3,
		/// while num 1 gives just the name.
		/// </summary>
		public string GetRewardText()
		{
			return this.name + ( ( this.num>1 ) ? "×" + this.num.ToString() : string.Empty );
		}
		
		public string GetDebugString()
		{
			return( this.type.ToString() + "+" + this.num.ToString() + "+" + this.mstId.ToString() );
		}
	}

	public class RewardPackData
	{
		public int border = 0;
		public MusicalData.RewardData reward;
	}

	public class TensionBonusResult
	{
		public class Effect
		{
			public EffectType type;
			public int value;
		}
		
		public enum EffectType
		{
			NO,
			EXP_BONUS,
			LOVELY_BONUS,
			FRIENDLY_BONUS,
			GACHA_BONUS,
			SKILL,
			EVENT_BONUS,
		}

		public List<MusicalData.TensionBonusResult.Effect> lotteryEffect;		// 抽選結果効果	0番目だけが判定値
		public CardData.Skill lotterySkillData;									// 抽選結果カードデータ	タップスキルはコンボ数などにより発動の成否が異なるため、表示用に持っておく

		/// <summary>
		/// Reads index 0 of lotteryEffect, so the list must be non-null and non-empty before this
		/// property or currentEffectText is used.
		/// </summary>
		public MusicalData.TensionBonusResult.Effect currentEffect				{ get{ return lotteryEffect[0]; }}
		public string currentEffectText
		{
			get
			{
				// SKILL shows the stored skill's own effect text. Bonus types embed the effect
				// value, and NO or unknown types show dashes.
				switch( currentEffect.type )
				{
					case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
						return "公演成功，EXP +" + currentEffect.value + "的獎勵！";
					case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
						return "公演成功，LOVEpt +" + currentEffect.value + "的獎勵！";
					case MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS:
						return "公演成功，PARTナーPt +" + currentEffect.value + "的獎勵！";
					case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
						return "公演成功，轉蛋pt +" + currentEffect.value + "的獎勵！";
					case MusicalData.TensionBonusResult.EffectType.SKILL:
						return lotterySkillData.effectText;
					case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
						return "公演成功，活動pt +" + currentEffect.value + "的獎勵！";
					default:
						return "---";
				}
			}
		}
	}

	public class TheaterAvatarInfo
	{
		public enum UNLOCK_TYPE
		{
			NONE = 0,
			FULL_COMBO,
			S_RANK_CLEAR,
		};

		public readonly int theaterAvatarMstID;
		public readonly UNLOCK_TYPE unlockType;

		public TheaterAvatarInfo( int tami, UNLOCK_TYPE ut )
		{
			theaterAvatarMstID = tami;
			unlockType = ut;
		}
	}

	public class StoryKeyData
	{
		public int m_type = 0;
		public int m_id = 0;
	}

	/// <summary>
	/// Lists only the selectable types, without NO and MAX, so MaxType below is 4. Types is
	/// declared first so it is initialised before MaxType reads its length.
	/// </summary>
	public static readonly MusicalData.Type[] Types = new MusicalData.Type[]
	{
		MusicalData.Type.NORMAL,
		MusicalData.Type.SPECIAL,
		MusicalData.Type.EVENT,
		MusicalData.Type.EXTRA,
	};

	public enum Type
	{
		NO = 0,
		NORMAL,
		SPECIAL,
		EVENT,
		EXTRA,
		MAX
	}
	public static readonly int MaxType = MusicalData.Types.Length;

	public static readonly MusicalData.Rank[] Ranks = new MusicalData.Rank[]
	{
		MusicalData.Rank.EASY,
		MusicalData.Rank.NORMAL,
		MusicalData.Rank.HARD,
		MusicalData.Rank.EXPERT,
		MusicalData.Rank.MASTER
	};
	
	public enum Rank
	{
		NO = 0,
		EASY,
		NORMAL,
		HARD,
		EXPERT,
		MASTER,
		MAX
	}
	/// <summary>
	/// Counts the five selectable difficulties from EASY to MASTER.
	/// </summary>
	public static readonly int MaxRank = MusicalData.Ranks.Length;

	public enum PlayStatus
	{
		NO = 0,
		LOCK,
		NO_PLAY,
		NO_CLAER,
		CLAER,
		MAX
	}

	//クリア判定
	public enum NoteResult
	{
		NO =0,	//NOTS無し
		BOO,
		BAD,
		SAFE,
		GREAT,
		BRAVO,
		MAX
	}
	
	//クリア評価
	public enum ClearType
	{
		NO = 0,	//クリアしていない
		C,
		B,
		A,
		S,
		MAX
	}

	public enum ComboStatus
	{
		NO = 0,
		NO_ACHIEVED,
		ACHIEVED_FULL,
		ACHIEVED_PERFECT,
		MAX
	}

	public enum Segment
	{
		NO = 0,
		FULL,
		PART_A,
		PART_B,
		PART_C,
		MAX,
	}

	/// <summary>
	/// NO, meaning not cleared, displays as D, below C. MAX and unknown values display a dash.
	/// </summary>
	public static string GetClearTypeName( MusicalData.ClearType _type )
	{
		switch( _type )
		{
		case ClearType.S:
			return( "S" );
		case ClearType.A:
			return( "A" );
		case ClearType.B:
			return( "B" );
		case ClearType.C:
			return( "C" );
		case ClearType.NO:
			return( "D" );
		case ClearType.MAX:
		default:
			return( "－" );
		}
	}

	public static int MAX_COMBO_REWARD_TYPE_NUM		{ get{ return 8; } }

	public static int MAX_COMBO_REWARD_NUM			{ get{ return 4; } }

	public static int MAX_PLAY_NUM_REWARD_NUM		{ get{ return 4; } }
	
	public static int MAX_MUSICAL_LEVEL_NUM			{ get{ return 24; } }
}
