/*
 * Drives a debug screen for testing server requests. Before login, OnGUI takes a UUID and a host,
 * saves or clears the stored UUID, and calls Init. Init points the HTTP layer and the master-data
 * base URL at that host, then logs in, creates an account, or switches RequestManager to no-host
 * mode. The login and create callbacks store the returned keys in UserStatus and set is_login, and
 * from then on OnGUI draws three pages of buttons that each send one RequestManager or
 * MasterManager call with fixed test arguments. The UI and the static callbacks share state
 * through static fields: uuid, timeout, is_login and is_debugboot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using live2d;
using live2d.framework;
using Ralnezo;

/// <summary>
/// Holds the GUI page and start-button state in instance fields and the connection and login
/// progress in static fields, so the static callbacks can change what OnGUI draws. testCreateUser
/// parses its response as Rpc&lt;PurchaseTest,int&gt;, so the class also serves as the shape of
/// that response through mL and mS.
/// </summary>
public class PurchaseTest : MonoBehaviour
{
    /// <summary>
    /// Awake copies deleteClientMaster into this field. When it is true, Init deletes the stored
    /// master records before any account call is made.
    /// </summary>
    public  static bool		bStaticMstDelete = false;
    /// <summary>
    /// Init sets this at its very end, right after it has only issued the login or create call. It
    /// does not wait for any callback to run.
    /// </summary>
    private static bool		done_init = false;
    /// <summary>
    /// Guards Init so that it runs once per process. Nothing in this class resets it, so a second
    /// call only logs a warning.
    /// </summary>
    private static bool		is_init = false;
    /// <summary>
    /// Taken from Init's is_debug argument. When it is true, the success callbacks fetch
    /// player_basic through RequestDebugBasic instead of writing the account keys into UserStatus
    /// directly.
    /// </summary>
    private static bool		is_debugboot = false;
    /// <summary>
    /// Backing store for the isCache property.
    /// </summary>
    private static bool     is_cache = false;
    /// <summary>
    /// Set to true only by the success branches of LoginCb, CreateCb and TestCreateUserCb. OnGUI
    /// uses it to swap the start screen for the request pages.
    /// </summary>
    private static bool     is_login = false;
    /// <summary>
    /// OnGUI overwrites this each frame with that frame's push_flag. Once a start button has been
    /// clicked it stays true, and the start screen is no longer drawn.
    /// </summary>
    private bool            push_start = false;
    /// <summary>
    /// Index of the request page being shown. The arrow buttons keep it between 0 and page_length -
    /// 1.
    /// </summary>
    private int		page_num    = 0;
	/// <summary>
	/// Inspector setting, read once in Awake.
	/// </summary>
	public bool		deleteClientMaster = true;
	private int		page_length = 3;                // ページの合計数

    /// <summary>
    /// testCreateUser reads rpc.data.mL and rpc.data.mS from the parsed response. Because rpc.data
    /// is a PurchaseTest, these two fields are where the returned login and session keys arrive,
    /// and both must be non-null for a create to count as a success.
    /// </summary>
    private Ralnezo.CmnAccount.LoginKey mL = new Ralnezo.CmnAccount.LoginKey();           // ログインキー		
    private Ralnezo.CmnAccount.SessionKey mS = new Ralnezo.CmnAccount.SessionKey();       // セッションキー

	/// <summary>
	/// Bound to the ip text field on the start screen. The IP_Server buttons copy it into ip_addr.
	/// </summary>
	public static string test_ip_addr = "localhost";
    /// <summary>
    /// Init also compares against this address. A match selects app_dev.php in debug builds and a
    /// fixed DataBase URL base instead of one built with port 8080.
    /// </summary>
    public static string lanvania_ip_addr = "xxx.xxx.xxx.xxx";
    public static string cloud_ip_addr = "xxx.xxx.xxx.xxx";
    /// <summary>
    /// The host that Init and DebugInit connect to. The start buttons set it, and the NoHost button
    /// sets it to an empty string.
    /// </summary>
    public static string ip_addr = "xxx.xxx.xxx.xxx";
    /// <summary>
    /// Starts as true, so a DebugInit call made before any start button has been clicked takes
    /// Init's no-host branch. The start buttons set it explicitly.
    /// </summary>
    static bool is_nohost = true;
    /// <summary>
    /// Timeout handed to the account and test-create calls. It starts at 15, and addTimeout raises
    /// it before each retry.
    /// </summary>
    static int timeout = 15;

    /// <summary>
    /// PlayerPrefs key for the saved UUID. Start and Init read it. OnGUI and the success callbacks
    /// of create and test-create write it.
    /// </summary>
    static readonly string UUIDPrefKey = "GaiaUserUUID";
    /// <summary>
    /// Loaded from PlayerPrefs in Start and edited through the uuid text field. LoginCb's fallback
    /// reads it, TestCreateUserCb's retry reads it, and RequestDebugBasic copies it into
    /// UserStatus.
    /// </summary>
    public static string uuid = string.Empty;


    /// <summary>
    /// デバッグ起動用の接続初期化
    /// </summary>
    public static void DebugInit()
    {
        // Uses whatever ip_addr and is_nohost currently hold. With the default statics that means
        // the no-host branch, and with is_debug true, a later login success goes through
        // RequestDebugBasic.
        Init(ip_addr, true);
    }

    /// <summary>
    /// Sets up the logging, scene, background and HTTP layers, chooses the server URLs from ip, and
    /// starts the account flow. Every account call is asynchronous, so the method returns before
    /// any callback runs.
    /// </summary>
    public static void Init(string ip, bool is_debug = false)
    {
        // Second and later calls stop here without touching the URLs or starting another login.
        if (is_init == true) {
            Dorbetor.Log.w("already call Boot.Init");
            return;
        }

        // Stored before any account call is made so that the callbacks, which can fire later, see
        // the right mode.
        is_debugboot = is_debug;

        is_init = true;
        
        // Repeats the setup Awake performs, so a caller that uses DebugInit without this component
        // still gets logging, Scene and BackgroundSystem initialised.
        Dorbetor.Log.level(Dorbetor.Log.LEVEL.VERBOSE);
        Dorbetor.Scene.Init(null);
        BackgroundSystem.Init();
        
        bool is_create = false;
        
        if( ip == "localhost" ||
            ip == "127.0.0.1" ||
            ip == lanvania_ip_addr ) {
            //社内ではapp_devを使用する
            is_create = true;
        }
        Dorbetor.Http.base_url = "http://" + ip + "/symfony/web/app.php/";
        if( Debug.isDebugBuild == true && is_create == true ) {
            Dorbetor.Http.base_url = "http://" + ip + "/symfony/web/app_dev.php/";
        }
        // The HTTP layer is initialised after base_url is set. Account calls made below therefore
        // use the chosen host.
        Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
        if (ip == lanvania_ip_addr) {
            DataBase.Base.SetUrlBase("http://xxx.xxx.xxx.xxx");
        } else {
            DataBase.Base.SetUrlBase("http://" + ip + ":8080/");
        }

        // Runs before the account calls, so master data deleted here is requested again after
        // login.
        if( bStaticMstDelete == true ) {
            // 日跨ぎのための、マスターデリート要求
            MasterManager.GetInstance().DeleteMasterRecode();                // マスターデータ削除
        }

        // A fresh account object. Its login_key starts empty unless a saved UUID is copied in
        // below.
        Ralnezo.CmnAccount acc = new Ralnezo.CmnAccount();

        // OnGUI writes the UUID key for every start button except the NewUser ones, even when the
        // text field is empty. So a normal start takes the login branch, and only a cleared key
        // leads to create.
        if (is_nohost == false) {
            if (PlayerPrefs.HasKey(UUIDPrefKey)) {
                acc.login_key.uuid = PlayerPrefs.GetString(UUIDPrefKey);
                Dorbetor.Log.i("Login開始 uuid："+acc.login_key.uuid);
                // LoginCb receives the result. On failure it either falls back to testCreateUser
                // or reloads the Boot scene.
                acc.login(LoginCb, timeout);
            } else {
                Dorbetor.Log.i("USER創建新帳號");
                // CreateCb receives the result. It saves the new UUID and retries by itself on
                // server errors.
                acc.create(CreateCb, timeout);
            }
        } else {
            // In no-host mode UserStatus gets empty keys and no account request is sent, so none
            // of the login callbacks run on this path.
            Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey();
            Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
            MonoSingleton<RequestManager>.GetInstance().isNoHost = true;        // ホストなし
        }
        
        // Marks only that Init has finished issuing its calls. Login success is tracked separately
        // in is_login.
        done_init = true;
    }

    /// <summary>
    /// 通信初期化が完了したか
    /// </summary>
    /// <returns></returns>
    public static bool isDoneInit()
    {
        // Returns true as soon as Init has run once, whether or not the login or create request
        // has completed.
        return (done_init);
    }

    /// <summary>
    /// キャッシュフラグ
    /// </summary>
    public static bool isCache {
        // Plain read and write of the static is_cache, with no side effects.
        get {
            return(is_cache);
        }
        set {
            is_cache = value;
        }
    }

    /// <summary>
    /// Grows the shared timeout by 10 on each call and caps it at 120. Starting from 15 it runs 25,
    /// 35, … 115, and the eleventh call gives 125, which is cut back to 120.
    /// </summary>
    static void addTimeout()
    {
        timeout += 10;
        if (timeout > 120) {
            timeout = 120;
        }
    }

    /// <summary>
    /// Handles the result of acc.login. Success stores the keys, or fetches player_basic in debug
    /// boot, and sets is_login. FAILED and SVERROR both lengthen the timeout, then create a test
    /// user for the current uuid or restart from the Boot scene. Other messages match no case and
    /// change nothing.
    /// </summary>
    private static void LoginCb(CmnAccount.RetMes mes,CmnAccount acc,int net_err_code)
    {
        switch(mes) {
        case CmnAccount.RetMes.SUCCESS:
            Dorbetor.Log.i("Login成功");
            if( is_debugboot == true ) {
                // In debug boot the keys reach UserStatus only after player_basic has loaded,
                // inside RequestDebugBasic's callback.
                RequestDebugBasic(acc.session_key);
            } else {
                Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
                Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
            }
            // Set on success in both modes, so OnGUI shows the request pages even while a
            // debug-boot player_basic request is still running.
            is_login = true;
            break;

        case CmnAccount.RetMes.FAILED:
            Dorbetor.Log.w("Login 失敗");
            // The timeout is raised before the fallback request so that request uses the longer
            // value.
            addTimeout();
            // uuid is the static field, holding the text-field value or the saved one. A non-empty
            // value is sent to the test create endpoint, and the reply comes back through
            // TestCreateUserCb.
            if ( uuid.Length > 0) {
                testCreateUser( uuid, acc, TestCreateUserCb, timeout);
            } else {
                // 再起動
                Dorbetor.Scene.LoadLevel("Boot",false);
            }
            break;
            
        // A server or connection error is handled exactly like FAILED: a longer timeout and the
        // same choice between test-create and restarting Boot.
        case CmnAccount.RetMes.SVERROR:
            Dorbetor.Log.w("Login　連線錯誤 -> 重新連線");
            addTimeout();
            if (uuid.Length > 0) {
                testCreateUser( uuid, acc, TestCreateUserCb, timeout);
            } else {
                // 再起動
                Dorbetor.Scene.LoadLevel("Boot",false);
            }
            break;
        }
    }

    /// <summary>
    /// Handles the result of acc.create. Success saves the new UUID, stores the keys, asks
    /// RequestManager to create the player, and sets is_login. FAILED only logs. SVERROR retries
    /// create with a longer timeout and no retry limit.
    /// </summary>
    private static void CreateCb(CmnAccount.RetMes mes,CmnAccount acc,int net_err_code)
    {
        switch(mes) {
        case CmnAccount.RetMes.SUCCESS:
            // Saving the server-issued UUID makes the next Init take the login branch instead of
            // creating another account.
            PlayerPrefs.SetString(UUIDPrefKey, acc.login_key.uuid);
            Dorbetor.Log.i("USER製作成功");
            if( is_debugboot == true ) {
                RequestDebugBasic(acc.session_key);
            } else {
                // リクエストマネージャの初期化
                Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
                Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
            }
            // 新規ユーザーなので、プレイヤーデータ要求晒す
            MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(
                1, true,                 // 要求手段
                false, true, false);        // ダイアログの種類
            // Set after RequestPlayerCreate has been issued. It does not wait for that request's
            // reply.
            is_login = true;
            break;
            
        case CmnAccount.RetMes.FAILED:
            // No retry is made here, so is_login stays false and the screen remains blank until
            // restart.
            Dorbetor.Log.e("USER製作失敗");
            break;
            
        case CmnAccount.RetMes.SVERROR:
            Dorbetor.Log.w("USER製作　連線錯誤 -> 重新連線");
            // Each retry raises the timeout by 10, up to 120, then calls create again with
            // CreateCb, so repeated server errors keep retrying.
            addTimeout();
            acc.create(CreateCb, timeout);
            break;
        }
    }

    /// <summary>
    /// Debug-boot path. Requests player_basic with the session key, and on success stamps the send
    /// time and stores both keys and the basic data in UserStatus. Network and app errors are
    /// retried through the reconnector that RequestManager supplies.
    /// </summary>
    private static void RequestDebugBasic(Ralnezo.CmnAccount.SessionKey skey)
    {
        // Taken before the request is sent and truncated to whole seconds. It becomes the data's
        // localTime, so it reflects when the request was sent rather than when the reply arrived.
        int sendTime = (int)Time.realtimeSinceStartup;
        // The final 15 is a fixed timeout for this request. It does not follow the static timeout
        // that addTimeout grows.
        RequestManager.GetInstance().connectStd<PlayerData.Basic>("player_basic", skey, false, new RequestManager.StdCallback<PlayerData.Basic>((PlayerData.Basic dat, RequestManager.ErrorResponse err, int httpcode, RequestManager.Reconnector recon) => {
            // A positive httpcode is treated as a network failure, and the callback retries
            // through recon without reading dat.
            if (httpcode > 0) {
                Dorbetor.Log.w("network error:" + httpcode);
                recon();
                return;
            }
            // An application error object is also retried rather than reported.
            if (err != null) {
                Dorbetor.Log.w("app error:" + err);
                recon();
                return;
            }
            //plb_localTimeの更新
            dat.localTime = sendTime;

            // The login key is rebuilt from PurchaseTest.uuid alone, the typed or saved value,
            // rather than taken from the account object passed to the callback.
            Ralnezo.CmnAccount.LoginKey tLoginKey = new Ralnezo.CmnAccount.LoginKey();
            tLoginKey.uuid = PurchaseTest.uuid;
            Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey(tLoginKey);
            Singleton<UserStatus>.GetInstance().sKey = skey;

            // The basic data is stored last, after both keys have been assigned.
            Singleton<UserStatus>.GetInstance().playerBasic = dat;
        }), 15);
    }

    /// <summary>
    /// Runs before the first OnGUI, so the logging, scene and background systems are ready and
    /// bStaticMstDelete is set before any start button can call Init.
    /// </summary>
    void Awake() 
    {
        Dorbetor.Log.level(Dorbetor.Log.LEVEL.VERBOSE);
        Dorbetor.Scene.Init(null);
        BackgroundSystem.Init();
        
        // Moves the inspector value into the static field that Init reads.
        bStaticMstDelete = this.deleteClientMaster;
    }
    
    /// <summary>
    /// Pre-fills the uuid text field with the saved UUID. Without a saved key, uuid stays empty.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.HasKey(UUIDPrefKey)) {
            uuid = PlayerPrefs.GetString(UUIDPrefKey);
        }
    }

    void Update()
    {
    }
    
    /// <summary>
    /// Before login, draws the start screen until a start button is clicked, then draws nothing
    /// until a callback sets is_login. After login, draws one page of request buttons in columns
    /// plus three page buttons at the bottom right.
    /// </summary>
    void OnGUI() 
    {
        if( is_login == false ) {
            if( push_start == false ) {

                GUI.Label (new Rect( 20, 20,  50, 20), "uuid:");
                // IMGUI returns the edited text every frame, so assigning the result back is what
                // keeps the typed value.
                uuid = GUI.TextField(new Rect( 52, 20, 180, 100), uuid );
                GUI.Label (new Rect( 20, 125,  50, 20), "ip:");
                test_ip_addr = GUI.TextField(new Rect( 52, 125, 180, 100), test_ip_addr );
                // Both flags are reset every frame. Only a button clicked in this frame can
                // trigger Init below.
                bool push_flag = false;
                bool isDeleteUUID = false;
                // マスターデータ削除
                if( GUI.Button ( new Rect( 240, 240, 210, 50 ), "Delete Client Mst" ) ) {
                    // Deletes the stored master records at once, without calling Init or leaving
                    // the start screen.
                    MasterManager.GetInstance().DeleteMasterRecode();                // マスターデータ削除
                }
                // だめ・絶対
                if( GUI.Button ( new Rect( 20, 240, 210, 100 ), "START NoHost" ) ) {
                    // An empty ip_addr sends Init into the no-host branch, which sets up empty
                    // keys and makes no account call.
                    PurchaseTest.ip_addr = string.Empty;
                    PurchaseTest.is_nohost = true;
                    push_flag = true;
                }
                if( GUI.Button ( new Rect( 240, 20, 200, 60 ), "START IP_Server" ) ) {
                    // Connects to whatever address is currently in the ip text field.
                    PurchaseTest.ip_addr = test_ip_addr;
                    PurchaseTest.is_nohost = false;
                    push_flag = true;
                }
                if( GUI.Button ( new Rect( 445, 20, 200, 60 ), "NewUser Start IP_Server" ) ) {
                    PurchaseTest.ip_addr = test_ip_addr;
                    PurchaseTest.is_nohost = false;
                    push_flag = true;
                    // The NewUser variants also remove the saved UUID, so Init finds no key and
                    // creates a new account.
                    isDeleteUUID = true;
                }
                if( GUI.Button ( new Rect( 240, 90, 200, 60 ), "START LANVANIA" ) ) {
                    // Uses the fixed lanvania_ip_addr, which also selects app_dev.php in debug
                    // builds.
                    PurchaseTest.ip_addr = lanvania_ip_addr;
                    PurchaseTest.is_nohost = false;
                    push_flag = true;
                }
                if( GUI.Button ( new Rect( 445, 90, 200, 60 ), "NewUser Start LANVANIA" ) ) {
                    PurchaseTest.ip_addr = lanvania_ip_addr;
                    PurchaseTest.is_nohost = false;
                    push_flag = true;
                    isDeleteUUID = true;
                }
                if( GUI.Button ( new Rect( 240, 160, 200, 60 ), "START Cloud" ) ) {
                    // Uses cloud_ip_addr, which always gets app.php and a port-8080 DataBase URL.
                    PurchaseTest.ip_addr = cloud_ip_addr;
                    PurchaseTest.is_nohost = false;
                    push_flag = true;
                }
                if( GUI.Button ( new Rect( 445, 160, 200, 60 ), "NewUser Start Cloud" ) ) {
                    PurchaseTest.ip_addr = cloud_ip_addr;
                    PurchaseTest.is_nohost = false;
                    push_flag = true;
                    isDeleteUUID = true;
                }

                // Runs at most once per click, and push_start then hides these buttons for later
                // frames.
                if( push_flag == true ) {
                    // UUID入力
                    if (isDeleteUUID) {
                        // Removing the key makes Init take the create path.
                        Dorbetor.Log.i("UUID刪除");
                        PlayerPrefs.DeleteKey(UUIDPrefKey);
                    } else {
                        // Saves the typed text, even when empty, so Init takes the login path with
                        // it.
                        Dorbetor.Log.i("UUID設定：" + uuid);
                        PlayerPrefs.SetString(UUIDPrefKey, uuid);
                    }
                    // Called with is_debug false, so the success callbacks write the keys into
                    // UserStatus directly.
                    Init(ip_addr, false);
                }
                // Stays false until some start button is clicked.
                push_start = push_flag;
            }
        } else {
            // Buttons are laid out in columns 150 wide, with rows 34 tall.
            int width_size  =150;        // 横
            int height_size = 34;        // 縦
            int posX =    0;
            // Starts one row above zero because every button pre-increments posY. The first button
            // lands at y 0, the next at 34, then 68. A bare posY += height_size leaves an empty
            // row as a group gap.
            int posY = -height_size;
            
            // -------------------------------------------------
            // ボタン
            // -------------------------------------------------
            if( page_num == 0 ) {
                //
                // Memcacheテスト
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "TestMemcache" ) ) {
                    // Each button sends its request on the frame it is clicked. The flag arguments
                    // are passed straight through to RequestManager.
                    MonoSingleton<RequestManager>.GetInstance().RequestTestMemcache(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // Apcテスト
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "TestApc" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestTestApc(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // プレイヤーBasicデータ要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PlayerBasic" ) ) {
                    // Same call shape as the other list requests on this page: one request-mode
                    // flag followed by two dialog flags.
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // プレイヤーStateデータ要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PlayerState" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(
                        true,                 // 要求手段
                        true, true, true);
                }
                //
                // プレイヤーState詳細データ要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PlayerDetail" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 新規プレイヤー名
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "EntryPlayerName" ) ) {
                    // Sends the literal name shown, with a false request-mode flag.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderEntryPlayerName(
                        "Hoge保下", 
                        false, 
                        true, true);			// ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // マスターデータ
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "MasterData" ) ) {
                    // Requests two master types one after another with no loading screen and no
                    // token. Both requests are started in the same frame.
                    MasterManager.GetInstance().RequestMasterRecode(
                        MasterManager.MASTER_TYPE.USER_DATA_SYSTEM,
                        false,			// ロード画面を表示するか
                        null            // リクエストトークン
                    );
                    MasterManager.GetInstance().RequestMasterRecode(
                        MasterManager.MASTER_TYPE.USER_DATA_LV,
                        false,			// ロード画面を表示するか
                        null            // リクエストトークン
                    );
                }
                // Moves to the next column at x 150. posY is reset so the next button starts again
                // at y 0.
                posX += width_size;
                posY = -height_size;
                // ------------------------------------------------------------------
                //
                // カードリスト
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "CardList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestCardList(
                        true,                  // 要求手段
                        true, true);			// ダイアログの種類
                }
                //
                // カード売却
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "SellCardList" ) ) {
		            // Sends a one-element list containing 1.
		            List<UInt64> delList = new List<UInt64>();
		            delList.Add(1);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderCardSell(
                        delList, 
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // カード合成
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "MergCardList" ) ) {
		            // Sends a two-element list, 2 and 3, together with 1 as the first argument.
		            List<UInt64> delList = new List<UInt64>();
		            delList.Add(2);
		            delList.Add(3);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderCardMerg(
                        1,
                        delList, 
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // カード限界突破
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "AwakeCardList" ) ) {
                    // Passes 1 and 2 as its two leading arguments.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderCardAwake(
                        1,
                        2,
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // カードロック
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "ChangeProtected" ) ) {
                    // Passes 4193 and 1 as fixed values.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderCardChangeProtected(
                        4193,
                        1,	
                        false, 
                        true, true);			// ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // ログインボーナス
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetLoginBonus" ) ) {
                    // Unlike the other list requests, this one passes false as the last dialog
                    // flag.
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerLoginBonus(
                        true,                 // 要求手段
                        true, false);       // ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // アイテムリスト要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetItemList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestItemList(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // アイテムUse
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderUseItem" ) ) {
                    // The existing labels give the item and quantity. The request-mode flag is
                    // false here.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUseItem(
                        401,			// アイテムID
                        1,  			// 数量
                        false,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                // Third column at x 300.
                posX += width_size;
                posY = -height_size;
                // -------------------------------------------------------------------
                //
                // シリーズリスト
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "SeriesList" ) ) {
                    // Requests the series data with the usual true, true, true flags.
                    MonoSingleton<RequestManager>.GetInstance().RequestSeriesData(
                        true,
                        true, true);  			// ダイアログの種類
                }
                //
                // シアターデータ
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "TheatreAvatar" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // シアターデッキ取得
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "TheatreDeckGet" ) ) {
                    // Requests deck number 0.
                    MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData(
                        0,      // デッキ番号
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // シアターデッキ変更
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "TheatreDeckChange" ) ) {
                    // Four fixed set IDs of 100, 200, 300 and 400 go first in the call.
                    int setID_01 = 100;
                    int setID_02 = 200;
                    int setID_03 = 300;
                    int setID_04 = 400;
                    List<int> memberList = new List<int>();
                    // Builds a twelve-entry member list, 500 through 511.
                    for (int i=0;i<12;i++) {
                        memberList.Add(500+i);
                    }
                    // Passed as null, not as an empty list.
                    List<int> itemList = null;
                        
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeTheatreAvatar(
                        setID_01, setID_02, setID_03, setID_04,
                        memberList, itemList, 1,
                        false,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 観客情報要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetTheatreSpectator" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestGetTheatreSpectator(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 観客更新割合処理要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "UpdateTheatreSpectator" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestUpdateTheatreSpectator(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 観客コインGET
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderHarvestSpectator" ) ) {
                    // キューブのリスト
                    List<int> playList = new List<int>();
                    // Sends a two-element list, 1 and 2.
                    playList.Add( 1 );
                    playList.Add( 2 );
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderHarvestSpectator(
                        playList,                 // 要求手段
                        false, 
                        true, true);       // ダイアログの種類
                }
                // Fourth column at x 450.
                posX += width_size;
                posY = -height_size;
                // -------------------------------------------------------------------
                //
                // ミュージカルリスト
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "MusicalList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(
                        true,
                        true, true);  // ダイアログの種類
                }
                //
                // お気に入りフレンドリスト
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "FindFriendActorList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(
                        true,
                        true, true);			// ダイアログの種類
                }
                //
                // ミュージカルスタート
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderSpendByMusical" ) ) {
                    // Every argument is fixed. The existing labels name each one.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(
                        100111,     // ミュージカルID
                        0,   		// 挑戦回数
                        0,          // アクターID
                        0,          // 難易度
                        false,      // チュートリアルであるか
                        false,      // チュートリアルがステップ2かどうか
                        PlayerData.TutorialMainID.NONE,    // 遷移先のチュートリアルID
                        true,       // チュートリアル中のみ、初期化を要求
                        true, true
                    );
                }
                //
                // ミュージカルリトライ　＊＊＊　無料リトライのみ対応中　＊＊＊
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderRetryByMusical" ) ) {
                    // The first flag after the ID is true, and the last dialog flag is false.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderRetryByMusical(
                        100111,     // ミュージカルID
                        true, true, false);			// ダイアログの種類
                }
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderFinishByMusical" ) ) {
                    // The same ID is used both to look up the play log and as the musical ID sent
                    // in the request.
                    int mid = 100111;
                    // Reads whatever play log ID UserStatus holds for musical 100111 at click time
                    // and sends it unchanged.
                    string pid =  UserStatus.GetInstance().GetMusicalGameData (mid).md_playingLogId;
                    // The judgement list holds six entries, 0 through 5 in order.
                    List<int> sds = new List<int>();
                    sds.Add (0);
                    sds.Add (1);
                    sds.Add (2);
                    sds.Add (3);
                    sds.Add (4);
                    sds.Add (5);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishByMusical(
                        mid,    // ミュージカルID
                        pid,    // ミュージカルプレイID
                        123455, // スコア値
                        2,      // 達成条件フラグ
                        145,    // コンボ数
                        sds,    // ノーツ判定
                        1,      // フォーチュンフラグ
                        MusicalData.ComboStatus.NO_ACHIEVED,    // コンボステータス
                        false,  // アイテム使用フラグ
                        0,      // レアステージ
                        0,      // 使用したオートフライヤーチケットID
                        0,      // 使用したオートフライヤースポンサーアドマイアID
                        0,
                        true,
                        true, // ダイアログの種類
                        false);
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // バックステージの状態を更新要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "UpdateBackstageStatus" ) ) {
                    // Requests the backstage status update with the usual flags.
                    MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // GiftItemList
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GiftItemList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(
                        true,
                        true, true);  // ダイアログの種類
                }
                //
                // GiftItemOrder
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderGiftItem" ) ) {
                    // The existing labels give friend code 1, item 1001 and quantity 0.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItem(
                        1,  // フレンドコードID
                        1001,		// アイテムID
                        0,  			// 数量
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                // Moves to x 600 after the last column of page 0. Nothing on page 0 is drawn after
                // this point.
                posX += width_size;
                posY = -height_size;
            } else if( page_num == 1 ) {
                // -------------------------------------------------------------------
                //
                // デッキ情報取得
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetDeckList" ) ) {
                    // Page 1 begins again at x 0, y 0, because posX and posY are fresh locals on
                    // every OnGUI call.
                    MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // デッキ名変更
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderChangeDeckName" ) ) {
                    // Renames deck 2 to the literal string shown.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeDeckName(
                        2, 
                        "Hoge保下", 
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // デッキ変更
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderChangeDeckCard" ) ) {
                    // Deck 3 is also the deck used by the main-deck, reset and auto-deck buttons
                    // below.
                    int no = 3;		// デッキ番号
                    // Seven card IDs in descending order, from 9 down to 3.
                    List<UInt64> cardIdList = new List<ulong>();	// カードIDリスト
                    cardIdList.Add( 9 );
                    cardIdList.Add( 8 );
                    cardIdList.Add( 7 );
                    cardIdList.Add( 6 );
                    cardIdList.Add( 5 );
                    cardIdList.Add( 4 );
                    cardIdList.Add( 3 );
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeDeckCard(
                        no, 
                        cardIdList, 
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // メインデッキ変更
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderSetMainDeck" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderSetMainDeck(
                        3, 		// デッキ番号
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // デッキリセット
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderResetDeck" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderResetDeck(
                        3, 		// デッキ番号
                        false, 
                        true, true);			// ダイアログの種類
                }
                //
                // 自動デッキ編成
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderAutoDeck" ) ) {
                    // Auto-builds deck 3 using the MAXIMAM condition.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderAutoDeck(
                        3, 		// デッキ番号
                        DeckData.AUTO.MAXIMAM, 		// 条件
                        false, 
                        true, true);			// ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // カード図鑑ステータス
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "CardPictorial" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // スタミナ回復
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderHealStamina" ) ) {
                    // Only the loading-screen flag and the two dialog flags are passed.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina(
                        false, 				// ロード画面表示
                        true, true);		// ダイアログの種類
                }
                // Second column of page 1, at x 150.
                posX += width_size;
                posY = -height_size;
                // -------------------------------------------------------------------
                //
                // フレンド一覧取得
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PlayerFriends" ) ) {
                    // The existing labels explain the reload and cache flags.
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(
                        false, 				// 強制リロードするかどうか
                        true,		// 有効なキャッシュデータあり         ---->　使って良い場合、有効なキャッシュデータを使う
                        true, true);		// ダイアログの種類
                }
                //
                // フレンド一覧取得(承認待ち)
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PlayerAcceptFriends" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends(
                        false, 				// 強制リロードするかどうか
                        true,		// 有効なキャッシュデータあり   ---->　使って良い場合、有効なキャッシュデータを使う
                        true, true);		// ダイアログの種類
                }
                //
                // 申請可能一覧取得
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PlayerRequestFriends" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerRequestFriends(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 自動検索リスト要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "FindAutoFriends" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestFindAutoFriends(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // フレンド検索リスト要求（フレンド名）
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "FindFriendsByName" ) ) {
                    // Searches with "H", 0 and 20 as fixed arguments and a false request-mode
                    // flag.
                    MonoSingleton<RequestManager>.GetInstance().RequestFindFriendsByName(
                        "H", 0, 20, false,
                        true, true);  // ダイアログの種類
                }
                //
                // フレンド検索リスト要求（プレイヤーID）
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "FindFriendByPublicId" ) ) {
                    // Looks up the fixed public ID string shown.
                    MonoSingleton<RequestManager>.GetInstance().RequestFindFriendByPublicId(
                        "107859264", false,
                        true, true);  // ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // 訪問者リスト要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetTheatreVisitorList" ) ) {
                    // Passes 0 and a false flag before the dialog flags.
                    MonoSingleton<RequestManager>.GetInstance().RequestGetTheatreVisitorList(
                        0, false,
                        true, true);		// ダイアログの種類
                }
                //
                // フレンド訪問
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderVisitFriendTheatre" ) ) {
                    // Visits the fixed ID 79.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderVisitFriendTheatre(
                        79,
                        false, 				// ロード画面表示
                        true, true);		// ダイアログの種類
                }
                //
                // フレンドチアー
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderCheerFriendTheatre" ) ) {
                    // Passes 65 and 1, then zero for both values marked 仮.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderCheerFriendTheatre(
                        65,
                        1,
                        0,	// 仮dx
                        0,	// 仮dz
                        false,  // endBanner.isCahser
                        true, true);  // ダイアログの種類
                }
                // Third column of page 1, at x 300.
                posX += width_size;
                posY = -height_size;
                // -------------------------------------------------------------------
                //
                // 申請要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderFriendReq" ) ) {
                    // The request and cancel buttons both build the same three-element list: 1, 4
                    // and 79.
                    List<UInt64> reqFriendIdList = new List<UInt64>();
                    reqFriendIdList.Add (1);
                    reqFriendIdList.Add (4);
                    reqFriendIdList.Add (79);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq (
                        reqFriendIdList,
                        PlayerData.FRIEND_REQ_STAT.MUSICAL,
                        false,   // ロード画面
                        true, true   // 要求手段
                    );
                }
                //
                // 申請キャンセル要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderFriendCancel" ) ) {
                    List<UInt64> reqFriendIdList = new List<UInt64>();
                    reqFriendIdList.Add (1);
                    reqFriendIdList.Add (4);
                    reqFriendIdList.Add (79);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendCancel(
                        reqFriendIdList,
                        false,
                        true, true);         // ダイアログの種類
                }
                //
                // フレンド削除要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderFriendDel" ) ) {
                    // The delete, accept and reject buttons each send a one-element list
                    // containing 65.
                    List<UInt64> delFriendIdList = new List<UInt64>();
                    delFriendIdList.Add (65);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendDel (
                        delFriendIdList,
                        false,   // ロード画面
                        true, true   // 要求手段
                    );
                }
                //
                // フレンド申請受入要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderFriendAccept" ) ) {
                    List<UInt64> friendIdList = new List<UInt64>();
                    friendIdList.Add (65);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendAccept(
                        friendIdList,
                        false,
                        true, true);         // ダイアログの種類
                }
                //
                // フレンド申請拒否要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderFriendReject" ) ) {
                    List<UInt64> friendIdList = new List<UInt64>();
                    friendIdList.Add (65);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReject(
                        friendIdList,
                        false,
                        true, true);         // ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // シナリオ再生リストの収集
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "StoryDataList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // キャラクターシナリオの再生開始
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderStartStory" ) ) {
                    // The start and finish buttons use the same story type and ID, 110002, so they
                    // can be clicked as a pair.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(
                        DramaData.STORY_TYPE.MEMBER,
                        110002,
                        false,                 // 要求手段
                        true, false);       // ダイアログの種類
                }
                //
                // キャラクターシナリオの再生終了
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderFinishStory" ) ) {
                    // Compared with start, this call takes one more trailing flag, passed as true.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(
                        DramaData.STORY_TYPE.MEMBER,
                        110002,
                        false,                 // 要求手段
                        true, false, true);       // ダイアログの種類
                }
                // Fourth column of page 1, at x 450.
                posX += width_size;
                posY = -height_size;
                // -------------------------------------------------------------------
                //
                // プレゼントボックス一覧取得
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PresentBoxList" ) ) {
                    // The list and log buttons both pass 0 and 300 as their first two arguments.
                    MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList(0, 300,
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // プレゼントボックスログ取得
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PresentBoxLog" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog(0, 300,
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // プレゼントボックス受領
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderPresentAccept" ) ) {
                    // Sends a three-element list: 1, 2 and 4.
                    List<UInt64> acceptPresentIdList = new List<UInt64>();
                    acceptPresentIdList.Add (1);
                    acceptPresentIdList.Add (2);
                    acceptPresentIdList.Add (4);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderPresentBoxAccept(
                        acceptPresentIdList,
                        false,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // 商品一覧要求(ショップ)
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetGoodsShopList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsShopList(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 商品一覧要求(コマーシャル)
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetGoodsCommercialList" ) ) {
                    MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsCommercialList(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 商品購入
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderBuyGoodsShopItem" ) ) {
                    // Passes 1 and 1 with a false request-mode flag.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderBuyGoodsShopItem(
                        1,
                        1,
                        false,
                        true, true);			// ダイアログの種類
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // バナーリスト要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "PlayerBannerList" ) ) {
                    // The last button on page 1, in the fourth column.
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(
                        true,               // 要求手段
                        true, true);        // ダイアログの種類
                }
            } else if( page_num == 2 ) {
                // -------------------------------------------------------------------
                //
                // 引継ぎステータス取得要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "GetTakeOverData" ) ) {
                    // Page 2 has a single column of takeover and tutorial buttons.
                    MonoSingleton<RequestManager>.GetInstance().RequestGetTakeOverData(
                        true,                 // 要求手段
                        true, true);       // ダイアログの種類
                }
                //
                // 引継ぎ実行要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderTakeOverUser" ) ) {
                    // Sends the two literal strings exactly as written.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderTakeOverUser(
                        "<TAKEOVER_ID>",                    // 引継ぎID
                        "<TAKEOVER_PASSWORD>",              // パスワード
                        false,   // ロード画面
                        true, true   // 要求手段
                    );
                }
                // -------------------------------------------------------------------
                posY += height_size;
                //
                // チュートリアル進行更新要求
                //
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderTutorialMain" ) ) {
                    // Sends the MAIN007 step with no loading screen, and false as the last flag.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(
                        PlayerData.TutorialMainID.MAIN007,
                        false,   // ロード画面
                        true, false   // 要求手段
                    );
                }
                if ( GUI.Button ( new Rect( posX, posY += height_size, width_size, height_size ), "OrderTutorialMini" ) ) {
                    // Same call shape as the main tutorial update, but with MINI001.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini(
                        PlayerData.TutorialMiniID.MINI001,
                        false,   // ロード画面
                        true, false   // 要求手段
                    );
                }
                // No button follows on page 2, so this final shift has no effect on layout.
                posX += width_size;
                posY = -height_size;
            }
            
            // -------------------------------------------------------------------
            // ページ切り替え
            // -------------------------------------------------------------------
            int s_w2 = 34;      //横
            // The three page buttons sit at the bottom-right corner of the first camera. Each is
            // 34 wide and 17 tall, at x = width − 102, width − 68 and width − 34.
            int s_h2 = 17;      //縦
            //
            // ページ　←
            //
            if ( GUI.Button ( new Rect( Camera.allCameras[0].pixelWidth  - (s_w2 * 3), Camera.allCameras[0].pixelHeight - s_h2, s_w2, s_h2 ), "←" ) ) {
                // Wraps from 0 back to page_length − 1. With page_length 3: 0 becomes 2, 2 becomes
                // 1, 1 becomes 0.
                page_num = (page_num - 1 < 0) ? page_length - 1 : (page_num - 1) % page_length;
            }
            //
            // ページ　【N】
            //
            if ( GUI.Button ( new Rect( Camera.allCameras[0].pixelWidth  - (s_w2 * 2), Camera.allCameras[0].pixelHeight - s_h2, s_w2, s_h2 ), string.Empty + page_num ) ) {
                // The middle button shows the current page number and jumps back to page 0 when
                // clicked.
                page_num = 0;
            }
            //
            // ページ　→
            //
            if ( GUI.Button ( new Rect( Camera.allCameras[0].pixelWidth  - (s_w2), Camera.allCameras[0].pixelHeight - s_h2, s_w2, s_h2 ), "→" ) ) {
                // Wraps forward with the modulus: 0 becomes 1, 1 becomes 2, 2 becomes 0.
                page_num = (page_num + 1) % page_length;
            }
        }
    }

    //!
    //  \brief テスト用アカウント作成
    //  
    // Macのシミュレータから動かすにはUUIDを指定して動かす。
    // 指定が無い場合は現在のアカウント情報にお任せ。
    // 
    // cbはapp errorをCmnAccount.RetMes.FAILEDで
    // error_codeをnet_err_codeで返す。

    public static void testCreateUser(String _uuid,
                                         CmnAccount acc,
                                         CmnAccount.ConnectCallBack cb,
                                         int timeout = -1) 
    {
        // Posts a test create-user request for _uuid and fills acc with the returned keys. Every
        // outcome is reported through cb: FAILED for app error 1, SVERROR for app error 2 or a
        // connection error, INVALID for any other error or missing keys, and SUCCESS with code
        // 200. All non-success results carry 500 as net_err_code.
        System.Collections.Hashtable post_param = new System.Collections.Hashtable();
        // Device description in the form OS:model:processor, sent as "info".
        string dclass = UnityEngine.SystemInfo.operatingSystem;
        dclass += ":" + UnityEngine.SystemInfo.deviceModel;
        dclass += ":" + UnityEngine.SystemInfo.processorType;
        // Fixed type value "2" plus the device description and the UUID make up the whole payload.
        post_param.Add("type", "2");
        post_param.Add("info", dclass);
        post_param.Add("uuid", _uuid);

        Dorbetor.HttpHandler handler = new Dorbetor.HttpHandler();
        
        // The payload is JSON-encoded, passed through Ralnezo.Security.encrypt in X_OR mode, and
        // appended as the final path segment.
        handler.url = "test/test_create_user/" + Ralnezo.Security.encrypt(
                Ralnezo.Security.Mode.X_OR,
                Dorbetor.NewJSON.JsonEncode(post_param));
        // The timeout parameter shadows the static field, so only the caller's value is used here.
        // It is -1 unless one is passed.
        handler.timeout = timeout;
        Dorbetor.Log.i("Connecting URL: " + handler.url);
        // Decodes the body as UTF-8 and parses it with the same X_OR mode used to build the
        // request.
        handler.loaded = delegate(byte[] data){
            // 文字列にデコード
            string _str = System.Text.Encoding.UTF8.GetString(data);
            
            // パース
            var rpc = new Ralnezo.Rpc<PurchaseTest,int>(Ralnezo.Security.Mode.X_OR,_str);

            // サーバーエラーの場合
            if( rpc.err > 0 ) {
                // app_errorの場合
                if( rpc.err == 1 ) {
                    // App error 1 maps to FAILED. A LoginCb-style handler then gives up.
                    cb(CmnAccount.RetMes.FAILED, acc, 500);
                    return;
                } else if( rpc.err == 2 ) {
                    // App error 2 maps to SVERROR, which TestCreateUserCb answers with a longer
                    // timeout and a retry.
                    cb(CmnAccount.RetMes.SVERROR, acc, 500);
                    return;
                } else {
                    // Any other positive error code maps to INVALID.
                    cb(CmnAccount.RetMes.INVALID, acc, 500);
                    return;
                }
            }

            // Both keys must be present. A response with only one of them is reported as INVALID
            // and acc is left unchanged.
            if ( rpc.data.mL != null
                     && rpc.data.mS != null ) {
                // Copies the parsed keys into new key objects before assigning them to acc.
                acc.login_key = new CmnAccount.LoginKey(rpc.data.mL);
                acc.session_key = new CmnAccount.SessionKey(rpc.data.mS);
                cb(CmnAccount.RetMes.SUCCESS,acc,200);
            } else {
                cb(CmnAccount.RetMes.INVALID,acc,500);
            }
        };
        // Any connection-level failure is reported as SVERROR, regardless of error_code, so it
        // triggers the same retry as app error 2.
        handler.error = delegate(int error_code, Dorbetor.HttpHandler handle){
            Dorbetor.Log.w("CmnAccount.create connection error : code " + error_code);
            cb(CmnAccount.RetMes.SVERROR,acc,500);
        };
        
        // Sends the request asynchronously. cb runs later from one of the two delegates above.
        Dorbetor.Http.connect(handler);
    }

    /// <summary>
    /// Handles the test-create result much like CreateCb. Success replaces the saved UUID, stores
    /// or fetches the keys, requests player creation and sets is_login. FAILED only logs. SVERROR
    /// retries testCreateUser. INVALID matches no case and leaves everything as it was.
    /// </summary>
    private static void TestCreateUserCb(CmnAccount.RetMes mes,CmnAccount acc,int net_err_code)
    {
        switch(mes) {
        case CmnAccount.RetMes.SUCCESS:
            // Deletes the old key before saving the UUID the server returned, so the next Init
            // logs in with the new account.
            PlayerPrefs.DeleteKey(UUIDPrefKey);
            PlayerPrefs.SetString(UUIDPrefKey, acc.login_key.uuid);
            Dorbetor.Log.i("USER製作成功");
            if( is_debugboot == true ) {
                RequestDebugBasic(acc.session_key);
            } else {
                // リクエストマネージャの初期化
                Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
                Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
            }
            // 新規ユーザーなので、プレイヤーデータ要求晒す
            MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(
                1, true,                 // 要求手段
                false, true, false);        // ダイアログの種類
            // Set after the player-create request has been issued, which switches OnGUI to the
            // request pages.
            is_login = true;
            break;
            
        // No retry is made, so the flow stops here with is_login still false.
        case CmnAccount.RetMes.FAILED:
            Dorbetor.Log.e("USER製作失敗");
            break;
            
        case CmnAccount.RetMes.SVERROR:
            Dorbetor.Log.w("USER製作　連線錯誤 -> 重新連線");
            // Here timeout is the static field, not a parameter, so the retry uses the value
            // addTimeout has just raised. The static uuid is sent again, and repeated server
            // errors keep retrying with the timeout capped at 120.
            addTimeout();
            testCreateUser( uuid, acc, TestCreateUserCb, timeout);
            break;
        }
    }
}
