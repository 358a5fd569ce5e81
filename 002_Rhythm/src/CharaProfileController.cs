/*
 * Runs a character-profile menu screen. Awake finds the scene's UI objects and loads shared
 * resources. Once a session key exists, Update drives a step machine: steps NO and CONNECT each
 * send server requests through SetRequest when first entered, and each moves on only after
 * RequestManager reports no request in flight. STEP.MAIN then shows the common menu header, starts
 * BGM and fades in. Scene-mode changes set through SceneMode are queued and applied a stage at a
 * time by UpdateSceneMode, and the connecting indicator follows request state each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharaProfileController : MonoBehaviour
{
    /// <summary>
    /// When set, Awake performs a test login and SetRequest also asks MasterManager for master
    /// records while in MODE.NO.
    /// </summary>
    public bool isTestLogin;
    /// <summary>
    /// Chooses which request batch SetRequest sends; the NO step switches it to MAIN once the first
    /// batch has finished.
    /// </summary>
    private MODE m_mode = MODE.NO;
    private STEP m_step = STEP.NO;
    /// <summary>
    /// Holds the step that Update's first-entry block last handled; starting at MAX differs from
    /// NO, so NO's entry code runs on the first frame that has a session key.
    /// </summary>
    private STEP m_stepHis = STEP.MAX;
    private MenuCommonDisp m_menuCommonDisp;
    private Transform m_footer;
    private GameObject m_guardMask;
    private TweenPositionDisp m_dispFooter;
    private GameObject m_goConnect;
    private CheckTouch m_checkTouch;
    private FadeCtrl m_fadeFillter;
    private SCENE_MODE m_sceneMode = SCENE_MODE.MAIN;
    private SCENE_MODE m_prevSceneMode;
    /// <summary>
    /// Pending scene modes: UpdateSceneMode works on the head, while SetSceneMode compares against
    /// the tail to skip repeated orders.
    /// </summary>
    private List<SCENE_MODE> m_OrderSceneModeList;
    /// <summary>
    /// Built by SetSceneModeConnectCallback, executed once the CONNECT stage sees no request in
    /// flight, then cleared.
    /// </summary>
    private EventDelegate m_OrderSceneModeDelegate;
    /// <summary>
    /// Stage of the transition at the head of the queue; TERM means none is in progress.
    /// </summary>
    private SCENE_MODE_WORK_STEP m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

    public Transform m_sceneBase;
    public CharaProfileCastView m_castView;

    private int m_baseCount;

    public SCENE_MODE SceneMode
    {
        get { return m_sceneMode; }
        // The setter only queues the change, so the getter keeps returning the old mode until
        // UpdateSceneMode's INIT stage applies it.
        set { SetSceneMode(value); }
    }

    public SCENE_MODE PrevSceneMode
    {
        get { return m_prevSceneMode; }
    }

    public MODE Mode
    {
        get { return m_mode; }
    }

    /// <summary>
    /// Objects are looked up by name, so the scene must contain FadeFillter, GuardMaskPanel, and UI
    /// Root (2D) with Indicator/IndConnect. The order queue is created here, and the other members
    /// that touch the queue rely on Awake having run first.
    /// </summary>
    private void Awake()
    {
        // テストログイン
        if(isTestLogin)
        {
            DORVELIOCmnLib.GetInstance().TestLogin();
        }

        Boot.DebugInit (false);

        m_checkTouch = transform.GetSafeComponent <CheckTouch>();
        m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
        m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
        m_guardMask.SetActive(false);
        m_menuCommonDisp = m_sceneBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
        // The menu's return action calls SetReturn by method name.
        m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");
        m_footer = m_menuCommonDisp.transform.FindChild("Footer");
        m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

        Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
        Transform goIndicator = Utility.FindChild(uiRoot, "Indicator");
        m_goConnect = goIndicator.SafeFind("IndConnect").gameObject;
        m_goConnect.SetActive(false);

        MonoSingleton<CommonWindow>.GetInstance().Load();
        TextResourceManager.GetInstance().Load();

        m_OrderSceneModeList = new List<SCENE_MODE>();
    }

    void Start()
    {
        m_step = STEP.NO;
    }

    // シーン切り替え待ち
    public bool IsOrderGoodsMode()
    {
        // Returns true while any scene-mode order is still queued; this gives the same result as
        // IsSceneModeOrder.
        if(m_OrderSceneModeList.Count > 0)
        {
            return true;
        }

        return false;
    }

    // Gets the check touch ctrl.
    public CheckTouch GetCheckTouchCtrl()
    {
        return m_checkTouch;
    }

    // Gets the fade ctrl.
    public FadeCtrl GetFadeCtrl()
    {
        return(m_fadeFillter);
    }

    // 戻る
    public void SetReturn()
    {
        // With the cast view open, back closes it; otherwise back leaves for the previous level.
        if(m_castView.gameObject.activeSelf == true)
        {
            m_castView.OnClickCastViewOff();
        }
        else
        {
            m_menuCommonDisp.FadeToLoadPrevLevel ();
        }
    }

    // 通信中setActive
    private void SetDispConnect()
    {
        // Activation changes only when it differs from the current request state.
        if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting () == true)
        {
            if(m_goConnect.activeSelf == false)
            {
                m_goConnect.SetActive (true);
            }
        }
        else
        {
            if(m_goConnect.activeSelf == true)
            {
                m_goConnect.SetActive(false);
            }
        }
    }

    // 通信取得
    private void SetRequest()
    {
        // MODE.NO requests player basics and, under test login, master records. MODE.MAIN with
        // SCENE_MODE.MAIN requests character, story, card pictorial and watched profile voice
        // data. Player state is requested after either branch.
        switch (m_mode)
        {
        case MODE.NO:
            MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic (false, true, true);

            if(isTestLogin == true)
            {
                // データ取得
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY);
            }
            break;

        case MODE.MAIN:

            switch (SceneMode)
            {
                case SCENE_MODE.MAIN:
                    // キャラクターデータ一覧
                    MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList (false, true, true);

                    // ストーリー図鑑マスター
                    MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList (false, true, true);

                    // カード図鑑マスター
                    MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial (true, true, true);

                    // 視聴済みプロフィールボイス
                    MonoSingleton<RequestManager> .GetInstance().RequestWatchCharaProfile(false, true, true);
                    break;

                // SCENE_MODE has only MAIN, so this branch only logs.
                default: Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + SceneMode.ToString()); break;
            }
            break;
        }

        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState (false, true, true, true);
    }

    // 更新
    private void Update()
    {
        // セッションキー無しならリターン
        if(Singleton<UserStatus>.GetInstance().sKey == null)
        {
            return;
        }

        Singleton<YmCmnLib>.GetInstance().Update();

        // ステップ初回
        if(m_step != m_stepHis)
        {
            m_stepHis = m_step;
            // Entry actions run once per step change, on the first frame after the step is set.
            switch (m_step)
            {
                case STEP.NO:
                    SetRequest();
                    break;

                case STEP.CONNECT:
                    // By the time CONNECT is entered, the NO step has set m_mode to MAIN, so this
                    // call sends the main data requests rather than the player-basic batch.
                    SetRequest();
                    break;

                case STEP.MAIN:
                    m_sceneBase.gameObject.SetActive(true);
                    m_menuCommonDisp.gameObject.SetActive(true);
                    m_menuCommonDisp.Init(true, false, false, true);
                    m_menuCommonDisp.InitTitle(true, "角色介紹", true);
                    m_menuCommonDisp.InitPlayerStateDisp();

                    switch (SceneMode)
                    {
                        case SCENE_MODE.MAIN:
                            // カード　背景BGM再生
                            DORVELIOCmnLib.GetInstance().PlayBGMStrong("bgm_home01");
                            m_fadeFillter.In(null);
                            break;

                        default: Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + SceneMode.ToString()); break;
                    }
                    break;
            }
        }

        // ステップ毎
        switch (m_step)
        {
            case STEP.NO:
                // Example: first frame with a key, NO is entered and sends its batch; when
                // requests finish, mode becomes MAIN and step CONNECT; the next frame sends the
                // main batch; when that batch finishes, step becomes MAIN and the following frame
                // shows the header.
                if (MonoSingleton<RequestManager> .GetInstance().GetIsRequesting () == false)
                {
                    m_mode = MODE.MAIN;
                    m_step = STEP.CONNECT;
                }
                break;

            case STEP.CONNECT:
                if (MonoSingleton<RequestManager> .GetInstance().GetIsRequesting () == false)
                {
                    switch (m_mode)
                    {
                        case MODE.MAIN:
                            m_step = STEP.MAIN;
                            break;

                        default:
                            break;
                    }
                }
                break;

            case STEP.MAIN:
                // MAIN has no per-frame work; after this point only scene-mode and indicator
                // updates continue.
                break;
        }

        UpdateSceneMode();

        // 更新
        SetDispConnect();
    }

    // 通信完了で移動するシーンモードをセット
    private void SetSceneModeConnectCallback(EventDelegate.Callback cb_)
    {
        // コールバックがあったら登録
        if(cb_ != null)
        {
            // The callback is rebuilt as an EventDelegate from its target, taken as a
            // MonoBehaviour, and its method name.
            m_OrderSceneModeDelegate = new EventDelegate();
            m_OrderSceneModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
        }

        m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
        Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");

        // The guard mask stays up until UpdateSceneMode's CONNECT stage finishes.
        m_guardMask.SetActive(true);
    }

    /// <summary>
    /// Advances the head order by one stage per call. Example with an empty step: frame one moves
    /// TERM to INIT; frame two switches m_sceneMode, dequeues, and returns to TERM. A head equal to
    /// the current mode is simply dropped.
    /// </summary>
    private void UpdateSceneMode()
    {
        if(m_OrderSceneModeList.Count <= 0)
        {
            return;
        }

        SCENE_MODE modeOrder = m_OrderSceneModeList[0];

        if(modeOrder == m_sceneMode)
        {
            m_OrderSceneModeList.RemoveAt(0);
            return;
        }

        switch(m_sceneModeStep)
        {
        case SCENE_MODE_WORK_STEP.TERM:

            // コネクト挟んでいれば処理送られない
            if(m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT )
            {
                m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
            }
            break;

        case SCENE_MODE_WORK_STEP.CONNECT:
            // Waits, frame after frame, until every pending request has finished.
            if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting () == true)
            {
                return;
            }

            // コールバックがあったら呼ぶ
            if(m_OrderSceneModeDelegate != null)
            {
                m_OrderSceneModeDelegate.Execute();
            }
            m_OrderSceneModeDelegate = null;

            // 次へ
            m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;

            // ガード解除
            m_guardMask.SetActive(false);
            break;

        case SCENE_MODE_WORK_STEP.INIT:

            // The previous mode is saved before switching so PrevSceneMode reports where the
            // screen came from.
            m_prevSceneMode = m_sceneMode;
            m_sceneMode = modeOrder;
            Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode );

            m_OrderSceneModeList.RemoveAt(0);

            m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
            break;
        }
    }

    /// <summary>
    /// Queues a mode unless it equals the current mode or the last queued order; a different mode
    /// can still be queued more than once if another order sits between the two.
    /// </summary>
    private void SetSceneMode(SCENE_MODE mode_)
    {
        // 同じなら処理送る必要無い
        if(m_sceneMode == mode_)
        {
            return;
        }

        // 同じなら処理送る必要無い
        if(m_OrderSceneModeList.Count >= 1)
        {
            if(m_OrderSceneModeList[m_OrderSceneModeList.Count - 1] == mode_)
            {
                return;
            }
        }

        m_OrderSceneModeList.Add(mode_);
        Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + m_sceneMode + " -> " + mode_ );
    }

    public bool IsSceneModeOrder()
    {
        // True while orders remain; callers can use this to wait until queued modes are applied.
        return (m_OrderSceneModeList.Count > 0);
    }

    public void HeadON()
    {
        // Same header setup that STEP.MAIN performs on entry.
        m_menuCommonDisp.Init(true, false, false, true);
        m_menuCommonDisp.InitTitle(true, "角色介紹", true);
    }

    public void HeadOFF()
    {
        // Hides the header and clears the title text.
        m_menuCommonDisp.Init(false, false, false, true);
        m_menuCommonDisp.InitTitle(false, string.Empty, true);
    }

    /// <summary>
    /// Only MAIN is defined, so every SCENE_MODE switch above has a single real case.
    /// </summary>
    public enum SCENE_MODE
    {
        MAIN,
    }
    
    /// <summary>
    /// Transition stages: TERM idle, CONNECT waiting on requests, INIT applying the head order.
    /// </summary>
    private enum SCENE_MODE_WORK_STEP
    {
        TERM,
        CONNECT,
        INIT,
    }

    public enum MODE
    {
        NO = 0,
        MAIN,
        MAX,
    }

    /// <summary>
    /// MAX also serves as the initial value of m_stepHis, so that value forces the first entry
    /// block to run.
    /// </summary>
    private enum STEP
    {
        NO = 0,
        CONNECT,
        MAIN,
        EXIT,
        MAX,
    }
}
