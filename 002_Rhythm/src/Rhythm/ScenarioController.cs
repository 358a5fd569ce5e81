/*
 * Runs scripted tutorial scenes by walking a static table of ScenarioParam entries, with one table
 * per scenario type. Each entry holds a command type, an optional int array of arguments and an
 * id; a nonzero id is a jump label that other entries point at through nextid or argument values.
 * advanceParam moves to the next entry, zeroes the public step counters m_mainStep and m_subStep,
 * and updates isPlaying. Wait sets m_mainStep to 2 once its delay ends. GetMassage returns the
 * dialogue lines by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	/// <summary>
	/// One step of a scenario. An entry with id 0 can only be reached by falling through from the
	/// element before it, except the first entry of a table, which a jump to 0 finds. nextid -1
	/// means continue with the next list element.
	/// </summary>
	class ScenarioParam
	{
		// シナリオのID
		public int id;
		// 次のID
		public int nextid = -1;
		// コマンドタイプ
		public ScenarioType type;
		// パラメータ
		public int[] val;

		/// <summary>
		/// The -1 initializer of nextid is always overwritten here. v defaults to null for commands
		/// that take no arguments.
		/// </summary>
		public ScenarioParam(int i, int ni, ScenarioType t, int[] v=null)
		{
			id = i;
			nextid = ni;
			type = t;
			val = v;
		}
	}

	class ScenarioController
	{
		/// <summary>
		/// Refers to one of the shared static tables, not a copy. ScenarioParam fields are public,
		/// so changing an entry would affect every controller that uses that table.
		/// </summary>
		private readonly List<ScenarioParam> ScenarioParamTbl;
		
		private ScenarioParam m_currentParam;

		/// <summary>
		/// Starts false. advanceParam sets it true on entries that start or restart playback and
		/// false on stop or pause entries; all other commands leave it unchanged.
		/// </summary>
		private bool m_isPlaying;

		// シナリオ進行段階 メイン
		public int m_mainStep;

		// シナリオ進行段階 サブ
		public int m_subStep;

		// 失敗回数
		public int m_missNum;

		public ScenarioController(int type)
		{
			// type indexes ScenarioParamTblAll, so the valid values are 1 to 6. Type 0 yields the
			// null slot, and reading its element 0 on the next line throws.
			ScenarioParamTbl = ScenarioParamTblAll[type];
			// The controller starts on the table's first entry, which is INIT in every table.
			// advanceParam is not called, so isPlaying stays false.
			m_currentParam = ScenarioParamTbl[0];
		}

		// デバッグ用仮メッセージ
		private static readonly string[] testMessage = {
			"[chara:1][face:2][black]原來你叫[red][user_name][black]嗎。真是個好名字呢！[wait:30][br][black]接下來請多指教！[wait:30][br]", //0
			"[chara:1][face:1][black]在正式公演前，首先為你說明[red]音樂劇的玩法[black]。[wait:30][br][black]音樂開始時格子就會發光，要注意看唷！[wait:30][br]", //1
			"[chara:1][face:1][black]像這樣[red]圖示在中心點匯集時[black]點擊！[wait:30][br][black]只要是格子裡不管點哪裡都可以喔。[wait:30][br]", //2
			"[chara:1][face:2][black]趕快來試試看吧！Music Start！[wait:30][br]", //3
			"[chara:1][face:3][black]剛才按得有點[red]太快了[black]呢。[wait:30][br][black]要看準圖示在中央匯集時再點擊喔！[wait:30][br]", //4
			"[chara:1][face:3][black]剛才按得有點[red]太慢了[black]呢。[wait:30][br][black]要看準圖示在中央匯集時再點擊喔！[wait:30][br]", //5
			"[chara:1][face:3][black]你今天狀況好像不是很好呢。不如朝下個部分繼續前進吧！[wait:30][br]之後隨時都能[red]調整點擊的時機[black]，記得試試看喔。[wait:30][br]", //6
			"[chara:1][face:2][black]嗯，做得很好喔！[wait:30][br]", //7
			"[chara:1][face:2][black]抓對點擊時機就可增加SCORE。[wait:30][br]", //8
			"[chara:1][face:2][black]點擊時機如果抓得剛剛好，就會出現[red]PERFECT[black]！[wait:30][br][black]此時的SCORE會很高，盡量試著點出PERFECT吧！[wait:30][br]", //9
			"[chara:3][face:1][black]呵呵，了解。接下來由我說明[red]長按點擊[black]吧。[wait:30][br][black]我先示範一次，要好好看清楚圖示喔。[wait:30][br]", //10
			"[chara:3][face:1][black]看懂了嗎？當圖示[red]來到正中央時點擊[black]，[wait:30][br][chara:3][face:1][red]直到水藍時間條消失[black]為止，[red]要一直按著喔[black]。[wait:30][br]", //11
			"[chara:3][face:2][black]來試試看吧。[wait:30][br]", //12
			"[chara:3][face:2][black]嗯…真是太厲害了！[wait:30][br][black]我好像已經能看到你接下來活躍的樣子了呢！[wait:30][br]", //13
			"[chara:3][face:3][black]剛才按得有點[red]太快了[black]。[wait:30][br][black]訣竅就是看準圖示在中央匯集時再點擊喔！[wait:30][br]", //14
			"[chara:3][face:3][black]剛才按得有點[red]太慢了[black]。[wait:30][br][black]訣竅就是看準圖示在中央匯集時再點擊喔！[wait:30][br]", //15
			"[chara:3][face:3][black]剛才放開的時機有點[red]太快了[black]。[wait:30][br][black]要長按直到水藍時間條消失喔。[wait:30][br]", //16
			"[chara:3][face:2][red]時間條消失後一直按著也沒關係[black]喔。[wait:30][br]", //17
			"[chara:3][face:2][black]再試一次吧。[wait:30][br]", //18
			"[chara:3][face:1][black]最後是[red]連續點擊的練習[black]。[wait:30][br][black]我先示範一次，要看清楚喔。[wait:30][br]", //19
			"[chara:6][face:1][black]啊！開始前再說一件事！[wait:30][br]", //20
			"[chara:6][face:1][red]韌性量表[black]在這裡！[wait:30][br][black]當判定是[blue]BAD[black]或[blue]MISS[black]的時候，量表會減少喔。[wait:30][br]", //21
			"[chara:6][face:2][black]那麼，讓你久等了！[wait:30][br][black]音樂劇Start！[wait:30][br]", //22
			"[chara:7][face:1][black]音樂劇演出成功的話，[wait:30][br][black]就能依據最後成績獲得獎勵喔！[wait:30][br]", //23
			"[chara:7][face:1][black]這好像是一開始的七個主演候補的專用劇情耶。[wait:30][br][black]總之[red]選一個你在意的人當主演[black]的意思啦！[wait:30][br]", //24
			"[chara:7][face:2][black]每次完成音樂劇都能累積LOVE pt，[wait:30][br][black]能提升跟隊伍内[red]主演演員[black]的羈絆[red]「LOVE Lv」[black]喔。[wait:30][br]", //25
			"[chara:7][face:1][black]最後，記得向幫助你的小幫手送出好友申請！[wait:30][br][black]增加好友好像就會發生很多好事呢！[wait:30][br]", //26
			"[chara:1][face:2][black]再試一次吧！[wait:30][br]", //27
			"[chara:6][face:1][red]量表歸零[black]時就會[red]GAME OVER[black]，[wait:30][br][black]這次韌性不會歸零的，你放心地玩玩看吧。[wait:30][br]", //28
			"[chara:7][face:1][red]根據SCORE的高低[black]可獲得[red] Rank獎勵[black]，連續[wait:30][br][green]combo[black]數達標時，也能得到[green]combo獎勵[black]喔。[wait:30][br]", //29
			"[chara:7][face:2][red]Lv上升[black]的話，就可以開放和他心跳加速的[red]戀愛劇情[black]！[wait:30][br][chara:7][face:3][black]咦咦咦等一下！是[red]戀愛[black]嗎！這會讓人非常在意吧！[wait:30][br]", //30
			"[chara:1][face:1][black]只要是格子裡面，不管點哪裡都可以！[wait:30][br]", //31
			"[chara:1][face:1][black][red]長按直到水藍時間條不見為止[black]！[wait:30][br]", //32
			"[chara:1][face:2][black]Music Start！[wait:30][br]", //33
			"[chara:1][face:1][black]那麼，[red]音樂劇的練習[black]要開始囉。[wait:30][br][black]音樂一開始格子就會發光，注意看好囉！[wait:30][br]", //34
			"[chara:1][face:2][black]嗯，很完美呢！[wait:30][br]", //35
			"[chara:3][face:2][black]音樂劇的練習到此為止囉。[wait:30][br]", //36
			"[chara:1][face:2][black]應用篇！要同時點擊兩個格子喔。會出現[wait:30][br][red]紫色圓圈[black]的標誌，注意看好囉！[wait:30][br]", //37
			"[chara:1][face:1][black]跟剛才一樣，要等圖示在中央匯集時點擊！[wait:30][br][black]同時點擊算是應用篇，這次就只介紹一下囉！[wait:30][br] ", //38
			"[chara:1][face:2][black]那麼下一個練習是…對了！[wait:30][br][black]機會難得，不如拜託蒼星介紹吧。喂～蒼星！[wait:30][br]", //39
			"[chara:3][face:1][black]像這樣圖示會[red]在同一個格子裡連續出現[black]。[wait:30][br][red]當圖示在中央匯集[black]時連續點擊吧。[wait:30][br][black]", //40
			"[chara:3][face:2][black]沒想到你連這個也做到了…真厲害呢…！[wait:30][br][black]我已經沒有什麼能教你了！", //41
			"[chara:3][face:2][black]練習就到此為止，接下來回到介紹事務所的部分吧。[wait:30][br]", //42
			"[chara:3][face:3][black]剛才按得有點[red]太快了[black]。[wait:30][br][black]訣竅就是看準圖示在中央匯集時再點擊喔！[wait:30][br]", //43
			"[chara:3][face:3][black]剛才按得有點[red]太慢了[black]。[wait:30][br][black]訣竅就是看準圖示在中央匯集時再點擊喔！[wait:30][br]", //44
			"[chara:3][face:2][black]那麼再試一次吧。[wait:30][br]", //45
			"[chara:3][face:1][black]來試試看吧。[wait:30][br]", //46
			"[chara:7][face:2][black]辛苦了！第一次演出音樂劇相當不錯呢！[wait:30][br][black]接下來由我來說明吧！[wait:30][br]", //47
			"[chara:1][face:1][black]會出現[red]紫色圓圈[black]的圖示，要看仔細囉！[wait:30][br]", //48
			"[chara:1][face:1][black]同時點擊算是應用篇，這次只先介紹一下囉！[wait:30][br] ", //49
		};

		/// <summary>
		/// Linear: every entry has nextid -1 except FINISH, so the entries run in list order.
		/// FINISH's nextid 0 makes a further advance land on the first id-0 entry, INIT at index 0.
		/// </summary>
		public static readonly List<ScenarioParam> ScenarioParamTbl6 = new List<ScenarioParam>()
			{
				new ScenarioParam(0,-1,ScenarioType.INIT),
				new ScenarioParam(0,-1,ScenarioType.TEXT, new int[] {26}),
				new ScenarioParam(0,-1,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,-1,ScenarioType.WAIT,new int[]{100}),
				new ScenarioParam(0,0,ScenarioType.FINISH,null),
			};

		/// <summary>
		/// Also linear, with no labels, so list order alone decides the sequence.
		/// IMAGE_BOARD_ACTION with 1 and then 0 surrounds the TEXT entry that carries two messages.
		/// </summary>
		public static readonly List<ScenarioParam> ScenarioParamTbl5 = new List<ScenarioParam>()
			{
				new ScenarioParam(0,-1,ScenarioType.INIT),
				new ScenarioParam(0,-1,ScenarioType.TEXT, new int[]{25}),
				new ScenarioParam(0,-1,ScenarioType.IMAGE_BOARD_ACTION, new int[]{1}),
				new ScenarioParam(0,-1,ScenarioType.TEXT, new int[]{30, 24}),
				new ScenarioParam(0,-1,ScenarioType.IMAGE_BOARD_ACTION, new int[]{0}),
				new ScenarioParam(0,-1,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,-1,ScenarioType.WAIT,new int[]{100}),
				new ScenarioParam(0,0,ScenarioType.FINISH,null),
			};

		/// <summary>
		/// Same shape as ScenarioParamTbl6, with one TEXT and then close, wait and FINISH; only the
		/// message index differs.
		/// </summary>
		public static readonly List<ScenarioParam> ScenarioParamTbl4 = new List<ScenarioParam>()
			{
				new ScenarioParam(0,-1, ScenarioType.INIT),
				new ScenarioParam(0,-1, ScenarioType.TEXT, new int[] {24}),
				new ScenarioParam(0,-1, ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,-1, ScenarioType.WAIT,new int[] {100}),
				new ScenarioParam(0,0, ScenarioType.FINISH,null),
			};

		/// <summary>
		/// Starts with IMAGE_BOARD_SET {2} and shows three messages in a single TEXT entry. Unlike
		/// the other short tables, it has no WAIT before FINISH.
		/// </summary>
		public static readonly List<ScenarioParam> ScenarioParamTbl3 = new List<ScenarioParam>()
			{
				new ScenarioParam(0,-1, ScenarioType.INIT),
				new ScenarioParam(0,-1, ScenarioType.IMAGE_BOARD_SET, new int[] {2}),
				new ScenarioParam(0,-1, ScenarioType.TEXT, new int[] {47,23,29}),
				new ScenarioParam(0,-1, ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,0, ScenarioType.FINISH,null),
			};

		/// <summary>
		/// Linear: FOCUS_LIFE and FOCUS_HIDE bracket the TEXT entry that holds two messages, and a
		/// final WAIT {100} comes before FINISH.
		/// </summary>
		public static readonly List<ScenarioParam> ScenarioParamTbl2 = new List<ScenarioParam>()
			{
				new ScenarioParam(0,-1, ScenarioType.INIT),
				new ScenarioParam(0,-1, ScenarioType.TEXT, new int[] {20}),
				new ScenarioParam(0,-1, ScenarioType.FOCUS_LIFE),
				new ScenarioParam(0,-1, ScenarioType.TEXT, new int[] {21,28}),
				new ScenarioParam(0,-1, ScenarioType.FOCUS_HIDE),
				new ScenarioParam(0,-1, ScenarioType.TEXT, new int[] {22}),
				new ScenarioParam(0,-1, ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,-1, ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0,0, ScenarioType.FINISH,null),
			};


		/// <summary>
		/// The only table with branches. Entries with a nonzero id are labels: nextid jumps to a
		/// label, and advanceParam(k) jumps to the label stored in val[k]. The early
		/// JUDGE_BY_MODE_SUB lists labels 21 and 22, whose TEXT entries both have nextid 20, so
		/// either branch rejoins at label 20. In the first practice, labels 4, 5 and 6 lead to
		/// label 52 and label 53 leads to label 7. The TEXT_CLOSE after label 7 then returns to
		/// label 1, which forms a retry loop. Label 999 is the shared FINISH.
		/// </summary>
		public static readonly List<ScenarioParam> ScenarioParamTbl1 = new List<ScenarioParam>()
			{
				new ScenarioParam(0,-1, ScenarioType.INIT),
				new ScenarioParam(0,-1, ScenarioType.IMAGE_BOARD_SET, new int[] {1}),
				new ScenarioParam(0,-1, ScenarioType.CUSTOM_RHYTHM, new int[] {0}),
				new ScenarioParam(0,-1, ScenarioType.JUDGE_BY_MODE_SUB, new int[] {21,22}),
				new ScenarioParam(21,20, ScenarioType.TEXT, new int[] {0,1}),
				new ScenarioParam(22,20, ScenarioType.TEXT, new int[] {34}),
				new ScenarioParam(20 ,-1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {1}),
				new ScenarioParam(0 ,-1, ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,-1, ScenarioType.PLAY_RHYTHM_AUTO, new int[] {0}),
				new ScenarioParam(0 ,-1, ScenarioType.PLAYING_JUDGE_PROCESS, new int[] {2,0}),
				new ScenarioParam(0 ,-1, ScenarioType.STOP_RHYTHM, new int[] {0}),
				new ScenarioParam(0 ,-1, ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0 ,-1, ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {0}),
				new ScenarioParam(0 ,-1, ScenarioType.TEXT, new int[] {2,3}),
				new ScenarioParam(0 ,-1, ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,-1, ScenarioType.PLAY_RHYTHM, new int[] {0}),
				new ScenarioParam(1 ,-1, ScenarioType.PLAYING_JUDGE_RESULT, new int[] {3,2,3,4,5,6,7}),
				new ScenarioParam(2,-1 ,ScenarioType.STOP_RHYTHM, new int[] {0}),
				new ScenarioParam(0,-1 ,ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0,-1 ,ScenarioType.PLAY_EFFECT, new int[] {0}),
				new ScenarioParam(0,  8,ScenarioType.TEXT, new int[] {7}),
				new ScenarioParam(3,-1 ,ScenarioType.OPEN_RETRY_DIALOGUE, new int[]{0,54,8}),
				new ScenarioParam(4,52 ,ScenarioType.TEXT, new int[] {4}),
				new ScenarioParam(5,52 ,ScenarioType.TEXT, new int[] {5}),
				new ScenarioParam(6,52 ,ScenarioType.TEXT, new int[] {5}),
				new ScenarioParam(7,-1 ,ScenarioType.PLAY_RHYTHM, null),
				new ScenarioParam(0, 1 ,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(52, -1,ScenarioType.JUDGE_BY_MISS_COUNT, new int[]{53,3}),
				new ScenarioParam(53,7 ,ScenarioType.TEXT, new int[]{27}),
				new ScenarioParam(54, -1,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,1 ,ScenarioType.PLAY_RHYTHM, new int[] {0}),
				new ScenarioParam(8,-1 ,ScenarioType.FOCUS_SCORE, null),
				new ScenarioParam(0,-1 ,ScenarioType.PLAY_BGM, null),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT, new int[] {8}),
				new ScenarioParam(0 ,-1 ,ScenarioType.FOCUS_HIDE, null),
				new ScenarioParam(0 ,-1 ,ScenarioType.FOCUS_TAP_RESULT, null),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT, new int[] {9}),
				new ScenarioParam(0 ,-1 ,ScenarioType.FOCUS_HIDE, null),
				new ScenarioParam(0 ,-1 ,ScenarioType.STOP_RHYTHM, new int[] {0}),
				new ScenarioParam(0 ,-1 ,ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT, new int[] {37}),
				new ScenarioParam(0 ,-1 ,ScenarioType.CUSTOM_RHYTHM, new int[] {1}),
				new ScenarioParam(0 ,-1 ,ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {1}),
				new ScenarioParam(0 ,-1 ,ScenarioType.PLAY_RHYTHM_AUTO, new int[] {1}),
				new ScenarioParam(0 ,-1 ,ScenarioType.PLAYING_JUDGE_PROCESS, new int[] {1,200}),
				new ScenarioParam(0 ,-1 ,ScenarioType.STOP_RHYTHM, new int[] {0}),
				new ScenarioParam(0 ,-1 ,ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {0}),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT, new int[] {38,39}),
				new ScenarioParam(128 ,-1 ,ScenarioType.TEXT, new int[] {10}),
				new ScenarioParam(0 ,-1 ,ScenarioType.CUSTOM_RHYTHM, new int[] {2}),
				new ScenarioParam(0 ,-1 ,ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {1}),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,-1 ,ScenarioType.PLAY_RHYTHM_AUTO, new int[] {0}),
				new ScenarioParam(0 ,-1 ,ScenarioType.PLAYING_JUDGE_PROCESS, new int[] {2,500,1}),
				
				new ScenarioParam(0 ,-1 ,ScenarioType.STOP_RHYTHM, new int[] {0}),
				new ScenarioParam(0 ,-1 ,ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0 ,-1 ,ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {0}),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT, new int[] {11}),
				new ScenarioParam(0 ,-1 ,ScenarioType.IMAGE_BOARD_ACTION, new int[] {1}),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT, new int[] {17}),
				new ScenarioParam(0 ,-1 ,ScenarioType.IMAGE_BOARD_ACTION, new int[] {0}),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT, new int[] {12}),
				new ScenarioParam(0 ,-1 ,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,-1 ,ScenarioType.PLAY_RHYTHM, new int[] {0,0}),
				new ScenarioParam(11 ,-1 ,ScenarioType.PLAYING_JUDGE_RESULT, new int[] {3,12,-1,16,15,14}),
				new ScenarioParam(12, -1,ScenarioType.STOP_RHYTHM, new int[] {1}),
				new ScenarioParam(0, -1,ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0,62 ,ScenarioType.PLAY_EFFECT, new int[] {0}),
				new ScenarioParam(13 ,-1 ,ScenarioType.OPEN_RETRY_DIALOGUE, new int[]{1,61,18}),
				new ScenarioParam(14,60 ,ScenarioType.TEXT, new int[] {14}),
				new ScenarioParam(15,60 ,ScenarioType.TEXT, new int[] {15}),
				new ScenarioParam(16 ,-1 ,ScenarioType.TEXT, new int[] {16}),
				new ScenarioParam(0,-1 ,ScenarioType.IMAGE_BOARD_ACTION, new int[] {1}),
				new ScenarioParam(0,-1 ,ScenarioType.TEXT, new int[] {17}),
				new ScenarioParam(0,60 ,ScenarioType.IMAGE_BOARD_ACTION, new int[] {0}),
				new ScenarioParam(17 ,-1 ,ScenarioType.TEXT, new int[] {45}),
				new ScenarioParam(0,-1 ,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,11 ,ScenarioType.PLAY_RHYTHM, new int[] {1,0}),
				
				new ScenarioParam(60 ,-1 ,ScenarioType.JUDGE_BY_MISS_COUNT, new int[]{17,13}),
				new ScenarioParam(61,-1 ,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0,11 ,ScenarioType.PLAY_RHYTHM, new int[] {0,0}),
				new ScenarioParam(62, 18,ScenarioType.TEXT, new int[] {13}),
				new ScenarioParam(18 ,-1,ScenarioType.TEXT, new int[] {19}),
				new ScenarioParam(0 ,-1,ScenarioType.CUSTOM_RHYTHM, new int[] {3}),
				new ScenarioParam(0 ,-1,ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {1}),
				new ScenarioParam(0 ,-1,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,-1,ScenarioType.PLAY_RHYTHM_AUTO, new int[] {0}),
				new ScenarioParam(0 ,-1,ScenarioType.PLAYING_JUDGE_PROCESS, new int[] {5,350}),
				new ScenarioParam(0 ,-1,ScenarioType.STOP_RHYTHM, new int[] {0}),
				new ScenarioParam(0 ,-1,ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0 ,-1,ScenarioType.DEMO_PLAY_BOARD_ACTION, new int[] {0}),
				new ScenarioParam(0 ,-1,ScenarioType.TEXT, new int[] {40}),
				new ScenarioParam(0 ,-1,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,-1,ScenarioType.PLAY_RHYTHM, new int[]{0,0}),
				new ScenarioParam(71 ,-1 ,ScenarioType.PLAYING_JUDGE_RESULT, new int[] {6,72,-1,74,75,74}),
				new ScenarioParam(72,-1,ScenarioType.WAIT, new int[] {30}),
				new ScenarioParam(0 ,-1,ScenarioType.STOP_RHYTHM, new int[] {0}),
				new ScenarioParam(0 ,-1,ScenarioType.WAIT, new int[] {100}),
				new ScenarioParam(0 ,82,ScenarioType.PLAY_EFFECT, new int[] {0}),
				new ScenarioParam(73 ,-1,ScenarioType.OPEN_RETRY_DIALOGUE, new int[] {2,81,83}),
				new ScenarioParam(74 ,80,ScenarioType.TEXT, new int[] {43}),
				new ScenarioParam(75 ,80,ScenarioType.TEXT, new int[] {44}),
				new ScenarioParam(77 ,-1,ScenarioType.TEXT, new int[] {45}),
				new ScenarioParam(0 ,-1,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,71,ScenarioType.PLAY_RHYTHM,new int[]{1,0}),
				new ScenarioParam(80 ,-1,ScenarioType.JUDGE_BY_MISS_COUNT, new int[]{77,73}),
				new ScenarioParam(81 ,-1,ScenarioType.TEXT_CLOSE),
				new ScenarioParam(0 ,71,ScenarioType.PLAY_RHYTHM, new int[]{0,0}),
				new ScenarioParam(82 ,-1,ScenarioType.TEXT, new int[]{41}),
				new ScenarioParam(83 ,-1,ScenarioType.JUDGE_BY_MODE_SUB, new int[]{32,33}),
				new ScenarioParam(32 ,999,ScenarioType.TEXT, new int[] {42}),
				new ScenarioParam(33 ,999,ScenarioType.TEXT, new int[] {36}),
				new ScenarioParam(999 ,0,ScenarioType.FINISH, null),
			};


		/// <summary>
		/// Indexed by the constructor's type argument. C# runs static field initializers in textual
		/// order, so this array must stay below the six tables; placed above them, it would capture
		/// null for each one.
		/// </summary>
		private static readonly List<ScenarioParam>[] ScenarioParamTblAll =
			{
				null, // 0番は旧チュートリアルが二つあったので、そのスペースのために飛ばしている
				ScenarioParamTbl1,
				ScenarioParamTbl2,
				ScenarioParamTbl3,
				ScenarioParamTbl4,
				ScenarioParamTbl5,
				ScenarioParamTbl6
			};

		/// <summary>
		/// Looks up a dialogue line by index; an index outside testMessage throws.
		/// </summary>
		public static string GetMassage(int idx)
		{
			string msg = testMessage[idx];
			// Only message 0 contains the [user_name] placeholder, so only that message needs the
			// UserStatus lookup, which substitutes the player's nameReal.
			if (idx == 0) {
				msg = msg.Replace("[user_name]", Singleton<UserStatus>.GetInstance().playerBasic.nameReal);
			}
			return msg;
		}

		public bool isPlaying
		{
			get
			{
				return m_isPlaying;
			}
		}

		// 現在のパラメータ
		public ScenarioParam currentParam
		{
			get
			{
				return m_currentParam;
			}
		}

		// パラメータを進める
		// param != -1の時は、Select
		public void advanceParam(int param=-1)
		{
			// Both step counters restart at 0 for every new entry, so progress from the previous
			// command never carries over.
			m_mainStep = 0;
			m_subStep = 0;
			// A non-negative param selects a branch, and the current entry's val[param] is read as
			// a label id. For example, on the entry with val {21, 22}, advanceParam(1) moves to
			// the entry whose id is 22.
			if (param >= 0) {
				// Find returns the first entry with a matching id, or null if there is none. Every
				// label that an argument names must therefore exist, or reading type below fails
				// on null. A target of 0 lands on index 0.
				m_currentParam = ScenarioParamTbl.Find((ScenarioParam item) => item.id == m_currentParam.val[param]);
			} else if (m_currentParam.nextid >= 0) {
				// nextid takes priority over list order whenever it is 0 or more. An entry with
				// nextid 0 therefore jumps back to the table's first entry instead of falling
				// through.
				m_currentParam = ScenarioParamTbl.Find((ScenarioParam item) => item.id == m_currentParam.nextid);
			} else {
				// Falls through to the next list element. IndexOf compares references, because
				// ScenarioParam does not override Equals, so it finds this exact entry even though
				// many entries share id 0. The last entry of a table must carry a nextid, as each
				// FINISH does, or this index runs past the end.
				m_currentParam = ScenarioParamTbl[ScenarioParamTbl.IndexOf(m_currentParam)+1];
			}
			// isPlaying describes the entry just entered, so it reads true as soon as a play
			// command becomes current.
			switch (m_currentParam.type) {
				case ScenarioType.PLAY_RHYTHM:
				case ScenarioType.PLAY_RHYTHM_AUTO:
				case ScenarioType.RESTART_RHYTHM:
					m_isPlaying = true;
					break;
				case ScenarioType.STOP_RHYTHM:
				case ScenarioType.PAUSE_RHYTHM:
					m_isPlaying = false;
					break;
			}
		}

		public IEnumerator Wait(float time)
		{
			// time is divided by 100, so 100 waits 1 second and 30 waits 0.3 seconds, measured in
			// Unity scaled time.
			yield return new WaitForSeconds(time/100.0f);
			// Marks the delay as finished only through m_mainStep; the coroutine does not advance
			// the scenario itself.
			m_mainStep = 2;
		}
	}
}
