/*
 * Static helpers shared across the game: NGUI text colors, screen orientation locking and a
 * hand-written quaternion rotation. It also does recursive child lookup, time formatting against
 * the clock in UserStatus's playerBasic.now(), and Unix time conversion. The rest registers CRI
 * Atom cue sheets under a fixed folder and converts message markup into NGUI tags.
 */
using UnityEngine;
using System;

public static class Utility
{
	// Unixtimeのエポック
	public static readonly DateTime UnixEpoch = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
	
	//---------------------------------------
	// 表示用文字列's色
	//---------------------------------------
	public static readonly Color32 ColorDefaultText = new Color32( 0x00, 0x00, 0x00, 0xff );
	/// <summary>
	/// Each Str field is the same RGBA value as the Color32 above it, written as an NGUI color tag;
	/// keep each pair in sync.
	/// </summary>
	public static readonly string ColorDefaultTextStr = "[000000FF]";
	
	public static readonly Color32 ColorStoneText = new Color32( 0xC2, 0x04, 0xFF, 0xff );
	public static readonly string ColorStoneTextStr = "[C204FFFF]";
	
	public static readonly Color32 ColorParameterUp = new Color32( 0xF0, 0x8C, 0x00, 0xff );
	public static readonly string ColorParameterUpStr = "[F08C00FF]";
	
	public static readonly Color32 ColorParameterDown = new Color32( 0x00, 0x9C, 0xFF, 0xff );
	public static readonly string ColorParameterDownStr = "[009CFFFF]";

	public static readonly Color32 ColorLevelUp = new Color32( 0x57, 0xA8, 0x20, 0xff );
	public static readonly string ColorLevelUpStr = "[57A820FF]";
	
	public static readonly Color32 ColorMainPink = new Color32( 0xEB, 0x54, 0x9B, 0xff );
	public static readonly string ColorMainPinkUpStr = "[EB549BFF]";

	public static readonly Color32 ColorEventPointOnBlack = new Color32( 0x00, 0xff, 0x4B, 0xff );
	public static readonly string ColorEventPointOnBlackStr = "[00FF4BFF]";

	public static readonly Color32 ColorEventPointOnWhite = new Color32( 0x13, 0xb1, 0x42, 0xff );
	public static readonly string ColorEventPointOnWhiteStr = "[13B142FF]";


	/////////////////////

	public static void ScreenAutoRotateEnable( bool _enable )
	{
		if ( _enable )
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		else
		{
			// Disabling rotation pins the current orientation by assigning it back; any value
			// other than the four listed leaves the setting as it is.
			ScreenOrientation so = Screen.orientation;
			switch ( so )
			{
				case ScreenOrientation.Portrait :
					Screen.orientation = ScreenOrientation.Portrait;
					break;
				case ScreenOrientation.PortraitUpsideDown :
					Screen.orientation = ScreenOrientation.PortraitUpsideDown;
					break;
				case ScreenOrientation.LandscapeRight :
					Screen.orientation = ScreenOrientation.LandscapeRight;
					break;
				case ScreenOrientation.LandscapeLeft :
					Screen.orientation = ScreenOrientation.LandscapeLeft;
					break;
			}
		}
	}

	/**
	 * クォータニオンによるベクトルの回転.
	 * 
	 * クォータニオンによるベクトルの回転はかなり手数が多く実装方法が難しい。
	 * また計算格回数が多くなるのでUnity標準の実装を使った方がいい。
	 * とは言え、一応実装はしてみた。
	 * @param Vector3 v 入力ベクトル.
	 * @param Quaternion q 回転クォータニオン.
	 * @param Vector3 出力ベクトル.
	 */
	public static Vector3 rotateVector( Vector3 v, Quaternion q )
	{
		// First product p = q * (v, 0), written out per component, with pw as the scalar part.
		float px = q.w * v.x + q.y * v.z - q.z * v.y;
		float py = q.w * v.y + q.z * v.x - q.x * v.z;
		float pz = q.w * v.z + q.x * v.y - q.y * v.x;
		float pw = -q.x * v.x - q.y * v.y - q.z * v.z;
		
		Vector3 v2;
		// Then p * conjugate(q), keeping the vector part; this rotates v only for a unit
		// quaternion, and a non-unit q also scales the result by its squared length.
		v2.x = pw * (-q.x) + px * q.w - py * q.z + pz * q.y;
		v2.y = pw * (-q.y) + py * q.w - pz * q.x + px * q.z;
		v2.z = pw * (-q.z) + pz * q.w - px * q.y + py * q.x;
		
		return v2;
	}
	
	//-------------------------------------------
	// 階層を潜って名前の一致するトランスフォームを返す.
	//-------------------------------------------
	public static Transform FindChild( Transform t, string name )
	{
		// Direct children are checked first, then each child's subtree depth-first in order; the
		// first match wins and null means no match.
		Transform tret = t.FindChild( name );
		
		if ( tret == null )
		{
			int child_count = t.childCount;
			for ( int i = 0; i < child_count; i++ )
			{
				tret = FindChild( t.GetChild(i), name );
				if ( tret != null )
				{
					break;
				}
			}
		}
		
		return tret;
	}

	//-------------------------------------------
	// 残り時間取得（止まっていたらtrue)
	//-------------------------------------------
	public static bool GetRemainTime( int _endTime, out string _remainTime )
	{
		// remain is seconds left. Over an hour it shows h:mm:ss, otherwise m:ss; for example, 3725
		// gives 1:02:05 and 125 gives 2:05.
		int remain = _endTime - Singleton<UserStatus>.GetInstance().playerBasic.now();
		
		if ( remain > 3600 )
		{
			_remainTime = string.Format("{0}:{1:D2}:{2:D2}", remain/3600, (remain/60%60), remain%60);
		}
		else
		{
			_remainTime = string.Format("{0}:{1:D2}", (remain/60%60), remain%60);
		}
		// Once past the end, the text becomes 0:00 and true is returned; at exactly zero the
		// format above also gives 0:00, but the result is false.
		if ( remain < 0 )
		{
			_remainTime = "0:00";
			return true;
		}
		return false;
	}
	
	//-------------------------------------------
	// UnixTime変換
	// DateTimeには変換できない値も取りうるためシンプル版で実装。
	//-------------------------------------------
	public static int DateTime2UnixTime( DateTime dateTime )
	{
		// Truncates toward zero; the Kind of dateTime is ignored by Subtract, so a local time is
		// treated as if it were UTC.
		return (int)(dateTime.Subtract( UnixEpoch ).TotalSeconds);
	}
	public static DateTime UnixTime2DateTime( int unixTime )
	{
		return UnixEpoch.AddSeconds( unixTime );
	}
	public static DateTime UnixTime2LocalDateTime( int unixTime )
	{
		// Same instant as UnixTime2DateTime, converted to the device's local time zone.
		return UnixEpoch.AddSeconds( unixTime ).ToLocalTime();
	}

	//-------------------------------------------
	// 経過時間取得（秒数）
	//-------------------------------------------
	public static int GetElapSec( int _beginTime )
	{
		// Seconds since _beginTime by the same clock GetRemainTime uses; negative if _beginTime is
		// still ahead.
		int iApCnt = Singleton<UserStatus>.GetInstance().playerBasic.now() - _beginTime;
		return iApCnt;
	}
	
	//-------------------------------------------
	// 経過時間取得（文字列）
	//-------------------------------------------
	public static void GetElapTime( int _beginTime, out string _elapTime )
	{
		int iApCnt = GetElapSec( _beginTime );
		_elapTime = MakeLimitTimeString( iApCnt );
	}

	// 制限時間の文字列を作成
	public static string MakeLimitTimeString( int unixTimeSec )
	{
		string retDispTime = string.Empty;
		// Shows only the largest whole unit, truncated: 0x15180 is 86400, 0xE10 is 3600 and 0x3C
		// is 60. For example, 7300 gives 2 hours, and exactly 3600 misses the strict hour test,
		// giving 60 minutes.
		if ( unixTimeSec > ( 0x15180 ) )			// 24H ov
		{
			retDispTime = (unixTimeSec / 0x15180) + "日";
		}
		else if ( unixTimeSec > ( 0xE10 ) )			// 60*60
		{
			retDispTime = (unixTimeSec / 0xE10) + "小時";
		}
		else if ( unixTimeSec > ( 0x3C ) )			// 60
		{
			retDispTime = (unixTimeSec / 0x3C) + "分";
		}
		else if ( unixTimeSec > 0 )
		{
			retDispTime = unixTimeSec + "秒";
		}
		else
		{
			// Zero and negative inputs both display as 0 seconds.
			retDispTime = "0秒";
		}
		return retDispTime;
	}

	
	//------------------------------------------------
	// アドレス指定で追加
	//------------------------------------------------
	public static void CriAtomAddCueSheetByLocal( string name, string acbFile, string awbFile, CriFsBinder binder = null )
	{
		// Both file names get the CriSound/ folder prefix; binder passes through unchanged and is
		// null by default.
		string pathsc = "CriSound/";
		acbFile = pathsc + acbFile; 
		awbFile = pathsc + awbFile; 

		// アドレス指定必須
		CriAtom.AddCueSheet( name, acbFile, awbFile, binder );
	}

	//------------------------------------------------
	// サーバーから取得したメッセージを表示用に変換する
	//------------------------------------------------
	public static string ConvMesString( string _src )
	{
		// Replaces [br] with a newline and seven color names with NGUI hex tags; any other
		// bracketed text is left for NGUI to parse.
		string tmp = _src;
		
		//-------------------------------------------------
		// 改行
		tmp = tmp.Replace( "[br]", "\n");
		
		// 簡易色指定（サーバーから返してきたときは、ここで変換
		tmp = tmp.Replace( "[white]", "[FFFFFF]");
		tmp = tmp.Replace( "[black]", "[000000]");
		tmp = tmp.Replace( "[gray]", "[969696]");
		tmp = tmp.Replace( "[red]", "[FA5064]");
		tmp = tmp.Replace( "[green]", "[14C800]");
		tmp = tmp.Replace( "[blue]", "[00AFFF]");
		tmp = tmp.Replace( "[yellow]", "[EBEB00]");
		
		return tmp;
	}
}
