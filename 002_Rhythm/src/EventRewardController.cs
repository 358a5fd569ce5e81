/*
 * Builds the event reward screen. After a story data request finishes, it fills up to three tab
 * windows with reward frames taken from EventDataAccessor, then selects the first tab. Update runs
 * a one-pass step machine (request, wait, build, select tab, idle), so the frames are instantiated
 * only once per scene. UpdateFrame stacks one FramePrefab per reward entry downward inside a
 * window. The nested SpriteFrame fills each frame with a title, a clear stamp and one ItemPrefab
 * per asset. OnSwitchTab, hooked to the tab manager, makes the chosen window the only visible one.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventRewardController : MonoBehaviour
{
    public GameObject FramePrefab;
    public GameObject ItemPrefab;

    /// <summary>
    /// Holds one container per tab, found in Awake as ContainerWindow00 to ContainerWindow02;
    /// UpdateFrame and OnSwitchTab index it directly, so tab indexes must stay within 0 to 2.
    /// </summary>
    private GameObject[] m_window = new GameObject[3];
    private UIScrollView m_scrollView;
    private TabButtonManager m_tabButton;
    /// <summary>
    /// Tracks Update's progress: 0 sends the request, 1 waits for it, 2 builds the windows, 3
    /// selects the first tab, 4 does nothing.
    /// </summary>
    private int m_step = 0;

    /// <summary>
    /// Wraps one instantiated FramePrefab and caches its widgets; the constructor expects children
    /// named LabelTitle, SpriteClear and ContainerReward under the given transform.
    /// </summary>
    private class SpriteFrame
    {
        public GameObject m_ItemPrefab;
        public UISprite m_SpriteFrame;
        public UISprite m_SpriteClear;
        public UILabel m_LabelTitle;
        public Transform m_ContainerReward;

        public SpriteFrame(Transform tr, GameObject prefab)
        {
            this.m_ItemPrefab = prefab;
            this.m_SpriteFrame = tr.GetComponent<UISprite>();
            this.m_LabelTitle = tr.FindChild("LabelTitle").GetComponent<UILabel>();
            this.m_SpriteClear = tr.FindChild("SpriteClear").GetComponent<UISprite>();
            this.m_ContainerReward = tr.FindChild("ContainerReward").transform;
        }

        /// <summary>
        /// clearType 0 hides the stamp, 1 shows the not-achieved sprite and 2 the achieved one,
        /// matching the values UpdateFrame passes in.
        /// </summary>
        public void SetParameter(string title, List<AssetData.Asset> assetList, int clearType)
        {
            this.m_LabelTitle.text = title;
            // The frame grows by 80 per asset plus 60, so three assets give 3*80+60=300;
            // UpdateFrame reads this height to place the next frame.
            this.m_SpriteFrame.height = assetList.Count * 80 + 60;
            this.m_SpriteClear.gameObject.SetActive((clearType == 0) ? false : true);
            // The sprite name is set even for clearType 0, where the stamp stays hidden.
            this.m_SpriteClear.spriteName = (clearType == 2) ? "event_reward_achieve" : "event_reward_noachieve";
            for (int i = 0; i < assetList.Count; ++i)
            {
                GameObject go = (GameObject)Instantiate(this.m_ItemPrefab);
                go.transform.parent = this.m_ContainerReward;
                go.transform.localScale = Vector3.one;
                // Every item gets the same local origin in the reward container; no per-item
                // offset is set here.
                go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                UITexture tex = go.transform.GetComponent<UITexture>();
                UILabel label = go.transform.FindChild("_Sprite/LabelRewrd").GetComponent<UILabel>();
                UISprite agree = go.transform.FindChild("_Sprite/SpriteAgree").GetComponent<UISprite>();
                tex.gameObject.SetActive(true);
                // Starts loading the small icon into the item's texture, with OnFinishedLoadTex as
                // the completion callback that hides the item's loading icon.
                new TextureAssetCallBack(ref tex, assetList[i].fileIconS, new TextureAssetCallBack.CallBack(this.OnFinishedLoadTex));
                string name = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)assetList[i].assetType, assetList[i].assetId, true);
                // Cards show only their name plus a rarity line; any other asset shows its name
                // followed by its count, e.g. five of an item reads as the name then ×5.
                if (assetList[i].assetType == (int)AssetData.TYPE.CARD)
                {
                    label.text = name;
                    agree.gameObject.SetActive(true);
                    // Only rarities 1 to 3 pick a sprite; any other value leaves the line active
                    // with the prefab's own sprite.
                    switch (assetList[i].dropRarity)
                    {
                        case 1: agree.spriteName = "event_ranking_line_copper"; break;
                        case 2: agree.spriteName = "event_ranking_line_silver"; break;
                        case 3: agree.spriteName = "event_ranking_line_gold"; break;
                    }
                }
                else
                {
                    label.text = name + " ×" + assetList[i].assetNum.ToString();
                }
            }
        }

        public void OnFinishedLoadTex(UITexture tex_)
        {
            var loadingIcon = tex_.transform.FindChild("LoadingIcon");
            // The loading icon is optional, so an item without a LoadingIcon child is left
            // unchanged.
            if (loadingIcon != null)
            {
                loadingIcon.gameObject.SetActive(false);
            }
        }
    }

    private void Awake()
    {
        this.m_scrollView = this.transform.FindChild("PanelInfoFrame").GetComponent<UIScrollView>();
        this.m_tabButton = this.transform.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
        // Tab clicks reach OnSwitchTab through switchEvent; the hookup is made here, before Update
        // selects a tab in step 3.
        this.m_tabButton.switchEvent = this.OnSwitchTab;

        for(int i = 0; i < this.m_window.Length; ++i)
        {
            // Window names are built from the index, so window i must be named ContainerWindow0
            // followed by i.
            this.m_window[i] = this.transform.FindChild("PanelInfoFrame/ContainerWindow0" + i.ToString()).gameObject;
        }
    }

    private void OnSwitchTab(int index)
    {
        // All windows are hidden first so that exactly one is visible, and the scroll view is
        // reset so the new window does not keep the previous window's scroll offset.
        foreach (GameObject window in this.m_window) { window.gameObject.SetActive(false); }
        this.m_window[index].gameObject.SetActive(true);
        this.m_scrollView.ResetPosition();
        this.m_scrollView.UpdateScrollbars();
    }

    private void Update()
    {
        switch (this.m_step)
        {
            case 0:
                // The story data request is issued once; step 1 then polls RequestManager until no
                // request is pending.
                RequestManager.GetInstance().RequestStoryDataList(false, true, true);
                this.m_step = 1;
                break;
            case 1:
                if (!RequestManager.GetInstance().GetIsRequesting()) { this.m_step = 2; }
                break;
            case 2:
                var pointReward = EventDataAccessor.Common.GetPointRewardList();
                // Tab 0 always lists point rewards, tested against the user's event points so each
                // frame gets an achieved or not-achieved stamp.
                this.UpdateFrame(0, pointReward.ConvertAll(item => (EventDataAccessor.RewardIF)item), EventDataAccessor.Common.UserEventPoint);
                this.m_tabButton.SetTabLable(0, "pt 達標獎勵");
                this.m_tabButton.SetTabActive(0, true);

                // Score events may fill tab 1 with rankings and tab 2 with vote rankings, and
                // drama events fill tab 1 with ending rewards and tab 2 with rankings; a disabled
                // list deactivates its tab, and any other config type leaves tabs 1 and 2
                // untouched.
                switch (EventDataAccessor.Common.configType)
                {
                    case EventDataAccessor.ConfigType.SCORE:
                        if (EventDataAccessor.Common.isEnableRanking)
                        {
                            var rewardRanking = EventDataAccessor.Common.GetRankingRewardList();
                            // No point value is passed, so num stays -1 and the ranking frames get
                            // no clear stamp.
                            this.UpdateFrame(1, rewardRanking.ConvertAll(item => (EventDataAccessor.RewardIF)item));
                            this.m_tabButton.SetTabLable(1, "綜合排行榜");
                            this.m_tabButton.SetTabActive(1, true);
                        }
                        else
                        {
                            this.m_tabButton.SetTabActive(1, false);
                        }

                        if (EventDataAccessor.Common.isEnableVoteRanking)
                        {
                            var rewardVote = EventDataAccessor.Common.GetVoteRankingRewardList();
                            this.UpdateFrame(2, rewardVote.ConvertAll(item => (EventDataAccessor.RewardIF)item));
                            this.m_tabButton.SetTabLable(2, "角色貢献");
                            this.m_tabButton.SetTabActive(2, true);
                        }
                        else
                        {
                            this.m_tabButton.SetTabActive(2, false);
                        }
                        break;

                    case EventDataAccessor.ConfigType.DRAMA:
                        var rewardEnding = EventDataAccessor.Drama.GetStoryContentsList();
                        // Ending rewards are tested against event points, and UpdateFrame also
                        // requires the story to have been read.
                        this.UpdateFrame(1, rewardEnding.ConvertAll(item => (EventDataAccessor.RewardIF)item), EventDataAccessor.Common.UserEventPoint);
                        this.m_tabButton.SetTabLable(1, "結局獎勵");
                        this.m_tabButton.SetTabActive(1, true);

                        if (EventDataAccessor.Common.isEnableRanking)
                        {
                            var rewardRanking = EventDataAccessor.Common.GetRankingRewardList();
                            this.UpdateFrame(2, rewardRanking.ConvertAll(item => (EventDataAccessor.RewardIF)item));
                            this.m_tabButton.SetTabLable(2, "排行榜獎勵");
                            this.m_tabButton.SetTabActive(2, true);
                        }
                        else
                        {
                            this.m_tabButton.SetTabActive(2, false);
                        }
                        break;
                }

                // Advancing here keeps the frames from being built again on later frames.
                this.m_step = 3;
                break;
            case 3:
                // Tab 0 is selected only after every window has been filled in step 2.
                this.m_tabButton.SelectTab(0, true);
                this.m_step = 4;
                break;
            case 4:
                break;
        }
    }

    /// <summary>
    /// num is the value that reward terms are tested against; the default -1 means no test and no
    /// stamp. Entries with empty reward lists are skipped and take no vertical space.
    /// </summary>
    private void UpdateFrame(int index, List<EventDataAccessor.RewardIF> rewardList, int num = -1)
    {
        int offset = 0;
        for (int i = 0; i < rewardList.Count; ++i)
        {
            if (rewardList[i].GetRewardList().Count == 0) { continue; }
            GameObject go = (GameObject)Instantiate(this.FramePrefab);
            go.transform.parent = this.m_window[index].transform;
            go.transform.localScale = Vector3.one;
            // offset starts at 0 and drops by each frame's height plus 5, so frames 300 and 140
            // high sit at y 0 and y -305.
            go.transform.localPosition = new Vector3(0.0f, offset, 0.0f);

            SpriteFrame sFrame = new SpriteFrame(go.transform, this.ItemPrefab);
            bool isTerms = rewardList[i].IsTermsMeet(num);
            // For story contents, meeting the point term is not enough: an unread story is shown
            // as not achieved.
            if (rewardList[i] is EventDataAccessor.StoryContents && isTerms)
            {
                if (!EventDataAccessor.Drama.IsUserReadStory((EventDataAccessor.StoryContents)rewardList[i]))
                {
                    isTerms = false;
                }
            }
            // Maps to SetParameter's clearType: 0 when num is -1, otherwise 2 when the terms are
            // met and 1 when they are not.
            sFrame.SetParameter("獲得條件：" + rewardList[i].GetRewardTermsLabel(), rewardList[i].GetRewardList(), (num == -1) ? 0 : isTerms ? 2 : 1);
            offset -= sFrame.m_SpriteFrame.height + 5;
        }

    }
}
