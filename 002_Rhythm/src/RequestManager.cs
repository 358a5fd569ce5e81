/*
 * Sends game-server requests and routes their results, as a singleton component kept alive across
 * scene loads. Each Request method marks a string key busy, builds a Hashtable and hands it to
 * connectStd. connectStd adds session, version and time fields, encrypts the table into the URL,
 * and calls back with data, a server error or an HTTP code, plus a Reconnector that resends the
 * same handle. Callbacks pass results to GetErrorResponce, which retries, opens dialogs or changes
 * scene; when it returns false, the data goes into UserStatus and the key is cleared.
 * GetIsRequesting and WaitForRequesting let other code wait until nothing is busy.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Ionic.Zlib;
using UnityEngine;
using UnityEngine.Events;

public partial class RequestManager : MonoSingleton<RequestManager> {

	/// <summary>
	/// When true, every Request method here skips the network: some just clear their busy key,
	/// others fill UserStatus with local test values.
	/// </summary>
	bool bNoHost = false;
	/// <summary>
	/// Set on server error 1004 and reset by SetSceneBoot; outside code can only read it.
	/// </summary>
	bool bVersionUpMode = false;

	/// <summary>
	/// Signature for the completion callback stored by SetRequestCompletedCallback; each setter
	/// replaces any earlier callback rather than adding to it.
	/// </summary>
	public delegate void onRequestCompletedCallback(
		bool success,
		bool isTextResourceError,
		int responseCode
	);
	public delegate void onRequestFailedCallback();
	onRequestCompletedCallback mRequestCompletedCallback = null;
	onRequestFailedCallback mRequestFailedCallback = null;

	/// <summary>
	/// Busy flag per request name. A name that is absent counts as idle, and isRequest inserts
	/// false for such names.
	/// </summary>
	protected Dictionary<string,bool> m_isRequest = new Dictionary<string, bool>();
	protected Dictionary<string,RequestManagerInterface> m_delegateRequest = new Dictionary<string, RequestManagerInterface>();

	/// <summary>
	/// Default timeout in seconds, and also the floor that a successful response lowers the
	/// adaptive timeout to.
	/// </summary>
	const int mConnectTimeout = 15;

	/// <summary>
	/// While true, GetIsRequesting reports busy; SetSceneBoot sets it through NowRebootSeq and does
	/// not clear it.
	/// </summary>
	protected bool m_bNowRebootSeq = false;

	/// <summary>
	/// Counts as busy in GetIsRequesting unless the caller passes forMasterUpdate.
	/// </summary>
	protected bool m_bNowMasterUpdate = false;
	public bool NowMasterUpdate
	{
		get { return m_bNowMasterUpdate; }
		set { m_bNowMasterUpdate = value; }
	}

	/// <summary>
	/// The object is kept across scene loads so that the singleton, its flags and its running
	/// coroutines survive the LoadLevel calls in SetSceneBoot and SetSceneMenuTop.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// シーンが変わっても消えないようにする
		Dorbetor.Scene.DontDestroyOnLoad( this.transform.gameObject );
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public bool isNoHost
	{
		get { return bNoHost; }
		set { bNoHost = value; }
	}
	public bool isVersionUpMode
	{
		get { return bVersionUpMode; }
	}

	/// <summary>
	/// Reading an unknown key records it as false, so later calls to GetIsRequesting see it as
	/// idle.
	/// </summary>
	public bool isRequest( string _key )
	{
		bool val;
		if (m_isRequest.TryGetValue(_key, out val))
		{
			return val;
		}
		m_isRequest[_key] = false; 
		return false;
	}
	public void setRequest( string _key, bool _val )
	{
		m_isRequest[_key] = _val; 
	}

	/// <summary>
	/// 通信中かチェック
	/// </summary>
	/// <returns><c>true</c>, if is requesting was gotten, <c>false</c> otherwise.</returns>
	public bool GetIsRequesting( bool forMasterUpdate = false )
	{
		// One busy key is enough; for example {PlayerBasic:false, PlayerState:true} returns true
		// before the other flags are checked.
		foreach( bool val in m_isRequest.Values ){
			if( true == val ){
				return true;
			}
		}

		if( true == m_bNowRebootSeq ){
			return true;
		}

		// forMasterUpdate lets the master-update code check for other traffic without being
		// blocked by its own flag.
		if( !forMasterUpdate && NowMasterUpdate ){
			return true;
		}

		return false;
	}

	/// <summary>
	/// The coroutine runs on the caller's component, so StopAllCoroutines on this manager does not
	/// end the wait. The returned Coroutine can be used with yield return.
	/// </summary>
	public YieldInstruction WaitForRequesting( MonoBehaviour mb )
	{
		return mb.StartCoroutine( this.CheckIsRequesting() );
	}


	/// <summary>
	/// Polls once per frame using the default argument, so a master update in progress also keeps
	/// this waiting.
	/// </summary>
	private IEnumerator CheckIsRequesting()
	{
		while( GetIsRequesting() ){
			yield return null;
		}
	}

	/// <summary>
	/// Marks every key idle at once. Requests already sent are not cancelled, and their callbacks
	/// can still set their keys again.
	/// </summary>
	public void ClearAllRequesting()
	{
		m_isRequest.Clear();
	}

	/**
	*   Request完了時のコールバック登録
	**/
	public void SetRequestCompletedCallback( onRequestCompletedCallback _callback )
	{
		mRequestCompletedCallback = _callback;
	}

	public void SetRequestFailedCallback( onRequestFailedCallback _callback )
	{
		mRequestFailedCallback = _callback;
	}


	// ============== 以下、リクエスト用 ================
	// connectStdは標準的な動きをするリクエスト用。
	// strMethodにはリクエストを呼ぶ元の関数名を格納
	public void connectStd<DataType>( string method_name, System.Object send_data, bool _isLogin, StdCallback<DataType> cb, int time_out = mConnectTimeout )
	{
		// Each call uses a new handle; the Reconnector and both callbacks close over this handle
		// and the local time_out.
		Dorbetor.HttpHandler handle = new Dorbetor.HttpHandler ();
		handle.delayTime = 0;
		// delayTime stays 0 until PlayerBasic has been fetched, and then takes the value the
		// server sent there.
		if( Singleton<UserStatus>.GetInstance().playerBasic != null )
		{
			handle.delayTime = Singleton<UserStatus>.GetInstance().playerBasic.delayTime;
		}

		// send_data must be a Hashtable; any other type throws here.
		Hashtable data = (Hashtable)send_data;
		Ralnezo.CmnAccount.SessionKey session_key = Singleton<UserStatus>.GetInstance().sKey;

		if (session_key == null) {
			Debug.LogError ("skey null");
		}

		// The call continues after the null log above and sends no sid, which the server refuses
		// as a lost session (log in again). The caller's Hashtable is also mutated, and Add throws
		// if it already holds any of these keys.
		data.Add ("sid", (session_key != null) ? session_key.sid : null);
		data.Add ("version", Ralnezo.ServerConnector.GetGameVersion ());
		data.Add ("platform", 2 /*Android */ );
		// rnd counts 100-nanosecond ticks of local time since 2015-01-01; for example, one second
		// after that moment it is 10,000,000. A clock set earlier gives 0.
		System.DateTime dt_epoc = new System.DateTime( 2015, 1, 1 );
		System.DateTime dt_now = System.DateTime.Now;
		long ep_tick = dt_now.Ticks - dt_epoc.Ticks;
		if( ep_tick < 0 ) ep_tick = 0;
		data.Add( "rnd" , ep_tick );
		data.Add ("login", (_isLogin == true) ? 1 : 0);
		// The master revision is sent only on login requests; other requests send 0.
		data.Add ("version_mst_revision", (_isLogin == true) ? Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision : 0);
		// A caller-supplied event_id is kept; otherwise the current event from playerState is
		// sent, or 0.
		if ( !data.ContainsKey("event_id"))	data.Add ("event_id", (Singleton<UserStatus>.GetInstance().playerState != null) ? Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId : 0);
		data.Add ("event_flg", (Singleton<UserStatus>.GetInstance().playerState != null) ? Singleton<UserStatus>.GetInstance().playerState.eventEnableFlag : false);

		/* 再通信クロージャ */
		Reconnector recon = delegate () {
			// A retry resends the same handle with the same URL, so the parameters, including rnd,
			// are not rebuilt.
			Dorbetor.Log.i("reconnect : " + method_name);
			Singleton<LogCatcher>.GetInstance().Log("reconnect : " + method_name);
			Dorbetor.Http.connect (handle);
		};

		// All parameters travel in the URL path as XOR-encrypted JSON after the method name, so
		// the table must be complete before this line.
		handle.url = method_name + "/" + Ralnezo.Security.encrypt (Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode (data));
		Singleton<LogCatcher>.GetInstance().Log("Connecting URL: " + method_name);
		// Callers pass 15 or 60; the default is mConnectTimeout.
		handle.timeout = time_out;
		handle.loaded = delegate ( byte[] in_data )
		{
			// Each success lowers the local timeout by 2, down to the floor of 15. handle.timeout
			// is written only when the floor is reached, for example 60 becomes 58 while the
			// handle keeps 60, and 16 becomes 14, clamped to 15.
			time_out -= 2;
			if( time_out < mConnectTimeout )
			{
				time_out = mConnectTimeout;
				handle.timeout = time_out;
			}

			// The body is decoded with the same XOR mode into either data or an error. An HTTP
			// code of -1 tells GetErrorResponce that no transport error occurred.
			Ralnezo.Rpc<DataType, ErrorResponse> res = new Ralnezo.Rpc<DataType, ErrorResponse>(Ralnezo.Security.Mode.X_OR, in_data);
			cb (res.data, res.err, -1, recon);
		};

		handle.error = delegate ( int error_code, Dorbetor.HttpHandler handle1 )
		{
			// Code 200 is handled as a timeout. The timeout grows by 10 up to a cap of 90, with
			// handle.timeout written only at the cap; for example 85 becomes 95, then 90.
			if( error_code == 200 )
			{
				time_out += 10;
				if(time_out > 90)
				{
					time_out = 90;
					handle.timeout = time_out;
				}
			}

			// On failure the data is default(DataType) and err is null, so GetErrorResponce takes
			// its HTTP-code branch.
			cb(default(DataType), null, error_code, recon);
		};

		Dorbetor.Http.connect (handle);
	}

	/// <summary>
	/// Runs on this component, so StopAllCoroutines here also drops any retry still waiting.
	/// </summary>
	IEnumerator delayReconnect( float sec, Reconnector _recon )
	{
		yield return new WaitForSeconds(sec);
		_recon();
	}
	/// <summary>
	/// Opens the shared system dialog with up to two buttons. It does nothing while the title scene
	/// shows its maintenance web page, and waits for any dialog already open to close first.
	/// </summary>
	IEnumerator waitSystemDialog( 
	                             string _title = "", 
	                             string _msg = "", 
	                             string _btn1Name = null, 
	                             SystemDialogController.CallBack _btn1CallBack = null, 
	                             string _btn2Name = null, 
	                             SystemDialogController.CallBack _btn2CallBack = null 
	                             )
	{
		GameObject obj =  GameObject.Find("TitleController");
		if(obj != null)
		{
			TitleController tc = obj.GetSafeComponent<TitleController>();
			if(tc.IsOpenMentenanceWeb() == true)
			{
				yield break;
			}
		}
		if( SystemDialogController.GetInstance().IsActiveDialog() == true )
		{
			yield return SystemDialogController.GetInstance().WaitForActive(this);
		}
		SystemDialogController.GetInstance().Open( _title, _msg );
		SystemDialogController.GetInstance().SetBtn( _btn1Name, _btn1CallBack, _btn2Name, _btn2CallBack  );
	}

	/// <summary>
	/// Holds the server's message from error 1004, so openVersionUpWindow can show it later when
	/// the title scene deferred it.
	/// </summary>
	string verup_err_str = string.Empty;
	/// <summary>
	/// The first button reopens the dialog and opens the store page, so the dialog stays up after
	/// returning from the store. The second button reboots to the title.
	/// </summary>
	public void openVersionUpWindow(){
		StartCoroutine(this.waitSystemDialog( 
			"夢色卡司",
			verup_err_str, 
			"更新", 
			() => { SystemDialogController.GetInstance().ReOpen(); OpenAppStore(); },
			"返回首頁",
			() => { this.SetSceneBoot(); } )
		);
	}

	/// <summary>
	/// Returns true whenever a problem was handled: an HTTP code of 0 or more, or a non-null server
	/// error. It returns false only when the data is usable. Callers clear their busy key only on
	/// false, so the key stays busy through retries and dialogs.
	/// </summary>
	public bool GetErrorResponce( ErrorResponse _err, int _httpcode, Reconnector _recon, bool _isUseCw, string _methodName )
	{

		// httpのエラーコードが返ってきた
		if(_httpcode >= 0)
		{
			//200=タイムアウトエラー
			if( _httpcode == 200 )
			{
				// Timeouts always retry after 2 seconds, whatever _isUseCw says.
				Singleton<LogCatcher>.GetInstance().LogWarning("network error: " + _httpcode + " method: " +_methodName);
				StartCoroutine( delayReconnect( 2f, _recon ) );

			}else if( _isUseCw == true )
			{
				// Maintenance: in the title scene it stops all coroutines, including pending
				// retries, and clears every key before switching the title to maintenance mode.
				// Elsewhere a dialog offers only a return to boot.
				if( _httpcode == 503 )
				{
					//メンテナンス中の
					GameObject TitleController = GameObject.Find("TitleController");
					if(TitleController != null)
					{
						if( SystemDialogController.GetInstance().IsActiveDialog() ){
							SystemDialogController.GetInstance().CancelClose();
						}
						this.StopAllCoroutines();
						this.ClearAllRequesting();
						global::TitleController tc = TitleController.GetSafeComponent<global::TitleController>();
						tc.ChangeMentenanceMode();
					}else{
						string title = "維修";
						string msg = "伺服器正在維修中。\n詳細資訊請洽官方網站。";
						this.StartCoroutine( this.waitSystemDialog( title, msg, "返回首頁", 
						                                           () => { this.SetSceneBoot(); }, 
						                                           null, null
						                                           ) );
						string errorStr = ("network error: " + _httpcode + " method: " +_methodName);
						Dorbetor.Log.e(errorStr);
						Singleton<LogCatcher>.GetInstance().LogError(errorStr);
					}
				}else{
					// Any other HTTP code lets the user choose between retrying through the same
					// Reconnector and returning to boot.
					string title = "連線錯誤";
					string msg = "連線錯誤。\n請確認連線狀況。";
					
					this.StartCoroutine( this.waitSystemDialog( title, msg, "重試", 
						                                           () => { _recon(); },
						                                           "返回首頁", 
						                                           () => { this.SetSceneBoot(); }
					                                           ) );
					string errorStr = ("network error: " + _httpcode + " method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);
				}
			}else{
				// Without dialogs, the failure is logged and retried after 2 seconds. Each further
				// failure schedules another retry the same way.
				string errorStr = ("network error: " + _httpcode + " method: " +_methodName);
				Dorbetor.Log.e(errorStr);
				Singleton<LogCatcher>.GetInstance().LogError(errorStr);
				StartCoroutine( delayReconnect( 2f, _recon ) );
			}
			return true;
		}
 
		// サーバからException返ってきた
		if(_err != null)
		{
			// Specific codes are checked before types, so for example code 1003 with type 2 goes
			// to the maintenance branch, not the retry dialog.
			if(_isUseCw == true)
			{
				
				if(_err.code == 1003 || _err.code == 503)
				{
					GameObject TitleController = GameObject.Find("TitleController");
					if(TitleController != null)
					{
						if( SystemDialogController.GetInstance().IsActiveDialog() ){
							SystemDialogController.GetInstance().CancelClose();
						}
						this.StopAllCoroutines();
						this.ClearAllRequesting();
						global::TitleController tc = TitleController.GetSafeComponent<global::TitleController>();
						tc.ChangeMentenanceMode();
					}else{
						this.StartCoroutine( this.waitSystemDialog( _err.title, _err.msg, "返回首頁", 
						                                           () => { this.SetSceneBoot(); }, 
						                                           null, null
						                                           ) );
					}
					string errorStr = (_err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);
				}else if(_err.code == 1004)
				{
					//アプリバージョンが古い
					GameObject TitleController = GameObject.Find("TitleController");
					// The title scene opens no window here; it is left to call openVersionUpWindow
					// with the stored message. Version-up mode is set and every key is cleared, so
					// waiters stop blocking.
					this.verup_err_str = _err.msg;
					if(TitleController == null)
					{
						openVersionUpWindow();
					}
				
					string errorStr = (_err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);
					bVersionUpMode = true;
					this.ClearAllRequesting();
				} else if(_err.code == 1101)
				{
					//引き継ぎエラーで再度パスワードを入力して欲しいとき
					this.StartCoroutine( this.waitSystemDialog( _err.title, _err.msg, "重新輸入",
					                                           () => {
																// Both buttons call
																// TitleController.SetTakeOverError. Re-entering
																// clears the busy keys and stays in the scene; the
																// other button reboots.
																TitleController.SetTakeOverError();
																this.ClearAllRequesting();
																return;
					                                           },
					                                           "返回首頁", 
					                                           () => {
																TitleController.SetTakeOverError();
																this.SetSceneBoot(); 
																return;
					                                           }
					                                           ) );
					string errorStr = (_err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);
				}else if(_err.code == 1102)
				{
					//DATETIMEエラー
					GameObject obj = GameObject.Find("TitleController");
					// The dialog depends on the scene found: the title scene reboots, while home
					// or any other scene goes to the menu top. A fixed message is used instead of
					// the server's.
					if( obj != null ){
						string msg = "日期更新。\n重新連線。";
						
						this.StartCoroutine( this.waitSystemDialog( _err.title, msg, "重新連線",
						                                           () => { this.SetSceneBoot(); }, 
						                                           null,
						                                           null
						                                           ) );

					}else{
						obj = GameObject.Find("HomeController");
						if( obj != null ){
							string msg = "日期更新。\n重新連線。";
							
							this.StartCoroutine( this.waitSystemDialog( _err.title, msg, "往HOME",
							                                           () => { this.SetSceneMenuTop(); }, 
							                                           null,
							                                           null
							                                           ) );
						}else{
							//HOME画面へ誘導
							string msg = "日期更新。\n次到HOME畫面。";

							this.StartCoroutine( this.waitSystemDialog( _err.title, msg, "往HOME", 
							                                           () => { this.SetSceneMenuTop(); }, 
							                                           null, null
							                                           ) );

						}
					}
					string errorStr = (_err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);
				} else if(_err.code == 1103)
				{
					//USERCL版が違う
					string msg = "有新資料。\n返回首頁。";

					// The log records the fixed message shown to the user, not the server's own
					// message.
					this.StartCoroutine( this.waitSystemDialog( _err.title, msg, "返回首頁", 
					                                           () => { this.SetSceneBoot(); }, 
					                                           null, null
					                                           ) );
					string errorStr = (_err.title + "[br][br]msg: " + msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);

				} else if(_err.type == 2)
				{
					// Type 2 errors can be retried, so the user may resend the same handle or
					// return to boot.
					this.StartCoroutine( this.waitSystemDialog( _err.title, _err.msg, "重試", 
					                                           () => { _recon(); },
					                                           "返回首頁", 
					                                           () => { this.SetSceneBoot(); }
					                                           ) );
					string errorStr = (_err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);

				}else if(_err.type == 3)
				{
					// Type 3 errors allow only a return to boot.
					this.StartCoroutine( this.waitSystemDialog( _err.title, _err.msg, "返回首頁", 
					                                           () => { this.SetSceneBoot(); }, 
					                                           null, null
					                                           ) );
					string errorStr = (_err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);
				}else{
					// For any other error, OK clears every busy key, not only the one for this
					// request.
					this.StartCoroutine( this.waitSystemDialog( _err.title, _err.msg, "OK", 
					                                           () => { this.ClearAllRequesting(); }, 
					                                           null, null
					                                           ) );
					string errorStr = (_err.title + "[br][br]msg: " + _err.msg + "[br]code: " + _err.code+ "[br]method: " +_methodName);
					Dorbetor.Log.e(errorStr);
					Singleton<LogCatcher>.GetInstance().LogError(errorStr);
					
				}
			}else{

				// Without dialogs, type 2 retries at once with no delay and type 3 reboots. Other
				// types are only logged, and the caller's busy key stays set.
				Dorbetor.Log.e("server error: " + _err.code);
				Singleton<LogCatcher>.GetInstance().LogError("server error: " + _err.code);
				// _isUseCwの設定がOFFになってる場合の処理
				if(_err.type == 2)
				{
					_recon();
				}else if(_err.type == 3)
				{
					SetSceneBoot();
				}
			
			}
	
			return true;
		}

		return false;

	}
	
	public void SetApplicationExit()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Sets the flag that makes GetIsRequesting report busy.
	/// </summary>
	public void NowRebootSeq( bool _flag )
	{
		m_bNowRebootSeq = _flag;
	}
	
	// タイトルに戻る処理
	public void SetSceneBoot()
	{
		// Teardown order: sound is released and the reboot flag is set first so waiters stay
		// blocked. Coroutines (retries and dialogs) and downloads are stopped before Boot.Reboot.
		// Keys, version mode, master update, UserStatus and the audio managers are then reset
		// before the Boot scene loads.
		GameObject objHouse = GameObject.Find("SelRhythmSoundContoroller");
		if( objHouse != null )
		{
			objHouse.GetComponent<Rhythm.SelRhythmSoundContoroller>().DisposeSound();
		}

		NowRebootSeq( true );
		this.StopAllCoroutines();
		AssetbundleLoader.Finish(); // AssetBundleのダウンロードを中止

		Boot.Reboot();

		this.ClearAllRequesting();
		bVersionUpMode = false;
		MonoSingleton<MasterManager>.GetInstance().CancelUpdate();
		Singleton<UserStatus>.Destroy();
		AdxSoundManager.Finish();
		AdxFileManager.Finish();
		Application.LoadLevel("Boot");
	}


	// メニュートップへ
	public void SetSceneMenuTop()
	{
		// Pending retries, dialogs and downloads stop and all keys clear. UserStatus is kept but
		// these cached lists are nulled, so guarded requests such as RequestPlayerLoginBonus fetch
		// again without _isForce.
		this.StopAllCoroutines();
		AssetbundleLoader.Finish(); // AssetBundleのダウンロードを中止

		this.ClearAllRequesting();

		Singleton<UserStatus>.GetInstance().loginBonus = null;
		Singleton<UserStatus>.GetInstance().playerFriends = null;
		Singleton<UserStatus>.GetInstance().giftCharList = null;
		Singleton<UserStatus>.GetInstance().presentBoxList = null;
		
		Singleton<UserStatus>.GetInstance().presentBoxLog = null;
		Singleton<UserStatus>.GetInstance().orderCheer = null;
		Singleton<UserStatus>.GetInstance().goodsShopItemList = null;
		Singleton<UserStatus>.GetInstance().goodsShopCMList = null;
	
		Application.LoadLevel("Home");
	}

	public void OpenAppStore() {
		// The store page URL is built from this package id.
		string appid = "com.example.app";
	
		string url = "https://play.google.com/store/apps/details?id="+appid;
		Application.OpenURL(url);
	}

	//リクエスト部のは最後にリクエスト結果をキーに入れる。
	#region LOGIN
	public void RequestLoginCheck( bool _isForce = true, bool _isUseCw = true, bool _isLogin = true )
	{
		// A second call while a login check is in flight returns at once; this is the only request
		// here that checks its own busy key before starting.
		if ( isRequest( "CommonLoginCheck" ) ) { 	return; }
		setRequest( "CommonLoginCheck", true );

		// Hashtableに加える
		Hashtable table = new Hashtable();
		// RequestMethod
		string strMethod = "common/login_check";

		if ( !isNoHost ) {
			connectStd<bool>(strMethod, table, _isLogin, delegate( bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					setRequest("CommonLoginCheck", false);
				}
			});
		} else {
			setRequest( "CommonLoginCheck", false );
		}
	}

	/// <summary>
	/// There is no busy check here. With a 60-second timeout, while the server answers true and
	/// _isContinuous is set, the method calls itself again with the same arguments.
	/// </summary>
	public void RequestPlayerCreate( int _num = 1, bool _isContinuous = true, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) {
		setRequest( "PlayerCreate", true );
		Dorbetor.Log.i(this.name + ": Request PlayerCreate");

		// Hashtableに加える
		Hashtable table = new Hashtable();
		table.Add("idx", _num);
		// RequestMethod
		string strMethod = "user_data/create_user";

		if ( !isNoHost ) {
			connectStd<bool>(strMethod, table, _isLogin, delegate( bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					if( true == _dat )
					{
						if( true == _isContinuous )
						{
							this.RequestPlayerCreate( _num, _isContinuous, _isForce, _isUseCw, _isLogin );
						}
					}
					this.setRequest("PlayerCreate", false);
				}
			}, 60);
		} else {
			setRequest( "PlayerCreate", false );
		}
	}

	public void RequestPlayerBasic( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true ) {
		// The cached playerBasic is reused unless _isForce is set; connectStd also reads it for
		// delayTime.
		if( false == _isForce && null != Singleton<UserStatus>.GetInstance().playerBasic ){
			return;
		}
		setRequest( "PlayerBasic", true );
		Dorbetor.Log.i(this.name + ": Request PlayerBasic");

		// Hashtableに加える
		Hashtable table = new Hashtable();
		// RequestMethod
		string strMethod = "user_data/get_basic";

		// Whole seconds since startup, taken when the request is sent, are stored as localTime, so
		// later code can pair serverTimeNow with the local clock at send.
		int sendTime = (int)Time.realtimeSinceStartup;

		if ( !isNoHost ) {
			connectStd<PlayerData.Basic>(strMethod, table, _isLogin, delegate( PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					_dat.localTime = sendTime;
					Singleton<UserStatus>.GetInstance().playerBasic = _dat;
					this.setRequest("PlayerBasic", false);
					Debug.Log("Renew Player Basic : serverTime = " + Singleton<UserStatus>.GetInstance().playerBasic.serverTimeNow.ToString());
					Debug.Log("Renew Player Basic : localTime = " + Singleton<UserStatus>.GetInstance().playerBasic.localTime.ToString());
				}
			}, 15);
		} else {
			// Basic
			PlayerData.Basic dat = new PlayerData.Basic();
			dat.id = 0;
			dat.name = "Local test用";
			dat.localTime = sendTime;
			dat.serverTimeNow = sendTime;
			dat.publicId = "123456789";
			
			Singleton<UserStatus>.GetInstance().playerBasic = dat;

			this.setRequest( "PlayerBasic", false );
		}
	}

	/**
	 * オブジェクトテーブル上のサーバー時間更新
	 */
	public void RequestPlayerBasicServerTime( bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) {
		// This method only refreshes the time fields of an existing playerBasic, so
		// RequestPlayerBasic must have stored one first.
		setRequest( "PlayerBasicServerTime", true );
		Dorbetor.Log.i(this.name + ": Request PlayerBasicServerTime");
		
		// Hashtableに加える
		Hashtable table = new Hashtable();
		// RequestMethod
		string strMethod = "user_data/get_basic_server_time";
		
		int sendTime = (int)Time.realtimeSinceStartup;
		
		if ( !isNoHost ) {
			connectStd<PlayerData.Basic>(strMethod, table, _isLogin, delegate( PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					updateBasicServerTime(sendTime, _dat);

					this.setRequest("PlayerBasicServerTime", false);
					Debug.Log("PlayerBasicServerTime : serverTime = " + Singleton<UserStatus>.GetInstance().playerBasic.serverTimeNow.ToString());
					Debug.Log("PlayerBasicServerTime : localTime = " + Singleton<UserStatus>.GetInstance().playerBasic.localTime.ToString());
				}
			}, 15);
		} else {
			setRequest( "PlayerBasicServerTime", false );
		}
	}
	
	/// <summary>
	/// Copies only the time fields into the cached playerBasic, leaving the rest of it as it was.
	/// </summary>
	protected void updateBasicServerTime(int sendTime, PlayerData.Basic _dat)
	{
		Singleton<UserStatus>.GetInstance ().playerBasic.localTime = sendTime;
		Singleton<UserStatus>.GetInstance ().playerBasic.serverTimeNow = _dat.serverTimeNow;
		Singleton<UserStatus>.GetInstance ().playerBasic.serverTimeDiff = _dat.serverTimeDiff;
	}

	public void RequestPlayerState( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true, bool _isBadgeUpdate = true ) {
		// The cached playerState is reused unless _isForce is set.
		if( false == _isForce && null != Singleton<UserStatus>.GetInstance().playerState ){
			return;
		}
		setRequest( "PlayerState", true );
		Dorbetor.Log.i(this.name + ": Request PlayerState");

		// Hashtableに加える
		Hashtable table = new Hashtable();
		// RequestMethod
		string strMethod = "user_data/get_state";

		if ( !isNoHost ) {
			connectStd<PlayerData.State>(strMethod, table, _isLogin, delegate( PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					Singleton<UserStatus>.GetInstance().playerState = null;
					Singleton<UserStatus>.GetInstance().playerState = _dat;
					// Each menu entry from the server is passed to UserStatus; a missing list is
					// skipped.
					if(_dat.menuInfoList != null)
					{
						foreach(var v in _dat.menuInfoList)
						{
							Singleton<UserStatus>.GetInstance().SetMenuSdInfo(v);
						}
					}
						
					// The badge request is sent with _isLogin false, and it starts before this key
					// is cleared.
					if( _isBadgeUpdate ){
						RequestPlayerBadgeState( false, true, false );
					}
					this.setRequest( "PlayerState", false );
				}
			}, 15);
		} else {
			// State
			PlayerData.State dat = new PlayerData.State();
			dat.level = 1;
			dat.friendMax = 20;
			dat.friendNum = 0;
			dat.exp = 50;
			dat.expMax = 100;
			dat.Sp = 9999;
			dat.SpMax = 9999;
			// Heal seconds equal SpMax times 60, so 9999 gives 599,940.
			dat.SpHealSec = (dat.SpMax )*60;
			dat.SpTime = (int)Time.realtimeSinceStartup;
			dat.jewel = 999;
			dat.money =10000;
			dat.emotional = 5000;
			dat.tension = 5;
			dat.ticket = 100;
			dat.tensionUsed = 1;
			
			Singleton<UserStatus>.GetInstance().playerState = dat;
			this.setRequest( "PlayerState", false );
		}
	}

	
	public void RequestPlayerBadgeState( bool _isForce = false, bool _isUseCw = true, bool _isLogin = false ) 
	{
		// Needs a playerState, and returns without marking anything busy when there is none.
		if( null == Singleton<UserStatus>.GetInstance().playerState ){
			return;
		}

		setRequest( "PlayerBadgeState", true );

		PlayerData.BadgeInfo _hold_badge = null;
		// The previous badge info is kept so that, once the new one arrives, it can be passed to
		// update on the new object.
		if( null != Singleton<UserStatus>.GetInstance().badgeInfo ){
			_hold_badge = Singleton<UserStatus>.GetInstance().badgeInfo;
			Debug.Log ("hold order badge state : " + _hold_badge.backstage + " : " + _hold_badge.musical + " : " + _hold_badge.story + " : " + _hold_badge.friend + " : " + _hold_badge.avatar +" : " + _hold_badge.collection_tree + " : " + _hold_badge.present + " : " + _hold_badge.awake + " : " + _hold_badge.force_news);
		}
		Dorbetor.Log.i(this.name + ": Request PlayerBadgeState");
		

		// Hashtableに加える
		Hashtable table = new Hashtable();
		// RequestMethod
		string strMethod = "user_data/get_badge_state";
		
		if ( !isNoHost ) {
			connectStd<PlayerData.BadgeInfo>(strMethod, table, _isLogin, delegate( PlayerData.BadgeInfo _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					Debug.Log ("dat badge check : backstage " + _dat.backstage);
					Debug.Log ("dat badge check : musical " + _dat.musical);
					Debug.Log ("dat badge check : story " + _dat.story);
					Debug.Log ("dat badge check : friend " + _dat.friend);
					Debug.Log ("dat badge check : avatar " + _dat.avatar);
					Debug.Log ("dat badge check : collection_tree " + _dat.collection_tree);
					Debug.Log ("dat badge check : present " + _dat.present);
					Debug.Log ("dat badge check : awake " + _dat.awake);
					Debug.Log ("dat badge check : force_news " + _dat.force_news);
					
					Singleton<UserStatus>.GetInstance().badgeInfo = _dat;
					
					// Runs after the new badges replace the old ones, with the old object, which
					// is null on the first fetch.
					Singleton<UserStatus>.GetInstance().badgeInfo.update( _hold_badge );
					this.setRequest( "PlayerBadgeState", false );
					
				}
			}, 15);
		} else {
			// State
			PlayerData.BadgeInfo dat = new PlayerData.BadgeInfo();
			
			dat.backstage = false;
			dat.friend = false;
			dat.musical = false;
			dat.story = false;
			dat.collection_tree = false;
			
			Singleton<UserStatus>.GetInstance().badgeInfo = dat;
			this.setRequest( "PlayerBadgeState", false );
		}
	}
	

	public void RequestPlayerDetail( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true ) {
		// playerDetail is used only as a marker. It is set to an empty Detail on success, so later
		// calls skip unless forced.
		if( false == _isForce && null != Singleton<UserStatus>.GetInstance().playerDetail ){
			return;
		}
		setRequest( "PlayerDetail", true );
		Dorbetor.Log.i(this.name + ": Request PlayerDetail");

		// Hashtableに加える
		Hashtable table = new Hashtable();
		// RequestMethod
		string strMethod = "user_data/get_detail";

		if ( !isNoHost ) {
			// The response is read as PlayerData.State, and only lovelyRanking is copied into the
			// existing playerState.
			connectStd<PlayerData.State>(strMethod, table, _isLogin, delegate( PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					if( null != Singleton<UserStatus>.GetInstance().playerState ){
						Singleton<UserStatus>.GetInstance().playerState.lovelyRanking = _dat.lovelyRanking;
						this.setRequest( "PlayerDetail", false );
			
						Singleton<UserStatus>.GetInstance().playerDetail = new PlayerData.Detail();
					}else{
						// 本来ならあり得ない
						this.StartCoroutine( delayReconnect( 3f, _recon ) );
				}
			
			}
			}, 15);
		} else {
			// Ensures playerState exists before lovelyRanking is set; in no-host mode it is filled
			// at once.
			this.RequestPlayerState( false, true, true, true );

			List<CharacterData> _list = new List<CharacterData>();
			
			const int CHAR_NUM = 3;

			List <CharacterData.TheatreTalkInfo> theatreTalkInfo = new List<CharacterData.TheatreTalkInfo>();
			CharacterData.TheatreTalkInfo talk = new CharacterData.TheatreTalkInfo();
			talk.talkText = "測試對話";
			talk.voice = "sv_01101";
			talk.faceType = 1;
			theatreTalkInfo.Add(talk);
			
			// Builds three test characters with ids 1 to 3, all sharing one talk entry.
			for( int i = 0; i < CHAR_NUM; i++ ){
				CharacterData _dat = new CharacterData(
					i+1, 
					"測試"+i, "測試文字", "測試Illustrator", 
					"test_vc", 
					100+i, 
					5-i,
					10,
					theatreTalkInfo);
				_list.Add( _dat );
			}
			Singleton<UserStatus>.GetInstance().playerState.lovelyRanking = _list;
			this.setRequest( "PlayerDetail", false );
			
			Singleton<UserStatus>.GetInstance().playerDetail = new PlayerData.Detail();
		}
	}

	public void RequestPlayerLoginBonus( bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) 
	{
		// The cached bonus is reused unless _isForce is set; otherwise it is nulled before
		// sending, so it stays null if the server sends no bonuses.
		if( false == _isForce && null != Singleton<UserStatus>.GetInstance().loginBonus ){
			return;
		}
		setRequest( "PlayerLoginBonus", true );

		Singleton<UserStatus>.GetInstance().loginBonus = null;
		
		Dorbetor.Log.i(this.name + ": Request PlayerLoginBonus");

		// Hashtableに加える
		Hashtable table = new Hashtable();
		// RequestMethod
		string strMethod = "login_bonus/get_list";

		if ( !isNoHost ) {
			connectStd<PlayerData.LoginBonusData>(strMethod, table, _isLogin, delegate( PlayerData.LoginBonusData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// A bonus is stored only when the list is non-empty. Only then are state,
					// present box list, count and log refreshed, with forced fetches of up to 300
					// entries.
					if( _dat != null && _dat.bonusInfoList != null && _dat.bonusInfoList.Count > 0)
					{
						Singleton<UserStatus>.GetInstance().loginBonus = _dat;
			
						MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true,true,true);
						MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList (0, 300, true, true, true);
						MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum (true, true, true);
						MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog(0, 300, true, true, true);
					}
					this.setRequest( "PlayerLoginBonus", false );
				}
			}, 15);
		} else {
			// ここから差し込み
			Singleton<UserStatus>.GetInstance().loginBonus = new PlayerData.LoginBonusData();
			// The no-host path takes its bonus list from the NoHostLoginBonusData singleton.
			Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList = Singleton<NoHostLoginBonusData>.GetInstance().GetData();
		
			this.setRequest( "PlayerLoginBonus", false );
		}
	}
	#endregion
}
