/*
 * Builds and runs an item selection screen. Awake turns the player's item stock from the
 * UserStatus singleton into two lists: NORMAL and STONE entries go to the item tab, EVENT entries
 * to the event tab. It clones one row per entry and caches the detail pane and the use button.
 * m_infoMode names the active tab, and m_selectIdx indexes the list that tab shows. Using an item
 * runs CheckUseItem, then either a confirm dialog whose decide button sends the request, or
 * UseCancel. Both paths fill the result dialog from the controller's single shared
 * USE_REQUEST_RESULT.
 */
using UnityEngine;
using System.Collections.Generic;
//===========================================================================
// <説明>
// アイテム選択画面リスト管理
// </説明>
//===========================================================================
public class ItemSelectMain : MonoBehaviour {
    //===========================================================================
    //<summary>
    //外部参照用構造体
    //</summary>
    //===========================================================================
    public class ITEM_INFO
    {
        public string name;
        /// <summary>
        /// Master id taken from ItemData.mstId. receiveItemList is sorted by it in ascending order,
        /// and OnCloseUseDlg sends it as the id of the item to use.
        /// </summary>
        public int id;
        public int groupId;
        /// <summary>
        /// Effect amount that OnClickUse reads: a percent of SpMax for HEAL, hundredths of a
        /// multiplier for POINT_UP, and a count to add for STAFF and CARD_HAVE.
        /// </summary>
        public int value;
        /// <summary>
        /// Asset name passed to every TextureAssetCallBack that loads this entry's icon into a row,
        /// the detail pane or a dialog.
        /// </summary>
        public string iconAssetName;
        /// <summary>
        /// Decides the tab: EVENT entries go to eventItemList, NORMAL and STONE entries to
        /// itemList. STONE alone also shows the paid and free breakdown in the detail pane.
        /// </summary>
        public ITEM_LIST_TYPE listType;
        public ItemData.TYPE itemType;
        /// <summary>
        /// Owned count. For the merged stone entry it is the sum of the counts of both ids. At zero
        /// the use button is hidden, and OnFinishedUseRequest lowers it by one locally after each
        /// use.
        /// </summary>
        public int haveNum;
        /// <summary>
        /// May hold literal backslash-n pairs, which RenewDetailInfo turns into line breaks when it
        /// displays the text.
        /// </summary>
        public string detailComment;
        /// <summary>
        /// Copied from ItemData.listUsedFlg. When false the use button stays hidden, whatever the
        /// count.
        /// </summary>
        public bool isUse;
        /// <summary>
        /// The part of haveNum that comes from id 1002. RenewDetailInfo shows it as one figure and
        /// haveNum minus it as the other.
        /// </summary>
        public int presentNum;

        /// <summary>
        /// Leaves every field at its default: null strings, zero numbers and NORMAL as the list
        /// type. SetData relies on this for its placeholder entry and for adding up stone counts
        /// with +=.
        /// </summary>
        public ITEM_INFO()
        {

        }

        /// <summary>
        /// Sets every field except groupId, value and isUse, which keep their defaults. With isUse
        /// false, entries made here never show the use button. Within this class only the dummy
        /// table calls it.
        /// </summary>
        public ITEM_INFO(string name_,int id_, string iconAssetName_, ITEM_LIST_TYPE listType_,ItemData.TYPE itemType_,int haveNum_,string detailComment_
            ,int presentNum_)
        {
            name = name_;
            id = id_;
            iconAssetName = iconAssetName_;
            listType = listType_;
            itemType = itemType_;
            haveNum = haveNum_;
            detailComment = detailComment_;
            presentNum = presentNum_;
        }
    }

    /// <summary>
    /// NORMAL and STONE share the item tab, and EVENT has its own tab. Because NORMAL is the first
    /// member, it is what an unassigned listType holds.
    /// </summary>
    public enum ITEM_LIST_TYPE
    {
        NORMAL,
        EVENT,
        STONE
    }

    /// <summary>
    /// Every handler uses this to choose between itemList and eventItemList and between the
    /// matching row objects, so it must change together with the visible list.
    /// </summary>
    enum INFO_MODE
    {
        ITEM,
        EVENT
    }

    /// <summary>
    /// References into the InfoBase detail pane. Awake finds them once, so RenewDetailInfo does not
    /// search the hierarchy on each selection.
    /// </summary>
    private class DETAIL_OBJ
    {
        public UITexture itemTex;
        public UILabel name;
        public UILabel haveNum;
        public UILabel detailComment;
        public GameObject detailStone;
        public UILabel buyStoneNum;
        public UILabel presentStoneNum;

    }

    /// <summary>
    /// Fixed sample entries that SetDummyData copies into receiveItemList in place of stock data.
    /// Awake calls SetData, not SetDummyData.
    /// </summary>
    private ITEM_INFO[] dummyItemList = new ITEM_INFO[]
    {
                    //種別、名前、個数
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.STONE,ItemData.TYPE.JEWEL,1,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",0),
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.NORMAL,ItemData.TYPE.JEWEL,10,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",5),
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.NORMAL,ItemData.TYPE.JEWEL,100,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",50),
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.NORMAL,ItemData.TYPE.JEWEL,1000,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",500),
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.NORMAL,ItemData.TYPE.JEWEL,10000,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",5000),
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.EVENT,ItemData.TYPE.JEWEL,10,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",5),
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.EVENT,ItemData.TYPE.JEWEL,100,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",50),
        new ITEM_INFO("夢石",0,"i_101",ITEM_LIST_TYPE.EVENT,ItemData.TYPE.JEWEL,1000,
        "明明很想他，卻覺得很累時就要用這個！\n使用後能恢復全部ＡＰ的少女的秘藥！",500)
    };

    /// <summary>
    /// Holds every entry SetData builds, sorted by id, before Awake splits it by listType.
    /// </summary>
    private List<ITEM_INFO> receiveItemList;
    //常設アイテムリスト
    private List<ITEM_INFO> itemList;
    //ユニークアイテムリスト
    private List<ITEM_INFO> eventItemList;

    /// <summary>
    /// Owns the shared USE_REQUEST_RESULT object and the use request itself. The check, confirm and
    /// result steps all read or write that one object through GetUseRequestResult.
    /// </summary>
    public ItemSelectController m_controller;
    /// <summary>
    /// Confirm dialog opened by OnClickUse. The name of its clicked button decides in OnCloseUseDlg
    /// whether the request is sent.
    /// </summary>
    public CommonDialogCtrl m_useCheckDlgCtrl;
    /// <summary>
    /// Result dialog. It is filled from the shared result both after a finished request and after a
    /// refused check.
    /// </summary>
    public CommonDialogCtrl m_resultDlgCtrl;

    /// <summary>
    /// Also works as the set-up flag: Awake builds the lists and caches references only while this
    /// is null.
    /// </summary>
    private Transform m_itemListBase;
    private UIPanel m_itemListPanel;
    /// <summary>
    /// Cloned rows in itemList order. Each row is named after its index, which OnClickItemFrame
    /// parses back.
    /// </summary>
    private List<GameObject> m_itemContentsList;
    private UIScrollBar m_itemScrollBar;
    private Transform m_eventItemListBase;
    private UIPanel m_eventItemListPanel;
    private List<GameObject> m_eventItemContentsList;
    private UIScrollBar m_eventItemScrollBar;
    /// <summary>
    /// Index into the list that m_infoMode selects. OnClickTab resets it to 0 on each tab change.
    /// </summary>
    private int m_selectIdx;
    private TabSwitchAction m_tabItem;
    private TabSwitchAction m_tabEvent;
    private INFO_MODE m_infoMode;
    private DETAIL_OBJ m_detailObj;
    private UISprite m_useBtnSpr;
    private UILabel m_useBtnLabel;
    private UIButtonCustom m_useBtn;

    /// <summary>
    /// ITEM_INFO is a class, so the new list holds the same objects as dummyItemList. Changing an
    /// entry's haveNum also changes the table entry.
    /// </summary>
    private void SetDummyData()
    {
        receiveItemList = new List<ITEM_INFO>();
                
        for (int i=0; i < dummyItemList.Length; i++)
        {
            receiveItemList.Add(dummyItemList[i]);
        }
    }

    /// <summary>
    /// サーバーから受け取ったUserStatus.itemStockに登録されているデータをアイテムリストとして登録
    /// </summary>
    private void SetData()
    {
        receiveItemList = new List<ITEM_INFO>();
        // A null or empty stock still yields one default entry. That keeps itemList non-empty, so
        // SetSelectIdx(0) and ActiveUseBtn(0) in Awake have an element to index. The placeholder
        // shows no use button.
        if (Singleton<UserStatus>.GetInstance().itemStock == null)
        {
            Debug.Log("itemStock is null");
            receiveItemList.Add(new ITEM_INFO());
            return;
        }
        if(Singleton<UserStatus>.GetInstance().itemStock.Count == 0)
        {
            Debug.Log("itemStock is count 0");
            receiveItemList.Add(new ITEM_INFO());
            return;
        }

        receiveItemList = new List<ITEM_INFO>();

        //★一つ目のアイテムを夢石に固定
        //取得できるデータが明確でないため、手動で行う
        ITEM_INFO info = new ITEM_INFO();
        // Folds every stock record with id 1001 or 1002 into the single info entry. Counts add up,
        // the other fields come from the last matching record, and presentNum takes only the 1002
        // count. For example, 1001 with num 10 and 1002 with num 5 give haveNum 15 and presentNum
        // 5.
        foreach (ItemData data in Singleton<UserStatus>.GetInstance().itemStock)
        {
            Debug.Log("stock item = " + data.name);

            //夢石の場合の保持処理
            if (data.mstId == 1001 || data.mstId == 1002)
            {
                info.name = data.name;
                info.id = data.mstId;
                info.groupId = data.group;
                info.value = data.value;
                info.iconAssetName = data.fileIconS;
                Debug.Log("mstId = " + data.mstId + " : fileIconS = " + data.fileIconS);
                info.listType = ITEM_LIST_TYPE.STONE;
                info.itemType = ItemData.TYPE.JEWEL;
                info.haveNum += data.num;
                // Literal backslash-n pairs in the flavour text become real line breaks here,
                // before the text is stored.
                info.detailComment = data.flavorText.Replace(@"\n","\n");
                info.isUse = data.listUsedFlg;
                if (data.mstId == 1002)
                {
                    info.presentNum = data.num;
                }
            }
        }

        // The merged entry is added even when no stone record exists. Its id then stays 0, so the
        // sort below puts it first.
        receiveItemList.Add(info);

        //他のアイテム
        foreach (ItemData data in Singleton<UserStatus>.GetInstance().itemStock)
        {
            switch (data.mstId)
            {
                case 1001:  //夢石
                case 1002:  //無償夢石
                    break;
                default:
                    ITEM_INFO new_info = new ITEM_INFO();
                    new_info.name = data.name;
                    new_info.id = data.mstId;
                    new_info.groupId = data.group;
                    new_info.value = data.value;
                    new_info.iconAssetName = data.fileIconS;
                    Debug.Log("mstId = " + data.mstId + " : fileIconS = " + data.fileIconS);
                    // JEWEL maps to STONE, POINT_UP to EVENT, and HEAL, GACHA_TICKET, STAFF and
                    // CARD_HAVE to NORMAL. Any other type keeps the default, NORMAL, and so lands
                    // on the item tab.
                    switch (data.type)
                    {
                        case ItemData.TYPE.JEWEL:
                            new_info.listType = ITEM_LIST_TYPE.STONE;
                            break;
                        case ItemData.TYPE.HEAL:
                            new_info.listType = ITEM_LIST_TYPE.NORMAL;
                            break;
                        case ItemData.TYPE.GACHA_TICKET:
                            new_info.listType = ITEM_LIST_TYPE.NORMAL;
                            break;
                        case ItemData.TYPE.POINT_UP:
                            new_info.listType = ITEM_LIST_TYPE.EVENT;
                            break;
                        case ItemData.TYPE.STAFF:
                            new_info.listType = ITEM_LIST_TYPE.NORMAL;
                            break;
                        case ItemData.TYPE.CARD_HAVE:
                            new_info.listType = ITEM_LIST_TYPE.NORMAL;
                            break;
                        default:
                            break;
                    }

                    new_info.itemType = data.type;
                    new_info.haveNum = data.num;
                    // Stored as received. RenewDetailInfo converts backslash-n pairs at display
                    // time, so both paths end up with the same display.
                    new_info.detailComment = data.flavorText;
                    new_info.isUse = data.listUsedFlg;
                    receiveItemList.Add(new_info);
                    break;
            }
        }

        //IDでソート
        receiveItemList.Sort((infoA_, infoB_) => infoA_.id - infoB_.id);
    }

    /// <summary>
    /// Runs set-up only on the first call, while m_itemListBase is unset. It then always selects
    /// entry 0 of itemList and sets the use button for it.
    /// </summary>
    void Awake() {
        if(m_itemListBase == null)
        {
            SetData();

            itemList = new List<ITEM_INFO>();
            eventItemList = new List<ITEM_INFO>();
            //アイテム情報から常設とユニークに分けてそれぞれのリストに登録
            for(int i=0;i<receiveItemList.Count;i++)
            {
                // Splits by listType. This keeps the id order inside each list, so row index and
                // list index match.
                if(receiveItemList[i].listType == ITEM_LIST_TYPE.NORMAL || receiveItemList[i].listType == ITEM_LIST_TYPE.STONE)
                {
                    itemList.Add(receiveItemList[i]);
                }
                else if(receiveItemList[i].listType == ITEM_LIST_TYPE.EVENT)
                {
                    eventItemList.Add(receiveItemList[i]);
                }
            }
            //アイテムリストセットアップ
            Transform selectBase = transform.SafeFind("SelectBase");
            m_itemListBase = selectBase.SafeFind("ItemListBase");
            m_itemListPanel = m_itemListBase.SafeFind("ListPanel").GetSafeComponent<UIPanel>();
            Transform itemBase = m_itemListPanel.transform.SafeFind("ItemBase");
            m_itemContentsList = new List<GameObject>();
            // Each row is a clone of the ItemBase template, placed 114 units lower per index: row
            // 0 sits at the template position, row 3 at 342 below it. The index is stored as the
            // object name for OnClickItemFrame.
            for (int i=0;i<itemList.Count;i++)
            {
                GameObject obj = Instantiate(itemBase.gameObject) as GameObject;
                obj.transform.parent = m_itemListPanel.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = itemBase.localPosition + new Vector3(0, -114f * i, 0);
                obj.name = i.ToString();

                UITexture itemTex = obj.transform.SafeFind("ItemTex").GetSafeComponent<UITexture>();
                // Starts the icon load into the row texture. When the load ends, OnFinishedLoadTex
                // hides that row's LoadingIcon. The callback object is not kept.
                var _texCallBack = new TextureAssetCallBack(ref itemTex,
                    itemList[i].iconAssetName,
                    OnFinishedLoadTex );

                UILabel name_Label = obj.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
                name_Label.text = itemList[i].name;

                UILabel num_Label = obj.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
                num_Label.text = itemList[i].haveNum.ToString();
                obj.SetActive(true);
                m_itemContentsList.Add(obj);
            }
            m_eventItemListBase = selectBase.SafeFind("EventItemListBase");
            m_eventItemListPanel = m_eventItemListBase.SafeFind("ListPanel").GetSafeComponent<UIPanel>();
            itemBase = m_eventItemListPanel.transform.SafeFind("ItemBase");
            m_eventItemContentsList = new List<GameObject>();
            // Same layout and naming as the item tab, so a row's name is also its index into
            // eventItemList.
            for (int i = 0; i < eventItemList.Count; i++)
            {
                GameObject obj = Instantiate(itemBase.gameObject) as GameObject;
                obj.transform.parent = m_eventItemListPanel.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = itemBase.localPosition + new Vector3(0, -114f * i, 0);
                obj.name = i.ToString();

                UITexture itemTex = obj.transform.SafeFind("ItemTex").GetSafeComponent<UITexture>();
                var _texCallBack = new TextureAssetCallBack(ref itemTex,
                    eventItemList[i].iconAssetName,
                    OnFinishedLoadTex );

                UILabel name_Label = obj.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
                name_Label.text = eventItemList[i].name;

                UILabel num_Label = obj.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
                num_Label.text = eventItemList[i].haveNum.ToString();

                obj.SetActive(true);
                m_eventItemContentsList.Add(obj);
            }
            m_tabItem = selectBase.transform.SafeFind("GUIPanel/ItemTabSwitch").GetSafeComponent<TabSwitchAction>();
            m_tabEvent = selectBase.transform.SafeFind("GUIPanel/EventTabSwitch").GetSafeComponent<TabSwitchAction>();
            m_itemScrollBar = selectBase.SafeFind("GUIPanel/ItemScrollBar").GetSafeComponent<UIScrollBar>();
            m_eventItemScrollBar = selectBase.SafeFind("GUIPanel/EventItemScrollBar").GetSafeComponent<UIScrollBar>();
            // With no event entries, the event tab is disabled.
            if (eventItemList.Count == 0)
                m_tabEvent.Disable(true);
            
            // Starts on the item tab with one Switch call and hides the event list and its scroll
            // bar. From then on OnClickTab switches both tabs together, which keeps them in
            // opposite states.
            m_tabItem.Switch();
            m_infoMode = INFO_MODE.ITEM;
            m_eventItemListBase.gameObject.SetActive(false);
            m_eventItemScrollBar.transform.gameObject.SetActive(false);

            //詳細情報初期化
            m_detailObj = new DETAIL_OBJ();
            // Paths under InfoBase must exist as written. The pane and its stone sub-block are
            // reused for every selection.
            Transform dInfoBase = transform.SafeFind("InfoBase");
            m_detailObj.itemTex = dInfoBase.SafeFind("ItemTex").GetSafeComponent<UITexture>();
            m_detailObj.name = dInfoBase.SafeFind("NameBase/NameLabel").GetSafeComponent<UILabel>();
            m_detailObj.haveNum = dInfoBase.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
            m_detailObj.detailComment = dInfoBase.SafeFind("DetailBase/DetailLabel").GetSafeComponent<UILabel>();
            m_detailObj.detailStone = dInfoBase.SafeFind("DetailBase/StoneInfoBase").gameObject;
            m_detailObj.buyStoneNum = m_detailObj.detailStone.transform.SafeFind("BuyStoneNumLabel").GetSafeComponent<UILabel>();
            m_detailObj.presentStoneNum = m_detailObj.detailStone.transform.SafeFind("PresentStoneNumLabel").GetSafeComponent<UILabel>();

            //使用ボタン
            m_useBtn = dInfoBase.SafeFind("UseBtn").GetSafeComponent<UIButtonCustom>();
            m_useBtnSpr = m_useBtn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
            m_useBtnLabel = m_useBtnSpr.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();
        }

        //選択中アイテムインデックス初期化
        SetSelectIdx(0, itemList);

        //使用ボタンのアクティブを操作
        ActiveUseBtn(m_selectIdx);
    }

    /// <summary>
    /// Runs when a row icon finishes loading and expects a LoadingIcon child under that texture.
    /// </summary>
    private void OnFinishedLoadTex(UITexture tex_)
    {
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    /// <summary>
    /// 選択中アイテムを使用できるかどうかにより使用ボタン表示切り替え
    /// </summary>
    /// <param name="idx_"></param>
    private void ActiveUseBtn(int idx_)
    {
        // The list comes from m_infoMode, so idx_ must be valid for the list of the current tab.
        List<ITEM_INFO> selectList;
        if(m_infoMode == INFO_MODE.ITEM)
        {
            selectList = itemList;
        }
        else
        {
            selectList = eventItemList;
        }

        // Hidden when none are held or the entry's isUse flag is false.
        if(selectList[idx_].haveNum == 0 || !selectList[idx_].isUse)
        {
            m_useBtn.gameObject.SetActive(false);
        }
        else
        {
            m_useBtn.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// 選択中アイテムの登録と詳細表示
    /// </summary>
    /// <param name="idx_"></param>
    private void SetSelectIdx(int idx_,List<ITEM_INFO> targetList_)
    {
        // Only the upper bound is checked. An index past the end logs an error and leaves the
        // selection, the frames and the detail pane as they were.
        if (idx_ >= targetList_.Count)
        {
            Debug.LogError("idx over : SetSelectIdx : value = " + idx_.ToString());
            return;
        }

        // Frames come from the row list of the current mode, while details come from targetList_.
        // Callers therefore pass the list that matches m_infoMode.
        if(m_infoMode == INFO_MODE.ITEM)
        {
            //全リストエリアの選択フレーム非表示
            for (int i = 0; i < m_itemContentsList.Count; i++)
            {
                m_itemContentsList[i].transform.SafeFind("SelectFrame").gameObject.SetActive(false);
            }
            //指定箇所の選択フレーム表示
            m_selectIdx = idx_;
            m_itemContentsList[m_selectIdx].transform.SafeFind("SelectFrame").gameObject.SetActive(true);
        }
        else if(m_infoMode == INFO_MODE.EVENT)
        {
            //イベリストエリアの選択フレーム非表示
            for (int i = 0; i < m_eventItemContentsList.Count; i++)
            {
                m_eventItemContentsList[i].transform.SafeFind("SelectFrame").gameObject.SetActive(false);
            }
            //指定箇所の選択フレーム表示
            m_selectIdx = idx_;
            m_eventItemContentsList[m_selectIdx].transform.SafeFind("SelectFrame").gameObject.SetActive(true);
        }

        //選択しているアイテムの詳細情報を更新
        RenewDetailInfo(targetList_);
    }

    /// <summary>
    /// Redraws the whole detail pane for m_selectIdx in targetList_ and then sets the use button
    /// for that entry.
    /// </summary>
    private void RenewDetailInfo(List<ITEM_INFO> targetList_)
    {
        // Reads m_selectIdx, so SetSelectIdx must store the index before calling this.
        int idx = m_selectIdx;

        //アイコンのテクスチャ
        var _texCallBack = new TextureAssetCallBack(ref m_detailObj.itemTex,
            targetList_[idx].iconAssetName,
            null);

        //名前
        m_detailObj.name.text = targetList_[idx].name;

        //所持数
        m_detailObj.haveNum.text = targetList_[idx].haveNum.ToString();
        //詳細表示
        m_detailObj.detailComment.text = (targetList_[idx].detailComment ?? string.Empty).Replace(@"\n", "\n");
        // NORMAL and EVENT hide the stone block. STONE shows it with haveNum minus presentNum as
        // the first figure: haveNum 15 with presentNum 5 shows 10 and 5.
        switch (targetList_[idx].listType)
        {
            case ITEM_LIST_TYPE.NORMAL:
                m_detailObj.detailStone.SetActive(false);
                break;
            case ITEM_LIST_TYPE.EVENT:
                m_detailObj.detailStone.SetActive(false);
                break;
            case ITEM_LIST_TYPE.STONE:
                m_detailObj.detailStone.SetActive(true);
                m_detailObj.buyStoneNum.text = "付費夢石：" + (targetList_[idx].haveNum - targetList_[idx].presentNum).ToString() + "個";
                m_detailObj.presentStoneNum.text = "免費贈送：" + targetList_[idx].presentNum.ToString() + "個";
                break;
        }

        //使用ボタンアクティブの切り替え
        ActiveUseBtn(idx);
    }

    /// <summary>
    /// アイテム枠タッチ時コールバック関数
    /// </summary>
    public void OnClickItemFrame()
    {
        //決定音
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

        //クリック時の処理
        int selectIdx = int.Parse(UIButton.current.transform.parent.name);

        // The index comes from the name of the clicked button's parent, set at row creation. The
        // button must therefore sit directly under its row clone. int.Parse throws if that name is
        // not a number.
        if(m_infoMode == INFO_MODE.ITEM)
            SetSelectIdx(selectIdx,itemList);
        else
            SetSelectIdx(selectIdx, eventItemList);

    }

    /// <summary>
    /// タブ切り替えボタンタッチ時コールバック関数
    /// </summary>
    public void OnClickTab()
    {
        //クリック時の処理
        string selectName = UIButton.current.transform.name;

        // Clicking the tab that is already active returns early, so the paired Switch calls never
        // run twice in one state.
        if(selectName == "ItemTabSwitch")
        {
            if (m_infoMode == INFO_MODE.ITEM)
                return;

            m_tabItem.Switch();
            m_tabEvent.Switch();
            m_infoMode = INFO_MODE.ITEM;
            m_itemListBase.gameObject.SetActive(true);
            m_eventItemListBase.gameObject.SetActive(false);
            // Selection goes back to the first entry, and the scroll bar of the shown list goes
            // back to 0.
            SetSelectIdx(0,itemList);

            m_itemScrollBar.transform.gameObject.SetActive(true);
            m_itemScrollBar.value = 0f;
            m_eventItemScrollBar.transform.gameObject.SetActive(false);
        }
        else if(selectName == "EventTabSwitch")
        {
            if (m_infoMode == INFO_MODE.EVENT)
                return;

            m_tabItem.Switch();
            m_tabEvent.Switch();
            m_infoMode = INFO_MODE.EVENT;
            m_itemListBase.gameObject.SetActive(false);
            m_eventItemListBase.gameObject.SetActive(true);
            // If eventItemList is empty, SetSelectIdx logs its index error and the pane keeps
            // showing the previous entry.
            SetSelectIdx(0,eventItemList);

            m_itemScrollBar.transform.gameObject.SetActive(false);
            m_eventItemScrollBar.transform.gameObject.SetActive(true);
            m_eventItemScrollBar.value = 0f;
        }
    }

    /// <summary>
    /// 使用クリック時の初期処理
    /// </summary>
    public void OnClickUse()
    {
        // The entry comes from the current tab at m_selectIdx, the same index the use button was
        // last set for.
        ITEM_INFO selectItemInfo = null;
        if (m_infoMode == INFO_MODE.ITEM)
            selectItemInfo = itemList[m_selectIdx];
        else if (m_infoMode == INFO_MODE.EVENT)
            selectItemInfo = eventItemList[m_selectIdx];

        //使用
        if (CheckUseItem(selectItemInfo))
        {
            //▼　選択されたアイテムの確認ダイアログを表示
            UITexture tex = m_useCheckDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TexBase/Texture").GetSafeComponent<UITexture>();
            var _texCallBack = new TextureAssetCallBack(ref tex, selectItemInfo.iconAssetName, null);
            UILabel numLabel = m_useCheckDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/NumLabel").GetSafeComponent<UILabel>();
            UILabel effectLabel = m_useCheckDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/EffectLabel").GetSafeComponent<UILabel>();

            //使用処理の可否判定は使用ボタン押下時に行っている
            numLabel.text = "[343434]持有數：" + selectItemInfo.haveNum.ToString() + "→[47A8EA]" + (selectItemInfo.haveNum - 1).ToString();
            int afterEffectVal = 0;
            // Builds the effect preview for each type. Other types, including GACHA_TICKET and
            // JEWEL, leave the effect label as it was.
            switch (selectItemInfo.itemType)
            {
                case ItemData.TYPE.HEAL:
                    int spMax = Singleton<UserStatus>.GetInstance().playerState.SpMax;
                    int localSp = Singleton<UserStatus>.GetInstance().playerState.localSp;
                    int effect = selectItemInfo.value;
                    int healAp = 0;

                    // AP gain is value percent of SpMax, rounded up. SpMax 55 with value 30 gives
                    // 1650/100 = 16, remainder 50, so 17. The preview adds this to localSp without
                    // capping at SpMax.
                    healAp = spMax * effect / 100;
                    if ((spMax * effect) % 100 != 0)
                        healAp++;
                    
                    afterEffectVal = localSp + healAp;
                    string color = "[F08C00]";
                    effectLabel.text = "[343434]ＡＰ：" + Singleton<UserStatus>.GetInstance().playerState.localSp.ToString() + "→" + color + afterEffectVal.ToString();
                    break;
                case ItemData.TYPE.POINT_UP:
                    // value counts hundredths, so 150 shows as 1.5.
                    float per = Mathf.Round(selectItemInfo.value)/100;
                    effectLabel.text = "[343434]活動點數[FFC400]" + per.ToString() + "倍[343434]UP";
                    break;
                case ItemData.TYPE.STAFF:
                    // A value of 0 takes the count straight to 5. Otherwise giftSendNum plus value
                    // is capped at 5, so 3 plus 4 shows 5.
                    if(selectItemInfo.value == 0)
                    {
                        afterEffectVal = 5;
                    }
                    else
                    {
                        afterEffectVal = Singleton<UserStatus>.GetInstance().playerState.giftSendNum + selectItemInfo.value;
                        if (afterEffectVal >= 5)
                            afterEffectVal = 5;
                    }
                    
                    effectLabel.text = "[343434]探訪次數：" + Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString() + "→[FFC400]" + afterEffectVal.ToString();
                    break;
                case ItemData.TYPE.CARD_HAVE:
                    // Current capacity is cardMax plus cardAdd, and the preview adds value to it:
                    // 50 plus 10 with value 5 shows 60 to 65.
                    int cardHave = Singleton<UserStatus>.GetInstance().playerState.cardMax + Singleton<UserStatus>.GetInstance().playerState.cardAdd;
                    afterEffectVal = cardHave + selectItemInfo.value;
                    effectLabel.text = "[343434]卡片持有數：" + cardHave.ToString() + "→[FFC400]" + afterEffectVal.ToString();
                    break;

            }

            // The labels just built are copied into the shared result, and OnFinishedUseRequest
            // shows that text once the request finishes.
            ItemSelectController.USE_REQUEST_RESULT result = m_controller.GetUseRequestResult();
            result.isUse = true;
            result.title = "已使用道具。";
            result.numText = numLabel.text;
            result.efcText = effectLabel.text;

            m_useCheckDlgCtrl.Open(OnCloseUseDlg);

        }
        else
        {
            UseCancel();
        }
    }

    /// <summary>
    /// アイテム使用確認ダイアログを閉じる際の処理
    /// </summary>
    private void OnCloseUseDlg()
    {
        // Only DecideBtn sends the request. Any other button closes the dialog with no request, no
        // count change and no result dialog.
        switch (m_useCheckDlgCtrl.GetClickBtnName())
        {
            case "DecideBtn":
                int selectItemId = 0;
                if (m_infoMode == INFO_MODE.ITEM)
                    selectItemId = itemList[m_selectIdx].id;
                else if (m_infoMode == INFO_MODE.EVENT)
                    selectItemId = eventItemList[m_selectIdx].id;
                // Sends the master id, not the list index. OnFinishedUseRequest is called back
                // when the request finishes.
                m_controller.ItemUseRequest(selectItemId, OnFinishedUseRequest);
                break;
        }
    }

    /// <summary>
    /// 使用処理の可否判定
    /// </summary>
    /// <param name="info_"></param>
    /// <returns></returns>
    private bool CheckUseItem(ITEM_INFO info_)
    {
        // On refusal it writes the title and message into the shared result and returns false, and
        // OnClickUse then shows them through UseCancel. On success it leaves the result as it is,
        // and OnClickUse fills it.
        ITEM_INFO itemInfo = info_;
        ItemSelectController.USE_REQUEST_RESULT result = m_controller.GetUseRequestResult();
        
        switch (itemInfo.itemType)
        {
            case ItemData.TYPE.HEAL:
                // HEAL is refused once localSp has reached SpMax.
                if(Singleton<UserStatus>.GetInstance().playerState.localSp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
                {
                    result.isUse = false;
                    result.title = "無法使用道具。";
                    result.numText = "[343434]ＡＰ已達上限\n故無法使用本道具。";
                    result.efcText = string.Empty;
                    return false;
                }
                break;
            case ItemData.TYPE.POINT_UP:
                break;
            case ItemData.TYPE.STAFF:
                // STAFF is refused at 5 or more, the same cap the OnClickUse preview applies.
                if(Singleton<UserStatus>.GetInstance().playerState.giftSendNum >= 5)
                {
                    result.isUse = false;
                    result.title = "無法使用道具。";
                    result.numText = "[343434]探訪次數已達上限\n故無法使用本道具。";
                    result.efcText = string.Empty;
                    return false;
                }
                break;
            case ItemData.TYPE.CARD_HAVE:
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// 使用リクエスト完了時の処理
    /// </summary>
    public void OnFinishedUseRequest()
    {
        // Relies on m_infoMode and m_selectIdx being unchanged since OnClickUse, because it
        // updates the entry and the row found here.
        ITEM_INFO selectItemInfo = null;
        GameObject selectObj = null;
        if (m_infoMode == INFO_MODE.ITEM)
        {
            selectItemInfo = itemList[m_selectIdx];
            selectObj = m_itemContentsList[m_selectIdx];
        }
        else if (m_infoMode == INFO_MODE.EVENT)
        {
            selectItemInfo = eventItemList[m_selectIdx];
            selectObj = m_eventItemContentsList[m_selectIdx];
        }
        //▼　完了ダイアログを表示
        ItemSelectController.USE_REQUEST_RESULT result = m_controller.GetUseRequestResult();
        UITexture tex = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TexBase/Texture").GetSafeComponent<UITexture>();
        var _texCallBack = new TextureAssetCallBack(ref tex, selectItemInfo.iconAssetName, null);
        Transform infoDialogBaseTrans = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase");
        Transform titleLabelTrans = infoDialogBaseTrans.SafeFind("TitleLabel");
        UILabel titleLabel = titleLabelTrans.GetSafeComponent<UILabel>();
        titleLabel.text = result.title;
        UILabel numLabel = infoDialogBaseTrans.SafeFind("NumLabel").GetSafeComponent<UILabel>();
        numLabel.text = result.numText;
        UILabel effectLabel = infoDialogBaseTrans.SafeFind("EffectLabel").GetSafeComponent<UILabel>();
        effectLabel.text = result.efcText;
        
        // The count is lowered by one locally, and the row label, the detail pane and the use
        // button follow from it without reading the stock again. At 0 the button hides.
        selectItemInfo.haveNum--;
        UILabel haveNumLabel = selectObj.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
        haveNumLabel.text = selectItemInfo.haveNum.ToString();
        m_itemContentsList.Add(selectObj);

        //使用ボタンのアクティブを操作
        ActiveUseBtn(m_selectIdx);
        m_detailObj.haveNum.text = selectItemInfo.haveNum.ToString();
        // Closing this dialog calls OnFinishedResultDialog, which hands control back through
        // m_controller.FinishUse.
        m_resultDlgCtrl.Open(OnFinishedResultDialog);
    }

    private void OnFinishedResultDialog()
    {
        m_controller.FinishUse();
    }

    /// <summary>
    /// Shows the result dialog with whatever CheckUseItem wrote into the shared result. It changes
    /// no counts and passes no close callback, so FinishUse is not called on this path.
    /// </summary>
    public void UseCancel()
    {
        ITEM_INFO selectItemInfo = null;
        GameObject selectObj = null;
        if (m_infoMode == INFO_MODE.ITEM)
        {
            selectItemInfo = itemList[m_selectIdx];
            selectObj = m_itemContentsList[m_selectIdx];
        }
        else if (m_infoMode == INFO_MODE.EVENT)
        {
            selectItemInfo = eventItemList[m_selectIdx];
            selectObj = m_eventItemContentsList[m_selectIdx];
        }
        //▼　完了ダイアログを表示
        ItemSelectController.USE_REQUEST_RESULT result = m_controller.GetUseRequestResult();
        UITexture tex = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TexBase/Texture").GetSafeComponent<UITexture>();
        var _texCallBack = new TextureAssetCallBack(ref tex, selectItemInfo.iconAssetName, null);
        Transform infoDialogBaseTrans = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase");
        Transform titleLabelTrans = infoDialogBaseTrans.SafeFind("TitleLabel");
        UILabel titleLabel = titleLabelTrans.GetSafeComponent<UILabel>();
        titleLabel.text = result.title;
        UILabel numLabel = infoDialogBaseTrans.SafeFind("NumLabel").GetSafeComponent<UILabel>();
        numLabel.text = result.numText;
        UILabel effectLabel = infoDialogBaseTrans.SafeFind("EffectLabel").GetSafeComponent<UILabel>();
        effectLabel.text = result.efcText;
        
        m_resultDlgCtrl.Open(null);
    }
}
