/*
 * Shows a message in an NGUI label one character at a time and runs inline bracketed script
 * commands when it reaches them. Commands are registered with SetScriptWork, a message is loaded
 * with SetMessage, and then UpdateMessageScript must be called every frame. Each call shows at
 * most one more character, and only after m_msgDispTimeSetting seconds of real time have passed. A
 * command whose callback returns true ends that frame's step, and SetWait holds the display for a
 * given number of seconds. At the end the finish callback runs, and later updates do nothing until
 * the next SetMessage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageScriptCtrl {
	public delegate bool ScriptWorkCallback(List < object > valueList_);

	Hashtable m_scriptWorkHash;

	UILabel						m_targetLabel;
	EventDelegate				m_finishCallback;

	string  					m_message;
	string						m_dispMessage;
	int							m_msgDispLoc;

	float 						m_msgDispTime;
	float 						m_msgDispTimeSetting = 0.05f;	

	float						m_waitMsg;

	bool						m_isWorkFinish;

	// スクリプトワーク設置.
	public void SetScriptWork( string key_, ScriptWorkCallback cb_ ) {

		if( m_scriptWorkHash == null ) {
			m_scriptWorkHash = new Hashtable();
		}

		// Keys are stored with brackets added, so SetScriptWork("@wait", cb) matches "[@wait]" or,
		// with arguments, "[@wait:2]". Hashtable.Add throws if the same key is registered twice.
		m_scriptWorkHash.Add( "[" + key_ + "]", cb_ );
	}

	// 表示時間計算時間変更.
	public void SetDispTime( float time_ ) {
		m_msgDispTimeSetting = time_;
	}
	
	// ターゲットラベル設定.
	public void SetTargetLabel( UILabel label_ ) {
		m_targetLabel = label_;
		m_targetLabel.text = string.Empty;
	}
	public UILabel GetTargetLabel() {
		return m_targetLabel;
	}

	// 終了時のコールバック.
	public void SetFinishCallback( EventDelegate.Callback cb_ ) {

		m_finishCallback = new EventDelegate ();
		m_finishCallback.Set (cb_.Target as MonoBehaviour, cb_.Method.Name);		// コルーチンは動かないので注意.
	}

	// メッセージの書き換え.
	public void SetMessage( string msg_ ) {

		// A null message keeps the current text and position, so the only effect is to restart the
		// timer and let updates run again.
		if (msg_ != null) {

			m_message = msg_;
			m_dispMessage = string.Empty;
			m_msgDispLoc = 0;
		}

		m_msgDispTime = Time.realtimeSinceStartup;

		// この時点で実行中にする.
		m_isWorkFinish = false;
	}

	// ウェイト.
	public void SetWait( float wait_ ) {
		m_waitMsg = wait_;
	}

	// 表示メッセージバインド.
	public void AddDispMessage( string msg_ ) {
		m_dispMessage += msg_;
	}

	// 表示メッセージ挿入.
	// 今表示している文字からどんどん増やす.
	public void AddMessage( ref string msg_ ) {
		string text = string.Empty;

		// 今見ている文字まで.
		for( int i=0; i<m_msgDispLoc; i++ ) {
			// msg_ is inserted at the current position: the message "abcd" at position 2 with "XY"
			// becomes "abXYcd", and the next character shown is X.
			text += m_message[ i ];
		}

		// 追加.
		text += msg_;

		// 後ろ.
		for( int j=m_msgDispLoc; j<m_message.Length; j++ ) {
			text += m_message[ j ];
		}

		m_message = text;
	}

	// メッセージ表示の更新.
	void UpdateMsgString () {

		// ウェイトチェック.
		if( m_waitMsg > 0 ) {
			// The wait is counted down by the real time since the last step, and the timer is
			// reset each time. For example, a 2-second wait at 60 frames per second lasts about
			// 120 updates, and no text appears until the wait reaches zero or below.
			m_waitMsg -= ( Time.realtimeSinceStartup - m_msgDispTime );
			m_msgDispTime = Time.realtimeSinceStartup;
			return;
		}

		// 終了時には呼ぶ..
		if( m_msgDispLoc >= m_message.Length ) {

			if (m_finishCallback != null) {
				m_finishCallback.Execute ();			// メッセージが終わった時のコールバック.
			}

			m_isWorkFinish = true;
			return;
		}

		// 進行.
		float time = Time.realtimeSinceStartup - m_msgDispTime;

		// At most one character is added per call, so a delay shorter than one frame still gives
		// only one character per frame.
		if (m_message.Length > m_msgDispLoc && time > m_msgDispTimeSetting) {

			// Commands that follow one another at the current position all run before the next
			// visible character, because each command uses up its own text. For example, "[a][b]x"
			// runs a, then b, and then shows x.
			while (true) {
				// Script???
				if (m_message.Length > m_msgDispLoc) {
					if (m_message [m_msgDispLoc] == '[') {

						// スクリプト処理.
						// ウェイトの処理などなど.
						bool isWait = MsgScriptWork ();

						if (isWait) {
							return;		// 終了.
						}

						// 最後まで行っているかどうか.
						if (m_msgDispLoc >= m_message.Length) {
							// This covers a message that ends with a command, where no visible
							// character is left to show.
							if (m_finishCallback != null) {
								m_finishCallback.Execute ();			// メッセージが終わった時のコールバック.
							}
							m_isWorkFinish = true;
							return;
						}

					} else {
						// メッセージを徐々に表示.
						break;
					}
				} else {
					// メッセージを徐々に表示.
					break;
				}
			}


			m_dispMessage += m_message[ m_msgDispLoc ];

			if (m_targetLabel != null) {
				m_targetLabel.text = m_dispMessage;
			}

			m_msgDispTime = Time.realtimeSinceStartup;
			m_msgDispLoc ++;

			// たまに落ちる時があるので、強制処理.
			if( m_msgDispLoc >= m_message.Length ) {

				if (m_finishCallback != null) {
					m_finishCallback.Execute ();			// メッセージが終わった時のコールバック.
				}

				m_isWorkFinish = true;
			}
		}
	}

	// Script.
	// 以下メッセージ指定の部分に使用できる.
	// [@set:0] Set. 例[@now:2] 第一例引数は、Hashに登録してある名前.そこから後の引数を関数の引数として渡す.
	// [@wait:2] 指定秒数の間停止.
	bool MsgScriptWork() {

		// スクリプトの引数は 2文字目以降を切って渡す.
		// 引数の中に[]が出た時は入れ子として、そのまま引数に含める.
		List< object > valueList = new List<object> ();

		bool isNest = false;
		string script = string.Empty;
		int scriptLoc = 0;

		// 対応する]まで切り出す.
		while (true) {
			// Characters are copied until the closing bracket. An inner "[" sets isNest so that
			// the next "]" is kept in the text, which means "[@set:[x]]" is cut out whole.
			script += m_message [m_msgDispLoc];
			m_msgDispLoc ++;

			if (scriptLoc > 0 && script [scriptLoc] == '[') {
				isNest = true;
			}

			if (script [scriptLoc] == ']') {
				if (isNest) {
					isNest = false;
				} else {
					break;
				}
			}

			scriptLoc ++;
		}

		// 式だけ.
		string scriptKey = script;

		// 値を引数リストに登録.
		if (script.Contains (":")) {

			scriptKey = string.Empty;
			List< string > valueString = new List<string> ();

			string scriptScript = string.Empty;
			scriptLoc = 0;
			// The text is split at colons. The part before the first colon becomes the key with
			// "]" added, and each later piece up to the closing bracket becomes one argument, so
			// "[@set:@abc:5]" gives the key "[@set]" and the arguments "@abc" and "5".
			for (int i = 0; i < script.Length; i++) {
				if (script[ i ] == ':') {
					if (scriptKey == string.Empty) {
						scriptScript += "]";
						scriptKey = scriptScript;
						scriptScript = string.Empty;
						scriptLoc = 0;

					} else if (!isNest) {
						valueString.Add (scriptScript);
						scriptScript = string.Empty;
						scriptLoc = 0;

					} else {
						scriptScript += script[ i ];
						scriptLoc ++;
					}

				} else if (script[ i ] == ']') {
					if (isNest) {
						isNest = false;
						scriptScript += script[ i ];
						scriptLoc ++;
					} else {
						valueString.Add (scriptScript);
						break;
					}

				} else {
					scriptScript += script[ i ];
					if (i != 0 && scriptScript[ scriptLoc ] == '[') {
						isNest = true;
					}
					scriptLoc ++;
				}
			}

			// 値. int と String のみ対応.
			foreach (string value in valueString) {
				// An argument starting with @ becomes a string without the @, and any other
				// argument goes through int.Parse, which throws on non-integer text. So "@abc"
				// gives "abc" and "5" gives 5.
				if (value.StartsWith ("@")) {
					// String.
					valueList.Add (value.Substring (1));
				} else {
					// Int.
					valueList.Add (int.Parse (value));
				}
			}
		}

		// 次のセグ.
		if (!m_scriptWorkHash.ContainsKey (scriptKey)) {
			// An unknown key only logs an error and returns false, so the command text is skipped
			// and the display carries on.
			Debug.LogError ("unknown message script. key = " + scriptKey);
			return false;
		}

		Debug.Log ("target work : " + scriptKey);
		// The callback's return value is passed back as the stop flag that UpdateMsgString checks.
		return (m_scriptWorkHash [scriptKey] as ScriptWorkCallback) (valueList);				// 実行.
	}

	// アップデート実行用.
	public void UpdateMessageScript() {

		if (m_isWorkFinish) {
			return;
		}

		// メッセージ表示系統.
		UpdateMsgString ();
	}
}
