/*
 * Shows a web page in a native WebGUI view inside an animated NGUI frame. OpenURL activates the
 * window, blocks taps and plays the frame tween forward. When the tween ends, OpenWebGUI builds
 * the URL and creates the view in the screen area mapped from WebGUIRect. The URL is taken as
 * given, made relative to the server, or points to a local file copied from StreamingAssets on
 * first use. Update then shows WebGUI's error, ready or loading state. Close destroys the view and
 * reverses the tween, and CloseEnd hides everything, restores taps and runs closeCallback.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using Ralnezo;              // SessionKey.

/// <summary>
/// WEBビューウィンドウ
/// </summary>
public class WebViewWindow : MonoBehaviour
{
	/// <summary>
	/// Web出力範囲(幅 640,高さ 1008)
	/// </summary>
	public Rect WebGUIRect;

	private GameObject m_Frame;
	private GameObject m_Mask;
	private GameObject m_Title;
	private GameObject m_Loading;

	//---------------------------------
	// ファイルからURLを表示する
	//---------------------------------
	public string open_url = string.Empty;
	/// <summary>
	/// fullpath uses open_url as is; otherwise filepath picks a local file over a server URL, and
	/// fullpath wins if both are set.
	/// </summary>
	public bool fullpath;		// フルパス指定
	public bool filepath;		// PersistentDataPath + / + open URL
	
	// クローズ後の処理
	public EventDelegate closeCallback;
	
	public bool enableScroll = true;
	
	public bool IsActive()
	{
		return this.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Finds the child objects by fixed names on first use, so the hierarchy must contain them;
	/// both open flags reset on each call.
	/// </summary>
	void Init()
	{
		if ( m_Frame == null )
		{
			m_Frame = this.transform.FindChild("WebViewFrame").gameObject;
		}
		if ( m_Mask == null )
		{
			m_Mask = this.transform.FindChild("GuardMask").gameObject;
		}
		if ( m_Title == null )
		{
			m_Title = m_Frame.transform.FindChild("TitleLabel").gameObject;
		}
		if ( m_Loading == null )
		{
			m_Loading = m_Frame.transform.FindChild("LoadingLabel").gameObject;
		}
		
		isOpenWebGUI = false;
		isOpenWindow = false;
	}
	
	bool isOpenWebGUI = false;
	bool isOpenWindow = false;
	
	/// <summary>
	/// Polls WebGUI only after OpenWebGUI has created the view.
	/// </summary>
	private void Update()
	{
		// WebGUI.is～() メソッドは WebGUI 外からの時に呼ぶ
		if ( isOpenWebGUI )
		{
			if ( WebGUI.isError() )
			{
				SetTitle("連線錯誤 " + WebGUI.getNetState().ToString() );
				// Loading表示
				if ( m_Loading.activeSelf )
				{
					m_Loading.SetActive( false );
				}
			}
			else if ( WebGUI.isReady() )
			{
				SetTitle( string.Empty );
				// Loading表示
				if ( m_Loading.activeSelf )
				{
					m_Loading.SetActive( false );
				}
			}
			else
			{
				SetTitle( string.Empty );
				// Loading表示
				if ( ! m_Loading.activeSelf )
				{
					m_Loading.SetActive( true );
				}
			}
		}
	}

	//---------------------------------------------
	// GUIスクロール
	//---------------------------------------------
	public void SetScroll( bool _flag )
	{
		enableScroll = _flag;
		// Stored so OpenWebGUI applies it on creation, and pushed now only if the view already
		// exists.
		if (isOpenWebGUI)
			WebGUI.setScroll( enableScroll );
	}

	//---------------------------------------------
	//アクセスURL作成
	// 末尾にsid又はguid_Key＋sidを付加する。
	//---------------------------------------------
	static public string CreateAccessURL( string _url, string option = null )
	{
		// For example, _url "base/" with sid S and option "x=1" gives "base/a?sid=S&x=1"; with no
		// session key the sid is empty.
		string ret = "a?sid=";
		
		// セッションキー取得
		CmnAccount.SessionKey sKey = Singleton<UserStatus>.GetInstance().sKey;
		if ( sKey != null  )
		{
			ret += sKey.sid;
		}
		
		if( option != null)
		{
			ret = ret + "&" + option;
		}
		
		return _url + ret;
	}
	
	//---------------------------------------------
	// URL開放
	// パスはパススルー
	//---------------------------------------------
	public void OpenURL( string _url, bool _fullpath = false, bool _filepath = false )
	{
		gameObject.SetActive( true );

		Init();
		
		// A null _url reopens the last open_url and drops any close callback; the path flags are
		// still overwritten, so Open reopens it as a server-relative URL.
		if ( _url != null )
		{
			open_url = _url;
		}
		else
		{
			// nullはつまり更新なので、クローズコールバックは切る
			closeCallback = null;
		}
		
		fullpath = _fullpath;
		filepath = _filepath;

		Singleton<YmCmnLib>.GetInstance().SetTapInvalid( true );

		m_Mask.SetActive(true);
		m_Frame.SetActive(true);
		UITweener tw = m_Frame.GetSafeComponent<UITweener>();
		EventDelegate del = new EventDelegate();
		del.Set( this, "OpenWebGUIDelegate" );
		// The one-shot delegate makes the view open only after the frame tween finishes.
		EventDelegate.Add( tw.onFinished, del, true ); // oneshotを指定

		// Playing, rewinding, then playing again restarts the tween from its start even if it was
		// mid-way.
		tw.PlayForward();
		tw.ResetToBeginning();
		tw.PlayForward();
	}

	public void Open()
	{
		gameObject.SetActive( true );

		Init();

		OpenURL( null );		// 直前指定アドレス、完全パスでOpen
	}

	//-------------------------------------------------
	// 上タイトル制御
	//-------------------------------------------------
	public void SetTitle( string _str )
	{
		if ( _str != null && _str != string.Empty )
		{
			m_Title.SetActive( true );
			m_Title.GetSafeComponent<UILabel>().text = _str;
		}
		else
		{
			m_Title.SetActive( false );
		}
	}
	
	//-------------------------------------------------
	// クローズ時のコールバック関数を設定する
	//-------------------------------------------------
	public void SetCloseCallback( EventDelegate.Callback cb_ )
	{
		closeCallback = new EventDelegate();
		// Needs a MonoBehaviour target, since the delegate is rebuilt from the target and the
		// method's name.
		closeCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
	}
	
	//-------------------------------------------------
	// クローズ
	//-------------------------------------------------
	public void Close()
	{
		// Does nothing until the open tween has finished.
		if ( ! isOpenWindow )
		{
			return;
		}
		
		// If the coroutine is still preparing, for example while copying a local file, it is
		// stopped before the view is destroyed.
		if ( ! isOpenWebGUI )
		{
			StopCoroutine("OpenWebGUI");
		}
		WebGUI.Destroy();
		isOpenWebGUI = false;
		
		UITweener tw = m_Frame.GetSafeComponent<UITweener>();
		EventDelegate del = new EventDelegate();
		del.Set( this, "CloseEnd" );
		EventDelegate.Add( tw.onFinished, del, true ); // oneshotを指定
		
		tw.PlayReverse();
		tw.ResetToBeginning();
		tw.PlayReverse();
		
		isOpenWindow = false;
	}
	
	public void CloseEnd()
	{
		m_Frame.SetActive(false);
		m_Mask.SetActive(false);
		gameObject.SetActive( false );
	
		Singleton<YmCmnLib>.GetInstance().SetTapInvalid( false );

		// クローズコールバック
		if ( closeCallback != null )
		{
			closeCallback.Execute();
		}
	}
	
	private void OpenWebGUIDelegate()
	{
		// From here Close is allowed, even before the view exists.
		isOpenWindow = true;
		StartCoroutine("OpenWebGUI");
	}

	private IEnumerator OpenWebGUI()
	{
		string _url = string.Empty;
		
		if ( fullpath )
		{
			_url = open_url;
		}
		else if ( ! filepath )
		{
			// URL アドレス
			if ( string.IsNullOrEmpty(Boot.base_url ) )
			{
				// Without a base URL the server IP is used over http; with one, only its scheme
				// and authority are kept, dropping any path.
				_url = "http://" + Boot.ip_addr + "/" + open_url;
			}
			else
			{
				Uri _uri = new Uri(Boot.base_url);
				_url = _uri.GetLeftPart(UriPartial.Authority) + "/" + open_url;
			}
		}
		else
		{
	    	// ローカルデータを設定	（最初にローカルから読み込み -> コピー 読めない）
	    	_url = "file:" + Application.persistentDataPath + "/" + open_url;
	    	
			// The view always loads the persistentDataPath copy. If it is missing, it is read from
			// StreamingAssets and written there first, and write errors are only logged.
			string file_path = Application.persistentDataPath + "/" + open_url;
			if (!File.Exists ( file_path ) )
			{
				string _src = Application.streamingAssetsPath + "/" + open_url;
				WWW www = new WWW(_src);
				yield return www;
				//コピーを作る
				FileInfo file = new FileInfo( file_path );
				// Creates any missing parent folders for the copy.
				file.Directory.Create();
				try
				{
					File.WriteAllBytes( file_path , www.bytes );
				}    
				catch (IOException e)
				{
					Debug.Log( e.Message );
				}
			}
		}
		
		Rect _rect = GetScreenRect( WebGUIRect );
		
	   	//--------------------------
		// cacheクリアする(GIUオープン前に実行し、直後から有効)
		WebGUI.removeURLCache();
		
		// 指定秒数通信してない場合はタイムアウトとする
		WebGUI.setSelfTimeout( 30f );
	   	//--------------------------

		WebGUI.Init( _url, _rect );
		WebGUI.setScroll( enableScroll );
		// Set last, so Update and Close treat the view as existing only after Init.
		isOpenWebGUI = true;
	}
	
	/// <summary>
	/// 座標矩形に変換
	/// </summary>
	private Rect GetScreenRect( Rect _rect )
	{
		// Input coordinates are relative to a 1136 by 640 layout: x is offset by 568 and y by 320,
		// then scaled and moved to the screen centre.
		Rect ret;
		
		//--------------------------
		// FixCalucature.cs からコピー
		float aspectW = 640f;
		float aspectH = 1136f;
		float scale_;
		// When this ratio exceeds 1, Scale reduces to Screen.width / 1136, otherwise Screen.height
		// / 640; for example, 1080 by 1920 gives 1080 / 1136 ≈ 0.95.
		float forceDivisionBottom = ( ((float)(Screen.height * aspectH)) / ((float)(Screen.width * aspectW)) );
		if( forceDivisionBottom > 1f )
		{
			scale_ = aspectW * forceDivisionBottom;
		}
		else
		{
			scale_ = aspectW;
		}
		float Scale = ( (float)Screen.height / scale_ );
		//--------------------------

		ret = Rect.MinMaxRect(
			(_rect.xMin - aspectH * 0.5f) * Scale + (Screen.width * 0.5f)
			,(_rect.yMin - aspectW * 0.5f) * Scale + (Screen.height * 0.5f)
			,(_rect.xMax - aspectH * 0.5f) * Scale + (Screen.width * 0.5f)
			,(_rect.yMax - aspectW * 0.5f) * Scale + (Screen.height * 0.5f)
		);

		return ret;
	}
}
