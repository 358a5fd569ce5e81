/*
 * Drives a debug screen that signs a test account in to a game server and then sends fixed sample
 * requests through RequestManager, MasterManager and the purchase services. Awake copies the
 * inspector's deleteClientMaster flag, Start loads the saved uuid into the static uuid field, and
 * OnGUI shows a uuid and address form until a start button picks a server and calls Init. Init
 * sets the HTTP and database base URLs, then either logs in with the uuid kept in PlayerPrefs or
 * creates a new account. The login, create and test-create callbacks chain into each other and
 * raise the shared timeout on each retry. Once a callback sets is_login, OnGUI switches to three
 * pages of request buttons, and the class also acts as its own payment and purchase listener.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Ralnezo;
using Dorbetor;
using DataBase;

/// <summary>
/// All account state below is static and shared with the static callbacks, so the GUI instance and
/// the callbacks communicate only through these fields. Init's body runs at most once per process
/// because is_init is never cleared here.
/// </summary>
public class NetworkTest : MonoBehaviour, PaymentVerifyInterface ,PurchaseInterface
{
	/// <summary>
	/// Awake sets this from the inspector flag and Init reads it. When it is true, Init deletes the
	/// client master records before the account step, so Awake has to run before Init for the
	/// inspector value to apply.
	/// </summary>
	public static bool bStaticMstDelete = false;

	/// <summary>
	/// Bound to the ip text field in OnGUI. The two IP_Server start buttons copy it into ip_addr
	/// before calling Init.
	/// </summary>
	public static string test_ip_addr = "localhost";
	public static string lanvania_ip_addr = "xxx.xxx.xxx.xxx";
	public static string cloud_ip_addr = "xxx.xxx.xxx.xxx";
	/// <summary>
	/// The address OnGUI hands to Init. Every start button overwrites it, and DebugInit passes
	/// whatever value it holds at that moment.
	/// </summary>
	public static string ip_addr = "xxx.xxx.xxx.xxx";
	/// <summary>
	/// Starts true, so Init takes the no-host branch unless a server start button has cleared it
	/// first. That branch installs empty keys instead of contacting the account server.
	/// </summary>
	private static bool is_nohost = true;

	/// <summary>
	/// Seconds given to each account call. The login, create and test-create retries all share it
	/// and addTimeout grows it, so a longer wait carries over from one failure to the next.
	/// </summary>
	private static int timeout = 15;
	private static readonly string UUIDPrefKey = "GaiaUserUUID";
	/// <summary>
	/// Holds the uuid typed in the form. Start fills it from PlayerPrefs, and LoginCb,
	/// RequestDebugBasic and TestCreateUserCb read it, so a failed login falls back to creating a
	/// test user under this same value.
	/// </summary>
	public static string uuid = string.Empty;

	/// <summary>
	/// is_init is raised at the top of Init to turn away a second call. done_init is set only after
	/// the account request has been sent, and it is what isDoneInit reports.
	/// </summary>
	private static bool done_init = false;
	private static bool is_init = false;
	private static bool is_debugboot = false;
	private static bool is_cache = false;
	/// <summary>
	/// Set by any successful create or login callback. Until it turns true, OnGUI draws the start
	/// form and skips the request pages.
	/// </summary>
	private static bool is_login = false;

	/// <summary>
	/// testCreateUser's reply handler reads mL and mS off rpc.data, whose Rpc is typed on
	/// NetworkTest. It copies them into the account's login and session keys only when both are
	/// non-null.
	/// </summary>
	private Ralnezo.CmnAccount.LoginKey mL = new Ralnezo.CmnAccount.LoginKey ();
	private Ralnezo.CmnAccount.SessionKey mS = new Ralnezo.CmnAccount.SessionKey ();

	/// <summary>
	/// デバッグ接続版（プレステ）
	/// </summary>
	public static void DebugInit ()
	{
		// Passes is_debug as true, so every later successful login or create goes through
		// RequestDebugBasic instead of storing the keys directly.
		Init (ip_addr, true);
	}
	/// <summary>
	/// ネットワーク初期化処理（初めに呼んでください）
	/// </summary>
	/// <param name="ip">Ip.</param>
	public static void Init (string ip, bool is_debug = false)
	{
		// Rejects a repeated call with a warning. Because the flag is raised before any setup, a
		// second start button press or a DebugInit after OnGUI's Init does nothing.
		if (is_init) {
			Log.w ("already call Boot.Init");
			return;
		}
		is_debugboot = is_debug;
		is_init = true;
		// Repeats the logging, scene and background setup that Awake also does, so the static
		// entry points do not depend on Awake having run.
		Log.level (Log.LEVEL.VERBOSE);
		Scene.Init (null);
		BackgroundSystem.Init ();

		bool http_protocol = false;
		// Only local hosts and the LANVANIA address count as debug-capable servers; they alone may
		// switch to the app_dev.php front controller below.
		if (ip == "localhost" || ip == "127.0.0.1" || ip == lanvania_ip_addr) {
			http_protocol = true;
		}
		// Every request path is appended to this base. With ip "localhost" the base ends in
		// app.php/ in a release build and in app_dev.php/ in a debug build, while any other
		// non-debug-capable host keeps app.php/ in both.
		Http.base_url = "http://" + ip + "/symfony/web/app.php/";

		// SANDBOX の設定により切り替える
		if (Debug.isDebugBuild && http_protocol) {
			// 外部SANDBOX接続の場合APPとSANDBOXを入れ替える
			Http.base_url = "http://" + ip + "/symfony/web/app_dev.php/";
		}

		// The connector is installed before the account calls further down, since those requests
		// go out through Http.
		Http.Init (new Dorbetor.HttpConnector.Creater (Dorbetor.UniWebConnector.Factory));
		// The database base URL is chosen separately from the HTTP base. The lanvania_ip_addr
		// value maps to a fixed URL, and any other ip gets port 8080 on the same host.
		if (ip == lanvania_ip_addr) {
			DataBase.Base.SetUrlBase ("http://xxx.xxx.xxx.xxx");
		} else {
			DataBase.Base.SetUrlBase ("http://" + ip + ":8080/");
		}

		// Clears the locally kept master records when the inspector flag asked for it, before any
		// account traffic starts.
		if (bStaticMstDelete) {
			MasterManager.GetInstance ().DeleteMasterRecode ();
		}

		Ralnezo.CmnAccount acc = new Ralnezo.CmnAccount ();
		// With a server selected, the account step runs against it; in no-host mode no account
		// request is sent at all.
		if (!is_nohost) {
			// A stored uuid means an existing account, so it logs in with that uuid. A missing
			// key, for example after a NewUser button deleted it, creates a fresh account instead.
			// Both paths finish asynchronously in LoginCb or CreateCb.
			if (PlayerPrefs.HasKey (UUIDPrefKey)) {
				acc.login_key.uuid = PlayerPrefs.GetString (UUIDPrefKey);
				Log.i ("Login開始 uuid：" + acc.login_key.uuid);
				acc.login (LoginCb, timeout);
			} else {
				Log.i ("USER創建新帳號");
				acc.create (CreateCb, timeout);
			}
		} else {
			// No-host mode gives UserStatus freshly constructed keys and tells RequestManager to
			// run without a host.
			UserStatus.GetInstance ().lKey = new Ralnezo.CmnAccount.LoginKey ();
			UserStatus.GetInstance ().sKey = new Ralnezo.CmnAccount.SessionKey ();
			RequestManager.GetInstance ().isNoHost = true;
		}
		// This turns true as soon as the account request is sent, not when it answers; is_login
		// tracks the reply.
		done_init = true;
	}

	public static bool isDoneInit ()
	{
		// Reports only that Init ran to its end. It says nothing about whether login succeeded.
		return done_init;
	}

	//-----------------------------------
 	// isCache accessor
    //-----------------------------------
	public static bool isCache
	{
		get{ return is_cache;}
		set{ is_cache = value;}
	}


	/// <summary>
	/// Timeout up
	/// </summary>
	private static void addTimeout ()
	{
		// Grows the shared timeout by 10 seconds, capped at 120. Starting from 15, the sequence is
		// 25, 35, … 115, then 120 on the eleventh call and on every call after that.
		timeout += 10;
		if (timeout > 120) {
			timeout = 120;
		}
	}

	/// <summary>
	/// Raises the login callback event
	/// </summary>
    private static void LoginCb( Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code)
	{
		// Only SUCCESS, FAILED and SVERROR are handled; any other result, such as INVALID, falls
		// through the switch with no action.
		switch (mes) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			Log.i ("Login成功");
			// A debug boot stores the keys only after RequestDebugBasic's player_basic reply.
			// Otherwise the keys go straight into UserStatus. In both cases is_login flips right
			// away, so OnGUI moves to the request pages.
			if (is_debugboot) {
				RequestDebugBasic (acc.session_key);
			} else {
				UserStatus.GetInstance ().lKey = acc.login_key;
				UserStatus.GetInstance ().sKey = acc.session_key;
			}
			is_login = true;
			break;
		case Ralnezo.CmnAccount.RetMes.FAILED:
			Log.w ("Login失敗");
			// A rejected login and a server error are handled the same way. The timeout grows, and
			// a non-empty uuid from the form is registered through the test endpoint instead of
			// retrying the login.
			addTimeout ();
			if (uuid.Length > 0) {
			    testCreateUser (uuid, acc, TestCreateUserCb, timeout);
			} else {
				// Without a uuid to fall back on, the Boot scene is loaded instead.
				Scene.LoadLevel ("Boot", false);
			}
			break;
		case Ralnezo.CmnAccount.RetMes.SVERROR:
			Log.w ("Login　連線錯誤 -> 重新連線");
			addTimeout ();
		    if (uuid.Length > 0) {
					testCreateUser (uuid, acc, TestCreateUserCb, timeout);
			} else {
				Scene.LoadLevel ("Boot", false);
			}
			break;
		}
	}
	/// <summary>
	/// Raises the create callback event
	/// </summary>
	private static void CreateCb ( Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code)
	{
		switch (mes) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			// Only a successful create writes the uuid to PlayerPrefs, so the next run finds the
			// key and logs in instead of creating another account.
			PlayerPrefs.SetString (UUIDPrefKey, acc.login_key.uuid);
			Log.i ("USER製作成功");
			if (is_debugboot) {
				RequestDebugBasic (acc.session_key);
			} else {
				UserStatus.GetInstance ().lKey = acc.login_key;
				UserStatus.GetInstance ().sKey = acc.session_key;
			}
			// The server-side player creation follows in both the debug and the normal branch.
			RequestManager.GetInstance ().RequestPlayerCreate (1, true, false, true);
			is_login = true;
			break;
		case Ralnezo.CmnAccount.RetMes.FAILED:
			// A plain failure is only logged and never retried, so is_login stays false.
			Log.e ("USER製作失敗");
			break;
		case Ralnezo.CmnAccount.RetMes.SVERROR:
			Log.w ("USER製作　連線錯誤 -> 重新連線");
			// A server error retries the same create with a longer timeout. Each retry lands back
			// in this callback, so retries continue until some other result arrives.
			addTimeout ();
			acc.create (CreateCb, timeout);
			break;
		default:
			break;
		}
	}

	private static void RequestDebugBasic (Ralnezo.CmnAccount.SessionKey skey)
	{
		// Truncated to whole seconds since startup at send time and later stored as localTime on
		// the reply. It therefore records when the request left, not when the answer came.
		int sendTime = (int)Time.realtimeSinceStartup;

		// Uses a fixed 15 second timeout rather than the shared one. A positive httpcode counts as
		// a transport error and a non-null err as an application error; both call recon, and only
		// a clean reply stores keys and player data.
		RequestManager.GetInstance ().connectStd ("player_basic", skey, false, (PlayerData.Basic dat, RequestManager.ErrorResponse err, int httpcode, RequestManager.Reconnector recon) => {
			if (httpcode > 0) {
				Log.w ("network error:" + httpcode);
				recon.Invoke ();
			} else if (err != null) {
				Log.w ("app error:" + err);
				recon.Invoke ();
			} else {
				dat.localTime = sendTime;
				{
					// Builds the login key from the static uuid rather than from the account's own
					// key, then passes it through the LoginKey constructor that takes a LoginKey.
					Ralnezo.CmnAccount.LoginKey key = new Ralnezo.CmnAccount.LoginKey ();
					key.uuid = uuid;
					UserStatus.GetInstance ().lKey = new Ralnezo.CmnAccount.LoginKey (key);
				}
				UserStatus.GetInstance ().sKey = skey;
			
				// The session key and player data are written together, so UserStatus never holds
				// the basic data of one session under another session's key.
				UserStatus.GetInstance ().playerBasic = dat;
			}
		}, 15);
	}


	void Awake ()
	{
		//デバッグモードに
		Log.level (Log.LEVEL.VERBOSE);
		Scene.Init (null);
		BackgroundSystem.Init ();

		// Copies the inspector value into the static flag that Init reads. Init may run later from
		// OnGUI, so the value must be in place here first.
		bStaticMstDelete = deleteClientMaster;
	}


	/// <summary>
	/// Number of request pages in OnGUI's switch, covering cases 0 to 2. The arrow buttons wrap
	/// page_num within this count.
	/// </summary>
	private int page_length = 3;
	public bool deleteClientMaster = true;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// Preloads the form's uuid field with the saved value. With no key saved, the field keeps
		// its current contents.
		if (PlayerPrefs.HasKey (UUIDPrefKey)) {
			uuid = PlayerPrefs.GetString (UUIDPrefKey);
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
	}

	/// <summary>
	/// Raises the GU event.
	/// </summary>
	private int page_num = 0;
	/// <summary>
	/// Raised when a start button is pressed and never cleared here, so the start form is drawn
	/// only until the first start.
	/// </summary>
	private bool push_start = false;
	void OnGUI ()
	{
		// The do/while(false) only lets break leave the block early: before login, the form is
		// drawn and the request pages below are skipped.
		do {
			if (!is_login) {
				if (!push_start) {
					GUI.Label (new Rect (20, 20, 50, 20), "uuid:");
					uuid = GUI.TextField (new Rect (20 + 32, 20, 180, 100), uuid);
					GUI.Label (new Rect (20, 20 + 100 + 5, 50, 20), "ip:");
					test_ip_addr = GUI.TextField (new Rect (20 + 32, 20 + 100 + 5, 180, 100), test_ip_addr);

					bool is_start = false;
					bool delete_uuid = false;

					// Deletes the client master records at once, independently of the
					// bStaticMstDelete step inside Init.
					if (GUI.Button (new Rect (240, 240, 210, 50), "Delete Client Mst")) {
						MasterManager.GetInstance ().DeleteMasterRecode ();
					}

					// Leaves is_nohost true and ip_addr empty, so Init installs empty keys and
					// skips the account server.
					if (GUI.Button (new Rect (20, 240, 210, 100), "START NoHost")) {
						ip_addr = string.Empty;
						is_nohost = true;
						is_start = true;
					}
					if (GUI.Button (new Rect (240, 20, 200, 60), "START IP_Server")) {
						ip_addr = test_ip_addr;
						is_nohost = false;
						is_start = true;
					}
					// The NewUser variants set delete_uuid, so the stored key is removed before
					// Init and Init takes the create path instead of the login path.
					if (GUI.Button (new Rect (240 + 205, 20, 200, 60), "NewUser Start IP_Server")) {
						ip_addr = test_ip_addr;
						is_nohost = false;
						is_start = true;
						delete_uuid = true;
					}
					if (GUI.Button (new Rect (240, 20 + 70, 200, 60), "START LANVANIA")) {
						ip_addr = lanvania_ip_addr;
						is_nohost = false;
						is_start = true;
					}
					if (GUI.Button (new Rect (240 + 205, 20 + 70, 200, 60), "NewUser Start LANVANIA")) {
						ip_addr = lanvania_ip_addr;
						is_nohost = false;
						is_start = true;
						delete_uuid = true;
					}
					if (GUI.Button (new Rect (240, 20 + 70 + 70, 200, 60), "START Cloud")) {
						ip_addr = cloud_ip_addr;
						is_nohost = false;
						is_start = true;
					}
					if (GUI.Button (new Rect (240 + 205, 20 + 70 + 70, 200, 60), "NewUser Start Cloud")) {
						ip_addr = cloud_ip_addr;
						is_nohost = false;
						is_start = true;
						delete_uuid = true;
					}

					if (is_start) {
						if (delete_uuid) {
							Log.i ("UUID刪除");
							PlayerPrefs.DeleteKey (UUIDPrefKey);
						} else {
							// Other starts save the uuid currently in the text field, so Init logs
							// in with the typed value rather than the one Start loaded.
							Log.i ("UUID設定：" + uuid);
							PlayerPrefs.SetString (UUIDPrefKey, uuid);


						}
						// Called without is_debug, so is_debugboot stays false and the callbacks
						// store the keys directly.
						Init (ip_addr);
					}
					// Once any start has been pressed, the form is no longer drawn, even while the
					// account request is still pending.
					push_start = is_start;
				}
				break;
			}

			// Buttons are placed by pre-incrementing BUTTON_BASE_Y inside each Rect. Starting from
			// -34, the first button lands at y 0 and the next at 34, and a bare increment between
			// groups leaves one blank row.
			int BUTTON_WIDTH = 150;
			int BUTTON_HEIGHT = 34;
			int BUTTON_BASE_X = 0;
			int BUTTON_BASE_Y = -BUTTON_HEIGHT;
			switch (page_num) {
			case 0:
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "TestMemcache")) {
					RequestManager.GetInstance ().RequestTestMemcache ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "TestApc")) {
					RequestManager.GetInstance ().RequestTestApc ();
				}
				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PlayerBasic")) {
					RequestManager.GetInstance ().RequestPlayerBasic ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PlayerState")) {
					RequestManager.GetInstance ().RequestPlayerState ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PlayerDetail")) {
					RequestManager.GetInstance ().RequestPlayerDetail ();
				}
				
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "EntryPlayerName")) {
					RequestManager.GetInstance ().RequestOrderEntryPlayerName ("Hoge保下", false, true, true);
				}
				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "MasterData")) {
					MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
					MasterManager.GetInstance ().RequestMasterRecode (MasterManager.MASTER_TYPE.USER_DATA_LV, false, null);
				}

				// Moves to the next column: X grows by 150 and Y resets to -34, so the next button
				// sits at the top again.
				BUTTON_BASE_X += BUTTON_WIDTH;
				BUTTON_BASE_Y = -BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "CardList")) {
					RequestManager.GetInstance ().RequestCardList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "SellCardList")) {
					// Each button sends fixed sample arguments; change them here to exercise other
					// records.
					List<ulong> target_id_list = new List<ulong> ();
					target_id_list.Add (1);
					RequestManager.GetInstance ().RequestOrderCardSell (target_id_list);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "MergCardList")) {
					List<ulong> target_id_list = new List<ulong> ();
					target_id_list.Add (2);
					target_id_list.Add (3);
					RequestManager.GetInstance ().RequestOrderCardMerg (1, target_id_list);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "AwakeCardList")) {
					RequestManager.GetInstance ().RequestOrderCardAwake (1, 2);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "ChangeProtected")) {
					RequestManager.GetInstance ().RequestOrderCardChangeProtected (4193, 1);
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetLoginBonus")) {
					RequestManager.GetInstance ().RequestPlayerLoginBonus ();
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetItemList")) {
					RequestManager.GetInstance ().RequestItemList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderUseItem")) {
					RequestManager.GetInstance ().RequestOrderUseItem (401, 1);
				}

				BUTTON_BASE_X += BUTTON_WIDTH;
				BUTTON_BASE_Y = -BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "SeriesList")) {
					RequestManager.GetInstance ().RequestSeriesData ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "TheatreAvatar")) {
					RequestManager.GetInstance ().RequestTheatreAvatar ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "TheatreDeckGet")) {
					RequestManager.GetInstance ().RequestTheatreAvatarDeckData (0);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "TheatreDeckChange")) {
					int deck_id = 100;
					int trainer_id = 200;
					int unit_id_1 = 300;
					int unit_id_2 = 400;
					List<int> card_slot_ids = new List<int> ();
					{
						// Fills twelve card slot ids, 500 through 511, while the item slots are
						// sent as null.
						for (int i = 0; i < 12; i++) {
							card_slot_ids.Add (500 + i);
						}
					}
					List<int> item_slot_ids = null;
					RequestManager.GetInstance ().RequestOrderChangeTheatreAvatar (deck_id, trainer_id, unit_id_1, unit_id_2, card_slot_ids, item_slot_ids);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetTheatreSpectator")) {
					RequestManager.GetInstance ().RequestGetTheatreSpectator ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "UpdateTheatreSpectator")) {
					RequestManager.GetInstance ().RequestUpdateTheatreSpectator ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderHarvestSpectator")) {
					List<int> spectator_list = new List<int> ();
					spectator_list.Add (1);
					spectator_list.Add (2);
					RequestManager.GetInstance ().RequestOrderHarvestSpectator (spectator_list);
				}

				BUTTON_BASE_X += BUTTON_WIDTH;
				BUTTON_BASE_Y = -BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "MusicalList")) {
					RequestManager.GetInstance ().RequestMusicalList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "FindFriendActorList")) {
					RequestManager.GetInstance ().RequestFindFriendActorList ();
				}

				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderSpendByMusical")) {
					RequestManager.GetInstance ().RequestOrderSpendByMusical (100111, 0, 0);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderRetryByMusical")) {
					RequestManager.GetInstance ().RequestOrderRetryByMusical (100111);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderFinishByMusical")) {
					int musicalId = 100111;
					// Takes the playing log id that UserStatus keeps for musical 100111, the same
					// id the spend and retry buttons use. It sends that id with fixed score
					// arguments and six lag samples, 0 to 5.
					string playingLogId = Singleton<UserStatus>.GetInstance().GetMusicalGameData(musicalId).md_playingLogId;
					List<int> timingLagTime = new List<int> ();
					timingLagTime.Add (0);
					timingLagTime.Add (1);
					timingLagTime.Add (2);
					timingLagTime.Add (3);
					timingLagTime.Add (4);
					timingLagTime.Add (5);
					RequestManager.GetInstance ().RequestOrderFinishByMusical (musicalId, playingLogId, 123455, 2, 145, timingLagTime, 1, MusicalData.ComboStatus.NO_ACHIEVED, false, 0, 0, 0, 0);
				}
				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "UpdateBackstageStatus")) {
					RequestManager.GetInstance ().RequestUpdateBackstageStatus ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GiftItemList")) {
					RequestManager.GetInstance ().RequestGiftItemList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderGiftItem")) {
					RequestManager.GetInstance ().RequestOrderGiftItem (1, 1001, 0);
				}

				BUTTON_BASE_X += BUTTON_WIDTH;
				BUTTON_BASE_Y = -BUTTON_HEIGHT;
				break;
			case 1:

				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetDeckList")) {
					RequestManager.GetInstance ().RequestGetDeckList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderChangeDeckName")) {
					RequestManager.GetInstance ().RequestOrderChangeDeckName (2, "Hoge保下");
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderChangeDeckCard")) {
					int deckId = 3;
					List<ulong> set_list = new List<ulong> ();
					set_list.Add (9);
					set_list.Add (8);
					set_list.Add (7);
					set_list.Add (6);
					set_list.Add (5);
					set_list.Add (4);
					set_list.Add (3);
					RequestManager.GetInstance ().RequestOrderChangeDeckCard (deckId, set_list);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderSetMainDeck")) {
					RequestManager.GetInstance ().RequestOrderSetMainDeck (3);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderResetDeck")) {
					RequestManager.GetInstance ().RequestOrderResetDeck (3);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderAutoDeck")) {
					RequestManager.GetInstance ().RequestOrderAutoDeck (3, DeckData.AUTO.MAXIMAM);
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "CardPictorial")) {
					RequestManager.GetInstance ().RequestCardPictorial ();
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderHealStamina")) {
					RequestManager.GetInstance ().RequestOrderHealStamina ();
				}


				BUTTON_BASE_X += BUTTON_WIDTH;
				BUTTON_BASE_Y = -BUTTON_HEIGHT;

				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PlayerFriends")) {
					RequestManager.GetInstance ().RequestPlayerFriends ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PlayerAcceptFriends")) {
					RequestManager.GetInstance ().RequestPlayerAcceptFriends (true, false);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PlayerRequestFriends")) {
					RequestManager.GetInstance ().RequestPlayerRequestFriends ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "FindAutoFriends")) {
					RequestManager.GetInstance ().RequestFindAutoFriends ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "FindFriendsByName")) {
					RequestManager.GetInstance ().RequestFindFriendsByName ("H", 0, 20);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "FindFriendByPublicId")) {
					RequestManager.GetInstance ().RequestFindFriendByPublicId ("107859264");
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetTheatreVisitorList")) {
					RequestManager.GetInstance ().RequestGetTheatreVisitorList (0);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderVisitFriendTheatre")) {
					RequestManager.GetInstance ().RequestOrderVisitFriendTheatre (79);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderCheerFriendTheatre")) {
					RequestManager.GetInstance ().RequestOrderCheerFriendTheatre (65, 1, 0, 0);
				}

				BUTTON_BASE_X += BUTTON_WIDTH;
				BUTTON_BASE_Y = -BUTTON_HEIGHT;

				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderFriendReq")) {
					List<ulong> ids = new List<ulong> ();
					ids.Add (1);
					ids.Add (4);
					ids.Add (79);
					RequestManager.GetInstance ().RequestOrderFriendReq (ids, PlayerData.FRIEND_REQ_STAT.MUSICAL);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderFriendCancel")) {
					List<ulong> ids = new List<ulong> ();
					ids.Add (1);
					ids.Add (4);
					ids.Add (79);
					RequestManager.GetInstance ().RequestOrderFriendCancel (ids);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderFriendDel")) {
					List<ulong> ids = new List<ulong> ();
					ids.Add (65);
					RequestManager.GetInstance ().RequestOrderFriendDel (ids);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderFriendAccept")) {
					List<ulong> ids = new List<ulong> ();
					ids.Add (65);
					RequestManager.GetInstance ().RequestOrderFriendAccept (ids);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderFriendReject")) {
					List<ulong> ids = new List<ulong> ();
					ids.Add (65);
					RequestManager.GetInstance ().RequestOrderFriendReject (ids);
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "StoryDataList")) {
					RequestManager.GetInstance ().RequestStoryDataList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderStartStory")) {
					RequestManager.GetInstance ().RequestOrderStartStory (DramaData.STORY_TYPE.MEMBER, 110002);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderFinishStory")) {
					RequestManager.GetInstance ().RequestOrderFinishStory (DramaData.STORY_TYPE.MEMBER, 110002);
				}


				BUTTON_BASE_X += BUTTON_WIDTH;
				BUTTON_BASE_Y = -BUTTON_HEIGHT;
				//--------------------------
				//PresentBox
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PresentBoxList")) {
					// The two present box reads use the same 0 and 300 arguments.
					RequestManager.GetInstance ().RequestGetPresentBoxList (0, 300);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PresentBoxLog")) {
					RequestManager.GetInstance ().RequestGetPresentBoxLog (0, 300);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderPresentAccept")) {
					List<ulong> rewardIDList = new List<ulong> ();
					rewardIDList.Add (1);
					rewardIDList.Add (2);
					rewardIDList.Add (4);
					RequestManager.GetInstance ().RequestOrderPresentBoxAccept (rewardIDList);
				}


				//--------------------------
				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetGoodsShopList")) {
					RequestManager.GetInstance ().RequestGetGoodsShopList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetGoodsCommercialList")) {
					RequestManager.GetInstance ().RequestGetGoodsCommercialList ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderBuyGoodsShopItem")) {
					RequestManager.GetInstance ().RequestOrderBuyGoodsShopItem (1, 1);
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PlayerBannerList")) {
					RequestManager.GetInstance ().RequestPlayerBannerList ();
				}
				break;
			case 2:
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "GetTakeOverData")) {
					RequestManager.GetInstance ().RequestGetTakeOverData ();
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderTakeOverUser")) {
					RequestManager.GetInstance ().RequestOrderTakeOverUser ("TAKEOVER_ID", "TAKEOVER_PASSWORD");
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderTutorialMain")) {
					RequestManager.GetInstance ().RequestOrderUpdateTutorialMain (PlayerData.TutorialMainID.MAIN007);
				}
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "OrderTutorialMini")) {
					RequestManager.GetInstance ().RequestOrderUpdateTutorialMini (PlayerData.TutorialMiniID.MINI001);
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				int purchase_uid = 0;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "purchase init")) {
					// Registers this component as both the payment-verify and the purchase
					// listener, which is why the class implements those interfaces. The handlers
					// at the end of the class receive the results.
					purchase_uid = PurchaseService.init (this,this);
				}
				
				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "buyProduct")) {
					PurchaseService.buyProduct ("com.android.theatre.test000");
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "purchase dest")) {
					PurchaseService.dest (purchase_uid);
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "purchase finish")) {
					// Finishes the pending purchase directly, the same call OnPaymentTransaction
					// makes on failure.
					Purchase.finishPurchase ();
				}

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				if (GUI.Button (new Rect (BUTTON_BASE_X, BUTTON_BASE_Y += BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "PushAprove")) {
					if(Singleton<UserStatus>.GetInstance().playerBasic == null)
					{
						Debug.Log("playerBasic null");
						return;
					}
					if(Singleton<UserStatus>.GetInstance().lKey == null)
					{
						Debug.Log("uuid null");
						return;
					}
				}
				

				BUTTON_BASE_Y += BUTTON_HEIGHT;
				BUTTON_BASE_Y += BUTTON_HEIGHT;
				break;
			}
			// Three small page buttons sit at the bottom right of the first camera's pixel area,
			// at x equal to width minus 102, minus 68 and minus 34.
			int DEBUG_BUTTON_WIDTH = 34;
			int DEBUG_BUTTON_HEIGHT = 17;
			if (GUI.Button (new Rect (Camera.allCameras [0].pixelWidth - DEBUG_BUTTON_WIDTH * 3, Camera.allCameras [0].pixelHeight - DEBUG_BUTTON_HEIGHT, DEBUG_BUTTON_WIDTH, DEBUG_BUTTON_HEIGHT), "←")) {
				// Wraps backwards. From page 0, the value -1 is below zero, so page 2 is chosen;
				// from page 2, (2 − 1) % 3 gives 1.
				page_num = ((page_num - 1) < 0) ? page_length - 1 : (page_num - 1) % page_length;
			}
			// Labelled with the current page number; pressing it jumps back to page 0.
			if (GUI.Button (new Rect (Camera.allCameras [0].pixelWidth - DEBUG_BUTTON_WIDTH * 2, Camera.allCameras [0].pixelHeight - DEBUG_BUTTON_HEIGHT, DEBUG_BUTTON_WIDTH, DEBUG_BUTTON_HEIGHT), "" + page_num)) {
				page_num = 0;
			}
			if (GUI.Button (new Rect (Camera.allCameras [0].pixelWidth - DEBUG_BUTTON_WIDTH, Camera.allCameras [0].pixelHeight - DEBUG_BUTTON_HEIGHT, DEBUG_BUTTON_WIDTH, DEBUG_BUTTON_HEIGHT), "→")) {
				// Wraps forwards, so from page 2, 3 % 3 gives 0.
				page_num = ((page_num + 1)) % page_length;
			}
		} while(false);
	}





	//////======================================================================================
	// ここからテスト用に作った通信コード
	//////======================================================================================
	public static void testCreateUser (string _uuid, Ralnezo.CmnAccount acc, CmnAccount.ConnectCallBack cb, int timeout = -1)
	{
		// Builds the request table with type "2", a device description that joins operating
		// system, model and processor with colons, and the given uuid.
		Hashtable table = new Hashtable ();
		String info = SystemInfo.operatingSystem;
		info += ":" + SystemInfo.deviceModel;
		info += ":" + SystemInfo.processorType;
		table.Add ("type", "2");
		table.Add ("info", info);
		table.Add ("uuid", _uuid);

		HttpHandler handler = new HttpHandler ();
		// The JSON table is encrypted in X_OR mode and appended to the URL path, so the whole
		// request travels in the address rather than in a body.
		handler.url = "test/test_create_user/" + Ralnezo.Security.encrypt (Ralnezo.Security.Mode.X_OR, NewJSON.JsonEncode (table));
		// When the caller gives no timeout, the default of -1 is passed through to the handler
		// unchanged.
		handler.timeout = timeout;
		Log.i ("Connecting URL: " + handler.url);
		handler.loaded = (byte[] data) => {
			// The reply is decoded as UTF-8 and parsed with the same X_OR mode that was used for
			// the request.
			String receiveText = System.Text.Encoding.UTF8.GetString (data);
			Ralnezo.Rpc<NetworkTest, int> rpc = new Rpc<NetworkTest, int> (Ralnezo.Security.Mode.X_OR, receiveText);
			// Maps server error codes to callback results: 1 becomes FAILED, 2 becomes SVERROR,
			// and any other positive code becomes INVALID. All three report 500 and return before
			// acc is touched.
			if (rpc.err > 0) {
				if (rpc.err == 1) {
					cb (Ralnezo.CmnAccount.RetMes.FAILED, acc, 500);
				} else if (rpc.err == 2) {
					cb (Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
				} else {
					cb (Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
				}
				return;
			}
			//---------------------
			// アカウントデータ解析
			//---------------------
			if (rpc.data.mL != null && rpc.data.mS != null) {
				acc.login_key = new Ralnezo.CmnAccount.LoginKey (rpc.data.mL);
				acc.session_key = new Ralnezo.CmnAccount.SessionKey (rpc.data.mS);
				cb (Ralnezo.CmnAccount.RetMes.SUCCESS, acc, 200);
			} else {
				cb (Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
			}
		};
		// Transport failures are reported as SVERROR, which LoginCb and TestCreateUserCb both
		// treat as a reason to try again.
		handler.error = (int error_code, HttpHandler handle) => {
			Dorbetor.Log.w ("CmnAccount.create connection error : code " + error_code);
			cb (Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
		};
		Http.connect (handler);
	}
	private static void TestCreateUserCb (Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code)
	{
		// Mirrors CreateCb with two differences. The stored uuid is removed and replaced by the
		// one the server returned, and a server error retries testCreateUser with the static uuid
		// rather than acc.create.
		switch (mes) {
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			PlayerPrefs.DeleteKey (UUIDPrefKey);
			PlayerPrefs.SetString (UUIDPrefKey, acc.login_key.uuid);
			Log.i ("USER製作成功");
			if (is_debugboot) {
				RequestDebugBasic (acc.session_key);
			} else {
				UserStatus.GetInstance ().lKey = acc.login_key;
				UserStatus.GetInstance ().sKey = acc.session_key;
			}
			RequestManager.GetInstance ().RequestPlayerCreate (1, true, false, true);
			is_login = true;
			break;
		// Only SVERROR retries. FAILED is logged, and INVALID falls into default, so in both cases
		// is_login stays false.
		case Ralnezo.CmnAccount.RetMes.FAILED:
			Log.e ("USER製作失敗");
			break;
		case Ralnezo.CmnAccount.RetMes.SVERROR:
			Log.w ("USER製作　連線錯誤 -> 重新連線");
			addTimeout ();
			testCreateUser (uuid, acc, TestCreateUserCb, timeout);
			break;
		default:
			break;
		}
	}
	//////======================================================================================
	// ならなんの関係もないコード
	//////======================================================================================

	#region implemented abstract members of PaymentVerifyInterface

	public void OnUpdateAgeLimitRequest (Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		// These interface callbacks only trace their status; they receive results once the
		// purchase init button has registered this component.
		Purchase.trace ("OnUpdateAgeLimitRequest: "+status);
	}

	public void OnGetSCTL (Purchase.SCTL_REQUEST status, String url, int neterr_code)
	{
		Purchase.trace ("OnGetSCTL: " + status);
	}

	public void OnFindAgeLimitRequest (Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
		Purchase.trace ("OnFindAgeLimitRequest: " + status);
	}

	public void OnProductsListRequest (Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
	{
		Purchase.trace ("OnProductsListRequest: " + status);
	}

	public void OnCouldBuyPaymentFailed (Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, String title, String msg)
	{
		Purchase.trace ("OnCouldBuyPaymentFailed: " + status);
	}

	public void OnPaymentTransaction (Purchase.PAYMENT_TRANSACTION status)
	{
		// A failed transaction is finished at once. PURCHASED and VERIFY trigger nothing further
		// here, and every status ends in a dialog showing it.
		Purchase.trace ("OnPaymentTransaction: " + status);
		switch (status) {
		case Purchase.PAYMENT_TRANSACTION.FAILED:
			Purchase.finishPurchase ();
			break;
		case Purchase.PAYMENT_TRANSACTION.PURCHASED:
		case Purchase.PAYMENT_TRANSACTION.VERIFY:
			break;
		}

		Purchase.showDialog("Purchase","OnPaymentTransaction: "+status);
	}
	public void OnPaymentVerify (PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
		// Traces the verification status and shows it in a dialog. The retry handle passed in is
		// not invoked here.
		Purchase.trace ("OnPaymentVerify: " + status);
		switch(status)
		{
		case PaymentVerify.STATUS_CODE.FAILED:
			break;
		case PaymentVerify.STATUS_CODE.SVERROR:
		case PaymentVerify.STATUS_CODE.INVALID:
			break;
		case PaymentVerify.STATUS_CODE.SUCCESS:
			break;
		}

		Purchase.showDialog("Purchase","OnPaymentVerify: "+status);
	}
	#endregion
	//-------------------------
}
