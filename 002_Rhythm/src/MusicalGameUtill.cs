/*
 * Static helpers for the rhythm game. One checks whether a performance is open at the current
 * server time and builds its countdown text. Others map segments, ranks, attributes, skills and
 * tension bonuses to labels or sprite names, and convert a score to a clear rank using the song's
 * border list.
 */
using System;
using UnityEngine;

public class MusicalGameUtill {
	public static readonly int DispLimitTimeBorder = 31536000;

	public static bool IsEnableByTime( MasterData.PerformMst performMst, ref string limitString )
	{//期間内であるか。ちゃんとした期限であればlimitで時間も返す
		// With no host connection and no master entry, the song counts as open and limitString is
		// left unchanged.
		if( MonoSingleton<RequestManager>.GetInstance().isNoHost && performMst == null )
		{
			return( true );
		}
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int baseTime	= Utility.DateTime2UnixTime( performMst.start_date_utc );
		int limitTime = Utility.DateTime2UnixTime( performMst.end_date_utc );

		// Outside the start to end window, the song is closed and gets the fixed closed message.
		if( baseTime > now || now > limitTime)
		{
			limitString = "期間結束";
			return( false );
		}

		// Starts at the absolute end time and is narrowed below for weekday-limited or
		// hour-limited terms.
		int nLimitTime = limitTime;
		if( performMst.origin_terms_type == 2005 )
		{//曜日限定
			DateTime nowTime = MasterBase.ActiveTime.UtcTime2MasterTime(Utility.UnixTime2DateTime( now ));
			if( !MasterBase.Terms.IsEnableByTermsWeek( nowTime.DayOfWeek, performMst.origin_terms_value ) )
			{
				limitString = "期間結束";
				return( false );
			}
			//なんの曜日が消すあたりを探る
			for( int i=1; i<7; ++i )
			{
				// Scans the next six days for the first one the terms disable. The limit becomes
				// midnight of that day in master time, converted back to UTC; if every day is
				// enabled, the end date stays.
				if( !MasterBase.Terms.IsEnableByTermsWeek( nowTime.DayOfWeek + i, performMst.origin_terms_value ) )
				{
					DateTime limitTImeTemp = nowTime.AddDays( i );
					limitTImeTemp = new DateTime( limitTImeTemp.Year, limitTImeTemp.Month, limitTImeTemp.Day );
					nLimitTime = Utility.DateTime2UnixTime( MasterBase.ActiveTime.MasterTime2UtcTime( limitTImeTemp ) );
					break;
				}
			}
			
		}
		else if( performMst.origin_terms_type == 2006 )
		{//時間限定
			DateTime nowTime = MasterBase.ActiveTime.UtcTime2MasterTime(Utility.UnixTime2DateTime( now ));
			if( !MasterBase.Terms.IsEnableByTermsHour( nowTime.Hour, performMst.origin_terms_value ) )
			{
				limitString = "期間結束";
				return( false );
			}
			// Same scan by hour over the next 23 hours, truncated to the start of the first
			// disabled hour.
			for( int i=1; i<24; ++i )
			{
				if( !MasterBase.Terms.IsEnableByTermsHour( nowTime.Hour + i, performMst.origin_terms_value ) )
				{
					DateTime limitTImeTemp = nowTime.AddHours( i );
					limitTImeTemp = new DateTime( limitTImeTemp.Year, limitTImeTemp.Month, limitTImeTemp.Day, limitTImeTemp.Hour, 0, 0 );
					nLimitTime = Utility.DateTime2UnixTime( MasterBase.ActiveTime.MasterTime2UtcTime( limitTImeTemp ) );
					break;
				}
			}
		}

		// Remaining seconds until the earlier of the terms limit and the absolute end date.
		int time = (nLimitTime<limitTime) ? nLimitTime : limitTime;
		time -= now;
		
		// A countdown is shown only when the remaining time is below DispLimitTimeBorder. Longer
		// spans give an empty string but still return true.
		if( DispLimitTimeBorder > time )
		{
			limitString = Utility.MakeLimitTimeString( time );
			// A countdown that formats as zero seconds is shown as the closed message instead.
			if( limitString == "0秒" )
			{
				limitString = "期間結束";
			}
			else
			{
				limitString = "還有" + limitString;
			}
			
		}
		else
		{
			limitString = string.Empty;
		}

		return( true );
	}

	public static string Segment2Name( MusicalData.Segment s )
	{
		switch( s )
		{
			case MusicalData.Segment.PART_A: return( "Part A" );
			case MusicalData.Segment.PART_B: return( "Part B" );
			case MusicalData.Segment.PART_C: return( "Part C" );
			case MusicalData.Segment.FULL: return( "Full" );
			default: return( string.Empty );
		}
	}


	public static void SetupUILabelByRank( UILabel ul, MusicalData.Rank r )
	{
		ul.text = MusicalRankExtensions.ToName( r );
		ul.color = MusicalRankExtensions.ToColor( r );
	}


	public static MusicalData.ClearType Score2ClearType( MusicalGameData mgd, int score )
	{
		// Scans the borders from highest to lowest. With borders 100, 200, 300 and 400, score 250
		// first matches index 1 and returns B, value 2; a score under 100 returns NO.
		for( int i=mgd.mm_rankBorderList.Length-1; i>=0; --i )
		{
			if( score >= mgd.mm_rankBorderList[i] )
			{
				return( (MusicalData.ClearType)(i+1) );
			}
		}
		return( MusicalData.ClearType.NO );
	}
	
	public static string ElementType2FriendSprName(CardData.ATTRIBUTE type)
	{
		switch( type )
		{
		case CardData.ATTRIBUTE.MUSIC:
			return "common_music_friend_base";
		case CardData.ATTRIBUTE.DANCE:
			return "common_dance_friend_base";
		case CardData.ATTRIBUTE.STORY:
			return "common_story_friend_base";
		// Any attribute other than MUSIC or DANCE uses the story sprite.
		default:
			return "common_story_friend_base";
		}
	}
	
	//スキル内容を判定して、アイコン用のSprite名を返す
	public static string SkillType2SprName(SkillEffectType type)
	{
		switch( type )
		{
		case SkillEffectType.SET_01://ライフ回復
		case SkillEffectType.SET_11:
			return "musical_icon_skill_heal";
		case SkillEffectType.SET_02:
		case SkillEffectType.SET_10:
			return "musical_icon_skill_tap";
		case SkillEffectType.SET_04:
		case SkillEffectType.SET_06://ダメージカット・キャパシティ
			return "musical_icon_skill_toughness";
		case SkillEffectType.SET_03:
		case SkillEffectType.SET_05:
		case SkillEffectType.SET_07://スコア
			return "musical_icon_skill_score";
		case SkillEffectType.SET_08:
			return "musical_icon_skill_combo";
		case SkillEffectType.SET_09:
			return "musical_icon_skill_hard";
		default:				return "musical_icon_skill_score";
		}
	}
	
	public static string LeaderSkillType2SprName(CardData.LeaderSkill.TYPE type)
	{
		switch( type )
		{
		case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE ://タフネス上昇（1人）
		case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL ://タフネス上昇（アイドル全員）
		case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE ://タフネス上昇（1人）
		case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL ://タフネス上昇（アイドル全員）
			return "musical_icon_leaderskill_toughup";
		case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE ://パフォーマンス上昇（1人）
		case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL ://パフォーマンス上昇（アイドル全員）
		case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE ://パフォーマンス上昇（1人）
		case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL ://パフォーマンス上昇（アイドル全員）
			return "musical_icon_leaderskill_performanceup";
		case CardData.LeaderSkill.TYPE.LOTTERY_UP_LOVELY_POINT ://各ポイント上昇：LOVELY
		case CardData.LeaderSkill.TYPE.LOTTERY_UP_FRIEND_POINT ://各ポイント上昇：フレンド
		case CardData.LeaderSkill.TYPE.LOTTERY_UP_GACHA_POINT ://各ポイント上昇：ガチャ
		case CardData.LeaderSkill.TYPE.LOTTERY_UP_RARE_ITEM ://レアアイテム上昇
		case CardData.LeaderSkill.TYPE.LOTTERY_UP_HIGH_RARE_ITEM ://レア・激レアアイテム上昇
			return "musical_icon_leaderskill_gradeup";
		default:				return "musical_icon_leaderskill_toughup";
		}
	}
	
	public static string TensionBonusType2SprName(MusicalData.TensionBonusResult.Effect effect)
	{
		if( effect == null )
		{
			return string.Empty;
		}

		switch( effect.type )
		{
			case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
				return "tension_exp";
			case MusicalData.TensionBonusResult.EffectType.FRIENDLY_BONUS:
				return "tension_partner";
			case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
				return "tension_gachapt";
			case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
				return "tension_love";
			case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
				return "tension_eventpt";
			case MusicalData.TensionBonusResult.EffectType.SKILL:
				// For SKILL effects the value holds a SkillEffectType. Skill types not listed
				// break out and return an empty string.
				switch( (SkillEffectType)effect.value )
				{
					case SkillEffectType.SET_01:
					case SkillEffectType.SET_11:
						return "tension_skill_cure";
					case SkillEffectType.SET_02:
					case SkillEffectType.SET_10:
						return "tension_skill_tap";
					case SkillEffectType.SET_03:
					case SkillEffectType.SET_07:
						return "tension_skill_score";
					case SkillEffectType.SET_05:
					case SkillEffectType.SET_06:
						return "tension_skill_guard";
					case SkillEffectType.SET_08:
						return "tension_skill_combo";
				}
				break;
		}
		return string.Empty;
	}
}
