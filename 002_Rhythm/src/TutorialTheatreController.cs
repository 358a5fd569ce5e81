/*
 * Runs the tutorial theatre scene. The boot hooks request master tables and player data. Scene
 * init links the shared TheaterComponent and the scene's UI objects to this controller. It then
 * either starts the main scene at once or, on a test login, first waits for a coroutine that binds
 * the common CPK files. After that, mode changes work as a queue: the SceneMode setter only
 * appends a request, and OnUpdateScene calls UpdateSceneMode once per frame to apply the head of
 * the queue through a TERM → (CONNECT) → INIT step cycle. Requests therefore take effect a frame
 * or more after they are made, in the order they were made.
 */
using System.Collections.Generic;

/// <summary>
/// チュートリアル用劇場シーン表示制御
/// </summary>
public class TutorialTheatreController : SceneCtrlBase
{
    // シーン表示モード
    public enum SCENE_MODE
    {
        /// <summary>
        /// GetTheaterMode and SetTheaterMode convert between this enum and
        /// TheatreController.THEATER_MODE by underlying integer value, so inserting or reordering
        /// members here changes which theatre mode each one maps to.
        /// </summary>
        SCENE_IN,           // シーンイン完了
        CHECK_FIRST,        // プレイヤー情報確認
        WORK_FIRST,         // PP分カードプレゼント
        END_FIRST,          // 初期データチュートリアル終了
        START_MAIN,         // 通常処理開始
        LAYOUT_DISPOFF,     // 着替えから戻る用表示無し制御
        MT_UNLOCK_INTERIOR, // 新インテリアアンロックチュートリアル用(前の画面へ戻る)
        FOOTER_TUTORIAL,    // フッターチュートリアル終了待ち用モード

        /// <summary>
        /// OnInitScene makes this the starting mode, replacing the SCENE_IN field default.
        /// </summary>
        MAIN,
        THEATER_LOOK,       // 劇場表示
        GET_FRUIT,          // フルーツ取得チュートリアル用
        GET_EFFECT,         // エフェクトフルーツ取得チュートリアル用
        LAYOUT,             // 着替え表示
        LAYOUT_LOOK,        // 着替え全体表示
        LAYOUT_INTERIOR,    // 着替え表示_インテリア拡大
        LAYOUT_CHECK,       // 着替え表示_インテリアアンロック操作説明
        TO_BACKSTAGE,       // バックステージ遷移
        BACKSTAGE,          // バックステージ
        CHECK_USER,         // ゲストハウスチェック系チュートリアル用
        RETURN_BACKSTAGE,   // バックステージから他シーンへ戻る
        TO_INFORMATION,     // インフォメーション遷移
        INFORMATION,        // インフォメーション
        RETURN_INFORMATION, // インフォメーションから他シーンへ戻る
        TO_PRESENT,         // プレゼント遷移
        PRESENT,            // プレゼント
        RETURN_PRESENT,     // プレゼントから他シーンへ戻る
        FRIEND_TEATER,      // フレンド劇場状態
        TO_MARKLIST,        // マーク一覧遷移
        MARKLIST,           // マーク一覧
        RETURN_MARKLIST,    // マーク一覧から他シーンへ戻る
        TO_FRIENDGO,        // フレンド行く遷移
        FRIENDGO,           // フレンド行く
        RETURN_FRIENDGO,    // フレンド行くから他シーンへ戻る
        TO_FRIEND_ORDER,    // フレンド召還遷移
        FRIEND_ORDER,       // フレンド召還
        RETURN_FRIEND_ORDER,// フレンド召還から他シーンへ戻る
        OPEN_ETC_MENU,      // その他メニューを開き終えた

        FINISH,

        /// <summary>なし</summary>
        NONE
    }

    // シーンモード種別
    public enum MODE
    {
        /// <summary>なし</summary>
        NO,
        MAIN,

        MAX
    };

    // ステップ種別
    private enum STEP
    {
        /// <summary>なし</summary>
        NO,
        CONNECT,
        MAIN,
        EXIT,

        MAX
    };

    // シーン表示シーケンスワーク用
    private enum SCENE_MODE_WORK_STEP
    {
        /// <summary>シーン表示条件チェック</summary>
        TERM,
        /// <summary>通信処理</summary>
        CONNECT,
        /// <summary>制御初期化</summary>
        INIT,
    }

    /// <summary>
    /// Read only in CoroutineBindCPK, to refresh voice cue data after binding. Nothing in this
    /// class assigns it, so it must already be set when the test-login path runs.
    /// </summary>
    public AdxSoundManager adxSoundMngr;

    /// <summary>
    /// Reading gives the mode already applied. Writing only queues a request through SetSceneMode,
    /// so a read right after a write can still return the old mode.
    /// </summary>
    public SCENE_MODE SceneMode
    {
        get { return m_sceneMode; }
        set { SetSceneMode(value); }
    }

    /// <summary>
    /// Updated only when UpdateSceneMode applies a queued change. It then holds the mode that was
    /// current just before that change.
    /// </summary>
    public SCENE_MODE PrevSceneMode
    {
        get { return m_prevSceneMode; }
    }

    public MODE Mode
    {
        get { return m_mode; }
    }

    /// <summary>
    /// Boot系初期化
    /// </summary>
    protected override void OnInitBoot()
    {
    }

    /// <summary>
    /// Boot系通信処理
    /// </summary>
    protected override void OnRequestBoot()
    {
        // ユーザー系各種マスター情報
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST);            // iOS7版でエラー回避のためリクエスト
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST);      // iOS7版でエラー回避のためリクエスト
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER);                  // iOS7版でエラー回避のためリクエスト
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY);                  // iOS7版でエラー回避のためリクエスト
        // カード系各種マスター情報
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
        // イベント系各種マスター情報
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS);
        // パフォーマンス系各種マスター情報
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);                 // CPKファイルバージョン情報

        // プレイヤー系各種情報
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
        // RequestPlayerState is issued twice, the second time with its first flag true. The two
        // calls send different arguments and are not duplicates of each other.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(false, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
    }

    /// <summary>
    /// Boot系通信完了後処理
    /// </summary>
    protected override void OnFinishedRequestBoot()
    {
    }

    /// <summary>
    /// Scene系初期化
    /// </summary>
    protected override void OnInitScene()
    {
        // The home BGM starts as soon as scene init runs, before any mode has been applied.
        Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");

        SetController(this);

        // 劇場コンポーネントセットアップ
        Singleton<TheaterComponent>.GetInstance().Init();
        // The shared component is switched to this tutorial controller: the regular theatre
        // controller slot is cleared and this controller is registered. Entering FINISH undoes the
        // tutorial-side links.
        Singleton<TheaterComponent>.GetInstance().theatreCtrl = null;
        Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl = sceneMain.SafeFind("MenuPanel/TheaterMain").GetSafeComponent<TheaterMain>();
        Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl = this;

        // 床部分オブジェクト取得
        m_floorObjects = sceneMain.SafeFind("MenuPanel/TheaterMain/FloorObjects");
        // The effect fruit star is looked up under m_floorObjects, so the floor lookup on the line
        // above has to run first.
        Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl = m_floorObjects.SafeFind("EffectFruitStar").GetSafeComponent<EffectFruitStarCtrl>();

        // 共通メニューアイテムの取得
        m_menuCommonDisp = sceneMain.SafeFind("MenuPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

        // m_allowBase and m_blackFillter are kept as GameObjects so they can be toggled with
        // SetActive; SetAllowBaseShow and the GET_FRUIT change both do this.
        m_allowBase = sceneMain.SafeFind("MenuPanel/TutorialAllowBase").gameObject;

        // ドラッグ処理取得
        m_dragHitFruit = sceneMain.SafeFind("MenuPanel/TheaterMain").GetSafeComponent<DragHitFruit>();
        // 暗幕ディスパラメータ
        m_dispDarkFillter = sceneMain.SafeFind("MenuPanel/TheaterMain/DarkFillter").GetSafeComponent<TweenAlphaDisp>();

        m_blackFillter = sceneMain.SafeFind("MenuPanel/BlackFillter").gameObject;

        // ドラッグ処理無効設定
        m_dragHitFruit.SetEnable(false);

        // The request queue is created only here. Before OnInitScene, the SceneMode setter,
        // IsSceneModeOrder, IsOrderSceneMode and UpdateSceneMode would dereference null.
        m_OrderSceneModeList = new List<SCENE_MODE>();
        // The scene starts directly in MAIN, so an early request for MAIN is dropped by
        // SetSceneMode as a no-op.
        m_sceneMode = SCENE_MODE.MAIN;
        m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

        // ガードフェードの色設定
        SetGuardFadeOut(UnityEngine.Color.white);
    }

    /// <summary>
    /// Scene系通信処理
    /// </summary>
    protected override void OnRequestScene()
    {
        // Only a normal login sends the MINI020 mini-tutorial update; a test login skips it.
        if (isTestLogin == false) {
            MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini(PlayerData.TutorialMiniID.MINI020, false, true, false);
        }
    }

    /// <summary>
    /// Scene系通信完了後処理
    /// </summary>
    protected override void OnFinishedRequestScene()
    {
        // On a normal login the main scene starts as soon as the scene requests finish. On a test
        // login StartSceneMain runs only from the coroutine's completion handler, after the CPK
        // files are bound.
        if (isTestLogin == false) {
            StartSceneMain();
        } else {
            // CPK情報の処理のタイミングを変える
            Coroutine(CoroutineBindCPK, OnFinishedCoroutineBindCPK);
        }
    }

    /// <summary>
    /// CPKバインド処理コルーチン
    /// </summary>
    private System.Collections.IEnumerator CoroutineBindCPK(object value_)
    {
        // The CPK version master is requested again here, on top of the boot request, before the
        // stage table is rebuilt from it.
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION); // CPKファイルバージョン情報

        // The stage table is updated before the COMMON list is bound, which is the order these two
        // calls are made in.
        AdxFileManager.GetInstance().UpdateStageTable();
        AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.COMMON);

        // すべてのバインド処理が終わるまで待機
        while (!AdxFileManager.GetInstance().IsBindCpkFileAll())
        {
            // The loop polls once per frame end and has no limit. StartSceneMain is reached only
            // after IsBindCpkFileAll returns true.
            yield return new UnityEngine.WaitForEndOfFrame();
        }

        // ボイスキューシート情報
        adxSoundMngr.UpdateVoiceData();

        // Voice data is refreshed only after every bind has finished, so the cue sheets are read
        // from fully bound files.
        UnityEngine.Debug.Log("CPK Bind Finished.");
    }

    /// <summary>
    /// CPKバインド処理完了イベント処理
    /// </summary>
    private void OnFinishedCoroutineBindCPK()
    {
        StartSceneMain();
    }

    /// <summary>
    /// 更新シーン内処理
    /// </summary>
    protected override bool OnUpdateScene()
    {
        // YmCmnLib更新
    	Singleton<YmCmnLib>.GetInstance().Update();

        // Advances the mode queue by at most one step per frame.
        UpdateSceneMode();

        return false;
    }

    /// <summary>
    /// シーン表示制御更新
    /// </summary>
    private void UpdateSceneMode()
    {
        // An empty queue leaves the mode and the step unchanged.
        if (m_OrderSceneModeList.Count <= 0)
        {
            // 変更要求待ち
            return;
        }
        // The head is only read here; it stays queued until the INIT step applies it, or until it
        // is dropped for matching the current mode.
        SCENE_MODE next_mode_ = m_OrderSceneModeList[0];
        // A queued mode that equals the current one is discarded. For example, current MAIN with
        // queue [MAIN, GET_FRUIT] drops MAIN this frame and handles GET_FRUIT from the next frame.
        if (next_mode_ == m_sceneMode)
        {
            // 変更要求をキャンセル
            m_OrderSceneModeList.RemoveAt(0);
            return;
        }
        // Each call runs a single step. With no CONNECT wait, a change takes two frames: TERM
        // moves to INIT in the first, and INIT applies the mode in the second.
        switch (m_sceneModeStep)
        {
            case SCENE_MODE_WORK_STEP.TERM:
                switch (m_sceneMode)
                {
                    // The flag is set while the mode is still GET_EFFECT and MAIN is at the head
                    // of the queue, one frame before MAIN is applied. Nothing in this class sets
                    // it back to false.
                    case SCENE_MODE.GET_EFFECT:
                        // エフェクトフルーツ受け取り後、メインへ戻るタイミングでチュートリアル開始
                        if (next_mode_ == SCENE_MODE.MAIN)
                        {
                            m_isTutorialPlay = true;
                        }
                        break;
                }
                // 通信要求あればとりあえず実施(MAINで各種リクエストが掛かるのでここではなし)
                if (m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT)
                {
                    m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
                }
                break;
            // Waits while RequestManager is busy. Afterwards the pending delegate, if any, runs
            // once and is cleared, so the next change does not run it again.
            case SCENE_MODE_WORK_STEP.CONNECT:
                // 通信待ち
                if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
                {
                    return;
                }

                // 通信完了後処理
                if (m_OrderSceneModeDelegate != null)
                {
                    m_OrderSceneModeDelegate.Execute();
                }
                m_OrderSceneModeDelegate = null;
                // 通信完了後処理開始
                m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
                break;
            case SCENE_MODE_WORK_STEP.INIT:
                // 変更に伴う初期処理
                switch (next_mode_)
                {
                    // Entering MAIN hides the dark filter that GET_FRUIT showed.
                    case SCENE_MODE.MAIN:
                        {
                            // 暗幕を消す
                            m_dispDarkFillter.Hide();
                        }
                        break;
                    // Entering GET_FRUIT hides all tutorial menu UI and shows the dark filter. It
                    // also turns off the black filter and the input-blocking base, so the fruit
                    // area is visible and can be operated.
                    case SCENE_MODE.GET_FRUIT:
                        {
                            // UIを消して暗幕を表示する
                            this.SceneMainComponent<TutorialMenuBaseMain>().AllUIDisp(false);
                            m_dispDarkFillter.Show();
                            m_blackFillter.gameObject.SetActive(false);
                            m_allowBase.gameObject.SetActive(false);
                        }
                        break;
                    // TheaterComponent's links to this controller and this scene's effect star
                    // control are cleared before the fade loads the THEATRE level.
                    case SCENE_MODE.FINISH:
                        {
                            // 劇場コンポーネント初期化
                            Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl = null;
                            Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl = null;
                            m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.THEATRE);
                        }
                        break;
                }
                // The previous mode is saved first so that the log and PrevSceneMode report the
                // transition, for example GET_FRUIT -> MAIN.
                m_prevSceneMode = m_sceneMode;
                m_sceneMode = next_mode_;
                Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode);
                // The head is removed only after the mode has been applied, so exactly one queued
                // request is used up per completed cycle.
                m_OrderSceneModeList.RemoveAt(0);

                // 処理後に変更待ちに戻る
                m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
                break;
        }
    }

    /// <summary>
    /// (共通化のための強制キャスト)
    /// </summary>
    public TheatreController.THEATER_MODE GetTheaterMode()
    {
        // The conversion uses the integer value, so MAIN (value 8 in SCENE_MODE) comes out as
        // whatever THEATER_MODE member has value 8.
        return (TheatreController.THEATER_MODE)this.SceneMode;
    }

    /// <summary>
    /// (共通化のための強制キャスト)
    /// </summary>
    public void SetTheaterMode(TheatreController.THEATER_MODE mode_)
    {
        // Goes through the SceneMode setter, so the mode is queued rather than applied at once.
        this.SceneMode = (SCENE_MODE)mode_;
    }

    /// <summary>
    /// 劇場モードを設定
    /// </summary>
    private void SetSceneMode(SCENE_MODE mode_)
    {
        // A request for the current mode is ignored even if other modes are queued. For example,
        // current MAIN with queue [GET_FRUIT] ignores a request for MAIN, so after GET_FRUIT is
        // applied nothing returns to MAIN.
        if (m_sceneMode == mode_)
        {
            // 現在のモードに設定してきたら何もしない
            return;
        }
        if (m_OrderSceneModeList.Count > 0)
        {
            // Only the last queued entry is compared. With [GET_FRUIT, MAIN] queued, a request for
            // GET_FRUIT is appended, giving [GET_FRUIT, MAIN, GET_FRUIT].
            if (m_OrderSceneModeList[m_OrderSceneModeList.Count - 1] == mode_)
            {
                // 現在リクエスト済みのモードにと同じものなら何もしない
                return;
            }
        }
        m_OrderSceneModeList.Add(mode_);
        Singleton<LogCatcher>.GetInstance().Log("TutorialTheatreMode[Change Order]:" + m_sceneMode + " -> " + mode_);
    }

    /// <summary>
    /// シーン表示保留中モードがあるか
    /// </summary>
    public bool IsSceneModeOrder()
    {
        // Gives the same answer as IsOrderSceneMode: true whenever any request is still queued,
        // including one that will later be dropped for matching the current mode.
        return (m_OrderSceneModeList.Count > 0) ? true : false;
    }

    /// <summary>
    /// 劇場モード要求中か
    /// </summary>
    public bool IsOrderSceneMode()
    {
        if (m_OrderSceneModeList.Count > 0)
        {
            // 要求を保持している状態
            return true;
        }
        // 要求なし
        return false;
    }

    /// <summary>
    /// フルーツ親オブジェクト取得
    /// </summary>
    public UnityEngine.Transform GetFloorObjectsParent()
    {
        // Returns the FloorObjects transform found in OnInitScene; it is null before scene init.
        return m_floorObjects;
    }

    /// <summary>
    /// 操作禁止用UI表示/非表示
    /// </summary>
    public void SetAllowBaseShow(bool flag_)
    {
        // Toggles the same object that entering GET_FRUIT turns off.
        m_allowBase.SetActive(flag_);
    }

    /// <summary>
    /// ドラッグ処理取得
    /// </summary>
    public DragHitFruit GetDragHitFruitCtrl()
    {
        return m_dragHitFruit;
    }

    /// <summary>
    /// チュートリアルのフェーズが始まったかどうか
    /// </summary>
    public bool IsTutorialPlay()
    {
        // Becomes true once the GET_EFFECT to MAIN change has started and stays true for the rest
        // of the scene.
        return m_isTutorialPlay;
    }

    // 以下、メンバ変数 ==========================================================

    // 劇場モード管理用
    private MODE m_mode = MODE.NO;
    private STEP m_step = STEP.NO;
    /// <summary>
    /// Replaced with MAIN in OnInitScene before any update runs.
    /// </summary>
    private SCENE_MODE m_sceneMode = SCENE_MODE.SCENE_IN;
    private SCENE_MODE m_prevSceneMode = SCENE_MODE.SCENE_IN;
    /// <summary>
    /// First-in, first-out queue: SetSceneMode appends, and UpdateSceneMode reads and removes index
    /// 0.
    /// </summary>
    private List<SCENE_MODE> m_OrderSceneModeList = null;       // シーン表示モード順番制御用
    /// <summary>
    /// Run once by the CONNECT step after requests finish, then set back to null.
    /// </summary>
    private EventDelegate m_OrderSceneModeDelegate = null;      // シーン表示モード通信完了後処理用
    /// <summary>
    /// Back at TERM whenever no change is in progress; INIT always returns it to TERM after
    /// applying a mode.
    /// </summary>
    private SCENE_MODE_WORK_STEP m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;      // シーン表示ロード用ステップ管理

    private STEP m_stepHis = STEP.MAX;

    private MenuCommonDisp m_menuCommonDisp = null;         // 共通メニュー制御

    private UnityEngine.Transform m_floorObjects = null;    // フルーツなどがついている親オブジェクト
    private UnityEngine.GameObject m_allowBase = null;      // 操作禁止用UI
    private DragHitFruit m_dragHitFruit = null;             // ドラッグ処理
    private TweenAlphaDisp m_dispDarkFillter = null;        // 暗幕ディスパラメータ
    private UnityEngine.GameObject m_blackFillter = null;   // 真っ黒暗幕フィルター
    private bool m_isTutorialPlay = false;                  // チュートリアルフェーズが始まったかどうか
}
