/*
 * Runs the game's startup handshake: Awake sets up shared systems, Start picks a server entry from
 * the inspector-chosen IPADDR and asks a Ralnezo.ServerConnector for the real URLs, and
 * ConnectCallBack passes them to Init. Init configures HTTP and asset addresses once, then starts
 * a chain of asynchronous callbacks: the Tellarel plugin session, a Tellarel account lookup that
 * reconciles the UUID stored in PlayerPrefs, and finally a CmnAccount login or account creation.
 * The callbacks share state through static flags and the UserStatus singleton, and Update polls
 * done_init before leaving the scene. Each failed attempt lengthens a shared timeout, and Reboot
 * clears the flags so the chain can restart from the Boot scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boot : MonoBehaviour
{
	/// <summary>
	/// Holds the host actually in use; ServerConnection overwrites it with the table entry, and
	/// ConnectCallBack may replace it with the "host" value from the server response.
	/// </summary>
	public static string ip_addr = "xxx.xxx.xxx.xxx";
	public static string test_ip_addr = "xxx.xxx.xxx.xxx";
	public static string intra_ip_addr = "xxx.xxx.xxx.xxx";
	public static string staging_2_ip_addr = "xxx.xxx.xxx.xxx";
	public static string staging_3_ip_addr = "xxx.xxx.xxx.xxx";
	public static string intra_3_ip_addr = "xxx.xxx.xxx.xxx";
	public static string intra_4_ip_addr = "xxx.xxx.xxx.xxx";
	public static string intra_2_ip_addr = "192.168.209.17";
	public static string cloud_ip_addr = "xxx.xxx.xxx.xxx";
	public static string qa_ip_addr = "qa.example";
	public static string staging_ip_addr = "xxx.xxx.xxx.xxx";
	public static string final_ip_addr = "game.example";

	/// <summary>
	/// Each member's numeric value is an index into ip_addr_tbl, so the two must stay in the same
	/// order; for example, Local is 8 and selects test_ip_addr.
	/// </summary>
	public enum IPADDR
	{
		Final = 0,
		Staging,
		QA,
		Cloud,
		Intra2,
		Staging2,
		Staging3,
		Intra,
		Local,
		Intra3,
		Intra4
	}

	/// <summary>
	/// Built from the string fields' values when the type initializes, so reassigning one of those
	/// fields later does not change the table.
	/// </summary>
	private static string[] ip_addr_tbl = new string[]
	{
		final_ip_addr,
		staging_ip_addr,
		qa_ip_addr,
		cloud_ip_addr,
		intra_2_ip_addr,
		staging_2_ip_addr,
		staging_3_ip_addr,
		intra_ip_addr,
		test_ip_addr,
		intra_3_ip_addr,
		intra_4_ip_addr
	};

	/// <summary>
	/// Set in the inspector; ServerConnection and the fallback branch of ConnectCallBack cast it to
	/// an int to index ip_addr_tbl.
	/// </summary>
	public Boot.IPADDR IPAddrType;


    /// <summary>
    /// These three URLs are cleared and refilled by ConnectCallBack on every successful server
    /// lookup, before they are passed to Init.
    /// </summary>
    public static string assetbundle_url = null;
    public static string adx_url = null;
    public static string base_url = null;

	private string AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";

	/// <summary>
	/// mL and mS are read back through rpc.data in testCreateUser, where both must be non-null for
	/// the test account creation to count as a success.
	/// </summary>
	private Ralnezo.CmnAccount.LoginKey mL = new Ralnezo.CmnAccount.LoginKey();

	private Ralnezo.CmnAccount.SessionKey mS = new Ralnezo.CmnAccount.SessionKey();

	/// <summary>
	/// When true, LoginDorbetorSystem skips the server and installs empty keys; enableHost sets it
	/// to the inverse of its argument.
	/// </summary>
	private static bool is_nohost = false;

	/// <summary>
	/// The scene Update loads once startup finishes; ConnectCallBack also loads it directly when
	/// the server reports maintenance.
	/// </summary>
	private static string next_scene = "Title";

	public bool deleteClientMaster;

	/// <summary>
	/// Copied from deleteClientMaster in Awake; Init then deletes the locally stored master records
	/// when it is set.
	/// </summary>
	public static bool bStaticMstDelete = false;

	/// <summary>
	/// Per-request timeout in seconds, shared by every login, create and lookup call; addTimeout
	/// increases it after each failure and Reboot does not reset it.
	/// </summary>
	private static int timeout = 15;

	/// <summary>
	/// Set by LoginDorbetorSystem as soon as the login or create request is issued, not when it
	/// completes, and also on the maintenance branch of FindTellarelCb; Update waits on it.
	/// </summary>
	private static bool done_init = false;

	/// <summary>
	/// Only a successful LoginCb sets this, and isDoneLogin exposes it.
	/// </summary>
	private static bool done_login = false;

	/// <summary>
	/// Guards Init so that a second call only logs a warning; Reboot clears it to allow a fresh
	/// Init.
	/// </summary>
	private static bool is_init = false;

	/// <summary>
	/// Chosen by Init's is_debug argument; when set, the success callbacks fetch player basics
	/// through RequestDebugBasic instead of storing the keys directly.
	/// </summary>
	private static bool is_debugboot = false;

	private static bool is_cache = false;

	public GameObject m_goUIRoot;

	private static readonly string UUIDPrefKey = "GaiaUserUUID";

	public static readonly string NotificationKey = "NotificationKey";

	/// <summary>
	/// Loaded from PlayerPrefs in Start; when it is non-empty, login failures fall back to
	/// testCreateUser with this same UUID instead of rebooting.
	/// </summary>
	public static string uuid = string.Empty;

	private static bool push_start = false;

	private static bool is_tutorialSkip = false;

	public static string GetBaseUrl(string _ip)
	{
		return "http://" + _ip + "/symfony/web/app.php/";
	}

	public static string GetAdxUrl(string _ip)
	{
		return "http://" + _ip + "/contents/asset/";
	}

	public static string GetAssetBundleUrl(string _ip)
	{
		return "http://" + _ip + "/contents/asset/AssetBundles/";
	}

	/// <summary>
	/// Connects straight to a fixed table entry: Local selects test_ip_addr and the default selects
	/// intra_ip_addr.
	/// </summary>
	public static void DebugInit(bool isLocalHost = false)
	{
		Boot.DebugServerConnection(isLocalHost ? Boot.IPADDR.Local : Boot.IPADDR.Intra);
	}

	/// <summary>
	/// Derives all three URLs from one host and always starts a non-debug boot.
	/// </summary>
	public static void InitByIP(string url)
	{
		Boot.Init(Boot.GetBaseUrl(url), Boot.GetAdxUrl(url), Boot.GetAssetBundleUrl(url), false);
	}

	/// <summary>
	/// The ordering matters: the HTTP layer is destroyed and recreated after base_url is set, so
	/// the new connector uses the new base. The Tellarel login starts only after the asset and
	/// master setup are done.
	/// </summary>
	public static void Init(string url, string adx_url, string assetbundle_url, bool is_debug = false)
	{
		if (Boot.is_init)
		{
			Dorbetor.Log.w("already call Boot.Init", new object[0]);
			return;
		}
		Boot.is_debugboot = is_debug;
		Boot.is_init = true;
		Dorbetor.Log.level(Dorbetor.Log.LEVEL.VERBOSE);
		Dorbetor.Scene.Init(null);
		BackgroundSystem.Init();
		AllBtnControllSystem.Init();
		Dorbetor.Http.base_url = url;
		Dorbetor.Http.Destroy();
		Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
		AdxFileManager.GetInstance(true).SetupIP(adx_url);
		if (Boot.bStaticMstDelete)
		{
			MonoSingleton<MasterManager>.GetInstance().DeleteMasterRecode();
		}
		Boot.LoginTellarelSystem();
	}

	/// <summary>
	/// With the default argument this turns host mode off, so a bare call to enableHost() makes the
	/// login offline.
	/// </summary>
	public static void enableHost(bool is_enable = false)
	{
		Boot.is_nohost = !is_enable;
	}

	public static bool isDoneInit()
	{
		return Boot.done_init;
	}

	public static bool isDoneLogin()
	{
		return Boot.done_login;
	}

	public static bool isCache
	{
		get
		{
			return Boot.is_cache;
		}
		set
		{
			Boot.is_cache = value;
		}
	}

	/// <summary>
	/// Resets the startup flags, the HTTP layer and the session key so that reloading the Boot
	/// scene can run Init again. The timeout, debug mode and host mode are kept.
	/// </summary>
	public static void Reboot()
	{
		Boot.done_init = (Boot.done_login = (Boot.is_init = (Boot.push_start = false)));
		Dorbetor.Http.Destroy();
		Singleton<UserStatus>.GetInstance().sKey = null;
	}

	/// <summary>
	/// A stored UUID means an existing player, so it logs in; otherwise it creates an account, and
	/// CreateCb later saves the new UUID. In no-host mode it fabricates empty keys instead.
	/// </summary>
	private static void LoginDorbetorSystem(Tellarel.TellarelAccount tellarelAcc = null)
	{
		Ralnezo.CmnAccount cmnAccount = new Ralnezo.CmnAccount(tellarelAcc);
		if (!Boot.is_nohost)
		{
			if (PlayerPrefs.HasKey(Boot.UUIDPrefKey))
			{
				cmnAccount.login_key.uuid = PlayerPrefs.GetString(Boot.UUIDPrefKey);
				Dorbetor.Log.i("登入開始 uuid：" + cmnAccount.login_key.uuid, new object[0]);
				cmnAccount.login(new Ralnezo.CmnAccount.ConnectCallBack(Boot.LoginCb), Boot.timeout);
			}
			else
			{
				Dorbetor.Log.i("USER創建新帳號", new object[0]);
				cmnAccount.create(new Ralnezo.CmnAccount.ConnectCallBack(Boot.CreateCb), Boot.timeout);
			}
		}
		else
		{
			Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey();
			Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
			MonoSingleton<RequestManager>.GetInstance().isNoHost = true;
		}
		// Setting this before the asynchronous callbacks return lets Update leave the scene while
		// the login is still in flight.
		Boot.done_init = true;
	}

	/// <summary>
	/// The listener receives the plugin's landing result in AfterLoginTellarel, which unregisters
	/// itself after use.
	/// </summary>
	private static void LoginTellarelSystem()
	{
		TellarelPluginManager.AddListener(new TellarelPluginManager.CallbackResponse(Boot.AfterLoginTellarel));
		MonoSingleton<TellarelPluginManager>.GetInstance().callonLanding(true);
	}

	/// <summary>
	/// Extracts the Tellarel session from the plugin reply and looks up the matching account. If
	/// the SDK was closed and no session was ever stored, it reopens the landing and keeps the
	/// listener registered.
	/// </summary>
	private static void AfterLoginTellarel(string result)
	{
		UnityEngine.Debug.Log("LoginTellarelSystem response: " + result);
		string text = "session:";
		if (result.Contains(text))
		{
			// Removes the first eight characters, so "session:abc123" becomes "abc123".
			result = result.Substring(text.Length, result.Length - text.Length);
		}
		else if (result.Contains("close SDK"))
		{
			if (Singleton<UserStatus>.GetInstance().tellarelSession == string.Empty)
			{
				MonoSingleton<TellarelPluginManager>.GetInstance().callonLanding(true);
				return;
			}
			// Reuses the session stored by an earlier call when the SDK is closed.
			result = Singleton<UserStatus>.GetInstance().tellarelSession;
		}
		Singleton<UserStatus>.GetInstance().tellarelSession = result;
		Tellarel.TellarelAccount tellarelAccount = new Tellarel.TellarelAccount();
		tellarelAccount.FindUser(result, new Tellarel.TellarelAccount.ConnectCallBack(Boot.FindTellarelCb), Boot.timeout);
		TellarelPluginManager.RemoveListener(new TellarelPluginManager.CallbackResponse(Boot.AfterLoginTellarel));
	}

	/// <summary>
	/// Adds 10 seconds per failure, capped at 120; from the starting 15 it goes 25, 35 and so on up
	/// to 115, and the eleventh failure reaches the cap.
	/// </summary>
	private static void addTimeout()
	{
		Boot.timeout += 10;
		if (Boot.timeout > 120)
		{
			Boot.timeout = 120;
		}
	}

	/// <summary>
	/// Handles the CmnAccount login result. Success stores or verifies the keys and marks the login
	/// done. Failure offers a re-creation under the stored UUID, or reboots when there is none.
	/// Server errors are split by net_err_code.
	/// </summary>
	private static void LoginCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code)
	{
		switch (mes)
		{
		case Ralnezo.CmnAccount.RetMes.SUCCESS:
			Dorbetor.Log.i("登入成功", new object[0]);
			if (Boot.is_debugboot)
			{
				Boot.RequestDebugBasic(acc.session_key);
			}
			else
			{
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}
			Boot.done_login = true;
			AppsFlyer.trackRichEvent("ican_login", new Dictionary<string, string>
			{
				{
					"value",
					MonoSingleton<TellarelPluginManager>.GetInstance().GetServerId
				}
			});
			break;
		case Ralnezo.CmnAccount.RetMes.FAILED:
			Dorbetor.Log.w("登入失敗", new object[0]);
			Boot.addTimeout();
			if (Boot.uuid.Length > 0)
			{
				string title = "繼承結束";
				string msg = "資料繼承結束。\n請確認資料繼承的裝置。";
				SystemDialogController.GetInstance().Open(title, msg);
				SystemDialogController.GetInstance().SetBtn("創建新帳號開始遊戲", delegate
				{
					Boot.testCreateUser(Boot.uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(Boot.TestCreateUserCb), Boot.timeout);
				}, null, null);
			}
			else
			{
				Boot.Reboot();
				Dorbetor.Scene.LoadLevel("Boot", false);
			}
			break;
		case Ralnezo.CmnAccount.RetMes.SVERROR:
			Dorbetor.Log.w("登入連線錯誤 -> 重新連線", new object[0]);
			Boot.addTimeout();
			// Codes 0 and 200 show a retry dialog that repeats the same login, 1003 and 503 switch
			// to maintenance, and any other code falls through to re-creation or a reboot.
			if (net_err_code == 0 || net_err_code == 200)
			{
				string title2 = "連線錯誤";
				string msg2 = "連線錯誤。\n請確認連線状況。";
				SystemDialogController.GetInstance().Open(title2, msg2);
				SystemDialogController.GetInstance().SetBtn("重試", delegate
				{
					acc.login(new Ralnezo.CmnAccount.ConnectCallBack(Boot.LoginCb), Boot.timeout);
				}, null, null);
			}
			else if (net_err_code == 1003 || net_err_code == 503)
			{
				TitleController.SetMentenanceMode();
			}
			else if (Boot.uuid.Length > 0)
			{
				Boot.testCreateUser(Boot.uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(Boot.TestCreateUserCb), Boot.timeout);
			}
			else
			{
				Boot.Reboot();
				Dorbetor.Scene.LoadLevel("Boot", false);
			}
			break;
		}
	}

	/// <summary>
	/// Result of creating a brand-new account. On success the UUID is persisted first, so the next
	/// boot logs in instead of creating again, and the Tellarel account is then linked via
	/// CreateTellarelCb.
	/// </summary>
	private static void CreateCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code)
	{
		if (mes != Ralnezo.CmnAccount.RetMes.SUCCESS)
		{
			if (mes != Ralnezo.CmnAccount.RetMes.FAILED)
			{
				if (mes == Ralnezo.CmnAccount.RetMes.SVERROR)
				{
					Dorbetor.Log.w("USER製作　連線錯誤 -> 重新連線", new object[0]);
					Boot.addTimeout();
					if (net_err_code == 0 || net_err_code == 200)
					{
						string title = "連線錯誤";
						string msg = "連線錯誤。\n請確認連線状況。";
						SystemDialogController.GetInstance().Open(title, msg);
						SystemDialogController.GetInstance().SetBtn("重試", delegate
						{
							acc.create(new Ralnezo.CmnAccount.ConnectCallBack(Boot.CreateCb), Boot.timeout);
						}, null, null);
					}
					else if (net_err_code == 1003 || net_err_code == 503)
					{
						TitleController.SetMentenanceMode();
					}
					else
					{
						// Unrecognised error codes retry the creation at once, with no dialog,
						// using the grown timeout.
						acc.create(new Ralnezo.CmnAccount.ConnectCallBack(Boot.CreateCb), Boot.timeout);
					}
				}
			}
			else
			{
				Dorbetor.Log.e("USER製作失敗", new object[0]);
				Boot.Reboot();
				Dorbetor.Scene.LoadLevel("Boot", false);
			}
		}
		else
		{
			PlayerPrefs.SetString(Boot.UUIDPrefKey, acc.login_key.uuid);
			Dorbetor.Log.i("USER製作成功", new object[0]);
			if (Boot.is_debugboot)
			{
				Boot.RequestDebugBasic(acc.session_key);
			}
			else
			{
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}
			// acc.tellarelAcc is the Tellarel account passed into the CmnAccount constructor by
			// LoginDorbetorSystem.
			acc.tellarelAcc.CreateUser(acc.login_key.uuid, Singleton<UserStatus>.GetInstance().tellarelSession, new Tellarel.TellarelAccount.ConnectCallBack(Boot.CreateTellarelCb), Boot.timeout);
		}
	}

	/// <summary>
	/// After a successful lookup, it makes the UUID in PlayerPrefs agree with the one on the
	/// Tellarel account before logging in, so LoginDorbetorSystem's HasKey check picks the right
	/// path.
	/// </summary>
	private static void FindTellarelCb(Tellarel.TellarelAccount.RetMes mes, Tellarel.TellarelAccount acc, int net_err_code)
	{
		switch (mes)
		{
		case Tellarel.TellarelAccount.RetMes.SUCCESS:
		{
			Singleton<UserStatus>.GetInstance().tellarelAccount = acc.TellarelAcc;
			Debug.Log(string.Format("FindTellarelCb : uuid => {0} account => {1}", acc.TellarelAcc.uuid, acc.TellarelAcc.account));

			string savedUUID = PlayerPrefs.HasKey(Boot.UUIDPrefKey) ? PlayerPrefs.GetString(Boot.UUIDPrefKey) : string.Empty;
			if (!string.IsNullOrEmpty(savedUUID))
			{
				if (!string.IsNullOrEmpty(acc.TellarelAcc.uuid))
				{
					// A different UUID means another player's data, so all preferences are wiped
					// before the account's UUID is stored.
					if (!savedUUID.Equals(acc.TellarelAcc.uuid))
					{
						PlayerPrefs.DeleteAll();
					}
					PlayerPrefs.DeleteKey(Boot.UUIDPrefKey);
					PlayerPrefs.SetString(Boot.UUIDPrefKey, acc.TellarelAcc.uuid);
				}
				else
				{
					// The account has no UUID, so local data is cleared and LoginDorbetorSystem
					// will create a fresh account.
					PlayerPrefs.DeleteAll();
					PlayerPrefs.DeleteKey(Boot.UUIDPrefKey);
				}
			}
			else if (!string.IsNullOrEmpty(acc.TellarelAcc.uuid))
			{
				PlayerPrefs.SetString(Boot.UUIDPrefKey, acc.TellarelAcc.uuid);
			}
			PlayerPrefs.Save();

			AppsFlyer.setCustomerUserID(acc.TellarelAcc.account);
			AppsFlyer.trackRichEvent("ican_register", new Dictionary<string, string>
			{
				{
					"value",
					"true"
				}
			});
			Boot.LoginDorbetorSystem(acc);
			break;
		}
		case Tellarel.TellarelAccount.RetMes.SVERROR:
			Dorbetor.Log.w("找尋Wecan製作　連線錯誤 -> 重新連線", new object[0]);
			Boot.addTimeout();
			if (net_err_code == 0 || net_err_code == 200)
			{
				string title = "連線錯誤";
				string msg = "連線錯誤。\n請確認連線状況。";
				SystemDialogController.GetInstance().Open(title, msg);
				SystemDialogController.GetInstance().SetBtn("重試", delegate
				{
					acc.FindUser(Singleton<UserStatus>.GetInstance().tellarelSession, new Tellarel.TellarelAccount.ConnectCallBack(Boot.FindTellarelCb), Boot.timeout);
				}, null, null);
			}
			else if (net_err_code == 1003 || net_err_code == 503)
			{
				TitleController.SetMentenanceMode();
				// Marks startup as done so Update can move on to the next scene under maintenance
				// mode.
				Boot.done_init = true;
			}
			else
			{
				acc.FindUser(Singleton<UserStatus>.GetInstance().tellarelSession, new Tellarel.TellarelAccount.ConnectCallBack(Boot.FindTellarelCb), Boot.timeout);
			}
			break;
		}
	}

	/// <summary>
	/// Final step of a new-account flow; on success it requests the player record from the server.
	/// </summary>
	private static void CreateTellarelCb(Tellarel.TellarelAccount.RetMes mes, Tellarel.TellarelAccount acc, int net_err_code)
	{
		if (mes != Tellarel.TellarelAccount.RetMes.SUCCESS)
		{
			if (mes == Tellarel.TellarelAccount.RetMes.SVERROR)
			{
				Dorbetor.Log.w("Wecan帳號製作　連線錯誤 -> 重新連線", new object[0]);
				Boot.addTimeout();
				if (net_err_code == 0 || net_err_code == 200)
				{
					string title = "連線錯誤";
					string msg = "連線錯誤。\n請確認連線状況。";
					SystemDialogController.GetInstance().Open(title, msg);
					SystemDialogController.GetInstance().SetBtn("重試", delegate
					{
						acc.CreateUser(PlayerPrefs.GetString(Boot.UUIDPrefKey), Singleton<UserStatus>.GetInstance().tellarelSession, new Tellarel.TellarelAccount.ConnectCallBack(Boot.CreateTellarelCb), Boot.timeout);
					}, null, null);
				}
				else if (net_err_code == 1003 || net_err_code == 503)
				{
					TitleController.SetMentenanceMode();
				}
				else
				{
					acc.CreateUser(PlayerPrefs.GetString(Boot.UUIDPrefKey), Singleton<UserStatus>.GetInstance().tellarelSession, new Tellarel.TellarelAccount.ConnectCallBack(Boot.CreateTellarelCb), Boot.timeout);
				}
			}
		}
		else
		{
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1, false, false, true, false);
			AppsFlyer.trackRichEvent("ican_active", new Dictionary<string, string>
			{
				{
					"value",
					MonoSingleton<TellarelPluginManager>.GetInstance().GetServerId
				}
			});
		}
	}

	/// <summary>
	/// Fetches player basics for a debug boot. Any positive httpcode or app error retries through
	/// recon, and only a clean reply stores the keys and data.
	/// </summary>
	private static void RequestDebugBasic(Ralnezo.CmnAccount.SessionKey skey)
	{
		// Captured when the request is made, not when the reply arrives, so localTime reflects the
		// request time in whole seconds.
		int local_time = (int)Time.realtimeSinceStartup;
		MonoSingleton<RequestManager>.GetInstance().connectStd<PlayerData.Basic>("player_basic", skey, false, delegate( PlayerData.Basic dat, RequestManager.ErrorResponse err, int httpcode, RequestManager.Reconnector recon)
		{
			if (httpcode > 0)
			{
				Dorbetor.Log.w("network error:" + httpcode.ToString(), new object[0]);
				recon();
			}
			else if (err != null)
			{
				Dorbetor.Log.w("app error:" + err, new object[0]);
				recon();
			}
			else
			{
				dat.localTime = local_time;
				Ralnezo.CmnAccount.LoginKey loginKey = new Ralnezo.CmnAccount.LoginKey();
				// The login key is built from the UUID loaded at Start, not from the account
				// object.
				loginKey.uuid = Boot.uuid;
				Singleton<UserStatus>.GetInstance().lKey = new Ralnezo.CmnAccount.LoginKey(loginKey);
				Singleton<UserStatus>.GetInstance().sKey = skey;
				Singleton<UserStatus>.GetInstance().playerBasic = dat;
			}
		}, 15);
	}

	/// <summary>
	/// Repeats the system setup that Init also performs, so the Boot scene works before any server
	/// connection.
	/// </summary>
	private void Awake()
	{
		QualitySettings.SetQualityLevel(-1, true);
		Application.targetFrameRate = 60;
		Dorbetor.Log.level(Dorbetor.Log.LEVEL.VERBOSE);
		Dorbetor.Scene.Init(null);
		BackgroundSystem.Init();
		AllBtnControllSystem.Init();
		MonoSingleton<RequestManager>.GetInstance().NowRebootSeq(false);
		// Copies the inspector value into the static flag before Start can lead to Init, which
		// reads it.
		Boot.bStaticMstDelete = this.deleteClientMaster;
		Singleton<OptionMenuData>.GetInstance().InitData();
	}

	private void Start()
	{
		if (PlayerPrefs.HasKey(Boot.UUIDPrefKey))
		{
			Boot.uuid = PlayerPrefs.GetString(Boot.UUIDPrefKey);
		}
		this.ServerConnection();
		// The mask camera is optional; its clear colour is set only when the child exists under
		// the sound manager.
		Transform transform = AdxSoundManager.GetInstance(true).transform.FindChild("MaskCamera");
		if (transform != null)
		{
			transform.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
		}
		AppsFlyer.setAppsFlyerKey(this.AppsFlyerKey);
		AppsFlyer.setAppID("com.example.game");
		AppsFlyer.init(this.AppsFlyerKey, "AppsFlyerTrackerCallbacks");
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null).HandleNotificationOpened(new OneSignal.NotificationOpened(Boot.HandleNotificationOpened)).EndInit();
		OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;
	}

	/// <summary>
	/// Runs every frame once init is done and sound is ready, so the scene load is requested
	/// repeatedly until the scene changes.
	/// </summary>
	private void Update()
	{
		if (Boot.isDoneInit() && AdxSoundManager.GetInstance(true).IsReady)
		{
			if (!Boot.is_tutorialSkip)
			{
				Dorbetor.Scene.LoadLevel(Boot.next_scene, false);
			}
			else
			{
				Dorbetor.Scene.LoadLevel("TutorialSkip", false);
			}
		}
	}

	/// <summary>
	/// Enables host mode before building URLs, so the debug path always talks to a server.
	/// </summary>
	public static void DebugServerConnection(Boot.IPADDR _ip_type)
	{
		Boot.enableHost(true);
		Boot.InitByIP(Boot.ip_addr_tbl[(int)_ip_type]);
	}

	/// <summary>
	/// Picks the inspector-selected host, points HTTP at it, and asks the connector for the final
	/// addresses; the Retry dialog in ConnectCallBack calls this again.
	/// </summary>
	private void ServerConnection()
	{
		Boot.ip_addr = Boot.ip_addr_tbl[(int)this.IPAddrType];
		Dorbetor.Http.base_url = "http://" + Boot.ip_addr + "/symfony/web/app.php/";
		Dorbetor.Http.Destroy();
		Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
		Ralnezo.ServerConnector serverConnector = new Ralnezo.ServerConnector();
		serverConnector.connections(new Ralnezo.ServerConnector.ConnectCallBack(this.ConnectCallBack), -1);
	}

	/// <summary>
	/// Prefers the addresses returned by the server hash and falls back to deriving all three from
	/// the table host when no base URL came back.
	/// </summary>
	private void ConnectCallBack(Ralnezo.ServerConnector.RetMes mes, Ralnezo.ServerConnector scon, int net_err_code)
	{
		UnityEngine.Debug.Log(mes);
		if (mes == Ralnezo.ServerConnector.RetMes.SUCCESS)
		{
			Boot.base_url = null;
			Boot.assetbundle_url = null;
			Boot.adx_url = null;
			if (!string.IsNullOrEmpty(scon.ResultBaseUrl))
			{
				Boot.base_url = scon.ResultBaseUrl;
				Hashtable returnHash = scon.ReturnHash;
				Boot.ip_addr = returnHash["host"].ToString();
				Boot.assetbundle_url = returnHash["assetbundle_url"].ToString();
				Boot.adx_url = returnHash["adx_url"].ToString();
				Dorbetor.Log.d("連線至:" + scon.ResultBaseUrl, new object[0]);
				Dorbetor.Log.d("adx:" + Boot.adx_url, new object[0]);
				Dorbetor.Log.d("assetbundle:" + Boot.assetbundle_url, new object[0]);
				Dorbetor.Log.d("ip_adress:" + Boot.ip_addr, new object[0]);
			}
			else
			{
				Boot.ip_addr = Boot.ip_addr_tbl[(int)this.IPAddrType];
				Boot.base_url = Boot.GetBaseUrl(Boot.ip_addr);
				Boot.assetbundle_url = Boot.GetAssetBundleUrl(Boot.ip_addr);
				Boot.adx_url = Boot.GetAdxUrl(Boot.ip_addr);
			}
			Boot.Init(Boot.base_url, Boot.adx_url, Boot.assetbundle_url, false);
		}
		else if (mes == Ralnezo.ServerConnector.RetMes.SVERROR)
		{
			if (net_err_code == 1003 || net_err_code == 503)
			{
				TitleController.SetMentenanceMode();
				Dorbetor.Scene.LoadLevel(Boot.next_scene, false);
			}
			else
			{
				string title = "連線錯誤";
				string msg = "連線錯誤。\n請確認連線状況。";
				SystemDialogController.GetInstance().Open(title, msg);
				SystemDialogController.GetInstance().SetBtn("重試", new SystemDialogController.CallBack(this.ServerConnection), null, null);
			}
		}
	}

	/// <summary>
	/// Sends a test account-creation request that reuses an existing UUID. The device info is
	/// formatted as operatingSystem:deviceModel:processorType, JSON-encoded, passed through X_OR,
	/// and appended to the URL path.
	/// </summary>
	public static void testCreateUser(string _uuid, Ralnezo.CmnAccount acc, Ralnezo.CmnAccount.ConnectCallBack cb, int timeout = -1)
	{
		Hashtable hashtable = new Hashtable();
		string text = SystemInfo.operatingSystem;
		text = text + ":" + SystemInfo.deviceModel;
		text = text + ":" + SystemInfo.processorType;
		hashtable.Add("type", "2");
		hashtable.Add("info", text);
		hashtable.Add("uuid", _uuid);
		Dorbetor.HttpHandler httpHandler = new Dorbetor.HttpHandler();
		httpHandler.url = "test/test_create_user/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(hashtable));
		httpHandler.timeout = timeout;
		Dorbetor.Log.i("Connecting URL: " + httpHandler.url, new object[0]);
		httpHandler.loaded = delegate(byte[] data)
		{
			string @string = System.Text.Encoding.UTF8.GetString(data);
			// The reply's err code maps as follows: 1 means FAILED, 2 means SVERROR, and any other
			// positive value means INVALID. Every failure is reported with code 500.
			Ralnezo.Rpc<Boot, int> rpc = new Ralnezo.Rpc<Boot, int>(Ralnezo.Security.Mode.X_OR, @string, (Ralnezo.Security.RSAKey)null);
			if (rpc.err > 0)
			{
				if (rpc.err == 1)
				{
					cb(Ralnezo.CmnAccount.RetMes.FAILED, acc, 500);
				}
				else if (rpc.err == 2)
				{
					cb(Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
				}
				else
				{
					cb(Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
				}
			}
			else if (rpc.data.mL != null && rpc.data.mS != null)
			{
				acc.login_key = new Ralnezo.CmnAccount.LoginKey(rpc.data.mL);
				acc.session_key = new Ralnezo.CmnAccount.SessionKey(rpc.data.mS);
				cb(Ralnezo.CmnAccount.RetMes.SUCCESS, acc, 200);
			}
			else
			{
				cb(Ralnezo.CmnAccount.RetMes.INVALID, acc, 500);
			}
		};
		httpHandler.error = delegate(int error_code, Dorbetor.HttpHandler handle)
		{
			Dorbetor.Log.w("CmnAccount.create connection error : code " + error_code, new object[0]);
			// A 503 switches to maintenance without invoking cb, so the caller's chain stops
			// there.
			if (error_code == 503)
			{
				TitleController.SetMentenanceMode();
			}
			else
			{
				cb(Ralnezo.CmnAccount.RetMes.SVERROR, acc, 500);
			}
		};
		Dorbetor.Http.connect(httpHandler);
	}

	/// <summary>
	/// Works like CreateCb, but also treats 500 as a dialog case. Since testCreateUser reports
	/// every server error as 500, a server error here always shows the retry dialog.
	/// </summary>
	private static void TestCreateUserCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int net_err_code)
	{
		if (mes != Ralnezo.CmnAccount.RetMes.SUCCESS)
		{
			if (mes != Ralnezo.CmnAccount.RetMes.FAILED)
			{
				if (mes == Ralnezo.CmnAccount.RetMes.SVERROR)
				{
					Dorbetor.Log.w("USER製作　連線錯誤 -> 重新連線", new object[0]);
					Boot.addTimeout();
					if (net_err_code == 0 || net_err_code == 200 || net_err_code == 500)
					{
						string title = "連線錯誤";
						string msg = "連線錯誤。\n請確認連線状況。";
						SystemDialogController.GetInstance().Open(title, msg);
						SystemDialogController.GetInstance().SetBtn("重試", delegate
						{
							Boot.testCreateUser(Boot.uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(Boot.TestCreateUserCb), Boot.timeout);
						}, null, null);
					}
					else if (net_err_code == 1003 || net_err_code == 503)
					{
						TitleController.SetMentenanceMode();
					}
					else
					{
						Boot.testCreateUser(Boot.uuid, acc, new Ralnezo.CmnAccount.ConnectCallBack(Boot.TestCreateUserCb), Boot.timeout);
					}
				}
			}
			else
			{
				Dorbetor.Log.e("USER製作失敗", new object[0]);
				Boot.Reboot();
				Dorbetor.Scene.LoadLevel("Boot", false);
			}
		}
		else
		{
			PlayerPrefs.SetString(Boot.UUIDPrefKey, acc.login_key.uuid);
			Dorbetor.Log.i("USER製作成功", new object[0]);
			if (Boot.is_debugboot)
			{
				Boot.RequestDebugBasic(acc.session_key);
			}
			else
			{
				Singleton<UserStatus>.GetInstance().lKey = acc.login_key;
				Singleton<UserStatus>.GetInstance().sKey = acc.session_key;
			}
			// The player record is requested directly, because this path does not link a Tellarel
			// account.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(1, false, false, true, false);
		}
	}

	private static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{
	}
}
