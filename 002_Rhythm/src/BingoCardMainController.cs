/*
 * Runs the bingo card scene as a per-frame state machine that interleaves server requests with
 * screen steps. Update dispatches on Step; callers or handlers schedule a transition by writing
 * the requested mode, and at the end of the frame any difference from the current mode routes
 * control into the CONNECT step. CONNECT issues the mode's requests through SetRequest, waits
 * until RequestManager is idle and menu assets have arrived, then moves Step to the matching
 * handler. BingoCardMain is notified at each stage of that hand-off, and the reward and detail
 * dialogs are filled and opened from here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BINGOカードメインシーンコントローラー
/// </summary>
public class BingoCardMainController : Base
{
    /// <summary>
    /// Each value serves both as a requested mode and as a step; MAX is never dispatched and only
    /// seeds the step history so the first CheckPreUpdate call reports a change.
    /// </summary>
    public enum MODE
    {
        NO,
        CONNECT,
        WAIT,
        MAIN,
        CARD_DETAIL,
        MISSION_CLEAR,
        ANIME,
        RESULT,
        RESULT_LINE,
        RESULT_COMPLETE,
        MAX
    }

    public bool DebugMode = false;

    /// <summary>
    /// Mode whose transition has already been handled; Update compares it with m_requestMode after
    /// each step handler to detect a new request.
    /// </summary>
    private MODE m_mode = MODE.NO;        //!< 現在のモード
    private MODE m_requestMode = MODE.NO;        //!< ボタン押下等で指示された、次のモード
    private MODE m_step = MODE.NO;        //!< 現在のステップ
    /// <summary>
    /// Last step seen by CheckPreUpdate. It changes only when a handler calls CheckPreUpdate, so
    /// handlers that never call it leave the previous value in place.
    /// </summary>
    private MODE m_stepHis = MODE.MAX;        //!< 現在のステップ更新処理履歴

    public MenuCommonDisp m_menuDisp = null;
    public CommonDialogCtrl m_dialogCtrl = null;

    public BingoCardMain bingoCardMain;

    public GameObject m_goConnect = null;
    public FadeCtrl m_fadeFillter = null;

    /// <summary>
    /// Reading or writing Mode touches the requested mode, not the current one, so a write takes
    /// effect only at the end of the next Update, which then goes through CONNECT.
    /// </summary>
    public MODE Mode                 //!< シーンモード
    {
        get
        {
            return this.m_requestMode;
        }

        set
        {
            this.m_requestMode = value;
        }
    }

    /// <summary>
    /// The setter logs every assignment; code that writes m_step directly skips that log.
    /// </summary>
    public MODE Step                 //!< シーンステップ
    {
        get
        {
            return this.m_step;
        }

        set
        {
            Debug.Log("Set step=" + value);
            this.m_step = value;
        }
    }

    [SerializeField]
    public BingoCardDetailInfo m_detailInfo = null;

    public BingoCardRewardInfo m_rewardInfo = null;

    public BingoCardRewardInfo m_completeRewardInfo = null;


    public CommonDialogCtrl dialogCtrl
    {
        get
        {
            return this.m_dialogCtrl;
        }
    }

    private void Awake()
    {
        if (DebugMode)
        {
            Boot.DebugInit(true);
        }

        // Only the three event top levels open the scene on the event card type; every other
        // previous level, including unknown ones, opens the normal type.
        switch (MenuCommonDisp.GetLastSeqLevel())
        {
        case MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE:
        case MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA:
        case MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS:
            this.bingoCardMain.InitBingoCardType = BingoCardInfo.BINGO_CARD_TYPE.EVENT;
            break;

        default:
            this.bingoCardMain.InitBingoCardType = BingoCardInfo.BINGO_CARD_TYPE.NORMAL;
            break;
        }

        this.m_menuDisp.SetBgAsset("cast_bg_common_yellow");
        this.m_menuDisp.SetReturnDelegate(this, "SetReturn");

        //Help
        this.m_menuDisp.SetHelpBtnActive(OnClickHelpBtn);

        // All dialogs and the connecting indicator start hidden; they are shown later by the step
        // handlers and SetDispConnect.
        this.m_detailInfo.gameObject.SetActive(false);
        this.m_rewardInfo.gameObject.SetActive(false);
        this.m_completeRewardInfo.gameObject.SetActive(false);
        this.m_goConnect.SetActive(false);

        MonoSingleton<CommonWindow>.GetInstance().Load();
        TextResourceManager.GetInstance().Load();
    }

    // Use this for initialization
    private void Start()
    {
        this.Step = MODE.NO;
    }

    /// <summary>
    /// Guards Update against re-entry while a step handler is still running; it is cleared only at
    /// the very end of Update.
    /// </summary>
    private bool isUpdating = false;

    // Update is called once per frame
    private void Update()
    {
        // Nothing runs until the user status has a session key, so the state machine stays on its
        // first step until then.
        if (UserStatus.GetInstance().sKey == null)
        {
            return;
        }

        if (isUpdating)
        {
            return;
        }

        this.isUpdating = true;

        // Start sets Step to NO, so the first processed frame runs Update_Step_NO.
        switch (this.Step)
        {
        case MODE.NO:
            this.Update_Step_NO();
            break;

        case MODE.CONNECT:
            this.Update_Step_CONNECT();
            break;

        case MODE.WAIT:
            this.Update_Step_WAIT();
            break;

        case MODE.MAIN:
            this.Update_Step_MAIN();
            break;

        case MODE.CARD_DETAIL:
            this.Update_Step_CARD_DETAIL();
            break;

        case MODE.MISSION_CLEAR:
            this.Update_Step_MISSION_CLEAR();
            break;

        case MODE.ANIME:
            this.Update_Step_ANIME();
            break;

        case MODE.RESULT:
            this.Update_Step_RESULT();
            break;

        case MODE.RESULT_LINE:
            this.Update_Step_RESULT_LINE();
            break;

        case MODE.RESULT_COMPLETE:
            this.Update_Step_RESULT_COMPLETE();
            break;

        // MAX and any other value only refresh the step history.
        default:
            this.CheckPreUpdate();
            break;
        }

        // モード切り替わり
        if (this.m_mode != this.m_requestMode)
        {
            // A new requested mode is first reported to BingoCardMain with the new and old modes,
            // then Step is forced to CONNECT so the mode's requests are issued before its handler
            // runs.
            if (this.bingoCardMain != null)
            {
                this.bingoCardMain.onRequestAdvanced(m_requestMode, m_mode);
            }

            this.Step = MODE.CONNECT;
        }

        // Copied after the check, so a mode change is detected exactly once; CONNECT may reassign
        // both fields when it finishes.
        this.m_mode = this.m_requestMode;

        // Runs every frame after the step, so the indicator follows RequestManager's state even
        // while a step is waiting.
        this.SetDispConnect();
        this.isUpdating = false;
    }

    /// <summary>
    /// 更新前処理を行う必要があるかチェック（初回のみtrue）
    /// </summary>
    /// <returns>The update.</returns>
    private bool CheckPreUpdate()
    {
        // Returns true only on the first call after Step differs from the recorded history,
        // letting a handler do its setup once; for example, the history starts at MAX, so the
        // first NO call returns true and later NO calls return false.
        bool ret = false;
        if (this.Step != this.m_stepHis)
        {
            Debug.Log("CheckPreUpdate m_stepHis " + m_stepHis + " to " + this.Step);

            m_stepHis = this.Step;
            ret = true;
        }
        return ret;

    }

    /// <summary>
    /// ステップ：初期状態
    /// </summary>
    private void Update_Step_NO()
    {
        // With m_mode still NO, the one-time request asks for player basics, the active bingo card
        // list and player state.
        if (this.CheckPreUpdate())
        {
            this.SetRequest();
        }

        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
        {
            if (UserStatus.GetInstance().bingoCardInfoList != null)
            {
                // Picks the first card info whose type matches the type chosen in Awake; if none
                // matches, CurrentBingoCardMstId keeps its previous value.
                foreach (var bingoCardInfo in UserStatus.GetInstance().bingoCardInfoList)
                {
                    if (bingoCardInfo.type == (int)this.bingoCardMain.InitBingoCardType)
                    {
                        this.bingoCardMain.CurrentBingoCardMstId = bingoCardInfo.manager_mst_id;
                        break;
                    }
                }

                // Requesting WAIT plus setting CONNECT here makes the end of Update report the NO
                // to WAIT change and keep Step on CONNECT, so the WAIT requests are sent next
                // frame.
                this.m_requestMode = MODE.WAIT;
                this.m_menuDisp.Init(true, false, false, true);
                this.m_menuDisp.SetHeaderEpDisp(false);
                this.m_menuDisp.SetHeaderTpDisp(false);
                this.m_menuDisp.InitTitle(true, "任務", true);

                // 通信復帰
                this.Step = MODE.CONNECT;
            }
        }
    }

    /// <summary>
    /// ステップ：通信復帰処理
    /// </summary>
    private void Update_Step_CONNECT()
    {
        // The setup request uses m_mode, which the end of the previous Update has already set to
        // the newly requested mode.
        if (this.CheckPreUpdate())
        {
            this.SetRequest();
        }

        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
        {
            // Besides an idle RequestManager, the menu's assets must have arrived before any step
            // handler runs.
            if (this.m_menuDisp.GetIsReceivedAssets())
            {
                if (this.bingoCardMain != null)
                {
                    this.bingoCardMain.onRequestCompleted(m_mode);
                }

                // 要求されていたモードに合わせて処理
                switch (this.m_mode)
                {
                // 通信直後
                case MODE.WAIT:
                    // Each mode maps to the step of the same name, except CARD_DETAIL, which
                    // leaves Step at CONNECT.
                    this.Step = MODE.WAIT;
                    break;

                // ブラウン管メインシーン
                case MODE.MAIN:
                    this.Step = MODE.MAIN;
                    break;

                case MODE.CARD_DETAIL:
                    break;

                case MODE.MISSION_CLEAR:
                    this.Step = MODE.MISSION_CLEAR;
                    break;

                case MODE.ANIME:
                    this.Step = MODE.ANIME;
                    break;

                case MODE.RESULT:
                    this.Step = MODE.RESULT;
                    break;

                case MODE.RESULT_LINE:
                    this.Step = MODE.RESULT_LINE;
                    break;

                case MODE.RESULT_COMPLETE:
                    this.Step = MODE.RESULT_COMPLETE;
                    break;
                }

                if (this.bingoCardMain != null)
                {
                    this.bingoCardMain.onRequestFinished(Step);
                }

                // Both fields are set to the resolved step so the end of this Update sees no
                // difference and does not re-enter CONNECT.
                this.m_requestMode = this.Step;
                this.m_mode = this.m_requestMode;
            }
        }
    }

    private void Update_Step_WAIT()
    {
        // Update_Step_WAIT does not call CheckPreUpdate, so the history still holds CONNECT; on
        // the next CONNECT step CheckPreUpdate returns false and no further request is sent before
        // MAIN is reached.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
        {
            this.bingoCardMain.MakeBingoList();

            // The mini tutorial is shown only when the tutorial control reports it should appear
            // for the bingo type; otherwise it stays as it was.
            if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.BINGO))
            {
                GameObject miniTutorialObj = this.bingoCardMain.transform.SafeFind("MiniTutorial").gameObject;
                miniTutorialObj.SetActive(true);
            }
                        
            // Requesting MAIN here makes the end of Update report WAIT to MAIN and return to
            // CONNECT, which then resolves to the MAIN step.
            this.m_requestMode = MODE.MAIN;

            this.bingoCardMain.gameObject.SetActive(true);
            this.m_menuDisp.gameObject.SetActive(true);
            this.m_fadeFillter.In();
            this.Step = MODE.CONNECT;

        }
    }


    /// <summary>
    /// ステップ：メイン処理
    /// </summary>
    private void Update_Step_MAIN()
    {
        // MAIN only records its step; from here the scene reacts to input that sets Mode or calls
        // the public methods.
        if (this.CheckPreUpdate())
        {}
    }

    /// <summary>
    /// ステップ：メイン処理
    /// </summary>
    private void Update_Step_CARD_DETAIL()
    {
        if (this.CheckPreUpdate())
        {}
    }

    private void Update_Step_MISSION_CLEAR()
    {
        // Once the mission-clear requests sent from CONNECT have finished, ANIME is requested, and
        // the frame end routes through CONNECT to the ANIME step.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
        {
            this.m_requestMode = MODE.ANIME;
        }
    }

    private void Update_Step_ANIME()
    {
		if (this.CheckPreUpdate())
		{}
    }


    //--------------------------------------------------------
    //更新処理.
    //--------------------------------------------------------

    /// <summary>
    /// ステップ：リザルト処理
    /// </summary>
    private void Update_Step_RESULT()
    {
        // Shows at most one reward dialog per entry. Closing it sets Step to CONNECT, which
        // returns to RESULT because the mode is unchanged; CheckPreUpdate then fires again and
        // shows the next queued reward. For example, two line rewards and a completion take three
        // dialogs before the last entry returns to MAIN.
        if (this.CheckPreUpdate())
        {
            SetRequest();

            BingoCardData.RewardBingoCardLine      lineData = null;
            BingoCardData                          compData = null;

            const string lineRewardSe = "yt_37";
            const string completeRewardSe = "yt_100";

            // Queued line rewards are shown before the completion reward.
            if (bingoCardMain.GetLineRewardQueue(ref lineData))
            {
                m_rewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Line, lineData.reward, BingoCardRewardInfo.InfoState.Get);
                CommonDialogCtrl dialog = m_rewardInfo.GetComponent<CommonDialogCtrl>();
                DORVELIOCmnLib.GetInstance().PlaySE(lineRewardSe, AdxSoundManager.CueSheetType.COMMON_SE);
                dialog.Open(OnCloseRewardDialog);
            }
            // 達成ビンゴ
            else if (bingoCardMain.GetCompleteBingoCardData(ref compData))
            {
                m_completeRewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Complete, compData.complete_reward, BingoCardRewardInfo.InfoState.Get);
                CommonDialogCtrl dialog = m_completeRewardInfo.GetComponent<CommonDialogCtrl>();
                DORVELIOCmnLib.GetInstance().PlaySE(completeRewardSe, AdxSoundManager.CueSheetType.COMMON_SE);
                dialog.Open(OnCloseRewardDialog);
            }
            else
            {
                // With nothing left to show, MAIN is requested; the mode change at the end of
                // Update moves Step through CONNECT.
                m_requestMode = MODE.MAIN;
                m_step = MODE.CONNECT;
            }
        }
    }

    /// <summary>
    /// ステップ：リザルト：ビンゴリザルト
    /// </summary>
    private void Update_Step_RESULT_LINE()
    {
        if (this.CheckPreUpdate())
        {
            SetRequest();

            const string lineRewardSe = "yt_37";

            // Uses the reward data held by BingoCardMain and hands the close callback to
            // BingoCardMain, so closing does not come back through OnCloseRewardDialog.
            m_rewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Line, bingoCardMain.lineRewardData.reward, BingoCardRewardInfo.InfoState.Get);
            CommonDialogCtrl dialog = m_rewardInfo.GetComponent<CommonDialogCtrl>();
            DORVELIOCmnLib.GetInstance().PlaySE(lineRewardSe, AdxSoundManager.CueSheetType.COMMON_SE);
            dialog.Open(bingoCardMain.bingoRewardClose);
        }
    }

    /// <summary>
    /// ステップ：リザルト：コンプリートリザルト
    /// </summary>
    private void Update_Step_RESULT_COMPLETE()
    {
        if (this.CheckPreUpdate())
        {
            SetRequest();

            const string completeRewardSe = "yt_100";

            // The completion reward comes from the user status bingo card manager, and closing is
            // handled by BingoCardMain.
            m_completeRewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Complete, UserStatus.GetInstance().BingoCardManager.rewardComplete.reward, BingoCardRewardInfo.InfoState.Get);
            CommonDialogCtrl dialog = m_completeRewardInfo.GetComponent<CommonDialogCtrl>();
            DORVELIOCmnLib.GetInstance().PlaySE(completeRewardSe, AdxSoundManager.CueSheetType.COMMON_SE);
            dialog.Open(bingoCardMain.completeRewardClose);
        }
    }

    /// <summary>
    /// ビンゴリザルト・コンプリートリザルトダイアログ終了時処理
    /// </summary>
    public void OnCloseRewardDialog()
    {
        // Returning to CONNECT with the mode unchanged sends control back to the same step with a
        // fresh CheckPreUpdate, which is how RESULT shows its next reward.
        this.Step = MODE.CONNECT;
    }


    /// <summary>
    /// API にリクエスト発行（そのモードが状態を変えた後に申請すること）
    /// </summary>
    private void SetRequest()
    {
        // Must be called after m_mode has been updated, because the switch chooses the requests
        // from it; modes without a case send only the player state request.
        List<string> taskList = new List<string>();
        var null_index_data = new ArrayList();

        switch (this.m_mode)
        {
        case MODE.NO:
            MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
            MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList();
            break;

        case MODE.WAIT:

            {
                if (UserStatus.GetInstance().bingoCardInfoList != null)
                {
                    taskList.Add(BingoCardManager.REQUEST_TASK.REWARD_AND_UPDATE_INDEX.ToString());
                    taskList.Add(BingoCardManager.REQUEST_TASK.BINGO_CARD_DATA.ToString());

                    // The WAIT load passes card id 0 and an empty index list and is skipped when
                    // the bingo card info list is absent.
                    MonoSingleton<RequestManager>.GetInstance().RequestGetBingoCardData(taskList, 0, null_index_data);
                }
            }
            break;

        case MODE.MISSION_CLEAR:
            taskList.Add(BingoCardManager.REQUEST_TASK.REWARD_LINE.ToString());
            taskList.Add(BingoCardManager.REQUEST_TASK.REWARD_COMPLETE.ToString());
            taskList.Add(BingoCardManager.REQUEST_TASK.BINGO_CARD_COMPLETE_DATA.ToString());

            // The mission-clear request sends the current card id together with the line indexes
            // collected by BingoCardMain.
            var lineData = bingoCardMain.lineRewardIndexData;
            MonoSingleton<RequestManager>.GetInstance().RequestGetBingoCardData(taskList, this.bingoCardMain.CurrentBingoCardMstId, lineData);

            break;
        }

        // すべてのモードで、プレイヤー情報の更新は必要
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();

    }


    //--------------------------------------------------------
    /// <summary>
    /// 戻るボタン押下時の挙動
    /// </summary>
    //--------------------------------------------------------

    public void SetReturn()
    {
        // The back button is acted on only in the MAIN step; presses during loading, dialogs or
        // results are ignored.
        switch (this.Step)
        {
        case MODE.MAIN:
            this.m_menuDisp.FadeToLoadPrevLevel();
            break;

        default:
            break;
        }
    }

    public void FadeToLoadLevel(MenuCommonDisp.LEVEL_ID _id)
    {
        m_menuDisp.FadeToLoadLevel(_id);
    }

    //--------------------------------------------------------
    //共通処理.
    //--------------------------------------------------------

    /// <summary>
    /// 通信中ダイアログ表示切り替え
    /// </summary>
    private void SetDispConnect()
    {
        // SetActive is called only when the indicator's state differs from RequestManager's
        // requesting flag, so unchanged frames do nothing.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
        {
            // ON状態のつもりが、OFF状態
            if (!m_goConnect.activeSelf)
            {
                m_goConnect.SetActive(true);
            }
        }
        else
        {
            // OFF状態のつもりが、ON状態
            if (m_goConnect.activeSelf)
            {
                m_goConnect.SetActive(false);
            }
        }
    }

    //--------------------------------------------------------
    //詳細ダイアログ表示.
    //--------------------------------------------------------
    public void ShowDetailDialog(BingoCardData.BingoCardStatus _status)
    {
        // The dialog is filled from the status before it is opened, so it never shows stale
        // content.
        m_detailInfo.ChangeInfo(_status);
        var dialog = m_detailInfo.GetComponent<CommonDialogCtrl>();
        dialog.Open();
    }

    //--------------------------------------------------------
    //報酬ダイアログ表示.
    //--------------------------------------------------------
    public void ShowLineRewardDialog(BingoCardRewardInfo.RewardType _type, List<AssetData.Asset> _assets, BingoCardRewardInfo.InfoState _infoState)
    {
        // Unlike the result steps, this opens the reward dialog without a close callback, so
        // closing it does not advance the state machine.
        m_rewardInfo.ChangeInfo(_type, _assets, _infoState);
        var dialog = m_rewardInfo.GetComponent<CommonDialogCtrl>();
        dialog.Open();
    }

    //--------------------------------------------------------
    //次のビンゴ案内ダイアログ表示.
    //--------------------------------------------------------
    [SerializeField]
    public SimpleDialogCtrl m_simpleDialogCtrl = null;

    public SimpleDialogCtrl simpleDialogCtrl
    {
        get
        {
            return this.m_simpleDialogCtrl;
        }
    }

    public void ShowNextBingoCardDialog()
    {
        // A single positive button is offered; its close handler ignores the button index.
        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> button_texts = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

        button_texts.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

        m_simpleDialogCtrl.Open("恭喜完成！", "\n已推出全新BINGO卡片。\n完成任務取得獎勵吧！",
            button_texts, false, OnCloseNextBingoCardDialog, null, new Vector2(680.0f, 300.0f));
    }

    public void OnCloseNextBingoCardDialog(int idx)
    {
        // Closing the notice only asks the menu display to switch bingo cards; the step stays as
        // it is.
        m_menuDisp.SetChangeBingo();
    }

    public void OpenEventNotification(int _info_mst_id, EventDelegate _cb = null)
    {
        string startupUrl = "";

        // A positive info id opens that notice's detail page, and zero or a negative id opens the
        // notice list.
        if (_info_mst_id > 0)
            startupUrl = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", "info_mst_id=" + _info_mst_id);
        else
            startupUrl = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/", null);

        // The callback is assigned before opening, and leaving it out clears any callback left
        // from an earlier call.
        m_menuDisp.WebView.closeCallback = _cb;
        m_menuDisp.WebView.OpenURL(startupUrl);
    }

    //--------------------------------------------------------
    //HELP表示.
    //--------------------------------------------------------
    public void OnClickHelpBtn()
    {
        // Help reopens the same MiniTutorial child that the WAIT step may show automatically.
        GameObject miniTutorialObj = this.bingoCardMain.transform.SafeFind("MiniTutorial").gameObject;
        miniTutorialObj.SetActive(true);
    }
}
