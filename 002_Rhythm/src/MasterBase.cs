/*
 * Groups master-data record types as nested classes. ActiveTime keeps start, end and follow dates
 * as strings and turns them into UTC by subtracting a per-player server offset in seconds; System
 * and StoryMst, and DramaMst through StoryMst, inherit this. Terms, DropMst, ItemMst and
 * SkillParamMst keep numbered field sets and expose them through 1-based getters that log an error
 * and return 0 outside range. Terms also decodes weekday and hour bitmasks.
 */
using System;
using System.Globalization;
using UnityEngine;

public class MasterBase
{
	/// <summary>
	/// Adds an integer id to the inherited ActiveTime dates and returns that id as its master key.
	/// </summary>
	public class System : ActiveTime
	{
		public int         	id                  ; //システムID
		virtual public int	GetMasterKey()
		{
			return id;
		}
	}

	/// <summary>
	/// The date fields stay strings; each *_utc property parses its string again on every read and
	/// then shifts the result by ServerTimeDiff.
	/// </summary>
	public class ActiveTime
	{
		public string      	start_date          ; //開始日付
		public string      	end_date            ; //終了日付
		public string      	follow_date          ;
		public bool       	active_flg          ; //利用可能かどうか

		/// <summary>
		/// Offset in seconds between master time and UTC, read from the player's basic status when
		/// it exists and a fixed 28800 otherwise.
		/// </summary>
		static private int	ServerTimeDiff
		{
			get{
				return Singleton<UserStatus>.GetInstance().playerBasic != null? Singleton<UserStatus>.GetInstance().playerBasic.serverTimeDiff: 28800;
			}
		}

		//サーバ→クライアント日付変換(JST→UTC)
		static public DateTime MasterTime2UtcTime(DateTime masterTime)
		{
			// With an offset of 28800 seconds, a master time of 12:00:00 becomes 04:00:00;
			// UtcTime2MasterTime adds the same offset back, so the pair round-trips while the
			// offset stays unchanged.
			return masterTime.AddSeconds(-ServerTimeDiff);
		}
		//クライアント→サーバ日付変換(UTC→JST)
		static public DateTime UtcTime2MasterTime(DateTime utcTime)
		{
			return utcTime.AddSeconds(ServerTimeDiff);
		}

		/// <summary>
		/// The _old properties use DateTime.Parse alone, so parsing follows the current culture and
		/// a null or unreadable string throws.
		/// </summary>
		public DateTime		start_date_utc_old
		{
			get{ return MasterTime2UtcTime(DateTime.Parse(start_date)); }
		}

		public DateTime		end_date_utc_old
		{
			get{ return MasterTime2UtcTime(DateTime.Parse(end_date)); }
		}

		public DateTime		follow_date_utc_old
		{
			get{ return MasterTime2UtcTime(DateTime.Parse(follow_date)); }
		}

		public DateTime		start_date_utc
		{
			get{
				DateTime res;
				// The exact pattern with the invariant culture is tried first, so text in that
				// form parses the same under any culture; only other text reaches DateTime.Parse,
				// which uses the current culture and throws on null or unreadable input.
				// end_date_utc and follow_date_utc repeat these steps for their own strings.
				if(!DateTime.TryParseExact(start_date, "yyyy-MM-dd HH':'mm':'ss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out res))
				{
					res = DateTime.Parse(start_date);
				}
				return MasterTime2UtcTime(res);
			}
		}

		public DateTime		end_date_utc
		{
			get{
				DateTime res;
				if(!DateTime.TryParseExact(end_date, "yyyy-MM-dd HH':'mm':'ss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out res))
				{
					res = DateTime.Parse(end_date);
				}
				return MasterTime2UtcTime(res);
			}
		}

		public DateTime		follow_date_utc
		{
			get{
				DateTime res;
				if( !DateTime.TryParseExact( follow_date, "yyyy-MM-dd HH':'mm':'ss"
										   , DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out res) )
				{
					res = DateTime.Parse( follow_date );
				}
				return MasterTime2UtcTime(res);
			}
		}
	}

	/// <summary>
	/// Stores up to five type/value condition pairs; Type lists known type codes and Value the
	/// clear-rank levels, and callers read the pairs through the 1-based getType and getValue.
	/// </summary>
	public class Terms
	{
		public int				terms_mst_id		; //ID
		public int				type_1				; //制限形態1
		public int				value_1				; //データ1
		public int				type_2				; //制限形態2
		public int				value_2				; //データ2
		public int				type_3				; //制限形態3
		public int				value_3				; //データ3
		public int				type_4				; //制限形態4
		public int				value_4				; //データ4
		public int				type_5				; //制限形態5
		public int				value_5				; //データ5

		/// <summary>
		/// Virtual bound used only by the range checks; the switches know indices 1 to 5 alone, so
		/// any other index still yields 0.
		/// </summary>
		virtual public int		length{
			get{ 
				return 5;
			}
		}

		public enum Type{
			TIME_ZONE_WEEK_DAYS			= 2005		, //有効期間(曜日)
			TIME_ZONE_24_HOURS			= 2006		, //有効期間(時間帯)
			PERFORM_PUBLICLY_OPEN		= 4000		, //公演クリア条件(常時解放)
			PERFORM_PUBLICLY_MUSICAL	= 4001		, //公演クリア条件(ミュージカルランク)
			PERFORM_PUBLICLY_CLEAR		= 4002		, //公演クリア条件(クリアランク)
			PERFORM_PUBLICLY_FULL		= 4003		, //公演クリア条件(ノットフルコンボ)
			EVENT_STORY_OPEN			= 3003		, //ストーリー開放
			EVENT_STORY_READ			= 3013		, //ストーリー再生
			EVENT_POINT_RANGE			= 9000		, //ポイント加算
		}

		public enum Value{
			CLEAR_RANK_D				= 1			,
			CLEAR_RANK_C				= 2			,
			CLEAR_RANK_B				= 3			,
			CLEAR_RANK_A				= 4			,
			CLEAR_RANK_S				= 5			,
		}

		virtual public int		GetMasterKey()
		{
			return terms_mst_id;
		}

		/// <summary>
		/// Index 3 returns type_3, while 0 or 6 logs an error and still returns 0 instead of
		/// throwing, so 0 means both an empty slot and a bad index; getValue behaves the same way.
		/// </summary>
		public int	getType( int _idx )
		{
			if( _idx < 1 || _idx > length ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return type_1;
			case 2:		return type_2;
			case 3:		return type_3;
			case 4:		return type_4;
			case 5:		return type_5;
			}
			return 0;
		}

		public int	getValue( int _idx )
		{
			if( _idx < 1 || _idx > length ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return value_1;
			case 2:		return value_2;
			case 3:		return value_3;
			case 4:		return value_4;
			case 5:		return value_5;
			}
			return 0;
		}
		
		/// <summary>
		/// Reads terms_value as a weekday bitmask from Sunday in bit 0 to Saturday in bit 6: 65 (1
		/// + 64) enables only Sunday and Saturday, and 127 enables every day.
		/// </summary>
		public static bool IsEnableByTermsWeek( DayOfWeek dow, int terms_value )
		{
			bool is_enable = false;
			switch(dow)
			{
			case DayOfWeek.Sunday:		is_enable = ((terms_value &  1) != 0);						break;
			case DayOfWeek.Monday:		is_enable = ((terms_value &  2) != 0);						break;
			case DayOfWeek.Tuesday:		is_enable = ((terms_value &  4) != 0);						break;
			case DayOfWeek.Wednesday:	is_enable = ((terms_value &  8) != 0);						break;
			case DayOfWeek.Thursday:	is_enable = ((terms_value & 16) != 0);						break;
			case DayOfWeek.Friday:		is_enable = ((terms_value & 32) != 0);						break;
			case DayOfWeek.Saturday:	is_enable = ((terms_value & 64) != 0);						break;
			}

			return is_enable;
		}
		
		public static bool IsEnableByTermsHour( int hour, int terms_value )
		{
			// Bit n of terms_value enables hour n, so hour 9 tests 512 and a mask of 768 (256 +
			// 512) enables hours 8 and 9 only; C# keeps the low five bits of the shift count, so
			// hour 32 would test bit 0.
			return ((1<<hour) & terms_value) != 0;
		}
	}

	//確率マスタ
	public class DropMst
	{
		/// <summary>
		/// Eight percent/rarity pairs read by index through getPercent and getRarity.
		/// </summary>
		public int				percent_1			;
		public int				rarity_1			;
		public int				percent_2			;
		public int				rarity_2			;
		public int				percent_3			;
		public int				rarity_3			;
		public int				percent_4			;
		public int				rarity_4			;
		public int				percent_5			;
		public int				rarity_5			;
		public int				percent_6			;
		public int				rarity_6			;
		public int				percent_7			;
		public int				rarity_7			;
		public int				percent_8			;
		public int				rarity_8			;

		/// <summary>
		/// Unlike the other length members this is a writable field; changing it only moves the
		/// error check, since the switches still cover 1 to 8.
		/// </summary>
		public int				length				= 8;

		/// <summary>
		/// Returns percent_n for n from 1 to 8; outside that range it logs an error and returns 0,
		/// and getRarity does the same for the rarity fields.
		/// </summary>
		public int	getPercent( int _idx )
		{
			if( _idx < 1 || _idx > length ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return percent_1;
			case 2:		return percent_2;
			case 3:		return percent_3;
			case 4:		return percent_4;
			case 5:		return percent_5;
			case 6:		return percent_6;
			case 7:		return percent_7;
			case 8:		return percent_8;
			}
			return 0;
		}
		
		public int	getRarity( int _idx )
		{
			if( _idx < 1 || _idx > length ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return rarity_1;
			case 2:		return rarity_2;
			case 3:		return rarity_3;
			case 4:		return rarity_4;
			case 5:		return rarity_5;
			case 6:		return rarity_6;
			case 7:		return rarity_7;
			case 8:		return rarity_8;
			}
			return 0;
		}
	}

	//アイテムマスタ
	public class ItemMst
	{
		/// <summary>
		/// Eight asset slots, each made of a type, an id and a count, all read by the same 1-based
		/// index through the three getters below.
		/// </summary>
		public int				asset_type_1		; //アイテム1バンク
		public int				asset_id_1	        ; //アイテム1ID
		public int				asset_num_1			; //アイテム1数量
		public int				asset_type_2		; //アイテム2バンク
		public int				asset_id_2	        ; //アイテム2ID
		public int				asset_num_2			; //アイテム2数量
		public int				asset_type_3		; //アイテム3バンク
		public int				asset_id_3	        ; //アイテム3ID
		public int				asset_num_3			; //アイテム3数量
		public int				asset_type_4		; //アイテム4バンク
		public int				asset_id_4	        ; //アイテム4ID
		public int				asset_num_4			; //アイテム4数量
		public int				asset_type_5		; //アイテム5バンク
		public int				asset_id_5	        ; //アイテム5ID
		public int				asset_num_5			; //アイテム5数量
		public int				asset_type_6		; //アイテム6バンク
		public int				asset_id_6	        ; //アイテム6ID
		public int				asset_num_6			; //アイテム6数量
		public int				asset_type_7		; //アイテム7バンク
		public int				asset_id_7	        ; //アイテム7ID
		public int				asset_num_7			; //アイテム7数量
		public int				asset_type_8		; //アイテム8バンク
		public int				asset_id_8	        ; //アイテム8ID
		public int				asset_num_8			; //アイテム8数量

		virtual public int		length{
			get{ 
				return 8;
			}
		}

		
		public int	getAssetType( int _idx )
		{
			if( _idx < 1 || _idx > length ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return asset_type_1;
			case 2:		return asset_type_2;
			case 3:		return asset_type_3;
			case 4:		return asset_type_4;
			case 5:		return asset_type_5;
			case 6:		return asset_type_6;
			case 7:		return asset_type_7;
			case 8:		return asset_type_8;
			}
			return 0;
		}
		
		public int	getAssetId( int _idx )
		{
			if( _idx < 1 || _idx > length ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return asset_id_1;
			case 2:		return asset_id_2;
			case 3:		return asset_id_3;
			case 4:		return asset_id_4;
			case 5:		return asset_id_5;
			case 6:		return asset_id_6;
			case 7:		return asset_id_7;
			case 8:		return asset_id_8;
			}
			return 0;
		}
		
		public int	getAssetNum( int _idx )
		{
			if( _idx < 1 || _idx > length ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return asset_num_1;
			case 2:		return asset_num_2;
			case 3:		return asset_num_3;
			case 4:		return asset_num_4;
			case 5:		return asset_num_5;
			case 6:		return asset_num_6;
			case 7:		return asset_num_7;
			case 8:		return asset_num_8;
			}
			return 0;
		}
	}

	//落とし物リスト
	public class DropItemMst
	{
		public int				drop_rarity			; //レアリティ
		public int				asset_type			; //アイテム1バンク
		public int				asset_id	        ; //アイテム1ID
		public int				asset_num			; //アイテム1数量
		public bool				active_flg			; //利用可能かどうか
	}

	//ストーリーマスター(ドラマ、ミュージカル、公演など)
	public class StoryMst : ActiveTime
	{
		/// <summary>
		/// Inherits ActiveTime's date strings and UTC conversions; DramaMst below adds display
		/// text, a thumbnail and a reward id.
		/// </summary>
		public int         	story_mst_id        ; //主キー
		public string		unityasset			; //Unityアセットバンドル
	}

	public class DramaMst : StoryMst
	{
		public int         	index               ; //選択肢エラー回避用idx
		public string      	title               ; //タイトル名
		public string      	thumbnail           ; //サムネイル画像
		public string      	flavor_text         ; //テキスト
		public int			clear_reward_mst_id	; //クリア報酬ID
	}

	//スキル加算マスタ
	public class SkillParamMst
	{
		/// <summary>
		/// Shared static bound for both getters, which accept 1 to 3 and otherwise log an error and
		/// return 0.
		/// </summary>
		public static readonly int LENGTH = 3;

		public int         	terms_mst_id        ; //ID
		public int				type_1				; //制限形態1
		public int				value_1				;	//データ1
		public int				type_2				; //制限形態2
		public int				value_2				;	//データ2
		public int				type_3				; //制限形態3
		public int				value_3				;	//データ3

		public int	getType(int _idx)
		{
			if( _idx < 1 || _idx > LENGTH ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return type_1;
			case 2:		return type_2;
			case 3:		return type_3;
			}
			return 0;
		}
		
		public int	getValue(int _idx)
		{
			if( _idx < 1 || _idx > LENGTH ) Debug.LogError("Error:IndexOutOfBounds");
			switch(_idx)
			{
			case 1:		return value_1;
			case 2:		return value_2;
			case 3:		return value_3;
			}
			return 0;
		}
	}

	//グループマスタ
	public class GroupMst
	{
		public int         	group_mst_id        ; //グループID
		public string      	name                ; //略称
	}
}
