/*
 * Static helpers that schedule and clear local notifications through
 * Ralnezo.RalnezoLocalNotification; the stamina reminder clears existing settings before it
 * schedules a new one.
 */
using UnityEngine;
using System;

public class pNoteSupport : MonoBehaviour {
	private const string PNOTE_STATUS = "pNoteStatus";

	public enum STATUS
	{
		INVALID,

		REGIST,
		UNREGIST,
	}

	public static bool CheckPushStatus( STATUS _stat ){
		return false;
	}

	void Awake(){

	}
	
	public static void localSetMessage(int id, DateTime date, string title, string message){
		Ralnezo.RalnezoLocalNotification.SetMessage( id, date, title, message );
	}
	
	
	public static void localSetMessageTheatreAP( int _time ){
		localClearSetting();
		// The negated result is the delay: if GetElapSec returns -300, tSec is 300 and the
		// notification fires 300 seconds from now. A delay of 1 or less schedules nothing, but the
		// settings have already been cleared.
		int tSec = Utility.GetElapSec( _time ) * -1;
		if ( tSec > 1 ){
			System.DateTime tNow = System.DateTime.Now;
			tNow = tNow.AddSeconds( tSec );
			Ralnezo.RalnezoLocalNotification.SetMessage( 7, tNow, "夢色卡司", "體力已經恢復囉！我們需要您的力量！" );
		}
	}


	public static void localClearSetting()
	{
		Ralnezo.RalnezoLocalNotification.ClearSetting();
	}

	
}
