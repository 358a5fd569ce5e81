/*
 * Shows the player's unclaimed presents and claimed history in one scrolling list and sends claims
 * for a single present, all presents, all non-card presents, or the checked presents.
 * CreateDataList copies entries from UserStatus into two lists. OnInitScrollList reads the list
 * chosen by m_infoMode, using each cell's index. Each claim handler refills the shared m_receive*
 * lists, plus m_cardNewbieList for the paths that take cards, then requests acceptance. The
 * follow-up is one of three: a story scene for each first-time story card, the card list panel
 * when two or more cards arrive, or a summary dialog. Closing the summary refetches server data
 * and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Implements CardNewbieSceneInterface so that each spawned CardNewbieScene can call
/// OnStorySceneStart and OnStorySceneFinish on this object.
/// </summary>
public class PresentBoxListMain : SystemTreeCtrlBase, CardNewbieSceneInterface
{
    /// <summary>
    /// Chooses which list the scroll view shows. It also decides whether cells get the receive and
    /// checkbox buttons (PRESENT) or have them hidden (HISTORY).
    /// </summary>
    private enum INFO_MODE
    {
        PRESENT,
        HISTORY,
    }

    /// <summary>
    /// Per-cell state stored with Contents.SetValue. SetCellInfoData attaches a fresh instance on
    /// every cell setup, so a rebuild clears all checks. OnClickAllCheckReceive reads isCheck back.
    /// </summary>
    private class PRESENT_INFO
    {
        public bool isCheck;

        public PRESENT_INFO()
        {
            isCheck = false;
        }
    }

    [SerializeField]
    public CardNewbieScene cardNewbieScenePrefab;

    /// <summary>
    /// Presents whose status is 0. Each cell's ContentsNo indexes straight into this list.
    /// </summary>
    List<PresentBoxData>        m_presentInfoList;
    /// <summary>
    /// Log entries with status POP, shown in HISTORY mode.
    /// </summary>
    List<PresentBoxData>        m_historyInfoList;
    /// <summary>
    /// Present ids sent in one accept request by RequestReceive.
    /// </summary>
    List<ulong>                 m_receiveItemList;
    /// <summary>
    /// Assets of the claimed presents, kept only to build the summary dialog text.
    /// </summary>
    List<AssetData.Asset>       m_receiveItemInfoList;
    /// <summary>
    /// Holds one entry per card copy, so a present worth 3 cards adds 3 entries. A count of 2 or
    /// more routes the flow through the card list panel.
    /// </summary>
    List<CardData>              m_receiveCardList;
    /// <summary>
    /// Queue of first-time story cards with no duplicate mstId. SettingCardNewbie consumes it from
    /// the front.
    /// </summary>
    List<CardData>              m_cardNewbieList;
    private INFO_MODE           m_infoMode;
    private ScrollListBuilder   m_scrollView;
    private TabSwitchAction     m_presentTab;
    private TabSwitchAction     m_historyTab;
    /// <summary>
    /// Set when a card present was left out for lack of card space. It adds an extra line to the
    /// summary or error dialog.
    /// </summary>
    private bool                m_isCardError;
    private CardNewbieScene     m_cardNewbieScene;
    private int                 m_pageNo;
    private int                 m_pageMax;
    private UILabel             m_receiveAreaLabel;
    /// <summary>
    /// Page size for the present and log requests. Awake also uses it as m_boxMax.
    /// </summary>
    private const int           DISP_RIMIT = 200;
    private int                 m_boxMax;
    /// <summary>
    /// Label shown for each page index.
    /// </summary>
    private string[]            ReceiveAreaNameTable = new string[] { "1-200", "201-400", "401-600", "601-800", "801-1000" };
    /// <summary>
    /// Cards collected by the latest claim handler that takes cards. It is null until such a claim
    /// has run.
    /// </summary>
    public List<CardData>       ReceiveCardList
    {
        get
        {
            return m_receiveCardList;
        }
    }
    private void Awake()
    {
        //他のコンポーネントサーチ
        SearchBasicComponent();
        //BUTTON
        AppendComponent<UIButtonCustom>();
        //各パーツ設定
        m_presentTab = AccessComponent<UIButton>("PresentTab").transform.GetSafeComponent<TabSwitchAction>();
        m_historyTab = AccessComponent<UIButton>("HistoryTab").transform.GetSafeComponent<TabSwitchAction>();
        m_receiveAreaLabel = AccessComponent<UILabel>("ReceiveAreaLabel");
        AppendComponent<ScrollListBuilder>();
        //リストレイアウト作成
        m_scrollView = AccessComponent<ScrollListBuilder>("ScrollListBuilderBase");
        //初期データ作成
        m_boxMax = DISP_RIMIT;
        // The help text quotes m_boxMax, which is DISP_RIMIT here, i.e. 200.
        AccessComponent<UILabel>("HelpLabel").text = "※禮物超過" + m_boxMax + "個之後，會從舊的開始刪除";

        m_pageNo = 0;
        // 200 / 200 gives 1, so there is one page and m_pageNo stays 0.
        m_pageMax = m_boxMax / DISP_RIMIT;
        AccessComponent<UIPanel>("ReceiveAreaBtn").gameObject.SetActive(false);
        // Must run before the Build below, which sizes the list from m_presentInfoList.Count.
        CreateDataList();

        //アイテムリスト作成
        m_scrollView.Build(m_presentInfoList.Count).SetCellSettingInitDelegate(OnInitScrollList).SetCellSettingTermDelegate(OnTermScrollListToFadeIn);

        //デフォルト切り替え指定
        m_infoMode = INFO_MODE.PRESENT;
    }
    /// <summary>
    /// Rebuilds both display lists from UserStatus on every call, so results fetched by
    /// RequestDispRenew appear only after this runs. It also updates the badge from the unclaimed
    /// count.
    /// </summary>
    private void CreateDataList()
    {
        // Both counts always end up equal to the counts of their lists. presentCount drives the
        // badge.
        int presentCount = 0;
        int historyCount = 0;
        m_presentInfoList = new List<PresentBoxData>();
        m_historyInfoList = new List<PresentBoxData>();

        // 未受け取り
        foreach (PresentBoxData presentData in UserStatus.GetInstance().presentBoxList)
        {
            if (presentData.status == 0)
            {
                m_presentInfoList.Add(presentData);
                presentCount++;
            }
        }

        // 受け取り済み
        foreach (PresentBoxData presentData in UserStatus.GetInstance().presentBoxLog)
        {
            if (presentData.status == PresentBoxData.STATUS.POP)
            {
                m_historyInfoList.Add(presentData);
                historyCount++;
            }
        }

        // プレゼントボックスにプレゼントが無い場合
        if (presentCount == 0)
        {
            // バナーの赤丸を非アクティブにする
            SetActiveObject("PresentBadgeSpr", false);
        }
        // プレゼントボックスにプレゼントがある場合
        else
        {
            // バナーの赤丸を表示する
            SetActiveObject("PresentBadgeSpr", true);
            // バナーの赤丸の数値を表示する
            ChangeLabel("PresentBadgeLabel", presentCount.ToString());
        }
    }

    /// <summary>
    /// Fills one cell from a present. Icon, title and detail are shared by both modes, and the
    /// buttons are wired only in PRESENT mode.
    /// </summary>
    private void SetCellInfoData(ScrollListBuilderObject cellObj_, PresentBoxData info_)
    {
        AssetData.Asset info = info_.asset;

        cellObj_.Contents.AppendComponent<UIButtonCustom>();
        // The loading icon stays visible until the texture callback hides it in OnFinishedLoadTex.
        cellObj_.Contents.ChangeTexture("IconTex", info.fileIconS, (tex_) => { OnFinishedLoadTex(tex_); });
        // AGREE assets always show "x1". Every other type shows assetNum.
        if (info.AssetType == AssetData.TYPE.AGREE)
        {
            cellObj_.Contents.ChangeLabel("TitleLabel", DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(info.AssetType, info.assetId, false) + " x1");
        }
        else
        {
            cellObj_.Contents.ChangeLabel("TitleLabel", DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(info.AssetType, info.assetId, false) + " x" + info.assetNum);
        }
        cellObj_.Contents.ChangeLabel("DetailLabel", "獲得：" + info_.message + "\n獲得時間：" + info_.createDate);
        // A new PRESENT_INFO starts unchecked, so any earlier check on this cell is lost whenever
        // the list is rebuilt.
        cellObj_.Contents.SetValue(new PRESENT_INFO());
        if (m_infoMode == INFO_MODE.PRESENT)
        {
            cellObj_.Contents.SetActiveObject("ReceiveLabel", false);
            // The receive delegate gets the cell object, so OnClickReceive can use ContentsNo to
            // find the present.
            cellObj_.AttachOnClickDelegate(cellObj_.Contents.AccessComponent<UIButtonCustom>("ReceiveBtn").onClick, OnClickReceive);
            cellObj_.AttachButtonDelegate(cellObj_.Contents.AccessComponent<UIButton>("CheckBoxBtn").onClick, OnClickCheckBox);
            // Hides the check mark to match the isCheck = false set just above.
            cellObj_.Contents.SetActiveObject("CheckSpr", false);
        }
        else
        {
            cellObj_.Contents.SetActiveObject("ReceiveBtn", false);
            cellObj_.Contents.SetActiveObject("CheckBoxBtn", false);
        }
    }

    /// <summary>
    /// Called by the scroll view with the cells it has built. Each cell's ContentsNo picks its
    /// entry from the current mode's list. An empty cell list shows the mode-specific "no items"
    /// label instead.
    /// </summary>
    private bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
    {
        foreach (ScrollListBuilderObject listubo in cellList_)
        {
            if (m_infoMode == INFO_MODE.PRESENT)
            {
                SetCellInfoData(listubo, m_presentInfoList[listubo.ContentsNo]);
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                SetCellInfoData(listubo, m_historyInfoList[listubo.ContentsNo]);
            }
        }

        if (cellList_.Count == 0)
        {
            if (m_infoMode == INFO_MODE.PRESENT)
            {
                ChangeLabel("NoItemInfoLabel", "沒有尚未領取的道具");
            }
            else if (m_infoMode == INFO_MODE.HISTORY)
            {
                ChangeLabel("NoItemInfoLabel", "沒有已領取的道具");
            }
            SetActiveObject("NoItemInfoLabel", true);
        }
        else 
        {
            SetActiveObject("NoItemInfoLabel", false);
        }
        // Always reports success to the scroll builder.
        return true;
    }

    public void OnFinishedLoadTex(UITexture tex_)
    {
        // Expects a child named LoadingIcon under the texture's transform.
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs after the cells are set and starts a 0.5 second white fade-in.
    /// </summary>
    public bool OnTermScrollListToFadeIn(List<ScrollListBuilderObject> cellList_)
    {
        BeginGuardFadeIn(0.5f, Color.white);
        return false;
    }

    private void Start()
    {
        // Switches the present tab into its selected state, matching the PRESENT default from
        // Awake. OnClickTab later toggles both tabs together.
        m_presentTab.Switch();
        // Clears the present badge only when both UserStatus and its badgeInfo exist.
        if(UserStatus.GetInstance() != null && UserStatus.GetInstance().badgeInfo != null) 
        {
            UserStatus.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.PRESENT , false);
        }
    }

    /// <summary>
    /// Clicks before the scroll view finishes its first build are ignored.
    /// </summary>
    public void OnClickTab()
    {
        if (m_scrollView.IsInit == false)
            return;
        DORVELIOCmnLib.GetInstance().PlaySE("yt_01");

        switch(UIButton.current.name)
        {
        case "PresentTab":
            // Clicking the tab that is already active returns before toggling, which keeps exactly
            // one tab selected.
            if (m_infoMode == INFO_MODE.PRESENT)
                return;
            m_presentTab.Switch();
            m_historyTab.Switch();
            m_infoMode = INFO_MODE.PRESENT;
            m_scrollView.Build(m_presentInfoList.Count);
            break;
        case "HistoryTab":
            if (m_infoMode == INFO_MODE.HISTORY)
                return;
            m_presentTab.Switch();
            m_historyTab.Switch();
            m_infoMode = INFO_MODE.HISTORY;
            m_scrollView.Build(m_historyInfoList.Count);
            break;
        }
    }

    public void OnClickReceiveAreaBtn()
    {
        DORVELIOCmnLib.GetInstance().PlaySE("yt_01");
        // With m_pageMax at 1, (0 + 1) % 1 is 0, so the page and the label stay on the first
        // entry.
        m_pageNo = (m_pageNo + 1) % m_pageMax;
        m_receiveAreaLabel.text = ReceiveAreaNameTable[m_pageNo];
        // Refetches the list at the new page offset and rebuilds it when the fetch finishes.
        Request(RequestDispRenew, OnFinishedRequestDispRenew);
    }

    /// <summary>
    /// Claims the single present in the clicked cell. A card present that would push stock over
    /// CardMax opens an error dialog and sends nothing.
    /// </summary>
    public void OnClickReceive(ScrollListBuilderObject obj_)
    {
        // 受け取るアイテム
        m_receiveItemList = new List<ulong>();
        // 受け取るアイテム情報
        m_receiveItemInfoList = new List<AssetData.Asset>();
        m_receiveCardList = new List<CardData>();
        m_cardNewbieList = new List<CardData>();
        // Clears the error flag so that a later summary does not carry a stale card-limit line.
        m_isCardError = false;

        // クリックしたボタンの押された番号
        int backNo = obj_.ContentsNo;
        // アイテム獲得情報
        PresentBoxData info = m_presentInfoList[backNo];
        // アイテム情報
        AssetData.Asset asset = info.asset;
        // アイテムタイプがカードの場合
        if (asset.AssetType == AssetData.TYPE.CARD)
        {
            // 卡片的庫存數和要資産的數量之和大於最大值的場合
            if (UserStatus.GetInstance().CardStockNum + asset.assetNum > UserStatus.GetInstance().playerState.CardMax)
            {
                // 領取錯誤用ダイアログ
                this.DialogBuilder()
                    .PartsActive("DialogBaseSpr", true)
                    .ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 280))
                    .PartsActive("TitleBaseLabel", true)
                    .ChangeLabel("TitleBaseLabel", "領取錯誤")
                    .PartsActive("MessageBaseLabel", true)
                    .ChangeLabel("MessageBaseLabel", "\n因卡片持有數已達上限，故無法領取")
                    .PartsActive("BtnBase", true)
                    .ChangePos("BtnBase", new Vector3(0, -20, 0))
                    .PartsActive("CloseBtnBase", true)
                    .Open();
                // Both dialog buttons only close the dialog. The list is not refreshed on this
                // path.
                EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
                EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
                return;
            }
            // 領取するカード分ループ
            for (int i = 0; i < asset.assetNum; i++)
            {
                // 領取するカードに追加
                m_receiveCardList.Add((CardData)UserStatus.GetInstance().cardPictorialTable[asset.assetId]);
            }
            // 領取するカード
            CardData receiveCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[asset.assetId];
            // カードの獲得枚数が０で、かつ、主人公交流編カードの場合
            if (receiveCardData.totalNum == 0 && receiveCardData.storyNewbieMstId != 0)
            {
                bool isAdd = true;
                foreach (CardData cardData in m_cardNewbieList)
                {
                    if (cardData.mstId == receiveCardData.mstId)
                    {
                        isAdd = false;
                        break;
                    }
                }
                if (isAdd)
                {
                    m_cardNewbieList.Add(receiveCardData);
                }
            }
        }

        // 領取するアイテムの追加
        m_receiveItemList.Add(info.id);
        // The summary dialog reads this list once the request finishes.
        m_receiveItemInfoList.Add(asset);

        // 領取を行うカード配置のカードが存在した場合は配置、無かったらそのまま受け取る
        if (m_cardNewbieList.Count > 0)
        {
			// The follow-up is chosen in this priority: story scenes first, then the card list for
			// two or more cards, otherwise the summary directly. OnStorySceneFinish repeats the
			// same order.
			Debug.Log ("New Cast");
            Request(RequestReceive, OnFinishedRequestReceiveToCardNewbie);
        }
        else if (m_receiveCardList.Count >= 2)
        {
            Debug.Log ("Count Cast");
            Request(RequestReceive, OnFinishedRequestReceiveToCardList);
        }
        else
        {
            Debug.Log ("Receive Cast");
            Request(RequestReceive, OnFinishedRequestReceive);
        }
    }

    private void OnClickCheckBox()
    {
        // AddComponentのために、Cell配色時のListBuilderObjectクラスを作成時に取得し保存。ボタンを押したときに渡す
        ScrollListBuilderObject listubo = UIButton.current.transform.parent.parent.parent.GetSafeComponent<ScrollListBuilderObject>();
        PRESENT_INFO getInfo = (PRESENT_INFO)listubo.Contents.GetValue();

        DORVELIOCmnLib.GetInstance().PlaySE("yt_01");
        // 現在の値を逆にして入れる
        getInfo.isCheck = !getInfo.isCheck;
        // Tureであれば表示
        listubo.Contents.SetActiveObject("CheckSpr", getInfo.isCheck);
    }

    private void RequestReceive()
    {
        // Sends every id in m_receiveItemList in one request. Each claim handler fills that list
        // before calling Request.
        RequestManager.GetInstance().RequestOrderPresentBoxAccept(m_receiveItemList);
    }

    private void OnFinishedRequestReceiveToCardNewbie()
    {
        // Hides the list and background panels through PresentBoxMain, then starts the first
        // queued story scene.
        OrderActiveNode("CardNewbiePanel", true);
        SettingCardNewbie();
    }

    /// <summary>
    /// Clones the prefab under the same parent, resets its position and scale, and starts the story
    /// for the card at the front of the queue. Removing that card afterwards means each call
    /// consumes exactly one queued card.
    /// </summary>
    private void SettingCardNewbie()
    {
        GameObject newObject = (GameObject)Instantiate(cardNewbieScenePrefab.gameObject);
        m_cardNewbieScene = newObject.GetSafeComponent<CardNewbieScene>();
        m_cardNewbieScene.transform.parent = cardNewbieScenePrefab.transform.parent;
        m_cardNewbieScene.transform.localPosition = Vector3.zero;
        m_cardNewbieScene.transform.localScale = Vector3.one;
        m_cardNewbieScene.name = "CardNewbieScene";

        m_cardNewbieScene.Init(m_cardNewbieList[0]);
        // Registers this object so that the scene's finish calls OnStorySceneFinish.
        m_cardNewbieScene.SetCardNewbieSceneInterface(this);

        m_cardNewbieScene.CallStartScene();
        m_cardNewbieScene.gameObject.SetActive(true);

        m_cardNewbieList.RemoveAt(0);
    }

    public void OnStorySceneStart()
    {
    }

    public void OnStorySceneFinish()
    {
        // Destroys the finished scene before deciding whether to spawn the next one.
        Destroy(m_cardNewbieScene.gameObject);
        if (m_cardNewbieList.Count > 0)
        {
            SettingCardNewbie();
        }
        else if (m_receiveCardList.Count >= 2)
        {
            OnFinishedRequestReceiveToCardList();
        }
        else
        {
            // Only this branch reactivates the list panel before the summary. The card list branch
            // leaves CardListPanel active.
            OrderActiveNode("PresentBoxListPanel", true);
            OnFinishedRequestReceive();
        }
    }

    void OnClickErrorDialogDecide()
    {
        // Only closes the dialog and leaves the list data as it is.
        this.DialogBuilder().Close();
    }

    private void OnFinishedRequestReceiveToCardList()
    {
        // Shows the card list panel. The summary dialog waits until OnFinishedReceiveCardList is
        // called.
        OrderActiveNode("CardListPanel", true);
    }

    /// <summary>
    /// Called once the card list closes. It shows the summary for the claim already sent.
    /// </summary>
    public void OnFinishedReceiveCardList()
    {
        OnFinishedRequestReceive();
    }

    /// <summary>
    /// Builds the "claim finished" dialog from m_receiveItemInfoList. Up to 5 items are listed one
    /// per line, and each item beyond the first grows the dialog by 30.
    /// </summary>
    private void OnFinishedRequestReceive()
    {
        string dialogString = string.Empty;
        Vector2 scale = new Vector2(680, 280);
        Vector3 baseBtnPos = new Vector3(0, -20, 0);
        // For example, 3 items give a height of 280 + 60 = 340 and a button y of -20 - 60 = -80.
        // Six or more items show only the count at the base size.
        if (m_receiveItemInfoList.Count <= 5)
        {
            foreach (AssetData.Asset asset in m_receiveItemInfoList)
            {
                string addString;
                if (asset.AssetType == AssetData.TYPE.AGREE)
                {
                    addString = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId, false) + " x1";
                }
                else
                {
                    addString = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId, false) + " x" + asset.assetNum;
                }
                dialogString += addString + "\n";
            }
            dialogString += "\n已獲得 。";
            scale.y += (m_receiveItemInfoList.Count - 1) * 30;
            baseBtnPos.y -= (m_receiveItemInfoList.Count - 1) * 30;
        }
        else
        {
            dialogString = "已獲得 \n\n道具" + m_receiveItemInfoList.Count + " 個。";
        }

        // The card-limit note adds one line, with 30 more height and the button 30 lower.
        if (m_isCardError)
        {
            dialogString += "\n因已達演員持有上限，故無法領取。";
            scale.y += 30;
            baseBtnPos.y -= 30;
        }
        this.DialogBuilder()
            .PartsActive("DialogBaseSpr", true)
            .ChangeSpriteSize("DialogBaseSpr", scale)
            .PartsActive("TitleBaseLabel", true)
            .ChangeLabel("TitleBaseLabel", "領取結束")
            .PartsActive("MessageBaseLabel", true)
            .ChangeLabel("MessageBaseLabel", dialogString)
            .PartsActive("BtnBase", true)
            .ChangePos("BtnBase", baseBtnPos)
            .PartsActive("CloseBtnBase", true)
            .Open();
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickReceiveDialogDecide);
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickReceiveDialogDecide);
    }

    private void OnClickReceiveDialogDecide()
    {
        this.DialogBuilder().Close();
        // Refreshing after the dialog closes removes the claimed presents from the list.
        Request(RequestDispRenew, OnFinishedRequestDispRenew);
    }

    /// <summary>
    /// Batches the fetches: the current page at offset m_pageNo * 200, the present count, the first
    /// 200 log entries, and card, deck, avatar and player-state data.
    /// </summary>
    private void RequestDispRenew()
    {
        RequestManager.GetInstance().RequestGetPresentBoxList(m_pageNo * DISP_RIMIT, DISP_RIMIT);
        RequestManager.GetInstance().RequestGetPresentBoxListNum();
        RequestManager.GetInstance().RequestGetPresentBoxLog(0, DISP_RIMIT);
        RequestManager.GetInstance().RequestCardList(false);
        RequestManager.GetInstance().RequestCardPictorial();
        RequestManager.GetInstance().RequestGetDeckList(false, true);
        RequestManager.GetInstance().RequestTheatreAvatar();
        RequestManager.GetInstance().RequestPlayerState(true, true, true); 
    }

    /// <summary>
    /// Rebuilds the lists and then the scroll view in whichever mode is active. Building with the
    /// new count runs OnInitScrollList again.
    /// </summary>
    private void OnFinishedRequestDispRenew()
    {
        CreateDataList();
        if (m_infoMode == INFO_MODE.PRESENT)
        {
            m_scrollView.Build(m_presentInfoList.Count);
        }
        else
        {
            
            m_scrollView.Build(m_historyInfoList.Count);
        }
    }
    /// <summary>
    /// Claims every present except cards, so no card-space check or story scene is needed and the
    /// result always goes straight to the summary.
    /// </summary>
    public void OnClickAllItemReceive()
    {
        // 受け取るアイテム
        m_receiveItemList = new List<ulong>();
        // 受け取るアイテム情報
        m_receiveItemInfoList = new List<AssetData.Asset>();
        m_receiveCardList = new List<CardData>();
        m_isCardError = false;
        int backNo = 0;
        foreach (PresentBoxData data in m_presentInfoList)
        {
            if (data.asset.AssetType == AssetData.TYPE.CARD)
            {
                backNo++;
                continue;
            }
            m_receiveItemList.Add(data.id);
            m_receiveItemInfoList.Add(data.asset);
            backNo++;
        }
        // With only card presents, or none at all, nothing is sent and an error dialog opens.
        if (m_receiveItemList.Count > 0)
        {
            Request(RequestReceive, OnFinishedRequestReceive);
        }
        else
        {
            // 領取錯誤用ダイアログ
            this.DialogBuilder()
                .PartsActive("DialogBaseSpr", true)
                    .ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 280))
                .PartsActive("TitleBaseLabel", true)
                    .ChangeLabel("TitleBaseLabel", "領取錯誤")
                .PartsActive("MessageBaseLabel", true)
                    .ChangeLabel("MessageBaseLabel", "\n沒有可領取的道具。")
                .PartsActive("BtnBase", true)
                    .ChangePos("BtnBase", new Vector3(0,-20,0))
                .PartsActive("CloseBtnBase", true)
                .Open();
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
            return;
        }
    }

    /// <summary>
    /// Claims every present. Card presents are taken in list order while free card slots remain,
    /// and any card present that does not fit is skipped, not just the first.
    /// </summary>
    public void OnClickAllReceive()
    {
        // 受け取るアイテム
        m_receiveItemList = new List<ulong>();
        // 受け取るアイテム情報
        m_receiveItemInfoList = new List<AssetData.Asset>();
        m_receiveCardList = new List<CardData>();
        m_cardNewbieList = new List<CardData>();

        // カードストック数
        int cardCount = UserStatus.GetInstance().playerState.CardMax - UserStatus.GetInstance().CardStockNum;

        m_isCardError = false;
        // クリックしたボタンの押された番号
        int backNo = 0;
        // アイテム獲得情報
        foreach (PresentBoxData data in m_presentInfoList)
        {
            // アイテム情報
            AssetData.Asset asset = data.asset;
            // アイテムタイプがカードの場合
            if (asset.AssetType == AssetData.TYPE.CARD)
            {
                // 領取するカードの情報
                CardData receiveCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[asset.assetId];
                // 領取後のカードのストック数が０以上の場合
                if (cardCount - asset.assetNum >= 0)
                {
                    cardCount -= asset.assetNum;
                    // 領取するカード分ループ
                    for (int i = 0; i < asset.assetNum; i++)
                    {
                        // 領取するカードに追加
                        m_receiveCardList.Add(receiveCardData);
                    }
                }
                // 領取後のカードのストック数が０以下の場合
                else
                {
                    m_isCardError = true;
                    backNo++;
                    continue;
                }

                // カードの獲得枚数が０で、かつ、主人公交流編カードの場合
                if (receiveCardData.totalNum == 0 && receiveCardData.storyNewbieMstId != 0)
                {
                    bool isAdd = true;
                    foreach (CardData cardData in m_cardNewbieList)
                    {
                        if (cardData.mstId == receiveCardData.mstId)
                        {
                            isAdd = false;
                            break;
                        }
                    }
                    if (isAdd)
                    {
                        m_cardNewbieList.Add(receiveCardData);
                    }
                }
            }

            // Every non-card present and every card present that fit is queued here.
            m_receiveItemList.Add(data.id);
            m_receiveItemInfoList.Add(data.asset);
            
            backNo++;
        }

        // Routed the same way as a single claim: story scenes first, then the card list for two or
        // more cards, then the summary.
        if (m_receiveItemList.Count > 0)
        {
            // 領取を行うカード配置のカードが存在した場合は配置、無かったらそのまま受け取る
            if (m_cardNewbieList.Count > 0)
            {
                Request(RequestReceive, OnFinishedRequestReceiveToCardNewbie);
            }
            else if (m_receiveCardList.Count >= 2)
            {
                Request(RequestReceive, OnFinishedRequestReceiveToCardList);
            }
            else
            {
                Request(RequestReceive, OnFinishedRequestReceive);
            }
        }
        else
        {
            // Reached when nothing could be queued. The card-limit note appears only if some card
            // present was skipped.
            string receiveItemString = "\n沒有可領取的道具。";
            if (m_isCardError)
            {
                receiveItemString += "\n卡片持有數已達上限。";
            }
            // 領取錯誤用ダイアログ
            this.DialogBuilder()
                .PartsActive("DialogBaseSpr", true)
                .ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 280))
                .PartsActive("TitleBaseLabel", true)
                .ChangeLabel("TitleBaseLabel", "領取錯誤")
                .PartsActive("MessageBaseLabel", true)
                .ChangeLabel("MessageBaseLabel", receiveItemString)
                .PartsActive("BtnBase", true)
                .ChangePos("BtnBase", new Vector3(0, -20, 0))
                .PartsActive("CloseBtnBase", true)
                .Open();
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
            return;
        }
    }

    /// <summary>
    /// Same capacity and routing rules as OnClickAllReceive, but only for presents whose cell is
    /// checked.
    /// </summary>
    public void OnClickAllCheckReceive()
    {
        // 受け取るアイテム
        m_receiveItemList = new List<ulong>();
        // 受け取るアイテム情報
        m_receiveItemInfoList = new List<AssetData.Asset>();
        m_receiveCardList = new List<CardData>();
        m_cardNewbieList = new List<CardData>();

        // カードストック数
        int cardCount = UserStatus.GetInstance().playerState.CardMax - UserStatus.GetInstance().CardStockNum;

        m_isCardError = false;
        // クリックしたボタンの押された番号
        int backNo = 0;
        // アイテム獲得情報
        foreach (PresentBoxData data in m_presentInfoList)
        {
            // AddComponentのために、Cell配色時のListBuilderObjectクラスを作成時に取得し保存。ボタンを押したときに渡す
            ScrollListBuilderObject listubo = m_scrollView.CellList[backNo];
            PRESENT_INFO getInfo = (PRESENT_INFO)(listubo.Contents.GetValue());

            // 現在の値がFalseならそのまま
            if (!getInfo.isCheck)
            {
                // Unchecked presents still advance backNo, so the cell index stays in step with
                // the present list.
                backNo++;
                continue;
            }

            // アイテム情報
            AssetData.Asset asset = data.asset;
            // アイテムタイプがカードの場合
            if (asset.AssetType == AssetData.TYPE.CARD)
            {
                // 領取するカードの情報
                CardData receiveCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[asset.assetId];
                // 領取後のカードのストック数が０以上の場合
                if (cardCount - asset.assetNum >= 0)
                {
                    cardCount -= asset.assetNum;
                    // 領取するカード分ループ
                    for (int i = 0; i < asset.assetNum; i++)
                    {
                        // 領取するカードに追加
                        m_receiveCardList.Add(receiveCardData);
                    }
                }
                // 領取後のカードのストック数が０以下の場合
                else
                {
                    m_isCardError = true;
                    // A checked card present that does not fit is skipped here, but later checked
                    // presents are still considered.
                    backNo++;
                    continue;
                }

                // カードの獲得枚数が０で、かつ、主人公交流編カードの場合
                if (receiveCardData.totalNum == 0 && receiveCardData.storyNewbieMstId != 0)
                {
                    bool isAdd = true;
                    foreach (CardData cardData in m_cardNewbieList)
                    {
                        if (cardData.mstId == receiveCardData.mstId)
                        {
                            isAdd = false;
                            break;
                        }
                    }
                    if (isAdd)
                    {
                        m_cardNewbieList.Add(receiveCardData);
                    }
                }
            }

            m_receiveItemList.Add(data.id);
            m_receiveItemInfoList.Add(data.asset);
            
            backNo++;
        }

        if (m_receiveItemList.Count > 0)
        {
            // 領取を行うカード配置のカードが存在した場合は配置、無かったらそのまま受け取る
            if (m_cardNewbieList.Count > 0)
            {
                Request(RequestReceive, OnFinishedRequestReceiveToCardNewbie);
            }
            else if (m_receiveCardList.Count >= 2)
            {
                Request(RequestReceive, OnFinishedRequestReceiveToCardList);
            }
            else
            {
                Request(RequestReceive, OnFinishedRequestReceive);
            }
        }
        else
        {
            // Also shown when no cell was checked at all.
            string receiveItemString = "\n沒有可領取的道具。";
            if (m_isCardError)
            {
                receiveItemString += "\n卡片持有數已達上限。";
            }
            // 領取錯誤用ダイアログ
            this.DialogBuilder()
                .PartsActive("DialogBaseSpr", true)
                .ChangeSpriteSize("DialogBaseSpr", new Vector2(680, 280))
                .PartsActive("TitleBaseLabel", true)
                .ChangeLabel("TitleBaseLabel", "領取錯誤")
                .PartsActive("MessageBaseLabel", true)
                .ChangeLabel("MessageBaseLabel", receiveItemString)
                .PartsActive("BtnBase", true)
                .ChangePos("BtnBase", new Vector3(0, -20, 0))
                .PartsActive("CloseBtnBase", true)
                .Open();
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
            return;
        }
    }
}
