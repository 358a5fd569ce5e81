/*
 * Runs the gacha tab bar: it groups a list of GachaData by tab type, picks one gacha per tab to
 * display, and drives the matching GachaTabInfo pages and GachaTabButton buttons. Initialize
 * builds gachaTabCountArray, which holds how many gachas each tab has and which one is shown. It
 * also builds gachaTabIndexList, which holds each gacha's position within its tab and in the full
 * list. ChangeIndex and ChangeTab rely on both, so Initialize must run first. Messages from child
 * pages and buttons arrive here through SendMessage and go up to parentObject as OnChangeTab,
 * OnPressGachaButton and OnPressGachaRate.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaTabRoot : MonoBehaviour
{
    public UISprite tabBg;
    public Transform tabInfoRootTransform;

    // 各種タブのプレハブ
    public GachaTabInfo[] tabInfoArray = new GachaTabInfo[(int)GachaData.TabType.Max];
    /// <summary>
    /// These arrays are indexed by TabType cast to int; ChangeTab reads every element of
    /// tabInfoArray and tabButtonArray, so each one must be assigned.
    /// </summary>
    public GachaTabButton[] tabButtonArray = new GachaTabButton[(int)GachaData.TabType.Max];
    public string[] tabSpriteNameArray = new string[(int)GachaData.TabType.Max];

    public UITable tabTable;
    
    
    private GameObject parentObject;
    // ガチャ情報
    private List<GachaData> gachaDataList;

    // 現在のタブ情報
    private GachaData.TabType currentTabType = GachaData.TabType.Max;

    /// <summary>
    /// One entry per tab type, rebuilt on each Initialize.
    /// </summary>
    private GachaTabCount[] gachaTabCountArray;

    /// <summary>
    /// One entry per gacha in gachaDataList order, including gachas whose tab type is out of range.
    /// </summary>
    private List<GachaTabIndex> gachaTabIndexList;

    /// <summary>
    /// num counts the gachas on the tab; currentData is the one whose page is shown.
    /// </summary>
    public class GachaTabCount
    {
        public GachaData.TabType type;
        public int num;
        public GachaData currentData;
        public GachaTabCount(GachaData.TabType _type)
        {
            type = _type;
            num = 0;
            currentData = null;
        }
    }

    /// <summary>
    /// index is the gacha's ordinal among gachas of the same tab; dataIndex is its position in
    /// gachaDataList.
    /// </summary>
    public class GachaTabIndex
    {
        public GachaData.TabType tabType;
        public int index;
        public int dataIndex;
    }


    //==============================================================================
    // @func  Initialize
    //==============================================================================
    public void Initialize(List<GachaData> _gachaDataList, GameObject _parent, GachaData.TabType _tabType, bool _resetTabButton, int _gachaDataIndex = 0)
    {
        parentObject = _parent;

        gachaDataList = _gachaDataList;
        
        // タブ位置初期化
        tabInfoRootTransform.localPosition = new Vector3(815.0f, 20.0f, 0.0f);

        // 各ガチャタブ数を初期化
        gachaTabCountArray = new GachaTabCount[(int)GachaData.TabType.Max];

        for (int i = 0; i < (int)GachaData.TabType.Max; ++i)
        {
            gachaTabCountArray[i] = new GachaTabCount( (GachaData.TabType)i );
        }

        gachaTabIndexList = new List<GachaTabIndex>();

        int maxData = gachaDataList.Count;

        // ガチャタブ、ガチャ情報取得
        for (int i = 0; i < maxData; ++i)
        {
            GachaData gachaData = gachaDataList[i];

            GachaData.TabType tabType = gachaData.GachaTabType;

            var listData = new GachaTabRoot.GachaTabIndex();
            listData.tabType = tabType;
            listData.dataIndex = i;
            // A gacha whose tab type is at or past Max is still listed in gachaTabIndexList, with
            // index 0, but is counted on no tab.
            if ((int)tabType < (int)GachaData.TabType.Max)
            {
                // Example: list [Default A, Ticket B, Default C] with _tabType Default and
                // _gachaDataIndex 1. A fills the empty Default slot, C then matches ordinal 1 and
                // replaces it, and Ticket gets B. If the requested ordinal does not exist, the tab
                // keeps its first gacha.
                var countData = gachaTabCountArray[(int)tabType];
                // 引数に指定したタブの情報
                if (tabType == _tabType && countData.num == _gachaDataIndex)
                {
                    countData.currentData = gachaData;
                }else if( countData.currentData == null ) 
                {
                    // 上記と違い、nullのとき格納
                    countData.currentData = gachaData;
                }
                // The ordinal is read before num is incremented, so ordinals start at 0.
                listData.index = countData.num;
                // 各ガチャタブ情報をカウント
                countData.num++;

                gachaTabCountArray[(int)tabType] = countData;
            }
            gachaTabIndexList.Add(listData);
        }

        for (int i = 0; i < (int)GachaData.TabType.Max; ++i)
        {
            GachaTabInfo gachaInfo = tabInfoArray[i];
            // Tabs with no gachas leave their page uninitialized.
            if (gachaTabCountArray[i].currentData != null)
            {
                gachaInfo.Initialize(gachaTabCountArray[i].currentData, base.gameObject);
            }
        }

        // 表示しているボタン情報切り替え
        if (_resetTabButton)
        {
            for (int i = 0; i < (int)GachaData.TabType.Max; ++i)
            {
                // ガチャタブボタン初期化
                GachaTabButton tabButton = tabButtonArray[i];

                if (tabButton != null)
                {
                    // A tab is selected only if it has gachas and is the requested tab; tabs
                    // without gachas are hidden.
                    bool isSelected = ((gachaTabCountArray[i].num > 0) && (i == (int)_tabType));

                    // 受け取ったガチャ情報を初期化
                    tabButton.Initialize((GachaData.TabType)i, base.gameObject, isSelected);

                    // プレハブが生成されている場合は見えるように
                    if (gachaTabCountArray[i].num > 0)
                    {
                        tabButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        // 一応見えなくする
                        tabButton.gameObject.SetActive(false);
                    }
                }
            }
            // Lays the table out again once button visibility has changed.
            tabTable.Reposition();
        }


        // 引数に応じたタブに切り替える（ガチャ情報を初期化する）
        this.ChangeTab(_tabType, false);
    }

    /// <summary>
    /// Switches one tab's page to the gacha at ordinal _gachaDataIndex within that tab, using the
    /// index list built by Initialize.
    /// </summary>
    public void ChangeIndex(GachaData.TabType _tabType, int _gachaDataIndex)
    {
        if ((int)_tabType < (int)GachaData.TabType.Max)
        {
            // そのタブのガチャ数
            var countData = gachaTabCountArray[(int)_tabType];

            foreach (var gachaTabIndex in gachaTabIndexList)
            {
                if (gachaTabIndex.tabType == _tabType && gachaTabIndex.index == _gachaDataIndex)
                {
                    // If no entry matches, currentData keeps its previous choice and the page is
                    // initialized again with it.
                    countData.currentData = gachaDataList[gachaTabIndex.dataIndex];
                    break;
                }
            }
            // 対象のガチャ情報を選択
            GachaTabInfo gachaInfo = tabInfoArray[(int)_tabType];
            gachaInfo.Initialize(countData.currentData, base.gameObject);

            gachaTabCountArray[(int)_tabType] = countData;
        }
    }

    //==============================================================================
    // @func  ChangeTab
    // @desc  表示ガチャ、タブボタンのステータス変更
    // @param _tabType(GachaData.TabType):切り替えたいガチャタブ
    //        _force(bool):同じタブでも、強制的に切り替えるか
    //==============================================================================
    public void ChangeTab(GachaData.TabType _tabType, bool _force = false)
    {
        // タブ切り替え
        if (currentTabType != _tabType || _force)
        {

            // ガチャ表示
            foreach (GachaTabInfo temp in tabInfoArray)
            {
                // Pages are matched by their own tabType field, not by their position in the
                // array.
                if (temp.tabType == _tabType)
                {
                    // 対象タイプのときは表示
                    temp.ChangeDisp(true);
                }
                else
                {
                    temp.ChangeDisp(false);
                }
            }

            // タブボタンの見た目変更
            foreach (GachaTabButton temp in tabButtonArray)
            {
                // タブの選択タイプと対象タイプが同じかどうか
                bool isSelected = (temp.tabType == _tabType);
                // そのタブを所持しているかどうか
                bool isDisable = (gachaTabCountArray[(int)temp.tabType].num == 0);

                // A tab with no gachas is shown disabled even when it is the requested tab,
                // because ChangeButtonSelected checks the disabled flag before the selected one.
                temp.ChangeButtonSelected(isSelected, isDisable);
            }

            // タブ背景の設定を変える
            tabBg.spriteName = tabSpriteNameArray[(int)_tabType];

            // currentTabType starts at Max, so the first ChangeTab from Initialize always applies;
            // a later Initialize with the same tab and no _force leaves pages and buttons
            // unchanged.
            currentTabType = _tabType;
        }

    }

    //==============================================================================
    /*!
        @brief	タブボタン情報初期化　ゴールド更新時に使用
    */
    //==============================================================================
    public void ResetItemInfo()
    {
        foreach (GachaTabInfo temp in tabInfoArray)
        {
            // Each page refreshes only if it already holds data.
            temp.ResetItemInfo();
        }
    }

    //==============================================================================
    // @func  OnPressTabButton
    // @desc  ガチャ切り替えのタブの中のボタンを変更するためのメッセージ
    // @param _tabType(GachaData.TabType):切り替えたいガチャタブ
    //==============================================================================
    private void OnPressTabButton(GachaData.TabType _tabType)
    {
        // 親オブジェクトに通知
        if (parentObject != null)
            parentObject.SendMessage("OnChangeTab", _tabType);
    }

    //==============================================================================
    // @func  OnPressGachaButton
    // @desc  ガチャ引く押されたとき
    // @param _buttonData(GachaData.GachaButtonData):ボタンデータ
    //==============================================================================
    private void OnPressGachaButton(GachaData.GachaButtonData _buttonData)
    {
        // 親オブジェクトに通知
        if (parentObject != null)
            parentObject.SendMessage("OnPressGachaButton", _buttonData);
    }

    //==============================================================================
    /*!
        @brief	ガチャレート押されたとき
        @param	_gachaData(GachaData):ガチャ情報
    */
    //==============================================================================
    private void OnPressGachaRateButton(GachaData _gachaData)
    {
        // 親オブジェクトに通知
        if (parentObject != null)
            parentObject.SendMessage("OnPressGachaRate", _gachaData);
    }
}
