/*
 * Runs the trophy screen. Awake caches the scene UI objects and loads the common window and text
 * resources. Update waits until the user status has a login key, then steps through NO, CONNECT
 * and TROPHY_MAIN. Entering NO or CONNECT issues player requests, and each of those steps advances
 * once RequestManager reports no request in flight. Entering TROPHY_MAIN shows the trophy base and
 * menu UI and fades in. Separately, mode changes are queued by the TrophyMode setter and applied
 * one per pass by UpdateTrophyMode, and the connecting indicator is synced every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using DorviTra = YmCmnLib;

public class TrophyController : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake runs, because Awake looks up MenuCommonDisp beneath it.
    /// </summary>
    public TrophyBaseCtrl m_trophyBase;

    ////////////////////////////////////////////////////////////
    // enum
    public enum MODE
    {
        NO = 0,
        TROPHY,

        MAX,            // 使ってはいけない
    }

    enum STEP
    {
        NO = 0,
        CONNECT,
        TROPHY_MAIN,
        EXIT,

        MAX
    }
    public enum TROPHY_MODE
    {
        MAIN = 0,
    }
    enum TROPHY_MODE_WORK_STEP
    {
        TERM = 0,
        CONNECT,
        INIT,
    }

    ////////////////////////////////////////////////////////////
    // public
    public TROPHY_MODE TrophyMode
    {
        get { return m_trophyMode; }
        // The setter does not switch at once. It queues the mode, and UpdateTrophyMode applies it
        // over later frames.
        set { SetTrophyMode(value); }
    }

    public TROPHY_MODE PrevTrophyMode
    {
        get { return m_prevTrophyMode; }
    }
    public MODE Mode
    {
        get { return m_mode; }
    }
    ////////////////////////////////////////////////////////////
    // 参照系
    private MODE m_mode = MODE.NO;
    private STEP m_step;
    /// <summary>
    /// This starts at MAX so that the first Update sees a change to NO and runs that step's entry
    /// action.
    /// </summary>
    private STEP m_stepHis = STEP.MAX;

    private MenuCommonDisp m_menuCommonDisp;
    private Transform m_header;
    private Transform m_statusDisp;
    private Transform m_footer;

    private GameObject m_guardMask;


    //	ヘッダー/フッター
    private TweenPositionDisp	m_dispHeader;
    //	スタミナ
    private DispTweenCtrl       m_dispTensionBase;
    private DispTweenCtrl       m_dispEpBase;
    private TweenPositionDisp   m_dispFooter;


    private GameObject m_goConnect;
    private CheckTouch m_checkTouch;
    
    private FadeCtrl	m_fadeFillter;


    ////////////////////////////////////////////////////////////
    // trophy mode
    private TROPHY_MODE m_trophyMode;
    private TROPHY_MODE m_prevTrophyMode;

    private TROPHY_MODE_WORK_STEP m_trophyModeStep;

    /// <summary>
    /// Pending mode changes. UpdateTrophyMode works on the head of the list, and SetTrophyMode
    /// compares against the tail to skip duplicates.
    /// </summary>
    private List<TROPHY_MODE> m_OrderTrophyModeList;
    /// <summary>
    /// TrophyMode変更完了時に実行するデリゲート.
    /// </summary>
    private EventDelegate m_OrderTrophyModeDelegate;




	int m_baseCount;

    void Awake()
    {
        Boot.DebugInit(false);
        m_checkTouch = this.transform.GetSafeComponent<CheckTouch>();

        m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();

        m_guardMask = GameObject.Find("GuardMask").gameObject;

        m_menuCommonDisp = m_trophyBase.transform.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

        m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
		m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");

        m_header = m_menuCommonDisp.transform.FindChild("Header");

        m_statusDisp = m_header.transform.SafeFind("StatusBase");

        m_footer = m_menuCommonDisp.transform.FindChild("Footer");

        m_dispHeader = m_header.GetSafeComponent<TweenPositionDisp>();

        m_dispEpBase = m_header.SafeFind("EpBase").GetSafeComponent<DispTweenCtrl>();
        m_dispTensionBase = m_header.SafeFind("TensionGageBase").GetSafeComponent<DispTweenCtrl>();

        m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();


		Transform rootUi = GameObject.Find("UI Root (2D)").transform;
        Transform headerInd = Utility.FindChild(rootUi, "Indicator");
        m_goConnect = headerInd.SafeFind("IndConnect").gameObject;
        // The connecting indicator starts hidden. SetDispConnect shows it later while a request is
        // pending.
        m_goConnect.SetActive(false);

        MonoSingleton<CommonWindow>.GetInstance().Load();
        TextResourceManager.GetInstance().Load();

        m_OrderTrophyModeList = new List<TROPHY_MODE>();
        m_trophyMode = TROPHY_MODE.MAIN;
        // TERM is the idle state of the mode-change machine, and a queued change begins from it.
        m_trophyModeStep = TROPHY_MODE_WORK_STEP.TERM;
    }

    void Start ()
    {
        m_step = STEP.NO;

    }

    /// <summary>
    /// TrophyModeの変更待ちかを調べる
    /// </summary>
    /// <returns></returns>
    public bool IsOrderTheaterMode()
    {
        // True while any mode change is still queued, the same result as IsTrophyModeOrder.
        if (m_OrderTrophyModeList.Count > 0)
        {
            return true;
        }
        return false;
    }
    public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}
	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}
	public void SetReturn()
	{
        m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	/// <summary>
	/// 通信中の表示.
	/// </summary>
	private void SetDispConnect()
	{
		// 通信中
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
	/// 必要なリクエストを行う
	/// </summary>
	private void SetRequest()
	{
        // In MODE.NO the player basic data is also requested. In MODE.TROPHY with MAIN nothing
        // extra is requested. Either way, player state is requested afterwards.
        switch ( m_mode )
        {
        case MODE.NO:
            MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
            break;
        case MODE.TROPHY:
            switch ( TrophyMode )
            {
            case TROPHY_MODE.MAIN:
                break;
            default:
                Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + TrophyMode);
                break;
            }
            break;
		}

        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(); 
		
	}

	// Update is called once per frame
	void Update ()
	{
		// ログインが完了していないようなら、更新を迎えない
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		DorviTra.GetInstance().Update();

        ////////////////////////////////////////////////////////////
        // stepが変わった時の遷移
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
            case STEP.TROPHY_MAIN:
                Debug.Log( "in" );

                m_trophyBase.gameObject.SetActive(true);

				m_menuCommonDisp.gameObject.SetActive(true);
				m_menuCommonDisp.Init(true, false, false, true);
                m_menuCommonDisp.InitPlayerStateDisp();
                switch ( TrophyMode )
                {
                case TROPHY_MODE.MAIN:
                    m_guardMask.SetActive(false);

                    // メインモードのGUIを表示
                    m_statusDisp.gameObject.SetActive(true);
                    m_dispFooter.Show();

                    m_fadeFillter.In();
                    break;
                default:
                    Singleton<LogCatcher>.GetInstance().LogError("unknown start trophy mode: " + TrophyMode);
                    break;
                }
                break;
            default:
                break;
            }
        }

		switch (m_step)
		{
		case STEP.NO:
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
                m_mode = MODE.TROPHY;
                m_step = STEP.CONNECT;
			}
			break;
        case STEP.CONNECT:
            // 通信完了して
            if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                // Only MODE.TROPHY leads on. It is always TROPHY here, because the NO step sets it
                // before moving to CONNECT.
                switch ( m_mode )
                {
                case MODE.TROPHY:
                    m_step = STEP.TROPHY_MAIN;
                    break;
                }
            }
			break;

        case STEP.TROPHY_MAIN:
            break;

        default:
            break;
        }





        ////////////////////////////////////////////////////////////
        // trophy mode
        UpdateTrophyMode();

		// 通信中のディスプレイ表示
		SetDispConnect();
	}

    /// <summary>
    /// TrophyModeの変更が完了した時に実行する.
    /// </summary>
    /// <param name="cb_"></param>
    private void SetTrophyModeConnectCallback(EventDelegate.Callback cb_)
    {
        // A null callback still switches to CONNECT. It only leaves no delegate to run when the
        // connection ends.
        if (cb_ != null)
        {
            // コールバック登録
            m_OrderTrophyModeDelegate = new EventDelegate();
            // The delegate is rebuilt from the target and the method name, so the target has to be
            // a MonoBehaviour for the cast to succeed.
            m_OrderTrophyModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
        }

        // 通信中にする
        m_trophyModeStep = TROPHY_MODE_WORK_STEP.CONNECT;

        // ガードマスク
        Singleton<LogCatcher>.GetInstance().Log("AlbumMode[Connecting]");
        m_guardMask.SetActive(true);
    }

    /// <summary>
    /// TrophyModeの更新.
    /// </summary>
    private void UpdateTrophyMode()
    {
        if (m_OrderTrophyModeList.Count <= 0)
        {
            return;
        }
        TROPHY_MODE orderTheaterMode = m_OrderTrophyModeList[0];

        // For example, a queued MAIN while already in MAIN is dropped without running any step.
        if ( orderTheaterMode == m_trophyMode )
        {
            // 同じモードへの指定ならリストから削除
            m_OrderTrophyModeList.RemoveAt(0);
            return;
        }

        // A change takes at least two passes: TERM or CONNECT moves to INIT, and a later pass
        // applies INIT and pops the order.
        switch (m_trophyModeStep)
        {
        case TROPHY_MODE_WORK_STEP.TERM:

            // 終了処理
            switch (m_trophyMode)
            {
            case TROPHY_MODE.MAIN:
                break;
            }

            if (m_trophyModeStep != TROPHY_MODE_WORK_STEP.CONNECT) // CONNECTがセットされていたら変更しない
            {
                m_trophyModeStep = TROPHY_MODE_WORK_STEP.INIT;
            }

            break;

        case TROPHY_MODE_WORK_STEP.CONNECT:
            // 通信中
            if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                // 通信終了以外ではここから先は実行させない
                return;
            }

            // コールバック実行
            if (m_OrderTrophyModeDelegate != null)
            {
                m_OrderTrophyModeDelegate.Execute();
            }
            // Cleared even when null, so a later mode change cannot run an earlier callback again.
            m_OrderTrophyModeDelegate = null;

            // INITステップ
            m_trophyModeStep = TROPHY_MODE_WORK_STEP.INIT;
            m_guardMask.SetActive(false);
            break;

        case TROPHY_MODE_WORK_STEP.INIT:
            // Initialize
            switch (orderTheaterMode)
            {
            case TROPHY_MODE.MAIN:

                m_dispHeader.Show();
                m_dispFooter.Show();
                break;
            }

            // The previous mode is recorded before the switch, so PrevTrophyMode reports the mode
            // that was left.
            m_prevTrophyMode = m_trophyMode;
            m_trophyMode = orderTheaterMode;
            Singleton<LogCatcher>.GetInstance().Log( "TrophyMode: " + m_prevTrophyMode + " -> " + m_trophyMode );

            // 最初の予約物を削除
            m_OrderTrophyModeList.RemoveAt(0);
            // Back to TERM, so the next queued order starts its own TERM pass.
            m_trophyModeStep = TROPHY_MODE_WORK_STEP.TERM;
            break;
        }
    }

    /// <summary>
    /// TrophyModeを変更
    /// </summary>
    /// <param name="mode_"></param>
    private void SetTrophyMode( TROPHY_MODE mode_ )
    {
        // 現在と違うモードか
        if (m_trophyMode == mode_)
        {
            // The request is dropped if it equals the current mode or the last queued one. Only
            // adjacent repeats are caught, so [A, B] plus A still queues A again.
            return;
        }
        // 事前に指定された一番最後のモードが同じ場合は即終了
        if (m_OrderTrophyModeList.Count >= 1 && m_OrderTrophyModeList[m_OrderTrophyModeList.Count - 1] == mode_)
        {
            return;
        }

        m_OrderTrophyModeList.Add(mode_);
        Singleton<LogCatcher>.GetInstance().Log("TrophyMode[Change Order]:" + m_trophyMode + " -> " + mode_);
    }

    public  bool    IsTrophyModeOrder()
    {
        // The same test as IsOrderTheaterMode.
        return m_OrderTrophyModeList.Count > 0 ? true : false;
    }
}
