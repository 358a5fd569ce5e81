/*
 * Runs the theater home scene: it queues master and player data requests at boot, then on scene
 * init finds its UI parts and reads the static start mode. Once the theater scene data request has
 * finished, it sets up the menus. After that it works as a queued mode machine. Callers assign
 * TheaterMode, which appends the target to m_OrderTheaterModeList. Each frame UpdateTheaterMode
 * moves the queue head through three steps: TERM runs leaving work for the current mode and may
 * start server requests, CONNECT waits for those requests and runs a callback once, and INIT runs
 * entry work and commits the mode. Static fields carry the start mode and friend-theater data from
 * one load of the scene to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 座席コントロール
/// </summary>
public class TheatreController : SceneCtrlBase
{
    /// <summary>
    /// モード
    /// </summary>
    public enum MODE
    {
        NO = 0,
        HOME,
        GACHA,
        MAX
    }

    /// <summary>
    /// 劇場開始モード
    /// </summary>
    public enum START_THEATER_MODE
    {
        /// <summary>
        /// These values line up with positions in THEATER_MODE, because OnInitScene casts the start
        /// mode straight into it. 0 lands on SCENE_IN, 8 on MAIN and 17 on BACKSTAGE. DEBUG and
        /// SCENE_IN share 0, so both start in SCENE_IN.
        /// </summary>
        DEBUG = 0,
        SCENE_IN = 0,
        MAIN = 8,
        BACKSTAGE = 17,
    }

    /// <summary>
    /// ホームボタンメイン
    /// </summary>
    private enum STEP
    {
        NO = 0,
        CONNECT,
        HOME_MAIN,
        EXIT,
        MAX
    }

    /// <summary>
    /// 劇場モード
    /// </summary>
    public enum THEATER_MODE
    {
        /// <summary>
        /// These are the states of the queued mode machine. Their order matters: START_THEATER_MODE
        /// values are cast into this enum, so inserting a member before BACKSTAGE moves where MAIN
        /// or BACKSTAGE starts land. NONE means "no override" for the step methods and "not
        /// waiting" for m_theaterWaitMode.
        /// </summary>
        SCENE_IN = 0,
        CHECK_FIRST,
        WORK_FIRST,
        END_FIRST,
        START_MAIN,
        LAYOUT_DISPOFF,
        MT_UNLOCK_INTERIOR,
        FOOTER_TUTORIAL,
        MAIN,
        THEATER_LOOK,
        GET_FRUIT,
        GET_EFFECT,
        LAYOUT,
        LAYOUT_LOOK,
        LAYOUT_INTERIOR,
        LAYOUT_CHECK,
        TO_BACKSTAGE,
        BACKSTAGE,
        CHECK_USER,
        RETURN_BACKSTAGE,
        TO_INFORMATION,
        INFORMATION,
        RETURN_INFORMATION,
        TO_PRESENT,
        PRESENT,
        RETURN_PRESENT,

        FRIEND_TEATER,

        TO_MARKLIST,
        MARKLIST,
        RETURN_MARKLIST,
        TO_FRIENDGO,
        FRIENDGO,
        RETURN_FRIENDGO,
        TO_FRIEND_ORDER,
        FRIEND_ORDER,
        RETURN_FRIEND_ORDER,

        OPEN_ETC_MENU,

        NONE
    }
    private STEP       m_stepHis             = STEP.MAX;
    private MODE       m_mode                = MODE.NO;

    /// <summary>
    /// MAIN doubles as the "nothing reserved" value, so MAIN itself can never be held as a
    /// reservation.
    /// </summary>
    private THEATER_MODE m_reserveNextTheaterMode = THEATER_MODE.MAIN; // 指定した遷移先を予約値
    /// <summary>
    /// Only the first reservation since the last Reflect is kept. Reserving PRESENT and then
    /// TO_MARKLIST leaves PRESENT in place, because the field is no longer MAIN when the second
    /// call arrives.
    /// </summary>
    public void SetReserveNextTheaterMode(THEATER_MODE mode_){
        // すでに予約されてるならば
        if(m_reserveNextTheaterMode != THEATER_MODE.MAIN){
            // 次の予約値はなし
            return;
        }
        m_reserveNextTheaterMode = mode_;
    }
    public bool IsReserveNextTheaterMode(){
        if (m_reserveNextTheaterMode == THEATER_MODE.MAIN)
            return false;
        else
            return true;
    }
    /// <summary>
    /// Queues the reserved mode through the setter rather than switching at once, then clears the
    /// reservation. If nothing was reserved, this queues MAIN.
    /// </summary>
    public void ReflectReserveNextTheaterMode()
    {
        TheaterMode = m_reserveNextTheaterMode;
        m_reserveNextTheaterMode = THEATER_MODE.MAIN;
    }

    /// <summary>
    /// UpdateTheaterMode checks this before the queue on every frame; only LAYOUT_DISPOFF is acted
    /// on, and it is cleared back to NONE once the layout display object has gone inactive.
    /// </summary>
    private THEATER_MODE m_theaterWaitMode = THEATER_MODE.NONE; // 指定した遷移先を待つ際の値

    private string testLoginStep = string.Empty;

    /// <summary>
    /// OnInitScene looks up the Theater and Backstage children under the idol and background
    /// panels, and uses the menu panel as the root for dialogs, mini tutorials and UI bases.
    /// </summary>
    public Transform m_idolPanel;
    public Transform m_bgPanel;
    public Transform m_menuPanel;

    private GameObject m_menuBase;
    private STEP m_step;
    private THEATER_MODE m_theaterMode;
    private THEATER_MODE m_prevTheaterMode;

    private MenuCommonDisp m_menuDisp;
    private Transform m_header;
    private Transform m_statusDisp;
    private Transform m_footer;
    private Transform m_floorObjects;
    private Transform m_btnCutPlane = null;
    private GameObject m_guardMask = null;

    private DispTweenCtrl m_dispTensionBase = null;
    private DispTweenCtrl m_dispEpBase = null;
    private MenuDispCtrl m_dispHuman = null;
    private MenuDispCtrl m_dispLayout = null;
    private MenuDispCtrl m_dispLayoutChairDammy = null;
    private TweenAlphaDisp m_dispBackstage = null;
    private TweenAlphaDisp m_dispBackstageMenu = null;
    private TweenAlphaDisp m_dispDarkFillter = null;
    private TweenAlphaDisp m_dispIdolComment = null;

    private GameObject m_backgroundTheater;
    private GameObject m_backgroundBackstage;
    private GameObject m_idolTheater;
    private GameObject m_idolBackstage;

    private MenuHomeMain m_homeMain;
    private GameObject m_goConnect;

    private TheaterMain m_theaterMain;
    private AvatorEffectMain m_avatorEffectMain;
    private DragHitFruit m_dragHitFruit;

    private HumanMain m_humanMain;
    private LayoutMain m_layoutMain;

    private BackstageMain m_backstageMain;
    private BackstageMenuMain m_backstageMenuMain;
    private IdolCommentCtrl m_idolCommentCtrl;

    private DialogCtrl m_cmnDialog;
    private PresentDialogCtrl m_presentDialog;
    private MarkListDialogCtrl m_markListDialog;
    private FriendGoListCtrl m_friendGoListDialog;
    private ShopDialogCtrl m_shopDialog;

    private CheckTouch m_checkTouch;

    private FadeCtrl m_fadeFillter;

    /// <summary>
    /// Holds the fruit indices gathered through OrderFruitGetIndexList. They are sent with the
    /// harvest request when leaving GET_FRUIT for GET_EFFECT, and the list is cleared only after
    /// the later spectator update returns.
    /// </summary>
    List<int> m_fruitGetIndexList;

    private LoginBonusBaseMain m_loginBonusBase;
    private CommonDialogCtrl m_friendBonusBase;
    private MiniTutorialCtrl m_miniTutorialCtrl;
    private ItemUseDialogCtrl m_itemUseDialogCtrl;

    /// <summary>
    /// Carries the friend whose theater is being visited. It is kept in a static field so it
    /// outlives the scene.
    /// </summary>
    public class FriendTheaterData
    {
        public PlayerData.Friend friendData = null;
    }

    /// <summary>
    /// Being static, these survive scene reloads. OnInitScene reads m_StartTheaterMode and then
    /// resets it to DEBUG, so a start mode applies to one load only.
    /// </summary>
    static private START_THEATER_MODE m_StartTheaterMode = START_THEATER_MODE.DEBUG;
    static private ulong m_StartTheaterValue = 0;
    static private FriendTheaterData m_FriendTheaterData = new FriendTheaterData();
    /// <summary>
    /// Copies friendData into the existing static object, whereas SetFriendTheaterData swaps the
    /// whole reference.
    /// </summary>
    public static void SetStartFriendTheaterMode(FriendTheaterData friendTheaterData_){
        m_FriendTheaterData.friendData = friendTheaterData_.friendData;
    }
    /// <summary>
    /// The getter returns the committed mode. The setter only queues a request, so reading
    /// TheaterMode right after assigning it still returns the old mode until UpdateTheaterMode
    /// reaches the INIT step.
    /// </summary>
    public THEATER_MODE TheaterMode
    {
        get
        {
            return m_theaterMode;
        }
        set
        {
            SetTheaterMode(value);
        }
    }
    /// <summary>
    /// Written at commit time in UpdateTheaterMode, just before the current mode changes.
    /// OnClickEtcMenu and TheaterModeBack use it to return.
    /// </summary>
    public THEATER_MODE PrevTheaterMode
    {
        get
        {
            return m_prevTheaterMode;
        }
    }
    /// <summary>
    /// 劇場モード順序値
    /// </summary>
    private List<THEATER_MODE> m_OrderTheaterModeList;
    /// <summary>
    /// Set by SetTheaterModeConnectCallback and run once by TheaterModeConnectStepWork after every
    /// pending request has finished, then set back to null.
    /// </summary>
    private EventDelegate m_OrderTheaterModeDelegate;

    /// <summary>
    /// 劇場モードステップ作業
    /// </summary>
    private enum THEATER_MODE_WORK_STEP
    {
        TERM = 0,   // 劇場モードの条件判断
        CONNECT,    // 通信
        INIT,       // 初期化
    }
    /// <summary>
    /// Tracks the step of the transition at the head of the queue. It is TERM when idle, CONNECT
    /// while waiting on server requests, and INIT when entry work is due.
    /// </summary>
    private THEATER_MODE_WORK_STEP m_TheaterModeStep;

    // 劇場アバター設置前パラメータ
    public class RequestParamTheaterAvatar
    {
        public int stage;
        public int wall;
        public int floor;
        public int chair;
        public List<int> interiors;
        public List<int> buyList;

        /// <summary>
        /// Both lists start empty, so the foreach over buyList and the request that passes
        /// interiors never receive null lists from a newly built instance.
        /// </summary>
        public RequestParamTheaterAvatar()
        {
            this.interiors = new List<int>();
            this.buyList = new List<int>();
        }
    }
    /// <summary>
    /// Consumed at most once. Leaving LAYOUT_DISPOFF for MAIN sends it and then nulls it; when it
    /// is null at that point, no avatar change request is sent.
    /// </summary>
    private RequestParamTheaterAvatar m_RequestParamTheaterAvatar;
    /// <summary>
    /// Stores the reference as given, so later edits to the caller's lists before the transition
    /// out of LAYOUT_DISPOFF still reach the request.
    /// </summary>
    public void SetRequestParamTheaterAvatar(RequestParamTheaterAvatar param_)
    {
        m_RequestParamTheaterAvatar = param_;
    }

    public MODE Mode
    {
        get {return m_mode;}
    }

    // 友だち申請情報
    public class FRIEND_ORDER_INFO
    {
        public ulong targetUid;
        public string targetName;
        public EventDelegate finishCallback;
        public THEATER_MODE returnTheaterMode;
    }
    /// <summary>
    /// Filled by FriendOrder and read later, across several frames, by the TO_FRIEND_ORDER,
    /// FRIEND_ORDER and RETURN_FRIEND_ORDER steps. Those steps dereference it without a null check,
    /// so they must only be reached through FriendOrder.
    /// </summary>
    private FRIEND_ORDER_INFO m_friendOrderInfo = null;
    // 友だち申請送信
    public void FriendOrder(ulong targetUid_, string targetName_, THEATER_MODE returnMode_, EventDelegate.Callback cb_)
    {
        // Each call replaces any earlier pending order. The trace runs: TO_FRIEND_ORDER entry
        // queues FRIEND_ORDER; leaving TO_FRIEND_ORDER sends the request and waits; FRIEND_ORDER
        // entry shows the result dialog; closing it queues RETURN_FRIEND_ORDER, which runs the
        // callback and queues returnMode_.
        m_friendOrderInfo = new FRIEND_ORDER_INFO();
        m_friendOrderInfo.targetUid = targetUid_;
        m_friendOrderInfo.targetName = targetName_;
        if (cb_ != null)
        {
            // The callback is rebuilt from its target and method name. The target goes through "as
            // MonoBehaviour", so a target of any other type becomes null here.
            m_friendOrderInfo.finishCallback = new EventDelegate();
            m_friendOrderInfo.finishCallback.Set(
                cb_.Target as MonoBehaviour,
                cb_.Method.Name
            );
        }
        else
        {
            m_friendOrderInfo.finishCallback = null;
        }
        m_friendOrderInfo.returnTheaterMode = returnMode_;
        // Only queues the transition; nothing is sent until UpdateTheaterMode processes it on
        // later frames.
        TheaterMode = THEATER_MODE.TO_FRIEND_ORDER;
    }

    /// <summary>
    /// メニュー画面表示中フラグ
    /// </summary>
    public bool IsEtcMenuDisp
    {
        get
        {
            // The dialog objects are looked up in OnInitScene, so these flags may only be read
            // after scene initialisation has run.
            return m_etcMenuDialog.activeSelf;
        }
    }
    /// <summary>
    /// ジュエルショップ画面表示中フラグ
    /// </summary>
    public bool IsJewelShopDisp
    {
        get
        {
            return m_jewelShopDialog.activeSelf;
        }
    }
    /// <summary>
    /// ビンゴ画面表示中フラグ
    /// </summary>
    public bool IsBingoCheckDisp
    {
        get
        {
            return m_bingoCheckDialog.activeSelf;
        }
    }

    private GameObject m_etcMenuDialog;
    private GameObject m_jewelShopDialog;
    private GameObject m_bingoCheckDialog;

    private bool m_isCheckAtom = false;

    private bool m_isMiniTutorialLayout      = false;
    private bool m_isMiniTutorialLayoutIn    = false;

    //-----
    private int m_baseCount = 0;
    private bool bFirstLoginBonus = false;

    private MiniDramaBaseMain m_miniDramaBase;
    List<SdCommercialData> m_miniDramaList;
    private StampGeneratorMain m_stampGenerator;
    private UIPanel m_collisionPanel;
    private GameObject m_SNSButton;
    List<THEATER_MODE> m_firstWorkList;
    private TheatreUIBaseMain m_uiBase;
    private BtnLayoutMain m_btnLayoutMain;

    //-------------------------------------------------------
    protected override void OnInitBoot() {}
    /// <summary>
    /// Queues master record requests and then player and collection requests on the shared
    /// managers. The base class decides when this runs and waits for the requests before calling
    /// OnFinishedRequestBoot.
    /// </summary>
    protected override void OnRequestBoot()
    {
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false);
        
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);

        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);

        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false);

        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false);

        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);

        // The player state request appears twice, with a different first flag each time. The flag
        // meanings live in RequestManager, so keep the order and the flags as they are.
        RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
        
        RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
        RequestManager.GetInstance().RequestPlayerDetail(false, true, true);
        RequestManager.GetInstance().RequestPlayerState(true, true, true, true);

        RequestManager.GetInstance().RequestCharacterDataList(true, true, true);
        RequestManager.GetInstance().RequestTheatreAvatar(true, true, true);
        RequestManager.GetInstance().RequestGiftItemList(true, true, true);
        RequestManager.GetInstance().RequestCardList(true, true, true);
        RequestManager.GetInstance().RequestGetDeckList(true, true, true);
        RequestManager.GetInstance().RequestItemList(true, true, true);
        RequestManager.GetInstance().RequestCollectionTreeUnlockList(true, true, true);

        RequestManager.GetInstance().RequestStoryDataList(
            true, true, true
        );
        RequestManager.GetInstance().RequestCardPictorial(true, true, true);
    }

    // リクエスト終了時
    protected override void OnFinishedRequestBoot()
    {
    }
    //-------------------------------------------------------

    /// 初期化終了時
    protected override void OnInitScene()
    {
        // Initialisation assumes that the named children and components exist under the panels.
        // Each lookup assigns a field that later mode steps use without null checks.
        DORVELIOCmnLib.GetInstance().PlayBGMStrong("bgm_home01");
        
        SetController(this);
        // ダイアログのボタンの反応追加
        DialogBuilder().AppendComponent<UIButtonCustom>();
        DialogBuilder().PartsAllActive(false);
        
        // 座席シーンコンポーネントの初期化
        TheaterComponent.GetInstance().Init();
        TheaterComponent.GetInstance().theatreCtrl = this;

        m_fruitGetIndexList = new List<int>();

        m_checkTouch = base.transform.GetSafeComponent<CheckTouch>();

        m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
        
        //--- Panel初期化
        m_idolTheater = m_idolPanel.SafeFind("Theater").gameObject;
        m_idolBackstage = m_idolPanel.SafeFind("Backstage").gameObject;

        m_backgroundTheater = m_bgPanel.SafeFind("Theater").gameObject;
        m_backgroundBackstage = m_bgPanel.SafeFind("Backstage").gameObject;

        Transform tr = m_menuPanel;
        m_guardMask = tr.SafeFind("GuardMask").gameObject;
        m_btnCutPlane = tr.SafeFind("BtnCutPlane");

        Transform menuPanel = m_menuPanel;
        Transform parent = m_menuPanel;

        // sceneMain comes from the base class; the collision panel and SNS button found under it
        // are toggled by THEATER_LOOK entry and OnTouchTheaterLookReturn.
        m_menuBase = sceneMain.gameObject;
        m_collisionPanel = m_menuBase.transform.SafeFind("CollisionPanel").GetSafeComponent<UIPanel>();
        m_SNSButton = m_menuBase.transform.SafeFind("SNSButton").gameObject;

        m_menuDisp = menuPanel.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

        //--- Idolフッターのクリックメソッド登録
        m_etcMenuDialog = m_menuDisp.transform.SafeFind("MenuDialog").gameObject;
        m_jewelShopDialog = m_menuDisp.transform.SafeFind("ShopDialog").gameObject;
        m_bingoCheckDialog = m_menuDisp.transform.SafeFind("BingoCheckDialog").gameObject;
        // Wires the footer's etc-menu entry to OnClickEtcMenu, which toggles OPEN_ETC_MENU.
        m_menuDisp.SetChangeWork(MenuCommonDisp.LEVEL_ID.ETC_MENU, OnClickEtcMenu);
        
        TheaterComponent.GetInstance().menuCommonDisp = m_menuDisp;
        
        //---
        m_header = m_menuDisp.transform.FindChild("Header");
        m_statusDisp = m_header.transform.SafeFind("StatusBase");
        m_footer = m_menuDisp.transform.FindChild("Footer");

        //--- ダイアログコンポーネント
        m_cmnDialog = parent.SafeFind("CmnDialogPanel/CmnDialog").GetSafeComponent<DialogCtrl>();
        m_presentDialog = parent.SafeFind("PresentDialogPanel/PresentDialog").GetSafeComponent<PresentDialogCtrl>();
        m_markListDialog = parent.SafeFind("MarkListDialog").GetSafeComponent<MarkListDialogCtrl>();
        m_friendGoListDialog = parent.SafeFind("FriendGoListDialog").GetSafeComponent<FriendGoListCtrl>();

        //--- ホームボタンメインポップアップのコンポーネント
        m_homeMain = parent.Find("MenuHomeMain").GetSafeComponent<MenuHomeMain>();
        // The home popup stays inactive until OnFinishedCoroutineSetWaitRequest turns it on after
        // the scene data has arrived.
        m_homeMain.gameObject.SetActive(false);

        //--- 
        Transform trPanel = parent.Find("TheaterMain");
        m_theaterMain = trPanel.GetSafeComponent<TheaterMain>();
        TheaterComponent.GetInstance().theaterTheatreCtrl = m_theaterMain;
        
        m_idolCommentCtrl = m_theaterMain.transform.SafeFind("IdolComment").GetSafeComponent<IdolCommentCtrl>();
        m_dispIdolComment = trPanel.SafeFind("IdolComment").GetSafeComponent<TweenAlphaDisp>();

        //---
        m_dispDarkFillter = trPanel.SafeFind("DarkFillter").GetSafeComponent<TweenAlphaDisp>();
        m_avatorEffectMain = trPanel.SafeFind("Avator").GetSafeComponent<AvatorEffectMain>();

        m_dragHitFruit = trPanel.GetSafeComponent<DragHitFruit>();
        
        //---
        m_theaterMode = THEATER_MODE.MAIN;
        m_floorObjects = trPanel.SafeFind("FloorObjects");
        TheaterComponent.GetInstance().effectFruitStarCtrl = m_floorObjects.SafeFind("EffectFruitStar").GetSafeComponent<EffectFruitStarCtrl>();

        //--- 
        m_humanMain = m_floorObjects.FindChild("Human").GetSafeComponent<HumanMain>();
        m_layoutMain = parent.SafeFind("TheaterLayoutMain").GetSafeComponent<LayoutMain>();
        m_backstageMain = parent.SafeFind("TheaterBackstageMain").GetSafeComponent<BackstageMain>();
        m_dispBackstage = m_backstageMain.transform.GetSafeComponent<TweenAlphaDisp>();
        m_backstageMenuMain = parent.SafeFind("TheaterBackstageMenuMain").GetSafeComponent<BackstageMenuMain>();
        m_dispBackstageMenu = m_backstageMenuMain.transform.GetSafeComponent<TweenAlphaDisp>();

        //LoginBonusBase初期化
        m_loginBonusBase = m_menuPanel.SafeFind("LoginBonusBase").GetSafeComponent<LoginBonusBaseMain>();
        m_miniDramaBase = m_menuPanel.SafeFind("MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();
        //フレンドボーナスPopUp用。
        m_friendBonusBase = m_menuPanel.SafeFind("FriendBonusBase").GetSafeComponent<CommonDialogCtrl>();

        m_miniTutorialCtrl = m_menuPanel.SafeFind("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();
        m_itemUseDialogCtrl = m_menuPanel.SafeFind("ItemUseDialog").GetSafeComponent<ItemUseDialogCtrl>();

        m_stampGenerator = m_menuPanel.SafeFind("StampGenerator").GetSafeComponent<StampGeneratorMain>();

        m_uiBase = m_menuPanel.SafeFind("UIBase").GetSafeComponent<TheatreUIBaseMain>();
        m_btnLayoutMain = m_uiBase.transform.SafeFind("FooterBase/BtnLayout").GetSafeComponent<BtnLayoutMain>();

        m_dispEpBase = m_header.SafeFind("EpBase").GetSafeComponent<DispTweenCtrl>();
        m_dispTensionBase = m_header.SafeFind("TensionGageBase").GetSafeComponent<DispTweenCtrl>();
        Transform rightAnchor = m_homeMain.transform.SafeFind("RightAnchor");
        m_dispHuman = m_humanMain.transform.GetSafeComponent<MenuDispCtrl>();
        m_dispLayout = m_layoutMain.transform.GetSafeComponent<MenuDispCtrl>();
        m_dispLayoutChairDammy = m_floorObjects.SafeFind("LayoutChairDammy").GetSafeComponent<MenuDispCtrl>();
        
        TestTheaterData td = TestTheaterData.GetInstance();
        td.Load();
        td.LoadIdolStat();

        //---Indicator初期化
        Transform trCanvas = GameObject.Find("UI Root (2D)").transform;
        Transform trIndicator = Utility.FindChild(trCanvas, "Indicator");

        m_goConnect = trIndicator.SafeFind("IndConnect").gameObject;
        // The connection indicator starts hidden; SetDispConnect then shows or hides it on every
        // update according to the request state.
        m_goConnect.SetActive(false);

        MonoSingleton<CommonWindow>.GetInstance().Load();
        TextResourceManager.GetInstance().Load();

        // Both queues are created only here, so any mode change made before OnInitScene would hit
        // a null list.
        m_OrderTheaterModeList = new List<THEATER_MODE>();
        m_firstWorkList        = new List<THEATER_MODE>();

        // An enum-to-enum cast by value. A start mode of BACKSTAGE (17) becomes
        // THEATER_MODE.BACKSTAGE, MAIN (8) becomes MAIN, and DEBUG or SCENE_IN (0) become
        // SCENE_IN.
        m_theaterMode = (THEATER_MODE)m_StartTheaterMode;
        
        AppLog.GetInstance().Log("START THEATER MODE [" + m_theaterMode + "]", AppLog.TYPE.INFO);

        // Resets the static start mode so the next scene load starts from SCENE_IN unless
        // SetStartTheaterMode is called again.
        m_StartTheaterMode = START_THEATER_MODE.DEBUG;

        //-- 劇場モードステップ初期化
        m_TheaterModeStep = THEATER_MODE_WORK_STEP.TERM;

        //-- タップ受付有効
        YmCmnLib.GetInstance().SetTapInvalid(false);
    }

    // リクエスト開始時
    protected override void OnRequestScene()
    {
        // Refreshes the player state on each scene request, separately from the boot requests.
        RequestManager.GetInstance().RequestPlayerState(true, true, true, true);
    }

    // リクエスト終了時
    protected override void OnFinishedRequestScene()
    {
        // Hands the wait coroutine and its follow-up method to the base class's Coroutine helper.
        Coroutine(CoroutineSetWaitRequest, OnFinishedCoroutineSetWaitRequest);
    }
    IEnumerator CoroutineSetWaitRequest(object value_)
    {
        // Queues the theater scene data request before the wait starts, so the polling loop sees a
        // request in flight.
        RequestManager.GetInstance().RequestTheatreSceneData(0, false, true, true);

        // This starts the coroutine by its string name, which Unity resolves on this
        // MonoBehaviour; renaming CoroutineWaitRequest would break the call without a compile
        // error.
        yield return StartCoroutine("CoroutineWaitRequest");
    }

    IEnumerator CoroutineWaitRequest()
    {
        while(true)
        {
            // Polls once per frame and finishes on the first frame with no request in flight,
            // including the very first check.
            if(!RequestManager.GetInstance().GetIsRequesting(false))
            {
                yield break;
            }

            yield return null;
        }
    }
    /// <summary>
    /// Runs after the scene data has arrived. StartSceneMain goes first, then the menu display is
    /// activated, set up and initialised, and only then are the status bar and home popup shown.
    /// </summary>
    void OnFinishedCoroutineSetWaitRequest()
    {
        // シーンのメインセットアップ
        StartSceneMain();
        
        // The present badge label shows the player state's giftSendNum as plain text.
        m_uiBase.transform.SafeFind("FooterBase/BtnBackstage/ButtonImage/PresentNumLabel").GetSafeComponent<UILabel>().text = UserStatus.GetInstance().playerState.giftSendNum.ToString();

        // メニュー基本描画デフォルトはオンにしておく
        m_menuDisp.gameObject.SetActive(true);
        m_menuDisp.ObjectSetting();

        // 初期化セットアップ
        m_menuDisp.Init(false, false, false, false);
        m_menuDisp.InitPlayerStateDisp();
        m_theaterMain.Setting();

        if(UserStatus.GetInstance().playerBasic != null)
        {
            AppLog.GetInstance().Log("\n\tUID = " + UserStatus.GetInstance().playerBasic.id + "\n\n", AppLog.TYPE.INFO);
        }

        // ステータスバーを有効化
        m_statusDisp.gameObject.SetActive(true);
        m_homeMain.gameObject.SetActive(true);
    }

    /// Update更新処理
    protected override bool OnUpdateScene()
    {
        // Order each frame: the shared library updates first, then the mode queue advances, then
        // the connection indicator follows the request state.
        YmCmnLib.GetInstance().Update();

        UpdateTheaterMode();
        SetDispConnect();

        return false;
    }

    public void OnClickReturn()
    {
        FadeToHome();
    }
    /// <summary>
    /// Both fades defer the level change to MenuCommonDisp.
    /// </summary>
    public void FadeToHome()
    {
        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
    }
    public void FadeToBackstage()
    {
        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
    }
    /// <summary>
    /// Static, so it can be called before the scene loads. The value is stored next to the mode,
    /// and OnInitScene consumes the mode on the next load.
    /// </summary>
    public static void SetStartTheaterMode(START_THEATER_MODE mode_, ulong value_ = 0)
    {
        m_StartTheaterMode  = mode_;
        m_StartTheaterValue = value_;
    }

    /// メニュー系画面表示
    public void OnClickEtcMenu()
    {
        // Acts as a toggle. From any other mode it opens the menu; from OPEN_ETC_MENU it queues
        // the mode that was committed before the menu opened.
        if(this.TheaterMode != THEATER_MODE.OPEN_ETC_MENU)
        {
            this.TheaterMode = THEATER_MODE.OPEN_ETC_MENU;
        }
        else
        {
            this.TheaterMode = this.PrevTheaterMode;
        }
    }

    /// <summary>
    /// True while any mode change is still queued, including one waiting on a server request.
    /// </summary>
    public bool IsOrderTheaterMode()
    {
        if(m_OrderTheaterModeList.Count > 0)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Appends without a duplicate check; every index added is sent in the next harvest request.
    /// </summary>
    public void OrderFruitGetIndexList(int index_)
    {
        m_fruitGetIndexList.Add(index_);
    }

    public MenuCommonDisp GetMenuCommonDisp()
    {
        return m_menuDisp;
    }

    /// <summary>
    /// Null is possible only after SetFriendTheaterData(null), since the static field starts out
    /// holding an instance.
    /// </summary>
    public void OpenFriendProfile()
    {
        if(m_FriendTheaterData == null)
        {
            Debug.LogError("m_FriendTheaterData is null");
            return;
        }
        m_menuDisp.OpenProfileFriend(m_FriendTheaterData.friendData);
    }

    public CheckTouch GetCheckTouchCtrl()
    {
        return m_checkTouch;
    }
    public Transform GetFloorObjectsParent()
    {
        return m_floorObjects;
    }
    public Transform GetBackgroundParent()
    {
        return m_bgPanel;
    }
    public Transform GetBackgroundBackstage()
    {
        return m_backgroundBackstage.transform;
    }
    public Transform GetIdolPlaneBackstage()
    {
        return m_idolBackstage.transform;
    }
    public FadeCtrl GetFadeCtrl()
    {
        return m_fadeFillter;
    }
    public IdolCommentCtrl GetIdolCommentCtrl()
    {
        return m_idolCommentCtrl;
    }
    public ItemUseDialogCtrl GetItemUseDialogCtrl()
    {
        return m_itemUseDialogCtrl;
    }

    /// <summary>
    /// Loads the saved theatre deck into the layout. The load callback starts the first-entry flow
    /// by queueing CHECK_FIRST.
    /// </summary>
    public void LoadTheaterLayoutToStart()
    {
        m_layoutMain.Setting(false);
        m_layoutMain.SettingLoadDisp(UserStatus.GetInstance().theatreDeck, OnFinishedTheaterLoad);
    }
    public void OnFinishedTheaterLoad()
    {
        // Refreshes the home badges before the first-entry checks begin.
        m_homeMain.CheckBadge();
        SetTheaterMode(THEATER_MODE.CHECK_FIRST);
    }

    public void OnFinishedFadeToMiniTutorialUnlockInterior()
    {
        // Starts the same interior-unlock tutorial as MT_UNLOCK_INTERIOR entry; its completion
        // queues END_FIRST.
        m_miniTutorialCtrl.Setting(
            MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR,
            true,
            OnFinishedMiniTutorialUnlockInterior
        );
    }
    public void OnFinishedMiniTutorialUnlockInterior()
    {
        this.SetTheaterMode(THEATER_MODE.END_FIRST);
    }
    /// <summary>
    /// No completion callback is passed, so this tutorial queues no mode change.
    /// </summary>
    public void OnFinishedFadeToMiniTutorialFriendTheater()
    {
        m_miniTutorialCtrl.Setting(
            MiniTutorialCtrl.TYPE.THEATER_FRIEND_GO,
            true
        );
    }

    public void OnFinishedFadeToInformation()
    {
        // Hides the idol comment, then queues INFORMATION only if it is not already the current
        // mode.
        this.m_idolCommentCtrl.gameObject.SetActive(false);
        if(TheaterMode != THEATER_MODE.INFORMATION)
        {
            TheaterMode = THEATER_MODE.INFORMATION;
        }
    }
    /// <summary>
    /// Returning from information, present or the mark list always queues MAIN.
    /// </summary>
    public void OnFinishedFadeReturnInformation()
    {
        TheaterMode = THEATER_MODE.MAIN;
    }

    public void OnFinishedFadeToPresent()
    {
        this.m_idolCommentCtrl.gameObject.SetActive(false);
        if(TheaterMode != THEATER_MODE.PRESENT)
        {
            TheaterMode = THEATER_MODE.PRESENT;
        }
    }
    public void OnFinishedFadeReturnPresent()
    {
        TheaterMode = THEATER_MODE.MAIN;
    }

    public void OnFinishedFadeToMarkList()
    {
        this.m_idolCommentCtrl.gameObject.SetActive(false);
        if(TheaterMode != THEATER_MODE.MARKLIST)
        {
            TheaterMode = THEATER_MODE.MARKLIST;
        }
    }
    public void OnFinishedFadeReturnMarkList()
    {
        TheaterMode = THEATER_MODE.MAIN;
    }

    /// <summary>
    /// 友だちの劇場への遷移の設定
    /// </summary>
    /// <param name="data_"></param>
    public static void SetFriendTheaterData(FriendTheaterData data_)
    {
        // Replaces the reference, and null is accepted. OpenFriendProfile then logs an error
        // instead of opening the profile.
        m_FriendTheaterData = data_;
    }
    /// <summary>
    /// 友だちの劇場データの取得
    /// </summary>
    /// <returns></returns>
    public static FriendTheaterData GetFriendTheaterData()
    {
        return m_FriendTheaterData;
    }
    
    /// <summary>
    /// Toggles the indicator only when its state differs from the request state, so no SetActive
    /// call is made on frames without a change.
    /// </summary>
    private void SetDispConnect()
    {
        // 通信中だよ
        if(RequestManager.GetInstance().GetIsRequesting(false))
        {
            if(!m_goConnect.activeSelf)
            {
                m_goConnect.SetActive(true);
            }
        }
        else
        {
            if(m_goConnect.activeSelf)
            {
                m_goConnect.SetActive(false);
            }
        }
    }

    private void SetTheaterModeConnectCallback(EventDelegate.Callback cb_)
    {
        // When cb_ is null the field is left alone; the connect step nulls it after each run, so
        // it is normally still null.
        if(cb_ != null)
        {
            m_OrderTheaterModeDelegate = new EventDelegate();
            m_OrderTheaterModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
        }
        // Puts the current transition into the CONNECT step and shows the guard mask until
        // TheaterModeConnectStepWork sees every request finished.
        m_TheaterModeStep = THEATER_MODE_WORK_STEP.CONNECT;
        AppLog.GetInstance().Log("TheaterModeStep[Connecting]", AppLog.TYPE.INFO);
        m_guardMask.SetActive(true);
    }
    /// <summary>
    /// Runs after the spectator update returns: it refreshes every visitor and only then drops the
    /// harvested fruit indices.
    /// </summary>
    private void RequestCallbackUpdateTheatreSpectator(){
        m_theaterMain.UpdateAllVisitorData();
        m_fruitGetIndexList.Clear();
    }
    /// <summary>
    /// Runs after the avatar requests made on entering layout return, so the layout is rebuilt from
    /// fresh data.
    /// </summary>
    private void RequestCallbackTheatreAvatar()
    {
        // アバターの更新
        m_layoutMain.ResetSetting();
    }
    /// <summary>
    /// Used as both the positive and the close callback of the friend request result dialog.
    /// </summary>
    public void OnClickFriendOrderClose()
    {
        TheaterMode = THEATER_MODE.RETURN_FRIEND_ORDER;
    }

    /// <summary>
    /// 劇場モードの条件判定ステップの作業
    /// </summary>
    /// <param name="order_">次の状態値</param>
    /// <returns> NONE以外が返ってきたら、劇場モードを強制変更</returns>
    private THEATER_MODE TheaterModeTermStepWork(THEATER_MODE order_)
    {
        // The TERM step. It switches on the current mode and runs leaving work that depends on the
        // target. A non-NONE return is meant to replace the target; LAYOUT makes the replacement
        // stick by also writing it into the queue head.
        THEATER_MODE ret = THEATER_MODE.NONE;

        // Modes that start server requests here call SetTheaterModeConnectCallback, which moves
        // the step to CONNECT; all other modes fall through to INIT at the end.
        switch(m_theaterMode)
        {
            case THEATER_MODE.WORK_FIRST:   // 初回作業メインで行っているので何もしない
            break;
            case THEATER_MODE.MAIN:
            {
                switch(order_)
                {
                    // Entering layout from MAIN fetches the avatar deck data and avatars first.
                    // The layout is rebuilt in the connect callback, and the new-avatar flag and
                    // the layout button badge are cleared.
                    case THEATER_MODE.LAYOUT:
                        // ドラッグ判定無効(ドラッグ時に猶予処理で触れた扱いになるので)
                        m_dragHitFruit.SetEnable(false);

                        // 通信処理開始 取得をせずに送信しても、レスポンスは空で帰ってくる
                        RequestManager.GetInstance().RequestTheatreAvatarDeckData(
                            0, false, true, true
                            );
                        RequestManager.GetInstance().RequestTheatreAvatar(
                            true, true, true);
                        SetTheaterModeConnectCallback(RequestCallbackTheatreAvatar);
                        UserStatus.GetInstance().isNewAvatar = false;
                        m_btnLayoutMain.RenewBadge();
                    break;

                    // The mark list and friend-go lists are fetched before their dialogs open in
                    // the INIT step; the null callback means nothing extra runs once the requests
                    // finish.
                    case THEATER_MODE.TO_MARKLIST:
                        // ドラッグ判定無効(ドラッグ時に猶予処理で触れた扱いになるので)
                        m_dragHitFruit.SetEnable(false);
                        RequestManager.GetInstance().RequestGetTheatreVisitorList(0, false, true, true);

                        SetTheaterModeConnectCallback(
                            null // なんもしない
                        );
                    break;

                    case THEATER_MODE.TO_FRIENDGO:
                        // ドラッグ判定無効(ドラッグ時に猶予処理で触れた扱いになるので)
                        m_dragHitFruit.SetEnable(false);
                        RequestManager.GetInstance().RequestPlayerFriends(false, false, true, true);

                        SetTheaterModeConnectCallback(
                            null // なんもしない
                        );
                    break;

                    case THEATER_MODE.TO_INFORMATION:
                    break;
                }
            }
            break;

            case THEATER_MODE.THEATER_LOOK:
            {
                if(order_ == THEATER_MODE.MAIN)
                {
                    m_theaterMain.SetDispVisitarFruit(true);
                    m_theaterMain.SetDispAllName(true);
                }
            }
            break;

            case THEATER_MODE.GET_FRUIT:
            {
                // Sends every collected fruit index in one harvest request; the list is kept until
                // the later GET_EFFECT to MAIN update finishes.
                if(order_ == THEATER_MODE.GET_EFFECT)
                {
                    // リクエストを飛ばす
                    RequestManager.GetInstance().RequestOrderHarvestSpectator(m_fruitGetIndexList, false, true, true);
                    SetTheaterModeConnectCallback(OnFinishedGetRewardQuest);
                }
            }
            break;

            case THEATER_MODE.GET_EFFECT:
            {
                // Leaving the fruit effect refreshes the spectators and the new-item state; the
                // callback then redraws the visitors and clears the index list.
                if(order_ == THEATER_MODE.MAIN)
                {
                    // リクエストを飛ばす
                    RequestManager.GetInstance().RequestUpdateTheatreSpectator(
                        false, true, true
                    );
                    RequestManager.GetInstance().RequestIsNewItem(
                        true, true, true
                    );
                    SetTheaterModeConnectCallback(RequestCallbackUpdateTheatreSpectator);
                }
            }
            break;

            case THEATER_MODE.LAYOUT:
            {
                // 消えるDispをHideしとく
                if(order_ == THEATER_MODE.MAIN)
                {
                    // Starts hiding the layout displays now. UpdateTheaterMode later watches
                    // m_dispLayout going inactive to move on to MAIN.
                    m_dispLayout.Hide(true);
                    m_dispLayoutChairDammy.Hide(true);
                    m_layoutMain.ExecSwitchTabOffAll();
                    ret = THEATER_MODE.LAYOUT_DISPOFF;
                    // Overwrites the queue head, so the next INIT step enters LAYOUT_DISPOFF
                    // instead of MAIN. MAIN is queued again only once the layout display has
                    // finished hiding.
                    m_OrderTheaterModeList[0] = ret;

                    // リクエストを飛ばす
                    RequestManager.GetInstance().RequestOrderCloseTheatreAvatarNewbie(
                        true, true, true
                        );
                    SetTheaterModeConnectCallback(null);
                }
            }
            break;

            case THEATER_MODE.LAYOUT_DISPOFF:
            {
                if(order_ == THEATER_MODE.MAIN)
                {
                    // This is the second leg of closing layout, reached when the wait on the
                    // hidden layout display queues MAIN.
                    UserStatus.GetInstance().isNewAvatar = false;
                    m_layoutMain.ExecSwitchTabOffAll();

                    if(m_RequestParamTheaterAvatar != null)
                    {
                        foreach (int i in m_RequestParamTheaterAvatar.buyList)
                        {
                            Debug.Log("Buy Avatar Id = " + i);
                        }
                        // Sends the arrangement stored by SetRequestParamTheaterAvatar. Without
                        // one, the step moves straight to INIT and MAIN is entered with no
                        // request.
                        RequestManager.GetInstance().RequestOrderChangeTheatreAvatar(
                            // リクエストパラメータ伝達
                            m_RequestParamTheaterAvatar.stage,
                            m_RequestParamTheaterAvatar.wall,
                            m_RequestParamTheaterAvatar.floor,
                            m_RequestParamTheaterAvatar.chair,
                            m_RequestParamTheaterAvatar.interiors,
                            m_RequestParamTheaterAvatar.buyList,
                            1,
                            // 送信フラグ
                            false, true, true
                        );
                        m_RequestParamTheaterAvatar = null;

                        SetTheaterModeConnectCallback(OnFinishedGetRewardQuest);
                    }
                }
            }
            break;

            case THEATER_MODE.LAYOUT_LOOK:
            {
                // ボタンを元に戻す
                m_layoutMain.SetBtnLookLabelText("整體圖");
                
                // UI上で非表示にしているパーツを再度有効化しておく
                if(m_layoutMain.GetDispAvatorSelect().transform.gameObject.activeSelf){
                    m_layoutMain.GetDispAvatorSelect().Show();
                }
                if(m_layoutMain.GetDispInteriorInfo().transform.gameObject.activeSelf){
                    m_layoutMain.GetDispInteriorInfo().Show();
                }

                if(order_ == THEATER_MODE.LAYOUT_INTERIOR)
                {
                    // Only floor interiors slide the theater with the tween; other placements
                    // leave it where it is.
                    if(m_layoutMain.GetSelectAvatorData().interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR)
                    {
                        SetTheaterTweenMove(true);
                    }
                }
            }
            break;

            case THEATER_MODE.LAYOUT_INTERIOR:
            {
                // Going back to the tab view or to look mode reverses the slide started on
                // entering LAYOUT_INTERIOR.
                if(order_ == THEATER_MODE.LAYOUT)
                {
                    SetTheaterTweenMove(false);
                }
                else if(order_ == THEATER_MODE.LAYOUT_LOOK)
                {
                    SetTheaterTweenMove(false);
                }
            }
            break;

            case THEATER_MODE.LAYOUT_CHECK:
            {
                if(order_ == THEATER_MODE.MAIN)
                {
                    m_layoutMain.GetDispAvatorSelect().Show(true);
                }
            }
            break;

            case THEATER_MODE.BACKSTAGE:
            break;

            case THEATER_MODE.CHECK_USER:
            break;

            case THEATER_MODE.RETURN_BACKSTAGE:
            break;

            case THEATER_MODE.TO_INFORMATION:
            break;

            case THEATER_MODE.INFORMATION:
            break;

            case THEATER_MODE.RETURN_INFORMATION:
            break;

            case THEATER_MODE.TO_PRESENT:
            break;

            case THEATER_MODE.PRESENT:
            break;

            case THEATER_MODE.RETURN_PRESENT:
            break;

            case THEATER_MODE.TO_MARKLIST:
            break;

            case THEATER_MODE.MARKLIST:
            break;

            case THEATER_MODE.RETURN_MARKLIST:
            break;

            case THEATER_MODE.TO_FRIEND_ORDER:
            {
                // 友だち申請する
                List<ulong> idlist = new List<ulong>();
                // Sends a single-element uid list taken from the pending FriendOrder; the result
                // is read on FRIEND_ORDER entry after the connect step.
                idlist.Add(m_friendOrderInfo.targetUid);
                RequestManager.GetInstance().RequestOrderFriendReq(idlist, PlayerData.FRIEND_REQ_STAT.SEARCH, false, true, true);
                this.SetTheaterModeConnectCallback(null);
            }
            break;

            case THEATER_MODE.OPEN_ETC_MENU:
            break;
        }

        // Any case that did not start a request moves on to INIT, which UpdateTheaterMode runs on
        // the next frame.
        if(m_TheaterModeStep != THEATER_MODE_WORK_STEP.CONNECT)
        {
            m_TheaterModeStep = THEATER_MODE_WORK_STEP.INIT;
        }

        return ret;
    }

    /// <summary>
    /// 劇場モードの前処理ステップ
    /// </summary>
    /// <returns>true:前処理終了</returns>
    private bool TheaterModeConnectStepWork()
    {
        // 通信中
        if(RequestManager.GetInstance().GetIsRequesting(false))
        {
            // While any request is in flight, this returns false and UpdateTheaterMode stops for
            // the frame, so the queue head stays pending.
            return false;
        }

        // Runs the stored callback exactly once and clears it, so a later transition cannot fire
        // it again.
        if(m_OrderTheaterModeDelegate != null)
        {
            m_OrderTheaterModeDelegate.Execute();
        }
        m_OrderTheaterModeDelegate = null;

        m_TheaterModeStep = THEATER_MODE_WORK_STEP.INIT;
        // The guard mask shown at connect start is hidden only here, once every request has ended.
        m_guardMask.SetActive(false);
        return true;
    }

    /// <summary>
    /// 劇場モードの初期化ステップの作業
    /// </summary>
    /// <param name="order_">次の状態値</param>
    private THEATER_MODE TheaterModeInitStepWork(THEATER_MODE order_)
    {
        // The INIT step. It runs the entry work for order_ before UpdateTheaterMode commits order_
        // as the current mode. Entry work that assigns TheaterMode appends behind the head being
        // processed.
        THEATER_MODE ret = THEATER_MODE.NONE;

        switch(order_)
        {
            case THEATER_MODE.SCENE_IN:
                // SCENE_IN has no entry work; the error is logged, yet UpdateTheaterMode still
                // commits it.
                Debug.LogError("TheaterMode Init Error : SCENE IN");
            break;

            // 演出開始判定
            case THEATER_MODE.CHECK_FIRST:
            {
                // ドラッグ判定無効
                m_dragHitFruit.SetEnable(false);

                {
                    // The interior-unlock tutorial is queued as first-entry work only when that
                    // tutorial is still due and a new avatar is flagged.
                    if(MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR))
                    {
                        if(UserStatus.GetInstance().isNewAvatar)
                        {
                            // 作業項目を廻すリストを作る
                            m_firstWorkList.Add(THEATER_MODE.MT_UNLOCK_INTERIOR);
                            // 座席カスタムのビュワー解禁演出
                        }
                    }
                }


                m_uiBase.DispUI(true);

                // The fade-in completion queues WORK_FIRST, which walks m_firstWorkList.
                m_fadeFillter.In(OnFinishedFadeSceneIn);
            }
            break;

            // 初回演出作業処理
            case THEATER_MODE.WORK_FIRST:
            {
                // Runs first-entry items one at a time. An empty list goes to START_MAIN;
                // otherwise the head item is queued and left in the list until END_FIRST removes
                // it.
                if(m_firstWorkList.Count == 0)
                {
                    SetTheaterMode(THEATER_MODE.START_MAIN);
                }
                else
                {
                    SetTheaterMode(m_firstWorkList[0]);
                }
            }
            break;

            // 初回演出終了処理
            case THEATER_MODE.END_FIRST:
            {
                // Expects at least one pending first-entry item; on an empty list, reading index 0
                // throws ArgumentOutOfRangeException. After removing the item, it loops back to
                // WORK_FIRST.
                THEATER_MODE workEnd = m_firstWorkList[0];
                m_firstWorkList.RemoveAt(0);
                SetTheaterMode(THEATER_MODE.WORK_FIRST);
            }
            break;

            case THEATER_MODE.FOOTER_TUTORIAL:
            {
                // Turns the footer function buttons off; OnFinishedFooterTutorial turns them back
                // on and queues END_FIRST.
                m_menuDisp.SetFuncBtnActive(false);
            }
            break;

            // ミニチュートリアル：インテリア解放
            case THEATER_MODE.MT_UNLOCK_INTERIOR:
            {
                m_miniTutorialCtrl.Setting(
                    MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR,
                    true,
                    OnFinishedMiniTutorialUnlockInterior
                );
            }
            break;

            // 劇場：メイン開始処理
            case THEATER_MODE.START_MAIN:
            {
                // Pending commercial story data leaves the scene for the story viewer instead of
                // entering MAIN; otherwise fruit dragging is enabled and MAIN is queued.
                if(UserStatus.GetInstance().commercialStroryData != null){
                    // CMストーリービューアへ遷移
                    EventStoryViewController.StoryType = DramaData.STORY_TYPE.COMMERCIAL;
                    EventStoryViewController.StoryID = UserStatus.GetInstance().commercialStroryData.id;
                    m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
                }
                else
                {
                    m_dragHitFruit.SetEnable(true);

                    m_stampGenerator.Check();

                    SetTheaterMode(THEATER_MODE.MAIN);
                }
            }
            break;

            // 劇場：メイン
            case THEATER_MODE.MAIN:
            {
                // Entering MAIN restores everything the other modes hide: the home BGM, the idol
                // panel, the UI, humans, names, dragging and the idol comment. It also clears the
                // dark filter and avatar darkening.
                MonoSingleton<TheaterSound>.GetInstance().PlayBGMStrong(TheaterSound.BGM_LABEL.HOME);

                m_idolPanel.gameObject.SetActive(true);

                m_uiBase.DispUI(true);
                
                m_dispHuman.Show(true);

                m_theaterMain.SetDispAllName(true);
                
                m_dragHitFruit.SetEnable(true);

                m_dispDarkFillter.Hide();
                m_avatorEffectMain.ExecColorDarkGrpC(false);
                m_dispIdolComment.Show();
            }
            break;

            // A view-only mode that hides the UI, names, visitor fruit and comment; the collision
            // panel's return handler queues MAIN, and leaving restores the fruit and names.
            case THEATER_MODE.THEATER_LOOK:
            {
                // UI全部オフ
                m_uiBase.DispUI(false);
                
                // ドラッグ判定無効
                m_dragHitFruit.SetEnable(false);

                m_theaterMain.SetDispVisitarFruit(false);

                m_theaterMain.SetDispAllName(false);

                m_dispIdolComment.Hide();

                m_stampGenerator.Check();

                m_collisionPanel.gameObject.SetActive(true);
                m_SNSButton.SetActive(true);
            }
            break;

            // 果実取得演出中モード設定
            case THEATER_MODE.GET_FRUIT:
            {
                // Hides the title, look button and footer, and darkens the scene while the harvest
                // plays; GET_EFFECT then sends the indices.
                m_uiBase.DispTitle(false);

                m_uiBase.DispLook(false);
                
                m_uiBase.DispFooter(false);

                // 名前だけはなくす
                m_theaterMain.SetDispAllName(false);

                m_dispDarkFillter.Show();

                m_avatorEffectMain.ExecColorDarkGrpC(true);
            }
            break;

            case THEATER_MODE.GET_EFFECT:
            {
            }
            break;

            case THEATER_MODE.LAYOUT:
            {
                // Shows the layout mini tutorial only while it is due, hides the idol panel and
                // main UI, and turns on the layout GUI. Dragging of fruit and transforms is turned
                // off until LAYOUT_INTERIOR re-enables the transform drag.
                if(MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATER_LAYOUT))
                {
                    m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.THEATER_LAYOUT, true);
                }
                
                m_idolPanel.gameObject.SetActive(false);

                m_uiBase.DispUI(false);

                m_dispHuman.Hide(true);
                m_dispLayout.Show(true);
                m_dispLayoutChairDammy.Show(true);
                
                // レイアウト用のGUIを可視化
                m_layoutMain.gameObject.SetActive(true);
                
                // Headerのレイアウト表示
                m_layoutMain.SetDispHeader(true);
                
                // レイアウト用のライトエフェクトをオフに
                m_theaterMain.DispEffectLight(false);
                m_theaterMain.SetDragTransformEnable(false);

                // ドラッグ判定無効
                m_dragHitFruit.SetEnable(false);

                m_dispIdolComment.Hide();
                
                // レイアウト関連表示
                m_layoutMain.GetDispAvatorSelect().Show(true);

                m_layoutMain.ExecSwitchTab();
                m_layoutMain.GetDispInteriorInfo().Hide(true);

                m_layoutMain.HideSelectPlaceBtn();
            }
            break;

            case THEATER_MODE.LAYOUT_DISPOFF:
            {
                // The entry work only starts the wait; UpdateTheaterMode queues MAIN once the
                // layout display object is inactive.
                m_theaterWaitMode = THEATER_MODE.LAYOUT_DISPOFF;
            }
            break;

            // 画面中央値で終了
            case THEATER_MODE.LAYOUT_LOOK:
            {
                // ボタンラベルを変更する
                m_layoutMain.SetBtnLookLabelText("目錄表示");

                // UI上で非表示にしているパーツを非表示にしておく
                if(m_layoutMain.GetDispAvatorSelect().transform.gameObject.activeSelf){
                    m_layoutMain.GetDispAvatorSelect().Hide();
                }
                if(m_layoutMain.GetDispInteriorInfo().transform.gameObject.activeSelf){
                    m_layoutMain.GetDispInteriorInfo().Hide();
                }
                
                // 配置解除ボタン非表示
                m_layoutMain.HideSelectPlaceBtn();
                
                // Headerを非表示にする
                m_layoutMain.SetDispHeader(false);

                // Makes the next touch call OnTouchShowLayoutHeader, which removes itself and
                // queues LAYOUT, so a single tap leaves look mode.
                EventDelegate.Set(m_checkTouch.GetDelegate(), OnTouchShowLayoutHeader);
                m_checkTouch.enabled = true;
            }
            break;

            // インテリア選択中モード設定
            case THEATER_MODE.LAYOUT_INTERIOR:
            {
                // Swaps the tab and avatar list for the selected avatar's info panel and hides the
                // header.
                m_layoutMain.ExecSwitchTabOffAll();
                m_layoutMain.GetDispAvatorSelect().Hide(true);
                m_layoutMain.SettingAvatorInfo();
                m_layoutMain.GetDispInteriorInfo().Show(true);
                
                // Headerを非表示にする
                m_layoutMain.SetDispHeader(false);

                // Transform dragging is on only here; SetTheaterTweenMove(false) later reverses
                // the slide from wherever dragging has left the object.
                m_theaterMain.SetDragTransformEnable(true);
                if(m_layoutMain.GetSelectAvatorData().interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR)
                {
                    SetTheaterTweenMove(true);
                }
                m_layoutMain.SetDispSelectPlaceBtn(true);
            }
            break;

            // レイアウト完全終了
            case THEATER_MODE.LAYOUT_CHECK:
            {
                // Tabs and the avatar list are closed; leaving to MAIN shows the avatar list
                // again.
                m_layoutMain.ExecSwitchTabOffAll();
                m_layoutMain.GetDispAvatorSelect().Hide(true);
            }
            break;

            // 舞台裏へ遷移
            case THEATER_MODE.TO_BACKSTAGE:
            {
                // Leaves the scene for the backstage level; the committed mode stays TO_BACKSTAGE
                // until the level loads.
                m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
            }
            break;

            case THEATER_MODE.BACKSTAGE:
            {
            }
            break;

            case THEATER_MODE.CHECK_USER:
            break;

            case THEATER_MODE.RETURN_BACKSTAGE:
            {
            }
            break;

            // お知らせ
            case THEATER_MODE.TO_INFORMATION:
            break;

            // お知らせチェック
            case THEATER_MODE.INFORMATION:
            break;

            // お知らせ戻る
            case THEATER_MODE.RETURN_INFORMATION:
            break;

            // プレゼント
            case THEATER_MODE.TO_PRESENT:
            break;

            // プレゼントチェック
            case THEATER_MODE.PRESENT:
            break;

            // プレゼント戻る
            case THEATER_MODE.RETURN_PRESENT:
            break;
            
            case THEATER_MODE.TO_MARKLIST:
            {
                // The queue head TO_MARKLIST is still in the list when MARKLIST is appended, so
                // the two commit one after another on later frames.
                m_markListDialog.OpenMarkList();

                TheaterMode = THEATER_MODE.MARKLIST;
            }
            break;

            case THEATER_MODE.MARKLIST:
            {
            }
            break;

            case THEATER_MODE.RETURN_MARKLIST:
            {
                TheaterMode = THEATER_MODE.MAIN;
            }
            break;

            case THEATER_MODE.TO_FRIENDGO:
            {
                // Works the same way as the mark list: the dialog opens, then FRIENDGO is queued
                // behind the current head.
                m_friendGoListDialog.OpenFriendGoList();

                TheaterMode = THEATER_MODE.FRIENDGO;
            }
            break;

            case THEATER_MODE.FRIENDGO:
            {
            }
            break;

            case THEATER_MODE.RETURN_FRIENDGO:
            {
                TheaterMode = THEATER_MODE.MAIN;
            }
            break;

            case THEATER_MODE.TO_FRIEND_ORDER:
            {
                // Queues FRIEND_ORDER, so leaving TO_FRIEND_ORDER triggers the friend request in
                // the TERM step.
                TheaterMode = THEATER_MODE.FRIEND_ORDER;
            }
            break;

            case THEATER_MODE.FRIEND_ORDER:
            {
                // Reads the first result written by the friend request; each known result opens a
                // one-button message, and an unlisted result opens none.
                switch(UserStatus.GetInstance().orderFriendReq[0]){
                    case OrderData.FRIEND_RESULT.NO:
                    {
                        m_cmnDialog.OpenMessagePositive("好友申請", "無法送出好友申請。\n請在連線品質良好的地方重新登入。");
                    }
                    break;
                    case OrderData.FRIEND_RESULT.ALREADY:
                    {
                        m_cmnDialog.OpenMessagePositive("好友申請", "已是好友的USER。");
                    }
                    break;
                    case OrderData.FRIEND_RESULT.SUCCESS:
                    {

                        m_cmnDialog.OpenMessagePositive("好友申請", "向" + m_friendOrderInfo.targetName + "\n送出好友申請。");
                    }
                    break;
                    case OrderData.FRIEND_RESULT.REQUESTED:
                    {
                        m_cmnDialog.OpenMessagePositive("好友申請", "已發送過好友申請。");
                    }
                    break;
                    case OrderData.FRIEND_RESULT.OVER_BY_SELF:
                    {
                        m_cmnDialog.OpenMessagePositive("好友申請", "因好友數已達上限\n故無法發送申請。");
                    }
                    break;
                    case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
                    {
                        m_cmnDialog.OpenMessagePositive("好友申請", "因" + m_friendOrderInfo.targetName + "的好友數\n已達上限故無法發送申請。");
                    }
                    break;
                    case OrderData.FRIEND_RESULT.ERROR:
                    {
                        m_cmnDialog.OpenMessagePositive("好友申請", "發生錯誤。請在連線品質良好的地方重新登入。");
                    }
                    break;
                }
                // Both closing paths queue RETURN_FRIEND_ORDER, so dismissing the dialog either
                // way finishes the flow.
                m_cmnDialog.SetPositiveCallback(OnClickFriendOrderClose);
                m_cmnDialog.SetCloseCallback(OnClickFriendOrderClose);
            }
            break;

            case THEATER_MODE.RETURN_FRIEND_ORDER:
            {
                // Runs the caller's callback before queueing the return mode, which FriendOrder's
                // caller chose.
                if(m_friendOrderInfo.finishCallback != null){
                    m_friendOrderInfo.finishCallback.Execute();
                }
                TheaterMode = m_friendOrderInfo.returnTheaterMode;
            }
            break;

            case THEATER_MODE.OPEN_ETC_MENU:
                // Stops fruit dragging while the menu covers the theater; entering MAIN turns it
                // back on.
                m_dragHitFruit.SetEnable(false);
            break;
        }

        return ret;
    }

    private void UpdateTheaterMode()
    {
        // While a system dialog is active, the queue is frozen entirely, the layout wait check
        // included.
        if (!isTestLogin && SystemDialogController.GetInstance().IsActiveDialog())
        {
            return;
        }

        switch(m_theaterWaitMode)
        {
            // Once the layout display has hidden itself, MAIN is queued and the wait is cleared;
            // the frame then ends, so TERM runs next frame.
            case THEATER_MODE.LAYOUT_DISPOFF:
            {
                if (!m_dispLayout.transform.gameObject.activeSelf)
                {
                    this.TheaterMode = THEATER_MODE.MAIN;
                    m_theaterWaitMode = THEATER_MODE.NONE;
                    return;
                }
            }
            break;
        }

        if(m_OrderTheaterModeList.Count <= 0)
        {
            return;
        }

        // Only the head is processed; each transition needs at least a TERM frame and an INIT
        // frame, plus the frames spent waiting in CONNECT.
        THEATER_MODE order = m_OrderTheaterModeList[0];

        // 現在と次で違う状態値が来たら処理する
        if(order == m_theaterMode)
        {
            // A head equal to the current mode is dropped without running any step work.
            m_OrderTheaterModeList.RemoveAt(0);
            return;
        }

        switch(m_TheaterModeStep)
        {
            // 条件満たしたかどうかの判定
            case THEATER_MODE_WORK_STEP.TERM:
            {
                // The override changes only this frame's local value; LAYOUT makes it last by
                // writing the queue head itself.
                THEATER_MODE ret = TheaterModeTermStepWork(order);
                if(ret != THEATER_MODE.NONE)
                {
                    order = ret;
                }
            }
            break;

            // 前処理
            case THEATER_MODE_WORK_STEP.CONNECT:
            {
                // 前処理が終わっていないならば終了
                if(!TheaterModeConnectStepWork())
                {
                    // Requests are still running, so the step stays CONNECT and the same head is
                    // retried next frame.
                    return;
                }
            }
            break;

            // 初期化中
            case THEATER_MODE_WORK_STEP.INIT:
            {
                // Entry work runs while m_theaterMode still holds the old mode, so SetTheaterMode
                // calls made from it compare against the old mode.
                THEATER_MODE ret = TheaterModeInitStepWork(order);
                if(ret != THEATER_MODE.NONE)
                {
                    order = ret;
                }

                m_prevTheaterMode = m_theaterMode;
                // 状態チェンジ
                m_theaterMode = order;
                AppLog.GetInstance().Log("TheaterMode: " + m_prevTheaterMode + " -> " + m_theaterMode, AppLog.TYPE.INFO);

                // The head is removed only after entry work, so modes queued by that work wait
                // behind it rather than jumping ahead.
                m_OrderTheaterModeList.RemoveAt(0);

                m_TheaterModeStep = THEATER_MODE_WORK_STEP.TERM;
            }
            break;
        }
    }

    /// <summary>
    /// シーンインフェード演出完了時
    /// </summary>
    private void OnFinishedFadeSceneIn()
    {
        // The fade-in completion starts the first-entry work loop.
        SetTheaterMode(THEATER_MODE.WORK_FIRST);
    }
    /// <summary>
    /// フッターチュートリアル終了時
    /// </summary>
    public void OnFinishedFooterTutorial()
    {
        // Restores the idol panel, comment and footer buttons, then closes the current first-entry
        // item through END_FIRST.
        m_idolPanel.gameObject.SetActive(true);
        m_idolCommentCtrl.gameObject.SetActive(true);
        m_menuDisp.SetFuncBtnActive(true);
        SetTheaterMode(THEATER_MODE.END_FIRST);
    }
    
    public void OrderRenewRewardQuestBadge(){
    }
    private void OnFinishedGetRewardQuest(){
        OrderRenewRewardQuestBadge();
    }

    /// <summary>
    /// 劇場モード切り替え予約
    /// </summary>
    /// <param name="mode_"></param>
    private void SetTheaterMode(THEATER_MODE mode_)
    {
        // A request is dropped when it equals the current mode or the last queued one. With the
        // current mode MAIN and the queue holding LAYOUT, asking for LAYOUT or MAIN adds nothing,
        // while asking for THEATER_LOOK appends it.
        if(m_theaterMode == mode_)
        {
            return;
        }

        if(m_OrderTheaterModeList.Count >= 1)
        {
            // Only the tail is compared, so the same mode can still appear twice with other
            // entries between.
            if(m_OrderTheaterModeList[m_OrderTheaterModeList.Count - 1] == mode_)
            {
                return;
            }
        }

        m_OrderTheaterModeList.Add(mode_);
        
        AppLog.GetInstance().Log("TheaterMode[Change Order]:" + m_theaterMode + " -> " + mode_, AppLog.TYPE.INFO);
    }

    /// <summary>
    /// 劇場モードの変更中かどうか
    /// </summary>
    /// <returns>true変更中</returns>
    public bool IsTheaterModeOrder()
    {
        // Gives the same answer as IsOrderTheaterMode.
        return (m_OrderTheaterModeList.Count > 0) ? true : false;
    }

    public void OnClickLayout()
    {
        TheaterMode = THEATER_MODE.LAYOUT;
    }
    public void OnClickBackstage()
    {
        TheaterMode = THEATER_MODE.TO_BACKSTAGE;
    }
    public void OnClickTheaterLook()
    {
        TheaterMode = THEATER_MODE.THEATER_LOOK;
    }
    public void OnTouchTheaterLookReturn()
    {
        // Hides the look-mode tap area and SNS button before queueing MAIN, whose entry restores
        // the rest.
        m_collisionPanel.gameObject.SetActive(false); 
        m_SNSButton.SetActive(false);
        TheaterMode = THEATER_MODE.MAIN;
    }
    public void OnClickVisit(FriendTheaterData friendTheaterData_ = null)
    {
        // A null argument keeps the friend data already stored; the visit itself is started by
        // MenuCommonDisp.
        if(friendTheaterData_ != null)
        {
            SetStartFriendTheaterMode(friendTheaterData_);
        }
        m_menuDisp.SetChangeHomeFriend(false);
    }
    public void OnClickMarkList()
    {
        TheaterMode = THEATER_MODE.TO_MARKLIST;
    }
    public void OnClickFriendGo()
    {
        TheaterMode = THEATER_MODE.TO_FRIENDGO;
    }
    public void OnClickProfile()
    {
        m_menuDisp.OpenProfileOwn();
    }
    public void OpenNews(EventDelegate cb_ = null, int info_mst_id_ = 0){
        string urlstr;
        // A positive id opens the single news page with that id as its query; zero or below opens
        // the news index.
        if(info_mst_id_ > 0)
        {
            urlstr = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", "info_mst_id=" + info_mst_id_);
        }
        else
        {
            urlstr = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/", null);
        }

        // ニュース表示
        m_menuDisp.WebView.closeCallback = cb_;
        // The close callback is set before the page opens, so it applies to this page view.
        m_menuDisp.WebView.OpenURL(urlstr);
    }
    public void OnClickInformation()
    {
        // Plays the decide sound first, then opens the news index with no close callback.
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE);
        OpenNews();
    }
    public void OnClickPresent()
    {
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE);
        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.PRESENT_BOX);
    }
    public void OnClickBingo()
    {
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE);
        m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN);
    }
    /// <summary>
    /// Builds the address the same way as OpenNews and opens it in the same web view.
    /// </summary>
    public void OpenEventNotification(EventDelegate cb_ = null, int info_mst_id_ = 0){
        string urlstr;
        if(info_mst_id_ > 0)
        {
            urlstr = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", "info_mst_id=" + info_mst_id_);
        }
        else
        {
            urlstr = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/", null);
        }

        // ニュース表示
        m_menuDisp.WebView.closeCallback = cb_;
        m_menuDisp.WebView.OpenURL(urlstr);
    }

    public void TheaterModeBack()
    {
        // Queues the mode committed before the current one.
        TheaterMode = PrevTheaterMode;
    }

    public DialogCtrl GetDialogCtrl()
    {
        return m_cmnDialog;
    }
    public PresentDialogCtrl GetPresentDialogCtrl()
    {
        return m_presentDialog;
    }

    private void SetTheaterTweenMove(bool flag_)
    {
        // Forward slides from the tween's start to its end. Reverse first sets the end to the
        // current local position, so the slide back starts from wherever the object was dragged.
        if(flag_)
        {
            m_theaterMain.GetTweenMove().PlayForward();
        }
        else
        {
            TweenPosition tween = m_theaterMain.GetTweenMove();
            tween.to = tween.transform.localPosition;
            tween.PlayReverse();
        }
    }

    private void OnTouchShowLayoutHeader()
    {
        // Removes itself first, so the touch handler fires once per look-mode entry.
        EventDelegate.Remove(m_checkTouch.GetDelegate(), OnTouchShowLayoutHeader);
        TheaterMode = THEATER_MODE.LAYOUT;
    }

    public void PauseScene()
    {
        // Pausing stops every MonoBehaviour through MonoBehaviourCtrl and activates the cut plane;
        // ResumeScene undoes both.
        MonoBehaviourCtrl.PauseAll();
        m_btnCutPlane.gameObject.SetActive(true);
        AppLog.GetInstance().Log("Pause on", AppLog.TYPE.INFO);
    }
    public void ResumeScene()
    {
        MonoBehaviourCtrl.ResumeAll();
        m_btnCutPlane.gameObject.SetActive(false);
        AppLog.GetInstance().Log("Resume on", AppLog.TYPE.INFO);
    }

    public void ReturnHome()
    {
        // Clears the static start mode first, so a later return to this scene starts from
        // SCENE_IN.
        SetStartTheaterMode(START_THEATER_MODE.DEBUG, 0);
        m_menuDisp.SetChangeHome();
    }


    //--- デバッグ用
    public void OnClickShopTest()
    {
        // Acts only in MAIN, and only when the shop dialog is closed; taps stay blocked until
        // OnFinishedShopTest turns them back on.
        if(TheaterMode != THEATER_MODE.MAIN)
        {
            return;
        }

        if(!m_shopDialog.gameObject.activeSelf)
        {
            YmCmnLib.GetInstance().SetTapInvalid(true);
            m_shopDialog.gameObject.SetActive(true);
        }
    }
    public void OnFinishedShopTest()
    {
        YmCmnLib.GetInstance().SetTapInvalid(false);
    }
}
