/*
 * Runs an item shop scene as a per-frame step machine. Awake finds the UI objects by name and
 * loads the shared window and text resources. Once a session key exists, Update sends server
 * requests on entering each step, and moves NO → CONNECT → MAIN whenever the request manager is
 * idle. Entering MAIN shows the menu and footer and fades the screen in. Separately, the ItemMode
 * setter queues mode changes, and UpdateItemMode works through them one phase per frame. The
 * connect indicator follows the request manager's busy flag every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemShopController : MonoBehaviour
{
    /// <summary>
    /// When set, Awake runs a test login before any other setup.
    /// </summary>
    public bool isTestLogin;
    /// <summary>
    /// メインモードのみ
    /// </summary>
    public enum ITEM_MODE
    {
        MAIN,
    }
    /// <summary>
    /// Phases of one queued mode switch: TERM leaves the current mode, CONNECT waits for requests
    /// to finish, and INIT enters the queued mode.
    /// </summary>
    private enum ITEM_MODE_WORK_STEP
    {
        TERM,
        CONNECT,
        INIT,
    }


    /// <summary>
    /// The setter does not switch at once; it only queues the value, and UpdateItemMode applies it
    /// on later frames.
    /// </summary>
    public ITEM_MODE ItemMode{
        get{return m_itemMode;}
        set{SetItemMode(value);}
    }
    /// <summary>
    /// The mode that was active before the last completed switch; it is written in the INIT phase.
    /// </summary>
    public ITEM_MODE PrevItemMode{
        get{return m_prevItemMode;}
    }

    public enum MODE
    {
        NO,         //何もしていません
        ITEM,       //通常モード
        MAX
    }
    public MODE Mode
    {
        get { return m_mode; }
    }
    /// <summary>
    /// Selects which request batch SetRequest sends: NO for the first batch, and ITEM once that
    /// batch has finished.
    /// </summary>
    private MODE m_mode = MODE.NO;


    private enum STEP
    {
        NO,         //何もしていません
        CONNECT,    //通信中です
        MAIN,       //通常処理
        EXIT,       //終了処理に進みます
        MAX
    }
    private STEP m_step = STEP.NO;
    /// <summary>
    /// Starts at MAX so the first Update sees a step change and runs the entry actions for NO.
    /// </summary>
    private STEP m_stepHis = STEP.MAX;


    public Transform m_itemBase;
    private MenuCommonDisp m_menuCommonDisp;
    private Transform m_footer;
    private GameObject m_guardMask;
    private TweenPositionDisp m_dispFooter;
    private GameObject m_goConnect;
    private CheckTouch m_checkTouch;
    private FadeCtrl m_fadeFillter;
    private MiniTutorialCtrl m_miniTutorial;

    private ITEM_MODE m_itemMode;
    private ITEM_MODE m_prevItemMode;
    /// <summary>
    /// FIFO of pending mode changes; index 0 is the switch in progress.
    /// </summary>
    private List<ITEM_MODE> m_OrderItemModeList;
    /// <summary>
    /// Run once, when the CONNECT phase finds no request in flight.
    /// </summary>
    private EventDelegate m_OrderItemModeDelegate;
    private ITEM_MODE_WORK_STEP m_itemModeStep;
    private int m_baseCount;



	// Use this for initialization
	void Awake ()
	{
        if(isTestLogin){
            Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
        }
        Boot.DebugInit(false);  // テスト

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
        m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
        m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
        // Hidden until an item-mode switch enters its CONNECT phase.
        m_guardMask.SetActive(false);
        m_menuCommonDisp = m_itemBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
        // The handler is passed by name, so renaming SetReturn means changing this string too.
        m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");

        m_miniTutorial = m_itemBase.Find("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();

        m_footer = m_menuCommonDisp.transform.FindChild("Footer");
        m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

        // データ通信中
        Transform root = GameObject.Find("UI Root (2D)").transform;
        Transform indicator = Utility.FindChild(root, "Indicator");
        m_goConnect = indicator.SafeFind("IndConnect").gameObject;
        // Hidden at start; SetDispConnect shows it only while requests are running.
        m_goConnect.SetActive(false);

        MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton<TextResourceManager>.GetInstance().Load();

        m_OrderItemModeList = new List<ITEM_MODE>();
        m_itemMode = ITEM_MODE.MAIN;
        // A switch starts from TERM, so the current mode is left before the queued one is entered.
        m_itemModeStep = ITEM_MODE_WORK_STEP.TERM;
}

    // Use this for initialization
    void Start ()
    {
        // Together with m_stepHis = MAX, this makes the first Update run the NO entry actions.
        m_step = STEP.NO;        // 例外起動用
	}

    /// <summary>
    /// True while any mode change is pending; gives the same result as IsItemModeOrder.
    /// </summary>
    public bool IsOrderGoodsMode()
    {
        if(0 < m_OrderItemModeList.Count)
        {
            return(true);
        }
        return(false);
    }

    public CheckTouch GetCheckTouchCtrl(){
        return(m_checkTouch);
    }
    public FadeCtrl GetFadeCtrl(){
        return(m_fadeFillter);
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void SetReturn()
    {
        STEP step = m_step;
        // Returning always fades to the shop top level, whatever step is current.
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP);
    }

    /// <summary>
    /// 通信マスク
    /// </summary>
    private void SetDispConnect()
    {
        // SetActive is called only when the state actually changes.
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
    /// In MODE.NO it sends player basics and master records; in MODE.ITEM with MAIN it sends player
    /// state, items, shop and commercial lists, card pictorial and decks.
    /// </summary>
    private void SetRequest()
    {
        switch (m_mode)
        {
            case MODE.NO:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST, false);
                break;

            case MODE.ITEM:
                switch(ItemMode)
                {
                    case ITEM_MODE.MAIN:
                        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
                        MonoSingleton<RequestManager>.GetInstance().RequestItemList(false, true, true);
                        MonoSingleton<RequestManager>.GetInstance().RequestGetItemShopList(true, true, true);
                        MonoSingleton<RequestManager>.GetInstance().RequestGetItemCommercialList(true, true, true);
                        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
                        MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
                        break;
                    default:
                        Singleton<LogCatcher>.GetInstance().LogError("unknown start item mode: " + ItemMode);
                        break;
                }
                break;
        }
        // Added after either batch, so every call to SetRequest ends with this player state
        // request.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
    }

	// Update is called once per frame
	void Update ()
    {
        // Until a session key exists, nothing below runs, including the connect indicator update.
        if(Singleton<UserStatus>.GetInstance().sKey == null)
        {
            return;
        }

        Singleton<YmCmnLib>.GetInstance().Update();

        // Entry actions run once per step change, not every frame.
        if (m_step != m_stepHis)
        {
            m_stepHis = m_step;
            switch (m_step)
            {
                // At first entry m_mode is NO, so the master-data batch goes out; by the time
                // CONNECT is entered, m_mode is ITEM and the shop batch is sent.
                case STEP.NO:
                    SetRequest();
                    break;

                case STEP.CONNECT:
                    SetRequest();
                    break;

                case STEP.MAIN:
                    m_itemBase.gameObject.SetActive(true);
                    m_menuCommonDisp.gameObject.SetActive(true);

                    // The menu is set up only after the CONNECT requests are done, so its player
                    // display can use the loaded state.
                    m_menuCommonDisp.Init(true, false, false, false);
                    m_menuCommonDisp.InitPlayerStateDisp();
                    switch(ItemMode)
                    {
                        case ITEM_MODE.MAIN:
                            m_dispFooter.Show();
                            m_fadeFillter.In(null);

                            break;

                        default:
                            Singleton<LogCatcher>.GetInstance().LogError("unknown start item mode: " + ItemMode);
                            break;
                    }
                    break;
            }
        }

        // Trace: NO sends its batch and waits until idle, then sets ITEM and CONNECT. The next
        // frame sends the shop batch and waits until idle, then goes to MAIN. The frame after that
        // shows the UI.
        switch (m_step)
        {
            case STEP.NO:
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
                {
                    m_mode = MODE.ITEM;
                    m_step = STEP.CONNECT;
                }
                break;

            case STEP.CONNECT:
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
                {
                    // Only MODE.ITEM advances; any other mode would stay in CONNECT.
                    switch(m_mode)
                    {
                        case MODE.ITEM:
                            m_step = STEP.MAIN;
                            break;
                    }
                }
                    break;

            // MAIN has no per-frame work here; mode switches go through UpdateItemMode below.
            case STEP.MAIN:
                break;
        }

        UpdateItemMode();
        SetDispConnect();
    }

    public void OnFinishedFadeToMiniTutorialGoodsShop(){
        // Enables the mini tutorial object; nothing else here turns it off.
        m_miniTutorial.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the callback from its target, cast with as to MonoBehaviour, and its method name.
    /// It then turns on the guard mask until the CONNECT phase finishes.
    /// </summary>
    private void SetItemModeConnectCallback(EventDelegate.Callback cb_)
    {
        if(cb_ != null){
            m_OrderItemModeDelegate = new EventDelegate();
            m_OrderItemModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
        }

        m_itemModeStep = ITEM_MODE_WORK_STEP.CONNECT;

        Singleton<LogCatcher>.GetInstance().Log("ItemMode[Connecting]");

        m_guardMask.SetActive(true);
    }

    private void UpdateItemMode()
    {
        // Nothing queued, so no phase advances.
        if(m_OrderItemModeList.Count < 1)
        {
            return;
        }

        ITEM_MODE mode = m_OrderItemModeList[0];

        // A queued value equal to the current mode is dropped without running any phase.
        if(mode == m_itemMode)
        {
            m_OrderItemModeList.RemoveAt(0);
            return;
        }

        switch(m_itemModeStep)
        {
            // Leaving MAIN needs no work; the step moves on to INIT unless it was set to CONNECT.
            case ITEM_MODE_WORK_STEP.TERM:
                switch(m_itemMode)
                {
                    case ITEM_MODE.MAIN:
                        break;
                }
                if(m_itemModeStep != ITEM_MODE_WORK_STEP.CONNECT)
                {
                    m_itemModeStep = ITEM_MODE_WORK_STEP.INIT;
                }
                break;

            case ITEM_MODE_WORK_STEP.CONNECT:
                // Stays in CONNECT while any request is in flight, checking again next frame.
                if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
                {
                    return;
                }

                if(m_OrderItemModeDelegate != null)
                {
                    m_OrderItemModeDelegate.Execute();
                }
                // Cleared after running, so a later switch without a callback does not run this
                // one again.
                m_OrderItemModeDelegate = null;

                m_itemModeStep = ITEM_MODE_WORK_STEP.INIT;

                // Input is unblocked only after requests are done and the callback has run.
                m_guardMask.SetActive(false);

                break;

            // Even without CONNECT, a switch takes at least two frames: TERM on one frame, INIT on
            // the next.
            case ITEM_MODE_WORK_STEP.INIT:
                switch (mode)
                {
                    case ITEM_MODE.MAIN:
                        m_dispFooter.Show();
                        break;
                }
                m_prevItemMode = m_itemMode;
                m_itemMode = mode;

                Singleton<LogCatcher>.GetInstance().Log("ItemMode: " + m_prevItemMode + " -> " + m_itemMode);

                // The head is removed only here, after the mode has been applied, so
                // IsItemModeOrder stays true for the whole switch.
                m_OrderItemModeList.RemoveAt(0);
                m_itemModeStep = ITEM_MODE_WORK_STEP.TERM;
                break;
        }
    }

    private void SetItemMode(ITEM_MODE mode_)
    {
        // Ignored when the value is already current. It is also ignored when it matches the last
        // queued entry, but not earlier ones: with queue [A, B], setting A appends a second A.
        if(m_itemMode == mode_)
        {
            return;
        }

        if(1 <= m_OrderItemModeList.Count)
        {
            if(m_OrderItemModeList[m_OrderItemModeList.Count - 1] == mode_)
            {
                return;
            }
        }

        m_OrderItemModeList.Add(mode_);

        Singleton<LogCatcher>.GetInstance().Log("ItemMode[Change Order]:" + m_itemMode + " -> " + mode_);
    }

    public bool IsItemModeOrder()
    {
        // True while any mode change is queued or in progress.
        return m_OrderItemModeList.Count > 0 ? true : false;
    }
}
