/*
 * Drives a two-tab ranking panel: one tab lists characters by event points, the other lists users
 * by score. Both tabs fill one shared ScrollListBuilder, and each cell holds both layouts: each
 * init delegate hides the layout it does not use. The favourite list is copied from UserStatus.
 * The score list comes from the ScorePtRankingMain passed in through SetScorePtRankingMain, which
 * must happen before the score tab is opened. On the score tab the sort button cycles through top
 * ranks, the player's own position and each reward boundary, requesting a new page from the server
 * for each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class FavoritePtRankingMain : SystemTreeCtrlBase 
{
    enum LIST_MODE
    {
        FAVORITE = 0,
        SCORE,
    }

    /// <summary>
    /// Source of the score rows; it stays null until SetScorePtRankingMain is called.
    /// </summary>
    ScorePtRankingMain m_scorePtRankingMain;
    /// <summary>
    /// Never assigned before Awake, so it starts at FAVORITE (value 0) and the sort button starts
    /// hidden.
    /// </summary>
    LIST_MODE m_listMode;

    ScrollListBuilder m_scrollList;
    List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> m_favoriteDataList;
    List<EventAllRankingBase.SCORE_PT_RANKING_DATA> m_scoreDataList;
    EventAllRankingBase.SORT_MODE m_sortMode;
    /// <summary>
    /// Index of the player's own row in the current score list, or -1 when it is absent. OWN mode
    /// uses it to choose between scrolling and requesting a new page.
    /// </summary>
    int m_listOwnNo = -1;
    UILabel m_sortModeLabel;
    int m_listTop;

    CharacterData.ID m_detailTgtCharaId;

    /// <summary>
    /// Rank values where reward tiers begin, taken from the ranking reward list with its last entry
    /// left out. m_rewardSortIdx selects the boundary used by REWARD mode.
    /// </summary>
    List<int> m_rewardLineList;
    int m_rewardSortIdx;
	
    public void SetScorePtRankingMain(ScorePtRankingMain scoreMain_)
    {
        m_scorePtRankingMain = scoreMain_;
    }

    public override void ActiveNodeSetting(bool isActive_, object value_)
    {
        if (isActive_)
        {
            // The fade-in runs only on activation; deactivation does nothing here.
            BeginGuardFadeIn(0.3f, Color.white, null);
        }
    }

    void Awake()
    {
        SearchBasicComponent(false);

        AppendComponent<UIButtonCustom>();
        AppendComponent<ScrollListBuilder>();
        AppendComponent<TabSwitchAction>();
        
        m_scrollList = AccessComponent<ScrollListBuilder>("ScrollListBuilder");

        CreateFavoriteDataList();
        CreateRewardRankLineList();

        // With no character data the scroll list is hidden and never built. OnClickTab checks for
        // this case so that tab clicks still work.
        if (m_favoriteDataList.Count > 0)
        {
            // スクロールリスト生成
            m_scrollList.Build(m_favoriteDataList.Count).SetCellSettingInitDelegate(OnInitScrollList);
        }
        else
        {
            m_scrollList.gameObject.SetActive(false);
        }

        m_sortModeLabel = AccessComponent<UILabel>("_Label");
        m_sortMode = EventAllRankingBase.SORT_MODE.RANK;

        m_listTop = 0;

        if (m_listMode == LIST_MODE.FAVORITE)
        {
            SetActiveObject<UIButtonCustom>("SortModeBtn", false);
        }
        else
        {
            SetActiveObject<UIButtonCustom>("SortModeBtn", true);
        }
    }

    /// <summary>
    /// The loop stops at the element that equals the last reward entry, which is logged but not
    /// added. Example: with entries whose high_range values are 1, 11 and 101, the list becomes [1,
    /// 11]. With a single entry the list is empty, and OnClickSortModeBtn then skips REWARD mode.
    /// </summary>
    void CreateRewardRankLineList()
    {
        m_rewardLineList = new List<int>();

        var rewardList = EventDataAccessor.Common.GetRankingRewardList();

        foreach (var rewardData in rewardList)
        {
            Debug.Log("rank line = " + rewardData.high_range);
            if (rewardData == rewardList[rewardList.Count - 1])
            {
                break;
            }
            int rank = rewardData.high_range;
            m_rewardLineList.Add(rank);
        }

        m_rewardSortIdx = 0;
    }

    void Start()
    {
        // Puts the tab visuals in the favourite state to match the starting m_listMode.
        AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
    }

    /// <summary>
    /// Rebuilds the list from UserStatus on every call, so each return to the favourite tab shows
    /// the latest fetched data. The info label is shown only when there is nothing to list.
    /// </summary>
    void CreateFavoriteDataList()
    {
        m_favoriteDataList = new List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>();
        if (Singleton<UserStatus>.GetInstance().eventRankingCharCharList != null &&
            Singleton<UserStatus>.GetInstance().eventRankingCharCharList.Count != 0)
        {
            SetActiveObject<UILabel>("InfoLabel", false);

            foreach (var data in Singleton<UserStatus>.GetInstance().eventRankingCharCharList)
            {
                m_favoriteDataList.Add(data);
            }
        }
        else
        {
            SetActiveObject<UILabel>("InfoLabel", true);
        }
    }

    /// <summary>
    /// Passing isCreate_ as false forces an empty list even when user data exists.
    /// OnFinishedGetRankingRequest does this when the player's own row is missing in OWN mode. The
    /// empty case picks its info text from the current sort mode.
    /// </summary>
    void CreateScoreDataList(bool isCreate_ = true)
    {
        m_scoreDataList = m_scorePtRankingMain.GetScoreRankingDataList();

        if(Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null &&
           Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0 &&
           isCreate_ == true)
        {
            SetActiveObject<UILabel>("InfoLabel", false);
        }
        else
        {
            m_scoreDataList = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();
            SetActiveObject<UILabel>("InfoLabel", true);
            switch (m_sortMode)
            {
                case EventAllRankingBase.SORT_MODE.RANK:
                    ChangeLabel("InfoLabel", "排行榜統計中");
                    break;

                case EventAllRankingBase.SORT_MODE.OWN:
                    ChangeLabel("InfoLabel", "未參加本活動");
                    break;

                case EventAllRankingBase.SORT_MODE.REWARD:
                    ChangeLabel("InfoLabel", "查無符合USER");
                    break;
            }
            
        }
    }

    /// <summary>
    /// Needs at least one favourite entry, because index 0 is read without a check; Awake and
    /// OnClickTab build this list only when it is non-empty. Tied entries share the index of the
    /// first entry in the tie. Example: points 500, 400, 400, 300 give 0, 1, 1, 3, shown as 1, 2,
    /// 2, 4. Ties are detected only between neighbours.
    /// </summary>
    public bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
    {
        // 各キャラごとに、1,2,3,4,4... とカウントを増やす
        int[] rankingList = new int[cellList_.Count];

        rankingList[0] = 0;

        int lastPoint = m_favoriteDataList[0].evPt;
        int sameRankCount = 0;
        for (int i = 1; i < cellList_.Count; ++i)
        {
            var favoriteData = m_favoriteDataList[i];
            if (lastPoint == favoriteData.evPt)
            {
                // 前の人と同じ点数
                rankingList[i] = sameRankCount;
            }
            else
            {
                sameRankCount = i;
                lastPoint = favoriteData.evPt;
                rankingList[i] = sameRankCount;
            }
        }

        foreach (ScrollListBuilderObject cellObj in cellList_)
        {
            cellObj.Contents.AppendComponent<UIButtonCustom>();
            // Each cell holds both layouts; this hides the user-score layout.
            cellObj.Contents.SetActiveObject<UISprite>("UserCell", false);

            var favoritePtData = m_favoriteDataList[cellObj.ContentsNo];
            int rankingDisp = rankingList[cellObj.ContentsNo];

            // Indices 0 to 2 get the placement sprite and hide the number label; later places hide
            // the sprite and show the number. Each tier also has its own name colour.
            switch (rankingDisp)
            {
                // 1位
                case 0:
                    cellObj.Contents.ChangeSprite("FavoriteBgSpr", "event_ranking_base_1st");
                    cellObj.Contents.SetActiveObject<UILabel>("FavoriteRankingLabel", false);
                    cellObj.Contents.ChangeSprite("FavoriteRankingSpr", "event_ranking_1st", true);
                    cellObj.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(favoritePtData.charaId).name, Singleton<YmCmnLib>.GetInstance().Color(255, 215, 1, 255));
                    break;

                // 2位
                case 1:
                    cellObj.Contents.ChangeSprite("FavoriteBgSpr", "event_ranking_base_2nd");
                    cellObj.Contents.SetActiveObject<UILabel>("FavoriteRankingLabel", false);
                    cellObj.Contents.ChangeSprite("FavoriteRankingSpr", "event_ranking_2nd", true);
                    cellObj.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(favoritePtData.charaId).name, Singleton<YmCmnLib>.GetInstance().Color(209, 220, 229, 255));
                    break;

                // 3位
                case 2:
                    cellObj.Contents.ChangeSprite("FavoriteBgSpr", "event_ranking_base_3rd");
                    cellObj.Contents.SetActiveObject<UILabel>("FavoriteRankingLabel", false);
                    cellObj.Contents.ChangeSprite("FavoriteRankingSpr", "event_ranking_3rd", true);
                    cellObj.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(favoritePtData.charaId).name, Singleton<YmCmnLib>.GetInstance().Color(231, 160, 120, 255));
                    break;

                // (3位以降)
                default:
                    cellObj.Contents.SetActiveObject<UISprite>("FavoriteRankingSpr", false);
                    cellObj.Contents.ChangeLabel("FavoriteRankingLabel", (rankingDisp + 1).ToString() + "名");
                    cellObj.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(favoritePtData.charaId).name, Singleton<YmCmnLib>.GetInstance().Color(235, 84, 155, 255));
                    break;
            }

            // Sprite names are zero-based while character IDs are offset by one, so charaId 1 maps
            // to "event_ranking_chara_0".
            cellObj.Contents.ChangeSprite("FavoriteCharaSpr", "event_ranking_chara_" + ((int)favoritePtData.charaId - 1));
            cellObj.Contents.ChangeLabel("FavoriteEvPtNumLabel", favoritePtData.evPt.ToString(), Singleton<YmCmnLib>.GetInstance().Color(19, 177, 66, 255));

            cellObj.AttachOnClickDelegate(cellObj.Contents.AccessComponent<UIButtonCustom>("FavoriteDetailBtn").onClick, OnClickFavoriteDetail);
        }

        return true;
    }

    /// <summary>
    /// Starts a chain: it stores the character and fades out, then requests that character's
    /// ranking, then opens CharaPtRankingPanel with the same ID.
    /// </summary>
    public void OnClickFavoriteDetail(ScrollListBuilderObject obj_)
    {
        var rankData = m_favoriteDataList[obj_.ContentsNo];
        m_detailTgtCharaId = rankData.charaId;

        BeginGuardFadeOut(0.5f, Color.white, OnFinishedGuardFadeOut);
    }

    void OnFinishedGuardFadeOut()
    {
        Request(RequestGetCharRankingForTop, OnFinishedRequestGetCharRankingForTop);
    }

    void RequestGetCharRankingForTop()
    {
        // Unlike the scene controller, this passes 0 as the show index; it fetches the first 100
        // entries starting at offset 0.
        MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, m_detailTgtCharaId, 0, 0, 100, false);
    }

    void OnFinishedRequestGetCharRankingForTop()
    {
        OrderActiveNode("CharaPtRankingPanel", true, m_detailTgtCharaId);
    }


    /// <summary>
    /// Resets m_listOwnNo first, so an index left over from an earlier list is never reused. Only
    /// the cells passed in are checked for the player's row.
    /// </summary>
    public bool OnInitScoreScrollList(List<ScrollListBuilderObject> cellList_)
    {
        m_listOwnNo = -1;

        foreach (ScrollListBuilderObject cellObj in cellList_)
        {
            cellObj.Contents.SetActiveObject<UISprite>("FavoriteCell", false);

            var data = m_scoreDataList[cellObj.ContentsNo];

            // The placement comes from data.ranking, while RankNumLabel below shows data.rank,
            // which is a different field.
            int rank = data.ranking - 1;
            switch (rank)
            {
                // 1位
                case 0:
                    cellObj.Contents.ChangeSprite("BgSpr", "event_ranking_base_1st");
                    cellObj.Contents.SetActiveObject<UILabel>("RankingLabel", false);
                    cellObj.Contents.ChangeSprite("RankingSpr", "event_ranking_1st", true);
                    cellObj.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(255, 215, 1, 255));
                    break;

                // 2位
                case 1:
                    cellObj.Contents.ChangeSprite("BgSpr", "event_ranking_base_2nd");
                    cellObj.Contents.SetActiveObject<UILabel>("RankingLabel", false);
                    cellObj.Contents.ChangeSprite("RankingSpr", "event_ranking_2nd", true);
                    cellObj.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(209, 220, 229, 255));
                    break;

                // 3位
                case 2:
                    cellObj.Contents.ChangeSprite("BgSpr", "event_ranking_base_3rd");
                    cellObj.Contents.SetActiveObject<UILabel>("RankingLabel", false);
                    cellObj.Contents.ChangeSprite("RankingSpr", "event_ranking_3rd", true);
                    cellObj.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(231, 160, 120, 255));
                    break;

                // (3位以降)
                default:
                    cellObj.Contents.SetActiveObject<UISprite>("RankingSpr", false);
                    cellObj.Contents.ChangeLabel("RankingLabel", (rank + 1).ToString() + "名");
                    cellObj.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(235, 84, 155, 255));
                    break;
            }
            cellObj.Contents.ChangeLabel("RankNumLabel", data.rank.ToString());
            cellObj.Contents.ChangeLabel("EvPtNumLabel", data.evPt.ToString(), Singleton<YmCmnLib>.GetInstance().Color(19, 177, 66, 255));
            cellObj.Contents.ChangeTexture("IconTex", data.leaderCard.fileIconS, OnFinishedLoadTex);

            // The player's own row keeps its highlight frame and records its index; every other
            // row hides the frame.
            if (data.mstId != Singleton<UserStatus>.GetInstance().playerBasic.id)
            {
                cellObj.Contents.SetActiveObject<UISprite>("OwnFrameSpr", false);
            }
            else
            {
                m_listOwnNo = cellObj.ContentsNo;
            }
        }
        return true;
    }

    void OnFinishedLoadTex(UITexture tex_)
    {
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only on the score tab. The cycle is RANK, then OWN, then REWARD once per reward line,
    /// then back to RANK.
    /// </summary>
    public void OnClickSortModeBtn()
    {
        if (m_listMode == LIST_MODE.SCORE)
        {
            // Outside REWARD mode the value steps forward through SORT_MODE modulo MAX. If that
            // lands on REWARD with no reward lines, it steps once more.
            if (m_sortMode != EventAllRankingBase.SORT_MODE.REWARD)
            {
                m_sortMode = (EventAllRankingBase.SORT_MODE)(((int)m_sortMode + 1) % (int)EventAllRankingBase.SORT_MODE.MAX);
                if (m_sortMode == EventAllRankingBase.SORT_MODE.REWARD && m_rewardLineList.Count == 0)
                {
                    m_sortMode = (EventAllRankingBase.SORT_MODE)(((int)m_sortMode + 1) % (int)EventAllRankingBase.SORT_MODE.MAX);
                }
            }
            else
            {
                // Inside REWARD mode each click moves to the next boundary; after the last one it
                // resets the index and leaves REWARD. Example: with lines [1, 11], the clicks go
                // RANK, OWN, REWARD 1, REWARD 11, RANK.
                ++m_rewardSortIdx;
                if (m_rewardSortIdx >= m_rewardLineList.Count)
                {
                    m_rewardSortIdx = 0;
                    m_sortMode = (EventAllRankingBase.SORT_MODE)(((int)m_sortMode + 1) % (int)EventAllRankingBase.SORT_MODE.MAX);
                }
            }

            switch (m_sortMode)
            {
                case EventAllRankingBase.SORT_MODE.RANK:
                    m_sortModeLabel.text = "第一名";
                    Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
                    break;

                case EventAllRankingBase.SORT_MODE.OWN:
                    m_sortModeLabel.text = "自己";
                    // When the player's row is already in the current list, it scrolls there with
                    // no server request.
                    if (m_listOwnNo == -1)
                    {
                        Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
                    }
                    else
                    {
                        m_scrollList.ToIndexScroll(m_listOwnNo);
                    }
                    break;

                case EventAllRankingBase.SORT_MODE.REWARD:
                    m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx].ToString() + "名";
                    Request(RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs inside Request; its callback OnFinishedGetRankingRequest reads whatever this call
    /// stored in UserStatus.
    /// </summary>
    void RequestEventPointUserRankingForTop()
    {
        switch (m_sortMode)
        {
            case EventAllRankingBase.SORT_MODE.RANK:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;

            case EventAllRankingBase.SORT_MODE.OWN:
                // 自分を中心にサーバーからとってくる。
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForUser(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 100, false);
                break;

            case EventAllRankingBase.SORT_MODE.REWARD:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, m_rewardLineList[m_rewardSortIdx]-1, 100, false);
                break;
        }
    }

    /// <summary>
    /// In OWN mode the page around the player is checked for the player's ID; other modes always
    /// count as found. A miss shows the empty-list message instead of rows.
    /// </summary>
    void OnFinishedGetRankingRequest()
    {
        bool isHit = false;
        if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN)
        {
            if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null)
            {
                foreach (var user in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
                {
                    if (user.mstId == Singleton<UserStatus>.GetInstance().playerBasic.id)
                    {
                        isHit = true;
                        break;
                    }
                }
            }
        }
        else
        {
            isHit = true;
        }

        CreateScoreDataList(isHit);

        // スクロールリスト生成
        if (m_sortMode == EventAllRankingBase.SORT_MODE.OWN && isHit)
        {
            // When the player is found in OWN mode, a term delegate is added so the list scrolls
            // to the player's row after the cells are set up.
            m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList).SetCellSettingTermDelegate(OnFinishedCellSettingToIndexScroll);
        }
        else
        {
            m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList);
        }
    }

    /// <summary>
    /// Uses the m_listOwnNo found by OnInitScoreScrollList during the same build.
    /// </summary>
    bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
    {
        m_scrollList.ToIndexScroll(m_listOwnNo);
        return false;
    }

    /// <summary>
    /// After the early return, the tab that was clicked is read from UIButton.current.name.
    /// </summary>
    public void OnClickTab()
    {
        // Clicks before the first build are ignored, unless there was no favourite data to build
        // the list from.
        if (!m_scrollList.IsInit && m_favoriteDataList.Count > 0)
        {
            return;
        }

        // root の popの他は、UIButton.current.name で取る.
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

        switch (UIButton.current.name)
        {
            case "FavoriteTabSwitch":
                if (m_listMode == LIST_MODE.FAVORITE)
                {
                    // Clicking the tab that is already active does nothing, including the
                    // sort-button update at the end.
                    return;
                }
                // Both tab visuals are switched on every real change, so each one toggles between
                // its active and inactive look.
                AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
                AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();

                m_listMode = LIST_MODE.FAVORITE;
                CreateFavoriteDataList();
                if (m_favoriteDataList.Count > 0)
                {
                    m_scrollList.Build(m_favoriteDataList.Count).SetCellSettingInitDelegate(OnInitScrollList);
                }
                else
                {
                    m_scrollList.gameObject.SetActive(false);
                }

                break;

            case "ScoreTabSwitch":
                if (m_listMode == LIST_MODE.SCORE)
                {
                    return;
                }
                AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
                AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();

                m_listMode = LIST_MODE.SCORE;
                // Reactivated because the favourite tab hides the list when it has no data.
                // m_sortMode is not reset here, so the empty-list text follows the last sort mode
                // that was chosen.
                m_scrollList.gameObject.SetActive(true);
                CreateScoreDataList();
                m_scrollList.Build(m_scoreDataList.Count).SetCellSettingInitDelegate(OnInitScoreScrollList);
               
                break;
        }


        // The sort button is shown only on the score tab, which is the only place
        // OnClickSortModeBtn acts.
        if (m_listMode == LIST_MODE.FAVORITE)
        {
            SetActiveObject<UIButtonCustom>("SortModeBtn", false);
        }
        else
        {
            SetActiveObject<UIButtonCustom>("SortModeBtn", true);
        }
    }
}
