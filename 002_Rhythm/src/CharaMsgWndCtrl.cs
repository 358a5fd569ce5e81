/*
 * Types a script message into an NGUI label one character at a time and runs the bracketed
 * commands embedded in it. Open loads a message and plays the open tween, and OnFinishTween clears
 * m_isAct when that tween ends. Update then calls SetMesString each frame to reveal the next
 * character once enough real time has passed. MsgScriptWork handles commands as they come up: it
 * can change the name plate, switch the SD character or its face, add a timed pause, or open and
 * close the window. After the last character is shown, the registered callback runs and Update
 * shows the cursor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// m_mesDispLoc indexes the next unread character of m_message, and m_mesDispTime is the
/// realtimeSinceStartup stamp of the last shown character; together with m_mesDispTimeSetting they
/// pace the output.
/// </summary>
public class CharaMsgWndCtrl : MonoBehaviour
{
	#region 変数
	//	メッセージ速度(単位:s.)
	public float m_mesDispTimeSetting = 0.05f;

	/*	メッセージ	*/
	//	UILabel
	private UILabel m_mesStr;
	//	名前系
	//	GameObject
	private GameObject m_goName;
	private UILabel m_nameStr;
	//	カーソル
	private GameObject m_goCursor;

	//	キャラID
	private int m_charaNo = -1;
	//	メッセージ
	private string m_message = string.Empty;
	//	表示したメッセージ
	private string m_dispMessage = string.Empty;
	//	なんか表示するか位置
	private int m_mesDispLoc = 0;
	//	表示までのループ
	private float m_mesDispTime = 0.0f;
	//	メッセージ中か
	private bool m_isAct = false;
	//	閉じているか
	private bool m_isClose = true;

	//	アニメーション用
	private TweenScale m_anim;

	//	文字が動いてる時などに動いてる用
	private UITweener m_tween;

	//	開く用のパーツ
	private TweenPosition m_openTween;

	//	キャラ
	private SDCharaCtrl m_charaBase;

	/// <summary>
	/// Seconds left of a [wait] pause, counted down in real time by SetMesString; no text advances
	/// while it is positive.
	/// </summary>
	private float m_waitMsg = 0.0f;

	/// <summary>
	/// Built by SetDispFinishCallback and run each time the read position reaches the end of the
	/// message.
	/// </summary>
	private EventDelegate m_callback;

	#endregion
	#region プロパティ
	//	取得
	public bool isAct
	{
		get { return m_isAct; }
	}
	public bool isActMes
	{
		// True while characters remain or while the open/close tween is still running.
		get { return ( m_mesDispLoc < m_message.Length ) || m_isAct; }
	}
	#endregion

	#region 準備
	void Awake()
	{
		//	指定の場所から今のデータ取得
		Setting();
	}

	//	指定の場所から今のデータ取得
	private void Setting()
	{

		// Awake and Open both call Setting; this check makes the child lookups happen only once.
		if( m_mesStr == null )
		{	//	取得
			Transform wd = transform.SafeFind( "CommonMessageWindow" );
			m_mesStr = wd.SafeFind( "MessageStr" ).GetSafeComponent<UILabel>();
			m_goName = wd.SafeFind( "NameFrame" ).gameObject;
			m_nameStr = m_goName.transform.SafeFind( "NameStr" ).GetSafeComponent<UILabel>();
			m_goCursor = wd.SafeFind( "Cursor" ).gameObject;
			m_goCursor.SetActive( false );
			m_tween = wd.GetComponent<UITweener>();
			m_openTween = transform.GetSafeComponent<TweenPosition>();

			m_nameStr.text = string.Empty;
			m_mesStr.text = string.Empty;
			m_charaBase = transform.SafeFind( "CharaBase" ).GetSafeComponent<SDCharaCtrl>();
		}
	}
	#endregion

	/// <summary>
	/// Rebuilds the delegate from the callback's target and method name, so the target must be a
	/// MonoBehaviour; any earlier callback is replaced.
	/// </summary>
	public void SetDispFinishCallback( EventDelegate.Callback cb_ )
	{
		m_callback = new EventDelegate();
		m_callback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
	}
	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="msg_">表示メッセージ</param>
	public void Open( string msg_ )
	{
		Setting();
		transform.gameObject.SetActive( true );

		// A null message keeps the current text and read position, so the [open] command resumes
		// the same script right after itself.
		if( msg_ != null )
		{
			m_mesStr.text = string.Empty;
			m_message = msg_;
			m_dispMessage = string.Empty;
			m_mesDispLoc = 0;
		}

		//	開くのは任せて時間面で設定
		m_mesDispTime = Time.realtimeSinceStartup;
		// Only a closed window plays the open tween and blocks output until OnFinishTween; an open
		// window just restarts the character timer.
		if( m_isClose )
		{
			m_openTween.PlayForward();
			EventDelegate.Set( m_openTween.onFinished, OnFinishTween );
			m_isClose = false;
			m_isAct = true;
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// m_isAct halts output until the reverse tween ends, and m_isClose keeps SetMesString idle
		// until the next Open.
		m_openTween.PlayReverse();
		EventDelegate.Set( m_openTween.onFinished, OnFinishTween );
		m_isClose = true;
		m_isAct = true;

		//	閉じたらキャラデータ開放
		m_charaBase.DestroyModel();
	}

	/// <summary>
	/// 名前設定
	/// </summary>
	/// <param name="_name">表示名前</param>
	public void SetName( string _name )
	{
		if( string.IsNullOrEmpty(_name) )
		{
			if( m_goName.activeSelf )
			{
				m_goName.SetActive( false );
			}
		}
		else
		{
			if( !m_goName.activeSelf )
			{
				m_goName.SetActive( true );
			}
			// Only an actual change of name delays the next character, by an extra 0.5 s.
			if( m_nameStr.text.CompareTo( _name ) != 0 )
			{
				m_nameStr.text = _name;
				m_mesDispTime = Time.realtimeSinceStartup + 0.5f;
			}
		}
	}
	/// <summary>
	/// 表示が完了しているか
	/// </summary>
	/// <returns></returns>
	public bool IsDispFinished()
	{
		if( m_message.Length == m_mesDispLoc )
		{
			return true;
		}
		return false;
	}
	/// <summary>
	///	メッセージ一括表示
	/// </summary>
	public void SetDispAllMes()
	{
		// Each pass zeroes the timer and the pause so SetMesString emits the next character or
		// runs the next command at once; the loop stops early if a command starts a tween or
		// closes the window.
		if( m_openTween.enabled ) { return; }

		while( m_mesDispLoc != m_message.Length && !m_isAct && !m_isClose )
		{
			m_mesDispTime = 0.0f;
			m_waitMsg = 0.0f;

			SetMesString();
		}
	}

	/// <summary>
	/// フォントサイズ設定
	/// </summary>
	/// <param name="_size">フォントサイズ</param>
	public void SetFontSize( int _size )
	{
		// Zero or negative sizes fall back to 35.
		if( _size > 0)
			m_mesStr.fontSize = _size;
		else
			m_mesStr.fontSize = 35;

		m_mesStr.text = string.Empty;
	}
	#region 処理

	/// <summary>
	/// アニメ終了
	/// </summary>
	public void OnFinishTween()
	{
		m_isAct = false;
	}

	/// <summary>
	/// メッセージ設定
	/// </summary>
	private void SetMesString()
	{
		if( gameObject.activeSelf 
		 && m_mesStr != null 
		 && m_isAct == false 
		 && m_isClose == false )
		{
			// While pausing, the real time elapsed since the last call is subtracted and the stamp
			// is reset, so the pause is used up over several frames.
			if( m_waitMsg > 0 )
			{
				//m_waitMsgがマイナスになる。
				m_waitMsg -= Time.realtimeSinceStartup - m_mesDispTime;
				m_mesDispTime = Time.realtimeSinceStartup;
				return ;
			}

			//	表示時間すでに立ってるなら表示
			float _diff = Time.realtimeSinceStartup - m_mesDispTime;
			// Example: with the 0.05 s setting, a frame 0.03 s after the last character emits
			// nothing, while one 0.06 s after emits one character.
			if( m_message.Length > m_mesDispLoc && _diff > m_mesDispTimeSetting )
			{
				// Runs every command that starts at the read position, one after another, and
				// stops at the first plain character or at the end of the text.
				while(true)
				{
					if( m_message.Length > m_mesDispLoc)
					{
						if( m_message[ m_mesDispLoc ] == '[' )
						{
							// True only for [wait]; the rest of the text waits for later frames.
							bool r = MsgScriptWork();
							if(r)
							{
								return;
							}
						}
						else
						{
							break;
						}

						// A message that ends in a command fires the callback here without adding
						// a character.
						if (m_mesDispLoc >= m_message.Length) {
							if(m_callback != null)
							{
								m_callback.Execute();

							}
							return;
						}
					}
					else
					{
						break;
					}
				}

				m_dispMessage += m_message[ m_mesDispLoc ];
				m_mesStr.text = m_dispMessage;
				m_mesDispTime = Time.realtimeSinceStartup;
				m_mesDispLoc++;

				if( m_mesDispLoc >= m_message.Length )
				{
					if( m_callback != null )
					{
						m_callback.Execute();
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads from '[' up to the first ']' and moves the read position past it; ':'-separated
	/// integers become parameters. Example: "[chara:3]" splits into "[chara" and "3]", giving
	/// command "[chara]" and parameters [3].
	/// </summary>
	private bool MsgScriptWork()
	{
		List<int> paramList = new List<int>();
		string command = string.Empty;
		//	]が来るまでまわせ
		while(true)
		{
			command += m_message[ m_mesDispLoc ];
			m_mesDispLoc++;
			if( command.Contains("]") ) { break; }
		}

		//	パラメーターあるならば
		if( command.Contains(":") )
		{
			//	送るのに加工
			string[] temp = command.Split( ":"[0] );
			//	後ろのをくっつける
			command = temp[0] + "]";
			//	パラメーターだけ格納
			for (int i = 1; i < temp.Length; i++)
			{
				string tmpt = temp[i];
				tmpt += "]";
				//	パラメーターだけ格納
				string pp = string.Empty;
				int j = 0;
				while(true)
				{
					pp += tmpt[ j ];
					j++;
					// The first character is taken before the check, so each parameter is at least
					// one character long.
					if( tmpt[ j ] == ':' || tmpt[ j ] == ']' ) break;
				}
				paramList.Add( int.Parse( pp ) );
			}
		}

		switch( command )
		{
			//	改行
		case "[br]":
			m_dispMessage += "\n";
			break;
			//	表示色系
		case "[white]":
			m_dispMessage += "[FFFFFF]";
			break;
		case "[black]":
			m_dispMessage += "[000000]";
			break;
		case "[gray]":
			m_dispMessage += "[969696]";
			break;
		case "[red]":
			m_dispMessage += "[FA5064]";
			break;
		case "[green]":
			m_dispMessage += "[14C800]";
			break;
		case "[blue]":
			m_dispMessage += "[00AFFF]";
			break;
		case "[yellow]":
			m_dispMessage += "[EBEB00]";
			break;
			//	特殊コマンド系
		case "[chara]":
			// Records the id so that later [face] commands apply to this model.
			m_charaNo = paramList[ 0 ];
			m_charaBase.ChangeIdolModel( m_charaNo, false );
			break;
		case "[name]":
			// The parameter is 1-based; [name:1] reads characterList[0].
			SetName( Singleton<UserStatus>.GetInstance().characterList[ paramList[ 0 ] - 1 ].name );
			break;
		case "[face]":
			if( m_charaNo != -1 )
			{
				m_charaBase.ChangeFace( (SDCharaCtrl.FACE_TYPE)paramList[ 0 ] );
			}
			break;
		case "[wait]":
			// The parameter is in 60ths of a second; [wait:30] pauses 0.5 s.
			m_waitMsg = ( paramList[ 0 ] / 60.0f );
			return true;
		case "[voice]":
			//	ボイスはまだない
			break;
		case "[se]":
			//	SEはまだ
			break;
		case "[open]":
			Open(null);
			break;
		case "[close]":
			Close();
			break;
		default:
			Debug.LogError( "unknown message script." );
			break;
		}

		return false;
	}

	/// <summary>
	/// Advances the text first; the cursor is shown only while a non-empty message is fully
	/// displayed.
	/// </summary>
	void Update()
	{
		SetMesString();

		//	表示中なら
		if( m_message.Length > 0 && m_mesDispLoc >= m_message.Length )
		{
			//	アクベントが動いてるかを見ずに移動
			if( !m_goCursor.activeSelf )
			{
				m_goCursor.SetActive( true );
			}
		}
		else
		{
			//	表示してたら消す
			if( m_goCursor.activeSelf )
			{
				m_goCursor.SetActive( false );
			}
		}
	}
	#endregion
}
