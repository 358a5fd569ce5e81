/*
 * Defines one scripted step of a dungeon story sequence. ReceiveData holds every field as text,
 * and GetData parses it into a typed Data record. The required fields are always parsed. Optional
 * fields replace Data's defaults only when they are present. A step that omits them gets no tap
 * wait, an empty name, message, texture and sound, font size 35, and an unmirrored texture.
 */
using System;

public class AdvData {

    #region Enum
    public enum TYPE
    {
        NO,
        BEFORE_DUNGEON,
        AFTER_DUNGEON,

        MAX,
    }

    /// <summary>
    /// Values are grouped by hundreds: the 100s show a slot, the 120s hide one, the 200s and 210s
    /// shake vertically and horizontally, and the 300s change the background, the music or the
    /// message window. MAX is 303, one past HIDE_MES_WINDOW.
    /// </summary>
    public enum CMD
    {
        NO,

        SHOW_LEFT = 100,        // コマンド，スロット，表示時間，アルファ、継続時間
        SHOW_RIGHT,             // コマンド，スロット，表示時間，アルファ、継続時間
        SHOW_CENTER,            // コマンド，スロット，表示時間，アルファ、継続時間
        SHOW_PIC,
        SHOW_MES,

        HIDE_LEFT = 120,        // コマンド，スロット，表示時間，アルファ、継続時間
        HIDE_RIGHT,             // コマンド，スロット，表示時間，アルファ、継続時間
        HIDE_CENTER,            // コマンド，スロット，表示時間，アルファ、継続時間
        HIDE_PICTURE,

        SHAKE_V_LEFT = 200,     // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_V_RIGHT,          // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_V_CENTER,         // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_V_PIC,            // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_V_BG,             // コマンド，振動の大きさ、振動時間、回数、終了時間

        SHAKE_H_LEFT = 210,     // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_H_RIGHT,          // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_H_CENTER,         // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_H_PIC,            // コマンド，振動の大きさ、振動時間、回数、終了時間
        SHAKE_H_BG,             // コマンド，振動の大きさ、振動時間、回数、終了時間

        BG = 300,                // コマンド、背景
        BGM,                    // 301 : コマンド、BGM
        HIDE_MES_WINDOW,        // 302 : コマンド、ウィンドウを隠す

        MAX = 303,
    }
	#endregion Enum

	#region クラス
	public class ReceiveData
    {
        public string   dungeon_id;
        public string   type;
        public string   step;
        public string   command;                // 100：左に表示、101：右に表示

        public string   wait_tap;		        // 0：なし 1：次のコマンドまで待つ

        public string   chara_name;
		public string	font_size;
        public string   message;                // 表示文章
		public string   texture;
		public string	texture_reverse;
        public string   sound;

		public AdvData.Data GetData() {
			AdvData.Data	ret = new AdvData.Data();

			// These four fields go through int.Parse with no null check, so each must be present
			// and numeric or parsing throws. The enum casts do not check range. Command "101"
			// becomes SHOW_RIGHT, and an unlisted number such as "150" is kept as an unnamed CMD
			// value.
			ret.dungeonId		= int.Parse( dungeon_id );
			ret.type
	            = (TYPE)(int.Parse( type ));
			ret.step			= int.Parse( step );
            ret.cmd
				= (CMD)(int.Parse( command ));

			if( wait_tap != null ) {
				// Any positive number enables waiting: "0" gives false, while "1" or "2" gives
				// true. texture_reverse below follows the same rule.
				ret.isWaitTap	= ( int.Parse( wait_tap ) > 0 );
			}
			if( chara_name != null ) {
				ret.charaName	= chara_name;
			}
			if( font_size != null ) {
				ret.fontSize	= int.Parse( font_size );
			}
			if( message != null ) {
				ret.message		= message;
			}
			if( texture != null ) {
				ret.texture		= texture;
			}
			if( texture_reverse != null ) {
				ret.isTexRev	= ( int.Parse( texture_reverse ) > 0 );
			}
			if( sound != null ) {
				ret.sound		= sound;
			}

			return ret;
		}
	}

    public class Data
    {
        public int                  dungeonId;
        public TYPE                 type;
        public int                  step;
        public CMD                  cmd;

		public bool					isWaitTap = false;

		public string				charaName = string.Empty;
		public int					fontSize = 35;

        public string               message = string.Empty;

		public string				texture = string.Empty;
		public bool					isTexRev = false;

        public string               sound = string.Empty;
    }
	#endregion クラス
}
