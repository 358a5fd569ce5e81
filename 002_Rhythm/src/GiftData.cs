/*
 * Declares plain data records for the gift feature: a character's reaction, a giftable item with
 * per-character favor entries, and the outcome of giving a gift. The only logic is two computed
 * properties that build names each time they are read.
 */
using System.Collections.Generic;

public class GiftData
{
	public class GiftChar{
		public int       characterId;
		public string    message    ;
		public string    voice      ;
		public int       faceType   ;
	}

	public class GiftItem{
		public int       stdId     ;
		public int       uid       ;
		public bool      newbie    ;
		public bool      salable   ;
		public bool      isopen    ;
		public string    name      ;
		public int       iconType  ;
		public string    unlockText;
		public int       price     ;
		public int       tension   ;
		public List<favData> favList   ;
		public int       num       ;
		public List<int> sendCharaIDs;

		public class favData{
			public int      charaID;
			public FAVTYPE  type;
			public double   value;
		}

		/// <summary>
		/// Built on every read from iconType, so iconType 12 gives p_12.
		/// </summary>
		public string fileIconS { get { return "p_"+iconType; } }

		/// <summary>
		/// Members are numbered 0 through 5 in order, with _NORMAL as 0 and _GRACIOUS as 5.
		/// </summary>
		public enum FAVTYPE{
			_NORMAL = 0,
			_BAD,
			_GOOD,
			_GREAT,
			_EXCELLENT,
			_GRACIOUS,
		}
	}

	public class GiftResult
	{
		public GiftData.GiftResult.RESULT_TYPE result	;
		public int      tension_before			;
		public int      tension_after			;
		public int      love_before				;
		public int      love_after				;
		public int      love_up					;
		public int      lovelyExp				;
		public int      lovelyExpMax			;
		public int      lovelyExpTotal			;
		public int      lovelyLvMax				;
		public int		lovelyLvNum				;
		public List<string>	 love_storyList			;
		public int      result_script_id		;
		/// <summary>
		/// Passes result_script_id to DramaData.GetScriptFileName with the BACKSTAGE story type on
		/// each read, so the name follows any later change to the id and nothing is cached.
		/// </summary>
		public string   result_script_file_name { get{ return DramaData.GetScriptFileName(DramaData.STORY_TYPE.BACKSTAGE,result_script_id); }}

		public bool     isMissionClear          ;

		public enum RESULT_TYPE{
			_NORMAL = 0,
			_BAD,
			_GOOD,
			_GREAT,
			_MAX,
		}
	}
}
