/*
 * Runs the card screen as a per-frame state machine: Awake wires up the panel, the dialogs and the
 * connection indicator, and Update moves m_step through server round trips. A screen change is
 * asked for by writing m_requestMode, through Mode or SetReturn. At the end of Update, a
 * difference from m_mode sends m_step to CONNECT, and entering CONNECT calls SetRequest to send
 * the requests for the new mode. CONNECT waits until no request is in flight and the menu reports
 * its assets received, then maps the mode to the step to show and reports progress through the
 * optional CardMainControllerInterface. Startup runs NO, WAIT and DISPOSE, then a step picked from
 * CardMain's dispose result.
 */
using UnityEngine;

public class CardMainController : Base
{
    public bool DebugMode;

    /// <summary>
    /// Mode whose requests were last sent; the end of every Update compares it with m_requestMode
    /// to detect a new request.
    /// </summary>
    private MODE m_mode;
    /// <summary>
    /// Reads and writes the requested mode, not m_mode, so a value set here reads back at once,
    /// before Update has acted on it; setting it starts a CONNECT round trip on the next Update.
    /// </summary>
    public MODE Mode
    {
        get { return m_requestMode; }
        set { m_requestMode = value; }
    }
    /// <summary>
    /// Pending target mode, written by Mode, SetReturn and the Update steps themselves, and copied
    /// into m_mode at the end of each Update.
    /// </summary>
    private MODE m_requestMode;
    /// <summary>
    /// Step seen on the previous Update; it starts at MAX, which Start never assigns, so the first
    /// Update runs the entry action for NO.
    /// </summary>
    private MODE m_stepHis = MODE.MAX;
    /// <summary>
    /// Step actually running; Update runs an entry action whenever it differs from m_stepHis, then
    /// the per-step work.
    /// </summary>
    protected MODE m_step;

    public enum MODE
    {
        NO,             // なし.
        CONNECT,        // 接続中認識
        WAIT,           // 通常モード待機
        DISPOSE,        // 特殊表示処理
        MAIN,           // メインメニュー.       
        DECK_MAIN,      // デッキメインメニュー
        DECK_CASTING_MULTIPLE, // デッキ配置カード選択 複数
        DECK_CASTING_OTHER,    // デッキ配置カード選択 効果系
        DECK_CASTING_DECIDE,   // デッキ配置決定
        DECK_POSITION_CHENGE,  // デッキ内並び変更
        DECK_POSITION_DECIDE,  // デッキ内並び決定
        DECK_NAME_CHENGE,      // デッキ名前変更
        DECK_AUTO_SELECT,      // デッキオート選択
        DECK_MASTER,           // デッキマスターセット
        DECK_RESET,            // デッキリセット
        MERG_BASE_TOP,         // 合成トップ
        MERG_BASE_SELECT,      // 合成ベースカード選択
        MERG_MATERIAL_SELECT,  // 合成素材カード選択
        MERG_MAIN,             // 合成メイン表示
        MERG_ANIM,             // 合成アニメーション中
        MERG_RESULT,           // 合成演出表示
        AWAKE_BASE_TOP,        // 限界突破トップ
        AWAKE_BASE_SELECT,     // 限界突破ベースカード選択
        AWAKE_MATERIAL_SELECT, // 限界突破素材カード選択
        AWAKE_MAIN,            // 限界突破メイン表示
        AWAKE_ANIM,            // 限界突破アニメーション中
        AWAKE_RESULT,          // 限界突破演出表示
        TABLE_SHOW,            // テーブル表示
        BUY_MULTIPLE_SELECT,   // カード売却選択
        BUY_MULTIPLE_DECIDE,   // カード売却決定
        CARD_BUY_DECIDE,       // ごみ箱
        CARD_LOCK_DECIDE,      // カード鍵つける
        CARD_UNLOCK_DECIDE,    // カード鍵外す
        SPECIAL_SHOW_ON,       // 特別絵柄表示ON
        SPECIAL_SHOW_OFF,      // 特別絵柄表示OFF
        /// <summary>
        /// Used as the initial m_stepHis; EVENT_DECK lies after it and has no case in Update,
        /// SetReturn or SetRequest.
        /// </summary>
        MAX,
        EVENT_DECK,            // イベントデッキ（この版には入口がない）
    }

    /// <summary>
    /// Result of CardMain.calcDisposeGacha, which the DISPOSE step turns into the first screen
    /// after loading: NONE goes to MAIN, MERG to MERG_MAIN, MERG_BASE to MERG_BASE_TOP and BUY to
    /// BUY_MULTIPLE_SELECT.
    /// </summary>
    public enum DISPOSE_MODE
    {
        NONE,//何もないはずー
        MERG,
        MERG_BASE,
        BUY,
    }

    MenuCommonDisp m_menuDisp;
    public MenuCommonDisp menuDisp { get { return m_menuDisp; } }
    CardDialogCtrl m_dialogCtrl;
    public CardDialogCtrl dialogCtrl { get { return m_dialogCtrl; } }
    SimpleDialogCtrl m_simpleDialogCtrl;
    SimpleDialogCtrl m_limitBreakDialogCtrl;
    public SimpleDialogCtrl limitBreakDialogCtrl { get { return m_limitBreakDialogCtrl; } }
    Transform m_camera;
    public Transform UIRootCamera { get{ return m_camera; } set{ m_camera = value; }}
    
    CardMain m_cardMain;
    public CardMain cardMainClass { get { return m_cardMain; } }

    GameObject m_goConnect;
    /// <summary>
    /// The listener is optional: every callback site checks for null, so the state machine advances
    /// the same way without one.
    /// </summary>
    public void SetInterface( CardMainControllerInterface _interface )
    {
        mInterface = _interface;
    }
    protected CardMainControllerInterface mInterface;

    /// <summary>
    /// Looks up scene objects by fixed names, so a renamed object makes startup fail here. CardMain
    /// and the connection indicator are hidden until later steps show them.
    /// </summary>
    void Awake()
    {
        //デバッグ用
        if( DebugMode == true )
        {
            Boot.DebugInit( true );
        }
        //パネル
        Transform panel = GameObject.Find("CardMainPanel").transform;
        m_menuDisp = panel.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_menuDisp.SetBgAsset("cast_bg_common_yellow");
        // The return handler is passed by method name, so the string must match SetReturn below.
        m_menuDisp.SetReturnDelegate(this, "SetReturn");
        m_cardMain = panel.Find("CardMain").GetComponent<CardMain>(); 
        // Stays inactive until the first WAIT entry in Update, which comes after the card, deck
        // and pictorial requests have completed.
        m_cardMain.gameObject.SetActive(false);
       
        Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
        Transform ind = Utility.FindChild(uiRoot, "Indicator");
        m_goConnect = ind.SafeFind("IndConnect").gameObject;
        m_goConnect.SetActive(false);

        m_camera = uiRoot.Find("Camera");
        //会話ダイアログ
        Transform dialog = Utility.FindChild( uiRoot, "CardDialog" );
        m_dialogCtrl = dialog.GetComponent<CardDialogCtrl>(); 

        Transform diaSimple = Utility.FindChild(uiRoot, "DialogPanelSimple");
        m_simpleDialogCtrl = diaSimple.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();
        Transform limitBreakDialog = Utility.FindChild(uiRoot, "LimitBreakDialog");
        m_limitBreakDialogCtrl = limitBreakDialog.GetComponent<SimpleDialogCtrl>();

        // CardMain gets the menu and the simple dialog; the limit-break dialog stays here and is
        // exposed through limitBreakDialogCtrl.
        m_cardMain.SetMenuDisp(m_menuDisp);
        m_cardMain.SetDialogCtrl(m_simpleDialogCtrl);
        CommonWindow.GetInstance().Load();
        TextResourceManager.GetInstance().Load();
    }

    void OnEnable()
    {
    }
    // Use this for initialization
    void Start()
    {
        // Starts the startup chain; m_mode and m_requestMode also start at NO, the enum's default
        // value.
        m_step = MODE.NO;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing advances, and no request is sent, until UserStatus.sKey is set.
        if (UserStatus.GetInstance().sKey == null) { return; }
        // Entry actions run once per change of m_step: entering NO or CONNECT sends the requests
        // for the current m_mode, entering WAIT shows the card panel and the menu, and the other
        // steps need no entry work here.
        if (m_step != m_stepHis){

            m_stepHis = m_step;
            switch (m_step){
                case MODE.NO:SetRequest();break;
                case MODE.CONNECT:SetRequest();break;
                case MODE.WAIT:
                    m_cardMain.gameObject.SetActive(true);
                    m_menuDisp.gameObject.SetActive(true);
                    break;
                case MODE.DISPOSE:
                    break;
                case MODE.MAIN:
                    break;
                case MODE.DECK_MAIN:
                case MODE.DECK_CASTING_MULTIPLE:
                case MODE.DECK_CASTING_OTHER:
                case MODE.DECK_CASTING_DECIDE:
                case MODE.DECK_POSITION_CHENGE:
                case MODE.DECK_POSITION_DECIDE:
                case MODE.DECK_NAME_CHENGE:
                case MODE.DECK_AUTO_SELECT:
                case MODE.DECK_MASTER:
                case MODE.DECK_RESET:
                    break;
                case MODE.MERG_BASE_TOP:
                case MODE.MERG_BASE_SELECT:
                case MODE.MERG_MATERIAL_SELECT:
                case MODE.MERG_MAIN:
                case MODE.MERG_ANIM:
                case MODE.MERG_RESULT:
                    break;
                case MODE.AWAKE_BASE_TOP:
                case MODE.AWAKE_BASE_SELECT:
                case MODE.AWAKE_MATERIAL_SELECT:
                case MODE.AWAKE_MAIN:
                case MODE.AWAKE_ANIM:
                case MODE.AWAKE_RESULT:
                    break;
                case MODE.TABLE_SHOW:
                case MODE.BUY_MULTIPLE_SELECT:
                case MODE.BUY_MULTIPLE_DECIDE:
                    break;
                case MODE.CARD_BUY_DECIDE:
                case MODE.CARD_LOCK_DECIDE:
                case MODE.CARD_UNLOCK_DECIDE:
                case MODE.SPECIAL_SHOW_ON:
                case MODE.SPECIAL_SHOW_OFF:
                    break;
            }
        }

        // Per-frame work of the current step. Example at startup: NO waits for idle, asks for WAIT
        // and moves to CONNECT. The end-of-frame check then sets m_mode to WAIT, so entering
        // CONNECT on the next frame sends the WAIT requests (masters, card list, decks,
        // pictorial).
        switch (m_step)
        {
            case MODE.NO:
                // The NO requests were sent on entry; the menu header is set up only after they
                // have finished.
                if( RequestManager.GetInstance().GetIsRequesting( false ) == false )
                {
                    m_requestMode = MODE.WAIT;
                    m_menuDisp.Init( false, true, true, true );
                    m_menuDisp.InitTitle(true, "演員目錄", true);
                    m_menuDisp.SetHeaderEpDisp(false);
                    m_menuDisp.SetHeaderTpDisp(false);
                    m_step = MODE.CONNECT;
                }
                break;
            // WAIT lasts one frame: its entry showed the panel, and here it asks for DISPOSE. The
            // CONNECT trip for DISPOSE sends only the player state request, because SetRequest has
            // no DISPOSE case.
            case MODE.WAIT:
                m_requestMode = MODE.DISPOSE;
                m_step = MODE.CONNECT;
                break;
            case MODE.DISPOSE:
                {
                    // Picks the first screen after loading.
                    DISPOSE_MODE mode =cardMainClass.calcDisposeGacha();
                    switch (mode) {
                        case DISPOSE_MODE.NONE: m_requestMode = MODE.MAIN; m_step = MODE.CONNECT; break;
                        // These branches copy the target into m_mode directly, so the end-of-frame
                        // check sees no difference and onRequestAdvanced is not called. Setting
                        // m_step to CONNECT here still makes SetRequest run on entry next frame;
                        // only the NONE branch goes through onRequestAdvanced.
                        case DISPOSE_MODE.MERG: m_requestMode = MODE.MERG_MAIN; m_mode = m_requestMode;   m_step = MODE.CONNECT; break;
                        case DISPOSE_MODE.MERG_BASE: m_requestMode = MODE.MERG_BASE_TOP; m_mode = m_requestMode; m_step = MODE.CONNECT; break;
                        case DISPOSE_MODE.BUY: m_requestMode = MODE.BUY_MULTIPLE_SELECT; m_mode = m_requestMode; m_step = MODE.CONNECT; break; 
                    }
                }
                break;
            case MODE.CONNECT:

                // A round trip ends only when no request is in flight and the menu reports its
                // assets received. Until then m_step stays CONNECT and is not re-entered, so
                // SetRequest is not called again.
                if (RequestManager.GetInstance().GetIsRequesting(false )== false && m_menuDisp.GetIsReceivedAssets()){
                    if (mInterface != null)
                    {
                        // Reports the mode whose requests just finished, before it is mapped to a
                        // step.
                        mInterface.onRequestCompleted(m_mode);
                    }
                    // Most modes show their own step. The deck confirmations (casting decide,
                    // position decide, name, auto, master, reset) return to DECK_MAIN,
                    // BUY_MULTIPLE_DECIDE returns to BUY_MULTIPLE_SELECT, and the single-card
                    // sell, lock and show-type changes return to TABLE_SHOW. A mode with no case
                    // here, such as NO or EVENT_DECK, leaves m_step at CONNECT.
                    switch (m_mode)
                    {
                        case MODE.WAIT: m_step = MODE.WAIT; break;
                        case MODE.DISPOSE: m_step = MODE.DISPOSE; break;
                        case MODE.MAIN: m_step = MODE.MAIN; break;
                        case MODE.DECK_MAIN: m_step = MODE.DECK_MAIN;break;
                        case MODE.DECK_CASTING_MULTIPLE: m_step = MODE.DECK_CASTING_MULTIPLE;break;
                        case MODE.DECK_CASTING_OTHER: m_step = MODE.DECK_CASTING_OTHER;break;
                        case MODE.DECK_CASTING_DECIDE: m_step = MODE.DECK_MAIN;break;
                        case MODE.DECK_POSITION_CHENGE: m_step = MODE.DECK_POSITION_CHENGE;break;
                        case MODE.DECK_POSITION_DECIDE: m_step = MODE.DECK_MAIN;break;
                        case MODE.DECK_NAME_CHENGE: m_step = MODE.DECK_MAIN;break;
                        case MODE.DECK_AUTO_SELECT: m_step = MODE.DECK_MAIN;break;
                        case MODE.DECK_MASTER: m_step = MODE.DECK_MAIN;break;
                        case MODE.DECK_RESET: m_step = MODE.DECK_MAIN;break;
                        case MODE.MERG_BASE_TOP: m_step = MODE.MERG_BASE_TOP;break;
                        case MODE.MERG_BASE_SELECT: m_step = MODE.MERG_BASE_SELECT;break;
                        case MODE.MERG_MATERIAL_SELECT: m_step = MODE.MERG_MATERIAL_SELECT;break;
                        case MODE.MERG_MAIN: m_step = MODE.MERG_MAIN;break;
                        case MODE.MERG_ANIM: m_step = MODE.MERG_ANIM;break;
                        case MODE.MERG_RESULT: m_step = MODE.MERG_RESULT;break;
                        case MODE.AWAKE_BASE_TOP: m_step = MODE.AWAKE_BASE_TOP;break;
                        case MODE.AWAKE_BASE_SELECT: m_step = MODE.AWAKE_BASE_SELECT;break;
                        case MODE.AWAKE_MATERIAL_SELECT: m_step = MODE.AWAKE_MATERIAL_SELECT;break;
                        case MODE.AWAKE_MAIN: m_step = MODE.AWAKE_MAIN;break;
                        case MODE.AWAKE_ANIM: m_step = MODE.AWAKE_ANIM;break;
                        case MODE.AWAKE_RESULT: m_step = MODE.AWAKE_RESULT;break;
                        case MODE.TABLE_SHOW: m_step = MODE.TABLE_SHOW;break;
                        case MODE.BUY_MULTIPLE_SELECT: m_step = MODE.BUY_MULTIPLE_SELECT;break;
                        case MODE.BUY_MULTIPLE_DECIDE: m_step = MODE.BUY_MULTIPLE_SELECT;break;
                        case MODE.CARD_BUY_DECIDE: m_step = MODE.TABLE_SHOW;break;
                        case MODE.CARD_LOCK_DECIDE: m_step = MODE.TABLE_SHOW; break;
                        case MODE.CARD_UNLOCK_DECIDE: m_step = MODE.TABLE_SHOW; break;
                        case MODE.SPECIAL_SHOW_ON: m_step = MODE.TABLE_SHOW; break;
                        case MODE.SPECIAL_SHOW_OFF: m_step = MODE.TABLE_SHOW; break;
                    }

                    if (mInterface != null)
                    {
                        mInterface.onRequestFinished(m_step);
                    }
                    // Setting both modes to the chosen step keeps the end-of-frame check quiet.
                    // For example, after DECK_NAME_CHENGE both become DECK_MAIN, so a later return
                    // starts from the deck list. If the mode had no case, both become CONNECT.
                    m_requestMode = m_step;
                    m_mode = m_requestMode;
                }
                break;
        }

        // Any change of the requested mode, whether from Mode, SetReturn or a step above, starts a
        // round trip: m_step goes to CONNECT and m_mode takes the new value, so SetRequest sees it
        // on entry. If the previous frame was already in CONNECT, the step is not re-entered and
        // no new requests go out for the change.
        if (m_mode != m_requestMode){
            if (mInterface != null)
            {
                mInterface.onRequestAdvanced(m_requestMode, m_mode);
            }
            m_step = MODE.CONNECT;
        }
        m_mode = m_requestMode;

        // The indicator follows the request state every frame, whatever the step.
        SetDispConnect();
    }

    /// <summary>
    /// Back-button handler: it maps the current step to the screen it returns to by setting
    /// m_requestMode, and Update then starts the round trip. From MAIN it loads the Home scene only
    /// when CardMain allows it. Animation, result and single-card confirmation steps, and steps
    /// with no case such as CONNECT, leave the request unchanged.
    /// </summary>
    public void SetReturn()
    {
        switch (m_step)
        {
            case MODE.MAIN:
                if ( m_cardMain.GetIsReturn() ){
                    Application.LoadLevel("Home");
                }
                break;
            case MODE.DECK_MAIN:
            case MODE.DECK_NAME_CHENGE:
            case MODE.DECK_AUTO_SELECT:
            case MODE.DECK_MASTER:
            case MODE.DECK_RESET:
                m_requestMode = MODE.MAIN;
                break;
            case MODE.DECK_CASTING_MULTIPLE:
            case MODE.DECK_CASTING_OTHER:
            case MODE.DECK_CASTING_DECIDE:
            case MODE.DECK_POSITION_CHENGE:
            case MODE.DECK_POSITION_DECIDE:
                m_requestMode = MODE.DECK_MAIN;
                break;

            case MODE.MERG_BASE_TOP: m_requestMode = MODE.MAIN; break;
            case MODE.MERG_BASE_SELECT: m_requestMode = MODE.MERG_MAIN; break;
            case MODE.MERG_MATERIAL_SELECT: m_requestMode = MODE.MERG_MAIN; break;
            case MODE.MERG_MAIN: m_requestMode = MODE.MAIN; break;
            case MODE.AWAKE_BASE_TOP: m_requestMode = MODE.MAIN; break;
            case MODE.AWAKE_BASE_SELECT: m_requestMode = MODE.AWAKE_MAIN; break;
            case MODE.AWAKE_MATERIAL_SELECT: m_requestMode = MODE.AWAKE_MAIN; break;
            case MODE.AWAKE_MAIN: m_requestMode = MODE.MAIN; break;
            case MODE.TABLE_SHOW:
            case MODE.BUY_MULTIPLE_SELECT:
            case MODE.BUY_MULTIPLE_DECIDE:
                m_requestMode = MODE.MAIN; break;
            case MODE.MERG_ANIM:
            case MODE.MERG_RESULT:
            case MODE.AWAKE_ANIM:
            case MODE.AWAKE_RESULT:
            case MODE.CARD_BUY_DECIDE:
            case MODE.CARD_LOCK_DECIDE:
            case MODE.CARD_UNLOCK_DECIDE:
            case MODE.SPECIAL_SHOW_ON:
            case MODE.SPECIAL_SHOW_OFF:
                break;
        }

        // The interface hears every return, even one that changed nothing, with the requested mode
        // and the current step.
        if (mInterface != null){
            mInterface.onRequestReturn( m_requestMode, m_step );
        }        
    }
    
    /// <summary>
    /// 連打防止通信中の表示
    /// </summary>
    private void SetDispConnect()
    {
        // Shows the indicator while any request is in flight; SetActive is called only when the
        // visible state has to change.
        if (RequestManager.GetInstance().GetIsRequesting(false) == true){
            if (m_goConnect.activeSelf == false){
                m_goConnect.SetActive(true);
            }
        }
        else{
            if (m_goConnect.activeSelf == true){
                m_goConnect.SetActive(false);
            }
        }
    }

    /// <summary>
    ///  モードによるリストアップ
    /// </summary>
    private void SetRequest()
    {

        // Chooses requests by m_mode, which Update has already set to the target mode before
        // CONNECT is entered; screens that need no server change send nothing in this switch.
        // Every call ends with the player state request below, so even MAIN or DISPOSE make one
        // round trip.
        switch (m_mode)
        {
            case MODE.NO:
                // Startup data: player badge and basic state, plus the card and skill master
                // tables.
                RequestManager.GetInstance().RequestPlayerBadgeState(true, true, false);
                RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
                break;
            case MODE.WAIT:
                // CARD_MST is requested here as well as in NO.
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_GROW_TYPE, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_GROW_TYPE, false, null);
                MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false, null);
                RequestManager.GetInstance().RequestCardList(false, true, true);
                RequestManager.GetInstance().RequestGetDeckList(false, true, true);
                RequestManager.GetInstance().RequestCardPictorial(false, true, true);
                break;
            case MODE.MAIN:
                break;
            case MODE.DECK_MAIN:
                break;
            case MODE.DECK_CASTING_DECIDE:
            case MODE.DECK_POSITION_DECIDE:
                // Casting and reordering both send the selected deck index with the full
                // SelectCardDataIdList, so one request covers both confirmations.
                RequestManager.GetInstance().RequestOrderChangeDeckCard( cardMainClass.SelectDeckIndex,
                                                                         cardMainClass.SelectCardDataIdList, false, true, true);
                break;
            case MODE.DECK_NAME_CHENGE:
                RequestManager.GetInstance().RequestOrderChangeDeckName( cardMainClass.SelectDeckIndex, 
                                                                         cardMainClass.ChangeDeckName, false, true, true);
                break;
            case MODE.DECK_AUTO_SELECT:
                RequestManager.GetInstance().RequestOrderAutoDeck( cardMainClass.SelectDeckIndex,
                                                                   cardMainClass.SelectDeckAutoType, false, true, true);
                break;
            case MODE.DECK_MASTER:
                RequestManager.GetInstance().RequestOrderSetMainDeck( cardMainClass.SelectDeckIndex, false, true, true );
                break;
            case MODE.DECK_RESET:
                RequestManager.GetInstance().RequestOrderResetDeck(cardMainClass.SelectDeckIndex, false, true, true);
                break;
            case MODE.MERG_ANIM:
                // The merge sends the base card id with a list of ids; the awake below sends a
                // single SelectCardMatrialId instead of a list.
                RequestManager.GetInstance().RequestOrderCardMerg( cardMainClass.SelectCardBaseId,
                                                                   cardMainClass.SelectCardDataIdList, false, true, false);
                break;
            case MODE.AWAKE_ANIM:
                RequestManager.GetInstance().RequestOrderCardAwake( cardMainClass.SelectCardBaseId,
                                                                    cardMainClass.SelectCardMatrialId, false, true, false);
                break;
            case MODE.TABLE_SHOW:
            case MODE.BUY_MULTIPLE_SELECT:
                break;
            case MODE.BUY_MULTIPLE_DECIDE:
            case MODE.CARD_BUY_DECIDE:
                // Multi-select and single-card sells share one request over SelectCardDataIdList,
                // so for CARD_BUY_DECIDE the cards sold are whatever that list holds.
                RequestManager.GetInstance().RequestOrderCardSell( cardMainClass.SelectCardDataIdList, false, true, false);
                break;
            case MODE.CARD_LOCK_DECIDE:
            case MODE.CARD_UNLOCK_DECIDE:
                // The flag is 1 for CARD_LOCK_DECIDE and 0 for CARD_UNLOCK_DECIDE.
                RequestManager.GetInstance().RequestOrderCardChangeProtected(cardMainClass.SelectCardBaseId, m_mode == MODE.CARD_LOCK_DECIDE ? 1 : 0, false, true, true);
                break;
            case MODE.SPECIAL_SHOW_ON:
            case MODE.SPECIAL_SHOW_OFF:
                // The flag is 1 for SPECIAL_SHOW_ON and 0 for SPECIAL_SHOW_OFF.
                RequestManager.GetInstance().RequestOrderCardChangeShowType(cardMainClass.SelectCardBaseId, m_mode==MODE.SPECIAL_SHOW_ON? 1 : 0, false, true, true);
                break;
        }
        // Sent for every mode, including modes with no case above.
        RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
    }
}
