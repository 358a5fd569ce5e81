using UnityEngine;
using Rhythm;

namespace Rhythm
{
	/// <summary>
	/// Members take implicit values from 0 in declaration order, so an insertion shifts every later
	/// number. INIT is 0 and FINISH is 26.
	/// </summary>
	enum ScenarioType
	{
		// 何もしない
		INIT,
		// wait処理
		WAIT,
		// テキスト表示
		TEXT,
		// テキスト表示終端
		TEXT_CLOSE,
		// BGMを再生
		PLAY_BGM,
		// リズムを再生
		PLAY_RHYTHM,
		// リズムを回避不可能
		PLAY_RHYTHM_AUTO,
		// リズムを停止
		STOP_RHYTHM,
		// リズムを一時停止
		PAUSE_RHYTHM,
		// リズムを再開
		RESTART_RHYTHM,
		// 指動作
		FINGER_ACTION,
		// 判定処理フォーカス
		PLAYING_JUDGE_PROCESS,
		// 判定結果フォーカス
		PLAYING_JUDGE_RESULT,
		// 見せる処理
		FOCUS_SCORE,
		FOCUS_TAP_FRAME,
		FOCUS_TAP_RESULT,
		FOCUS_LIFE,
		// 見せる処理おわり
		FOCUS_HIDE,
		// リズムのカスタマイズを行う
		CUSTOM_RHYTHM,
		// モードとサブモードで判定を行う
		JUDGE_BY_MODE_SUB,
		// ミスカウントによる判定
		JUDGE_BY_MISS_COUNT,
		// 黒いエフェクト
		PLAY_EFFECT,
		// 楽譜を立てて、リトライ画面を開く
		OPEN_RETRY_DIALOGUE,
		// レーンを横にはみ出した時に回すなど
		DEMO_PLAY_BOARD_ACTION,
		// 指先テキストボードのテキスト書き換え
		IMAGE_BOARD_SET,
		// 指先テキストボード動作
		IMAGE_BOARD_ACTION,
		// 終了
		FINISH,
	}
}
