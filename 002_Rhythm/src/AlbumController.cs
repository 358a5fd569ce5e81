/*
 * Drives the album scene with a per-frame step machine. Nothing runs until a session key exists;
 * then it issues server requests, and once no request is pending it reveals the album UI, plays
 * music and fades in. Each step's entry action runs once, when m_step differs from m_stepHis, and
 * the polling part of Update moves to the next step when the RequestManager reports it is idle.
 * Separately, SetAlbumMode queues display-mode changes and UpdateAlbumMode applies them one at a
 * time, each frame. That can wait for a connection and run a registered callback. Update also
 * mirrors the request state onto the connection indicator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AlbumController : MonoBehaviour {

	public enum MODE
	{
		NO,	//No Mode
		ALBUM,	//Album Mode
		
		MAX
	}

	//-- Album Common --

	//Album Step
	enum STEP
	{
		NO,
		CONNECT,
		ALBUM_MAIN,
		EXIT,
		
		MAX
	}

	//Next Step
	enum ALBUM_MODE_WORK_STEP
	{
		TERM,		//initiate
		CONNECT,	//connecting server
		INIT,		//setup sequence
	}

	//Album Display Common Mode
	public enum ALBUM_MODE
	{
		MAIN = 0,			//MAIN
	}

	private MODE m_mode;
	public MODE Mode { get { return m_mode; } }
	private STEP m_step;
	/// <summary>
	/// Starts at MAX so the first Update sees a change from m_step (NO) and runs the NO entry
	/// request once.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;

	//-- Album Common --

	//-- Album Controll --

	//Album Mode
	private ALBUM_MODE m_albumMode;
	/// <summary>
	/// Setting AlbumMode does not switch immediately; it queues the mode through SetAlbumMode, and
	/// UpdateAlbumMode applies it over later frames.
	/// </summary>
	public ALBUM_MODE AlbumMode {
		get { return m_albumMode; }
		set { SetAlbumMode(value); }
	}

	//Album Prev Mode
	private ALBUM_MODE m_prevAlbumMode;
	public ALBUM_MODE PrevAlbumMode { get { return m_prevAlbumMode; } }
	
	//Album Mode List
	private List<ALBUM_MODE> m_OrderAlbumModeList;
	
	//Album Mode Delegate
	private EventDelegate m_OrderAlbumModeDelegate;

	//Album Mode Step
	private ALBUM_MODE_WORK_STEP m_albumModeStep;

	private int m_baseCount;

	public Transform m_albumBase;

	public bool isTestLogin = false;	//手動でTestLoginを行い出す場合はチェック ※本番用
	
	public StorySceneMain m_storySceneMain;	

	private MenuCommonDisp m_menuCommonDisp;
	private Transform m_header;		//Common Menu Header
	private Transform m_statusDisp;	//Common Menu Base
	private Transform m_footer;		//Common Menu Footer

	private GameObject m_guardMask;	//入力ガードオブジェクト
	
	private TweenPositionDisp m_dispHeader;	//描画:ヘッダー
	private DispTweenCtrl m_dispTensionBase;		//描画:テンション
	private DispTweenCtrl m_dispEpBase;		//描画:AP/EP
	
	private TweenPositionDisp m_dispFooter;	//描画:フッター

	private GameObject m_goConnect;	//Indicator 通信中/Touch無効

	private CheckTouch m_checkTouch;	//入力管理

	private FadeCtrl m_fadeFillter;	//画面フェードコントロールクラス

	/// <summary>
	/// Finds scene objects by name (FadeFillter, GuardMask, UI Root (2D) and children of
	/// m_albumBase), so those must exist at load and m_albumBase must be assigned in the inspector.
	/// It also hides the connection indicator, loads common windows and text resources, and sets up
	/// an empty mode queue before the first Update.
	/// </summary>
	private void Awake()
	{
		// When checked in the inspector, logs in here so that Update, which waits for a session
		// key, can proceed.
		if (isTestLogin)
		{
			Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
		}
		
		Boot.DebugInit(false);

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
		
		
		m_guardMask = GameObject.Find("GuardMask").gameObject;

		m_menuCommonDisp = m_albumBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");

		m_header = m_menuCommonDisp.transform.FindChild("Header");
		m_statusDisp = m_header.transform.SafeFind("StatusBase");
		
		m_footer = m_menuCommonDisp.transform.FindChild("Footer");

		m_dispHeader = m_header.GetSafeComponent<TweenPositionDisp>();
		m_dispEpBase = m_header.SafeFind("EpBase").GetSafeComponent<DispTweenCtrl>();
		m_dispTensionBase = m_header.SafeFind("TensionGageBase").GetSafeComponent<DispTweenCtrl>();
		
		m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

		Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
		Transform IndicatorUI = Utility.FindChild(uiRoot, "Indicator");
		m_goConnect = IndicatorUI.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		//Info: Load CommonWindow
		MonoSingleton<CommonWindow>.GetInstance().Load();
		
		// ここでテキストリソースを読み込む
		Singleton<TextResourceManager>.GetInstance().Load();

		// The queue starts empty and the mode step at TERM, so UpdateAlbumMode does nothing until
		// SetAlbumMode adds an entry.
		m_OrderAlbumModeList = new List<ALBUM_MODE>();

		m_albumMode = ALBUM_MODE.MAIN;
		m_albumModeStep = ALBUM_MODE_WORK_STEP.TERM;

		//Unload AssetBufferManager初期化
		AssetbundleLoader.UnloadUnusedAssets();
	}

	private void Start () {
		// NO is already the default enum value; setting it here makes the starting step explicit.
		m_step = STEP.NO;
	}

	/// <summary>
	/// ボタンクリック不可処理
	/// </summary>
	public bool IsOrderTheaterMode()
	{
		// True while any mode change is queued or still being processed; per the summary, callers
		// use this to refuse button clicks.
		if (m_OrderAlbumModeList.Count > 0)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// CheckTouch Controller Ref
	/// </summary>
	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}
	
	/// <summary>
	/// FadeControll Controller Ref
	/// </summary>
	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	/// <summary>
	/// ひとつ前のステップに戻る
	/// </summary>
	public void SetReturn()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	/// <summary>
	/// INDICATOR表示処理
	/// </summary>
	private void SetDispConnect()
	{
        // Toggles the indicator only when its state differs, so it follows RequestManager's busy
        // flag every frame without repeated SetActive calls.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			if (!m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if (m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Boot : API Request Func
	/// </summary>
	private void SetRequest()
	{
		// In MODE.NO (first boot) it requests basic player data, plus the master tables unless
		// isNoHost is set. In MODE.ALBUM it requests card pictorial data for the MAIN view. Player
		// state is requested in both cases.
		switch(m_mode)
		{
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
			if (!MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
			}
			break;
		case MODE.ALBUM:
			switch (AlbumMode)
			{
			case ALBUM_MODE.MAIN:
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();
				break;
				
			default:
				Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + AlbumMode.ToString());
				break;
			}
			break;
		}

		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
	}
	
	private void Update ()
	{
		// Nothing below runs, including the step machine and mode queue, until a session key
		// exists.
		if (Singleton<UserStatus>.GetInstance().sKey == null)
			return;

		Singleton<YmCmnLib>.GetInstance().Update();

		// Entry actions: each step's setup runs once, on the first frame after m_step changes.
		if (m_step != m_stepHis)
		{
			m_stepHis = m_step;
			
			switch (m_step)
			{
			case STEP.NO:
				SetRequest();
				break;
				
			case STEP.CONNECT:
				SetRequest();
				break;

			case STEP.ALBUM_MAIN:
				// Entering ALBUM_MAIN shows the album base and common menu, then plays the home
				// BGM, shows status and footer, and fades in with zero duration.
				m_albumBase.gameObject.SetActive(true);
				
				m_menuCommonDisp.gameObject.SetActive(true);
				m_menuCommonDisp.Init(false, false, false, false);
				
				m_menuCommonDisp.InitPlayerStateDisp();
				switch (AlbumMode)
				{
				case ALBUM_MODE.MAIN:
					Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");

					m_statusDisp.gameObject.SetActive(true);
					m_dispFooter.Show();
					m_fadeFillter.In(null, 0f);
					break;
					
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + AlbumMode.ToString());
					break;
				}
				break;
				
			default:
				break;
			}
		}
		
		switch (m_step)
		{
		// NO moves to CONNECT and switches to ALBUM mode once the boot requests finish. CONNECT
		// moves to ALBUM_MAIN once the pictorial request finishes. Each change fires the next
		// step's entry action on the following frame.
		case STEP.NO:
			if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				m_mode = MODE.ALBUM;
				
				m_step = STEP.CONNECT;
			}
			
			break;
			
		case STEP.CONNECT:
			if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
			{
				switch (m_mode)
				{
				case MODE.ALBUM:
					m_step = STEP.ALBUM_MAIN;
					break;
				}
			}
			break;

		case STEP.ALBUM_MAIN:
			break;
		}
		
		// Both run every frame once a session key exists, whatever the step.
		UpdateAlbumMode();
		SetDispConnect();
	}

	public void OnClickReturn()
	{
		m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	/// <summary>
	/// 通信完了後のコールバック登録
	/// </summary>
	void SetAlbumModeConnectCallback(EventDelegate.Callback cb_)
	{
		// Wraps the callback in an EventDelegate by target and method name; the target is cast to
		// MonoBehaviour, so the callback must belong to one. A null callback still sets CONNECT,
		// which then only waits for requests to end.
		if (cb_ != null)
		{
			m_OrderAlbumModeDelegate = new EventDelegate();
			m_OrderAlbumModeDelegate.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
		
		m_albumModeStep = ALBUM_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("AlbumMode[Connecting]");

		// The guard mask blocks input until UpdateAlbumMode sees the requests finish in CONNECT.
		m_guardMask.SetActive(true);
	}

	/// <summary>
	/// Check Album Order Work
	/// </summary>
	private void UpdateAlbumMode()
	{
		// Only the head of the queue is handled. A change takes several frames: TERM to INIT (or
		// CONNECT then INIT), then back to TERM.
		if (m_OrderAlbumModeList.Count <= 0)
			return;

		ALBUM_MODE albumMode = m_OrderAlbumModeList[0];
		
		// A queued mode equal to the current one is dropped without any display work.
		if (albumMode == m_albumMode)
		{
			m_OrderAlbumModeList.RemoveAt(0);
			return;
		}
		
		switch (m_albumModeStep)
		{
		case ALBUM_MODE_WORK_STEP.TERM:
			switch (m_albumMode)
			{
			case ALBUM_MODE.MAIN:
				if (m_albumModeStep != ALBUM_MODE_WORK_STEP.CONNECT)
				{
					m_albumModeStep = ALBUM_MODE_WORK_STEP.INIT;
				}
				break;
			}
			break;
			
		case ALBUM_MODE_WORK_STEP.CONNECT:
            // Waits until no request is pending, runs the stored callback once, clears it and
            // lifts the input guard.
            if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				if (m_OrderAlbumModeDelegate != null)
				{
					m_OrderAlbumModeDelegate.Execute();
				}
				
				m_OrderAlbumModeDelegate = null;

				m_albumModeStep = ALBUM_MODE_WORK_STEP.INIT;
				
				m_guardMask.SetActive(false);
			}
			break;
			
		case ALBUM_MODE_WORK_STEP.INIT:
			//Init Sequence
			switch (albumMode)
			{
			case ALBUM_MODE.MAIN:
					
				m_dispHeader.Show();
				m_dispFooter.Show();
				break;
			}
			
			
			// Commits the switch: remembers the previous mode, dequeues the head and returns to
			// TERM for the next entry.
			m_prevAlbumMode = m_albumMode;
			m_albumMode = albumMode;
			
			Singleton<LogCatcher>.GetInstance().Log(string.Concat("TheaterMode: ", m_prevAlbumMode, " -> ", m_albumMode));
			m_OrderAlbumModeList.RemoveAt(0);
			m_albumModeStep = ALBUM_MODE_WORK_STEP.TERM;
			break;
		}
	}
	
	/// <summary>
	/// 次に表示するページを登録
	/// </summary>
	private void SetAlbumMode(ALBUM_MODE mode_)
	{
		// Ignored if it matches the current mode or the last queued one, so repeated sets don't
		// stack; e.g. queue [X] plus X stays [X]. Non-adjacent repeats are still queued.
		if (m_albumMode == mode_)
		{
			return;
		}
		
		if (0 < m_OrderAlbumModeList.Count && mode_ == m_OrderAlbumModeList[m_OrderAlbumModeList.Count - 1])
		{
			return;
		}
		
		m_OrderAlbumModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("TheaterMode[Change Order]:" + m_albumMode + " -> " + mode_);
	}
	
	/// <summary>
	/// シーン遷移待機中かどうか
	/// </summary>
	public bool IsAlbumModeOrder()
	{
		// Same test as IsOrderTheaterMode.
		return (0 < m_OrderAlbumModeList.Count) ? true : false;
	}
}
