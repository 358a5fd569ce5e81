/*
 * Turns the event master tables for the player's current event into cached client-side reward and
 * configuration data, and answers event questions from that cache through static accessors.
 * TemporaryData.GetInstance keeps one instance and builds a new one whenever the cached manager
 * row is missing or its id differs from the player's event manager id. UpdateTemporaryData first
 * copies the raw master rows for that event, then UpdateTemporaryClientData turns them into
 * sorted, re-indexed point, ranking and story lists. Common, Score and Drama combine that cache
 * with UserStatus to report whether the event is active, the player's progress, the next reward
 * and bonus multipliers. Utill.ClearTemporaryData drops the cache so the next access reloads it.
 */
using System.Collections.Generic;
using static MasterData;
using System;
using UnityEngine;

/// <summary>
/// Holds no state of its own. All cached data lives in the private TemporaryData singleton, and
/// every accessor reaches it through TemporaryData.GetInstance.
/// </summary>
public class EventDataAccessor
{
    /// <summary>
    /// Fields with the m_ prefix hold raw master rows. Fields with the mc_ prefix hold lists
    /// derived from them in UpdateTemporaryClientData. Only UpdateTemporaryData and
    /// UpdateTemporaryClientData fill them, apart from m_selectedRandomMstId, which
    /// Score.SetRandomMusicalMstId writes.
    /// </summary>
    private class TemporaryData
    {
        /// <summary>
        /// EVENT_MANAGER row keyed by Common.eventMstID. While it is null, no other raw field is
        /// loaded, the mc_ lists keep their empty initial values, and GetInstance rebuilds the
        /// instance on every call.
        /// </summary>
        public EventManager m_manager;
        /// <summary>
        /// Only the drop rows whose manager_mst_id equals m_manager.id. Each row becomes one
        /// PointReward.
        /// </summary>
        public List<EventPointRewardDrop> m_pointRewardDrop;
        /// <summary>
        /// All reward item rows, unfiltered. They are looked up by id from each drop row's
        /// reward_item_mst_id.
        /// </summary>
        public List<EventPointRewardItem> m_pointRewardItem;
        /// <summary>
        /// Only the ranking range rows for this manager. Both ranking lists are built from it,
        /// split by ranking_type.
        /// </summary>
        public List<EventRankingRewardRange> m_rankingRewrdRange;
        public List<EventRankingRewardItem> m_rankingRewardItem;
        public List<EventRankingRewardAgree> m_rankingRewardAgree;
        /// <summary>
        /// Loaded only when config_type is 2. It stays null for every other event type.
        /// </summary>
        public EventBattleConfig m_battleConfig;
        /// <summary>
        /// Loaded only when config_type is 1. The story tables below are read only when this is
        /// non-null.
        /// </summary>
        public EventStoryConfig m_storyConfig;
        /// <summary>
        /// Only the story contents rows whose config_mst_id matches m_storyConfig.id.
        /// </summary>
        public List<EventStoryContents> m_storyContents;
        public List<EventStoryClearReward> m_storyClearReward;
        public List<EventStoryClearUnlock> m_storyClearUnlock;
        public List<EventStoryClearTerms> m_storyClearTerms;
        /// <summary>
        /// All boost rows, unfiltered. GetEventPointBoost and GetEventTicketBoost match only on id.
        /// </summary>
        public List<EventPointBoostManager> m_pointBoostManager;
        /// <summary>
        /// All special effect card rows, unfiltered. GetEventSpecialEffectCard filters by manager
        /// id when it reads them.
        /// </summary>
        public List<EventSpecialEffectCard> m_specialEffectCard;

        /// <summary>
        /// Starts empty rather than null, so accessors return an empty list when no manager row was
        /// found.
        /// </summary>
        public List<PointReward> mc_pointRewardList = new List<PointReward>();
        public List<RankingReward> mc_rankingRewardList = new List<RankingReward>();
        public List<RankingReward> mc_voteRankingRewardList = new List<RankingReward>();
        public List<StoryContents> mc_storyContentsList = new List<StoryContents>();
        /// <summary>
        /// Zero means there is no bonus item. It is only assigned inside the config_type 1 branch
        /// of UpdateTemporaryClientData.
        /// </summary>
        public int mc_pointBonusItemAssetId = 0;

        /// <summary>
        /// Stored on the cached instance, so it returns to 0 whenever GetInstance replaces the
        /// instance or Clear is called.
        /// </summary>
        public int m_selectedRandomMstId = 0; //入力値なのでCliantData

        private static TemporaryData m_instance = null;

        /// <summary>
        /// Builds the cache lazily and rebuilds it when it is stale. Example: the cache holds
        /// manager id 5 and the player state now says 6, so a new instance is created and loaded
        /// before it is returned. Otherwise the same instance is returned and nothing is reloaded.
        /// </summary>
        static public TemporaryData GetInstance()
        {
            // A null m_manager also counts as stale. If the master has no row for the current id,
            // each call repeats the full load.
            if (m_instance == null ||
                m_instance.m_manager == null ||
                m_instance.m_manager.id != Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId
                )
            {
                // UpdateTemporaryData keys the manager lookup on Common.eventMstID, which reads
                // the same player-state id compared above. The rebuilt cache therefore matches the
                // id that triggered it.
                m_instance = new TemporaryData();
                m_instance.UpdateTemporaryData();
            }
            return m_instance;
        }

        /// <summary>
        /// The next GetInstance sees a null instance and reloads everything, even if the event id
        /// has not changed.
        /// </summary>
        static public void Clear()
        {
            m_instance = null;
        }

        /// <summary>
        /// Expects UpdateTemporaryData to have set m_manager and the raw lists iterated here; it is
        /// called only at the end of that method. Each derived list is rebuilt from scratch, so
        /// calling it again does not duplicate entries.
        /// </summary>
        private void UpdateTemporaryClientData()
        {
            var _tmpData = this;
            _tmpData.mc_pointRewardList = new List<PointReward>();
            // One PointReward per drop row, carrying the row's index and its point_range
            // threshold.
            foreach (var eprd in _tmpData.m_pointRewardDrop)
            {
                var _data = new PointReward();
                _data.index = eprd.index;
                _data.point_range = eprd.point_range;
                _data.rewardList = new List<AssetData.Asset>();
                // List.Find returns the first row with a matching id, or null. With no item row,
                // the reward is still listed, with an empty rewardList.
                var _item = _tmpData.m_pointRewardItem.Find(item => item.id == eprd.reward_item_mst_id);
                if (_item != null)
                {
                    // Reward slots are numbered from 1 to length inclusive, and a slot whose asset
                    // type is 0 is treated as empty. Example: length 3 with types {5, 0, 2} yields
                    // two assets.
                    for (int i = 1; i <= _item.length; i++)
                    {
                        if (_item.getAssetType(i) != 0)
                        {
                            AssetData.Asset _asset = new AssetData.Asset(_item.getAssetType(i), _item.getAssetId(i), _item.getAssetNum(i));
                            _data.rewardList.Add(_asset);
                        }
                    }
                }

                _tmpData.mc_pointRewardList.Add(_data);
            }

            _tmpData.mc_rankingRewardList = new List<RankingReward>();
            _tmpData.mc_voteRankingRewardList = new List<RankingReward>();
            // Two passes over the range rows: first event-point ranking, then vote ranking. A row
            // whose ranking_type matches neither pass, such as POPULARITY (3), goes into no list.
            var _listForComparison = new RankingType[]{RankingType.EVEMT_POINT, RankingType.VOTE_POINT};
            for(int lfci = 0; lfci < _listForComparison.Length; lfci++)
            {
                // Event-point rows go to mc_rankingRewardList and vote rows go to
                // mc_voteRankingRewardList.
                var _targetList = (_listForComparison[lfci] == RankingType.EVEMT_POINT) ? _tmpData.mc_rankingRewardList : _tmpData.mc_voteRankingRewardList;
                foreach (var errr in _tmpData.m_rankingRewrdRange)
                {
                    if (errr.ranking_type != (int)_listForComparison[lfci])
                        continue;

                    var _data = new RankingReward();
                    _data.index = errr.index;
                    // rank_max becomes high_range and rank_min becomes low_range.
                    // RankingReward.IsTermsMeet accepts ranks between them inclusive.
                    _data.high_range = errr.rank_max;
                    _data.low_range = errr.rank_min;
                    _data.rewardList = new List<AssetData.Asset>();
                    var _item = _tmpData.m_rankingRewardItem.Find(item => item.id == errr.reward_item_mst_id);
                    if (_item != null)
                    {
                        for (int i = 1; i <= _item.length; i++)
                        {
                            if (_item.getAssetType(i) != 0)
                            {
                                AssetData.Asset _asset = new AssetData.Asset(_item.getAssetType(i), _item.getAssetId(i), _item.getAssetNum(i));
                                _data.rewardList.Add(_asset);
                            }
                        }
                    }
                    // Agree rewards are appended after the item rewards in the same rewardList.
                    // Each non-zero agree id is resolved through MasterStatus.GetUserAgree and
                    // skipped when that returns null.
                    var _agree = _tmpData.m_rankingRewardAgree.Find(item => item.id == errr.reward_agree_mst_id);
                    if (_agree != null)
                    {
                        for (int i = 1; i <= _agree.length; i++)
                        {
                            if (_agree.getAgreeMstID(i) != 0)
                            {
                                UserAgree _agr = Singleton<MasterStatus>.GetInstance().GetUserAgree(_agree.getAgreeMstID(i));
                                if (_agr != null)
                                {
                                    AssetData.Asset _asset = new AssetData.Asset(_agr);
                                    _data.rewardList.Add(_asset);
                                }
                            }
                        }
                    }

                    _targetList.Add(_data);
                }
            }

            // Empties ranking lists the event configuration does not enable, so isEnableRanking
            // and isEnableVoteRanking report false. SCORE keeps each list only if its flag is set,
            // and a missing battle config clears both. DRAMA always drops the vote list. NONE and
            // THEATER keep both lists.
            switch ((ConfigType)_tmpData.m_manager.config_type)
            {
                case ConfigType.SCORE:
                    {
                        if ( _tmpData.m_battleConfig == null || ! _tmpData.m_battleConfig.active_char_ranking_flg )
                            _tmpData.mc_voteRankingRewardList.Clear();

                        if (_tmpData.m_battleConfig == null || !_tmpData.m_battleConfig.active_user_ranking_flg)
                            _tmpData.mc_rankingRewardList.Clear();
                        break;
                    }
                case ConfigType.DRAMA:
                    {
                        _tmpData.mc_voteRankingRewardList.Clear();

                        if (_tmpData.m_storyConfig == null || !_tmpData.m_storyConfig.active_ranking_flg)
                            _tmpData.mc_rankingRewardList.Clear();
                        break;
                    }
            }

            // Orders each list by master index, then renumbers it 0..n-1. Example: indexes 10, 30,
            // 20 sort to 10, 20, 30 and become 0, 1, 2. Afterwards an entry's index equals its
            // list position, and UserReleasePointRewardsLastIndex walks the lists in this order.
            _tmpData.mc_pointRewardList.Sort((PointReward a, PointReward b) =>{ return a.index - b.index; });
            _tmpData.mc_rankingRewardList.Sort((RankingReward a, RankingReward b) =>{ return a.index - b.index; });
            _tmpData.mc_voteRankingRewardList.Sort((RankingReward a, RankingReward b) =>{ return a.index - b.index; });
            
            // Renumbering replaces the master index, so the original values are not kept on the
            // client objects.
            for (int i = 0; i < _tmpData.mc_pointRewardList.Count; i++)
            {
                _tmpData.mc_pointRewardList[i].index = i;
            }

            for (int i = 0; i < _tmpData.mc_rankingRewardList.Count; i++)
            {
                _tmpData.mc_rankingRewardList[i].index = i;
            }

            for (int i = 0; i < _tmpData.mc_voteRankingRewardList.Count; i++)
            {
                _tmpData.mc_voteRankingRewardList[i].index = i;
            }

            // Only the story event type (config_type 1, ConfigType.DRAMA) with loaded story
            // contents builds story contents and the bonus item id. Otherwise mc_storyContentsList
            // keeps its empty initial list and mc_pointBonusItemAssetId stays 0.
            if (_tmpData.m_manager.config_type == 1 && _tmpData.m_storyContents != null)
            {
                // One StoryContents per contents row. Its clear terms, unlock and clear reward
                // rows are looked up separately, and a missing lookup leaves that part at its
                // default.
                _tmpData.mc_storyContentsList = new List<StoryContents>();
                for (int i = 0; i < _tmpData.m_storyContents.Count; i++)
                {
                    var _data = new StoryContents();
                    _data.index = _tmpData.m_storyContents[i].index;
                    _data.eventStoryContentsMstID = _tmpData.m_storyContents[i].id;


                    // Terms rows are matched on terms_mst_id. A slot of type 9000 sets
                    // point_range, and if several appear the last one wins. Each slot of type 3013
                    // appends its value to term_story_event_mst_id.
                    var _term = _tmpData.m_storyClearTerms.Find(item => item.terms_mst_id == _tmpData.m_storyContents[i].clear_terms_mst_id);
                    if (_term != null)
                    {
                        for (int j = 1; j <= _term.length; j++)
                        {
                            if (_term.getType(j) == 9000)
                            {
                                _data.point_range = _term.getValue(j);
                            }

                            if (_term.getType(j) == 3013)
                            {
                                _data.term_story_event_mst_id.Add(_term.getValue(j));
                            }
                        }
                    }

                    // Unlock rows are matched by comparing their terms_mst_id with the contents'
                    // clear_unlock_mst_id.
                    var _unlock = _tmpData.m_storyClearUnlock.Find(item => item.terms_mst_id == _tmpData.m_storyContents[i].clear_unlock_mst_id);
                    if (_unlock != null)
                    {
                        // Reset to 0 so the check below can spot a second story-event slot in one
                        // unlock row. When that happens an error is logged and the later slot's
                        // value is kept.
                        _data.story_event_mst_id = 0;
                        for (int j = 1; j <= _unlock.length; j++)
                        {
                            if (_unlock.getType(j) == 3003) // STORY_EVENT
                            {
                                if (_data.story_event_mst_id != 0)
                                    Debug.LogError("Error:因活動開放的故事設定為一次開放兩個:clear_unlock_mst_id=" + _tmpData.m_storyContents[i].clear_unlock_mst_id);
                                _data.story_event_mst_id = _unlock.getValue(j);
                            }
                        }
                    }

                    // With a matching row, the initializer's empty rewardList is replaced by a
                    // newly built one. Without one, the entry keeps an empty list.
                    var _reward = _tmpData.m_storyClearReward.Find(item => item.id == _tmpData.m_storyContents[i].clear_reward_mst_id);
                    if (_reward != null)
                    {
                        _data.rewardList = new List<AssetData.Asset>();
                        for (int j = 1; j <= _reward.length; j++)
                        {
                            if (_reward.getAssetType(j) != 0)
                            {
                                _data.rewardList.Add(new AssetData.Asset(_reward.getAssetType(j), _reward.getAssetId(j), _reward.getAssetNum(j)));
                            }
                        }
                    }
                    _tmpData.mc_storyContentsList.Add(_data);
                }
                // Same ordering and renumbering as the reward lists, so
                // Drama.UserReleaseStoryContentsLastIndex can walk entries by position.
                _tmpData.mc_storyContentsList.Sort((StoryContents a, StoryContents b) => { return a.index - b.index; });
                for (int i = 0; i < _tmpData.mc_storyContentsList.Count; i++)
                {
                    _tmpData.mc_storyContentsList[i].index = i;
                }

                // The completion reward is appended to the last entry after sorting, so it is
                // shown with the final story. This step assumes the list has at least one entry.
                var _fReward = _tmpData.m_storyClearReward.Find(item => item.id == m_storyConfig.complete_reward_mst_id);
                if (_fReward != null)
                {
                    StoryContents _finalContents = _tmpData.mc_storyContentsList[_tmpData.mc_storyContentsList.Count-1];
                    for (int i = 1; i <= _fReward.length; i++)
                    {
                        if (_fReward.getAssetType(i) != 0)
                        {
                            _finalContents.rewardList.Add(new AssetData.Asset(_fReward.getAssetType(i), _fReward.getAssetId(i), _fReward.getAssetNum(i)));
                        }
                    }
                }

                // Asks the asset master for the entry with type value 4 and this manager's id. Its
                // asset_id becomes the bonus item id, or 0 when no entry exists.
                var _bonusItem = Singleton<MasterStatus>.GetInstance().GetAssetMstByTypeValue(4, _tmpData.m_manager.id);
                if (_bonusItem != null )
                {
                    _tmpData.mc_pointBonusItemAssetId = _bonusItem.asset_id;
                }
                else
                {
                    _tmpData.mc_pointBonusItemAssetId = 0;
                }
            }
        }

        /// <summary>
        /// Copies raw rows from the event master tables, keyed by MASTER_TYPE names. A table is
        /// read only when its key is present, so an absent table leaves its field null. All later
        /// steps depend on the manager row, which is keyed by the event id as a string.
        /// </summary>
        public void UpdateTemporaryData()
        {
            var _eventMstData = Singleton<MasterStatus>.GetInstance().GetEventMasterInternalList();
            var _tmpData = this;

            // Without an EVENT_MANAGER table, m_manager stays null and nothing else is loaded.
            if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_MANAGER.ToString()))
            {
                var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_MANAGER.ToString()];
                _tmpData.m_manager = (EventManager)_ht[EventDataAccessor.Common.eventMstID.ToString()];
            }

            // With no manager, UpdateTemporaryClientData is skipped and the mc_ lists keep their
            // empty defaults.
            if (_tmpData.m_manager != null)
            {
                // Drop rows are filtered by manager. The item, agree and clear tables further down
                // are copied whole, because rows are picked from them by id later.
                if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP.ToString()))
                {
                    var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP.ToString()];
                    _tmpData.m_pointRewardDrop = new List<EventPointRewardDrop>();
                    foreach (var _data in _ht.Values)
                    {
                        var _data2 = (EventPointRewardDrop)_data;
                        if (_data2.manager_mst_id == _tmpData.m_manager.id)
                        {
                            _tmpData.m_pointRewardDrop.Add(_data2);
                        }
                    }
                }

                if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM.ToString()))
                {
                    var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM.ToString()];
                    _tmpData.m_pointRewardItem = new List<EventPointRewardItem>();
                    foreach (var _data in _ht.Values)
                    {
                        var _data2 = (EventPointRewardItem)_data;
                        _tmpData.m_pointRewardItem.Add(_data2);
                    }
                }

                // Ranking ranges are filtered by manager like drop rows. Both ranking passes in
                // UpdateTemporaryClientData read this list.
                if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE.ToString()))
                {
                    var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE.ToString()];
                    _tmpData.m_rankingRewrdRange = new List<EventRankingRewardRange>();
                    foreach (var _data in _ht.Values)
                    {
                        var _data2 = (EventRankingRewardRange)_data;
                        if (_data2.manager_mst_id == _tmpData.m_manager.id)
                        {
                            _tmpData.m_rankingRewrdRange.Add(_data2);
                        }
                    }
                }

                if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM.ToString()))
                {
                    var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM.ToString()];
                    _tmpData.m_rankingRewardItem = new List<EventRankingRewardItem>();
                    foreach (var _data in _ht.Values)
                    {
                        var _data2 = (EventRankingRewardItem)_data;
                        _tmpData.m_rankingRewardItem.Add(_data2);
                    }
                }

                if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE.ToString()))
                {
                    var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE.ToString()];
                    _tmpData.m_rankingRewardAgree = new List<EventRankingRewardAgree>();
                    foreach (var _data in _ht.Values)
                    {
                        var _data2 = (EventRankingRewardAgree)_data;
                        _tmpData.m_rankingRewardAgree.Add(_data2);
                    }
                }

                // Boost and special effect card rows are copied for all events.
                if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER.ToString()))
                {
                    var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER.ToString()];
                    _tmpData.m_pointBoostManager = new List<EventPointBoostManager>();
                    foreach (var _data in _ht.Values)
                    {
                        var _data2 = (EventPointBoostManager)_data;
                        _tmpData.m_pointBoostManager.Add(_data2);
                    }
                }

                if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD.ToString()))
                {
                    var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD.ToString()];
                    _tmpData.m_specialEffectCard = new List<EventSpecialEffectCard>();
                    foreach (var _data in _ht.Values)
                    {
                        var _data2 = (EventSpecialEffectCard)_data;
                        _tmpData.m_specialEffectCard.Add(_data2);
                    }
                }

                // Only one of the two config tables is loaded, chosen by config_type (2 and 1
                // match ConfigType.SCORE and DRAMA). Both are keyed by the manager's
                // config_mst_id.
                if (_tmpData.m_manager.config_type == 2)    //スコアアタック
                {
                    if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG.ToString()))
                    {
                        var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG.ToString()];
                        _tmpData.m_battleConfig = (EventBattleConfig)_ht[_tmpData.m_manager.config_mst_id.ToString()];
                    }
                }
                else if (_tmpData.m_manager.config_type == 1)   //物語イベント
                {
                    if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG.ToString()))
                    {
                        var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG.ToString()];
                        _tmpData.m_storyConfig = (EventStoryConfig)_ht[_tmpData.m_manager.config_mst_id.ToString()];
                    }

                    // The story tables are loaded only when the story config row exists. Contents
                    // rows are kept only if they belong to that config.
                    if (_tmpData.m_storyConfig != null)
                    {
                        if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS.ToString()))
                        {
                            var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS.ToString()];
                            _tmpData.m_storyContents = new List<EventStoryContents>();
                            foreach (var _data in _ht.Values)
                            {
                                var _data2 = (EventStoryContents)_data;
                                if (_data2.config_mst_id == _tmpData.m_storyConfig.id)
                                {
                                    _tmpData.m_storyContents.Add(_data2);
                                }
                            }
                        }

                        if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD.ToString()))
                        {
                            var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD.ToString()];
                            _tmpData.m_storyClearReward = new List<EventStoryClearReward>();
                            foreach (var _data in _ht.Values)
                            {
                                var _data2 = (EventStoryClearReward)_data;
                                _tmpData.m_storyClearReward.Add(_data2);
                            }
                        }

                        if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK.ToString()))
                        {
                            var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK.ToString()];
                            _tmpData.m_storyClearUnlock = new List<EventStoryClearUnlock>();
                            foreach (var _data in _ht.Values)
                            {
                                var _data2 = (EventStoryClearUnlock)_data;
                                _tmpData.m_storyClearUnlock.Add(_data2);
                            }
                        }

                        if (_eventMstData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS.ToString()))
                        {
                            var _ht = _eventMstData[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS.ToString()];
                            _tmpData.m_storyClearTerms = new List<EventStoryClearTerms>();
                            foreach (var _data in _ht.Values)
                            {
                                var _data2 = (EventStoryClearTerms)_data;
                                _tmpData.m_storyClearTerms.Add(_data2);
                            }
                        }
                    }
                }

                // Runs last because every derived list is built from the raw fields loaded above.
                _tmpData.UpdateTemporaryClientData();
            }
        }
    }

    /// <summary>
    /// Values match the integer config_type on the manager row. The loading code compares against 1
    /// and 2 directly.
    /// </summary>
    public enum ConfigType
    {
        NONE = 0,
        DRAMA = 1,
        SCORE = 2,
        THEATER = 3
    }

    /// <summary>
    /// Compared with the ranking_type of range rows. Only EVEMT_POINT and VOTE_POINT get reward
    /// lists.
    /// </summary>
    public enum RankingType
    {
        NONE = 0,
        EVEMT_POINT = 1,
        VOTE_POINT = 2,
        POPULARITY = 3
    }

    //Common--------

    public class Common
    {
        /// <summary>
        /// True only when the player-state flag is set and MasterStatus.IsActive accepts the cached
        /// manager at playerBasic.now(). Reading it can trigger a cache rebuild through
        /// GetInstance.
        /// </summary>
        public static bool isEventEnable { get {
                return Singleton < UserStatus >.GetInstance().playerState.eventEnableFlag && MasterStatus.IsActive(EventDataAccessor.TemporaryData.GetInstance().m_manager, Singleton<UserStatus>.GetInstance().playerBasic.now());
            } }

        /// <summary>
        /// Read straight from player state on every access. isFollowTime treats 0 as "no event".
        /// </summary>
        public static int eventMstID { get
            {
                return Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId;
            } }

        /// <summary>
        /// Logs its inputs, then returns true only when the event is not enabled, the id is
        /// non-zero, and MasterStatus.IsActiveEventFollow accepts the manager at the current time.
        /// </summary>
        public static bool isFollowTime {
            get {
                Debug.Log("isEventEnable = " + isEventEnable);
                Debug.Log("eventMstID = " + eventMstID);
                // This null guard covers only the diagnostic log. The return expression below
                // passes m_manager as is.
                if(EventDataAccessor.TemporaryData.GetInstance().m_manager != null)
                {
                    Debug.Log( "MasterStatus.IsActiveEventFollow = " + (MasterStatus.IsActiveEventFollow(EventDataAccessor.TemporaryData.GetInstance().m_manager, Singleton<UserStatus>.GetInstance().playerBasic.now())));
                }

                return (!isEventEnable && eventMstID != 0) && MasterStatus.IsActiveEventFollow(EventDataAccessor.TemporaryData.GetInstance().m_manager, Singleton<UserStatus>.GetInstance().playerBasic.now());
            }
        }

        /// <summary>
        /// Casts the manager's config_type. It reads m_manager directly, so a cache with no manager
        /// row cannot answer it.
        /// </summary>
        public static ConfigType configType { get { return (ConfigType)TemporaryData.GetInstance().m_manager.config_type; } }

        /// <summary>
        /// Returns the cached list object itself. Changes a caller makes to it change the cache
        /// until the next rebuild.
        /// </summary>
        public static List<EventDataAccessor.PointReward> GetPointRewardList()
        {
            return EventDataAccessor.TemporaryData.GetInstance().mc_pointRewardList;
        }

        /// <summary>
        /// Position of the last reward whose threshold the player's points reach. Example:
        /// thresholds 100, 300, 600 with 350 points fail at i = 2 and return 1. With 0 points it
        /// returns -1, with 700 points it returns 2, and an empty list gives -1.
        /// </summary>
        public static int UserReleasePointRewardsLastIndex { //just use less than next point
            get {
                List<EventDataAccessor.PointReward> list = GetPointRewardList();
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (!list[i].IsTermsMeet(UserEventPoint))
                        {
                            return i - 1;
                        }
                    }
                    return list.Count - 1;
                }
                return -1;
            } 
        }

        /// <summary>
        /// Returns the entry just after the last reached one, or null once every reward is reached.
        /// Example: thresholds 100, 300, 600 with 350 points return the 600pt reward.
        /// </summary>
        public static EventDataAccessor.PointReward GetNextPointReward()
        {
            int releasedRewardIndex = UserReleasePointRewardsLastIndex;
            List<EventDataAccessor.PointReward> list = GetPointRewardList();
            if (list != null && list.Count > releasedRewardIndex + 1)
            {
                return list[releasedRewardIndex + 1];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// True when the list is non-empty, which depends on the flag-based clearing in
        /// UpdateTemporaryClientData.
        /// </summary>
        public static bool isEnableRanking { get { return (GetRankingRewardList().Count != 0); } }

        public static List<EventDataAccessor.RankingReward> GetRankingRewardList()
        {
            return EventDataAccessor.TemporaryData.GetInstance().mc_rankingRewardList;
        }

        /// <summary>
        /// Read directly from player state; nothing in the cache affects it.
        /// </summary>
        public static int EventRankingShowIndex { get { return Singleton<UserStatus>.GetInstance().playerState.eventRankingShowIndex; } }

        public static bool isEnableVoteRanking { get { return (GetVoteRankingRewardList().Count != 0); } }

        public static List<EventDataAccessor.RankingReward> GetVoteRankingRewardList()
        {
            return EventDataAccessor.TemporaryData.GetInstance().mc_voteRankingRewardList;
        }

        /// <summary>
        /// Multiplier for a clear rank, taken from the battle config for SCORE and the story config
        /// for DRAMA. ClearType.NO maps to the d-rank field. Other ranks and other event types
        /// return 1. The decimal master value is cast to float.
        /// </summary>
        public static float ClearRank2BonusRatio(MusicalData.ClearType rank)
        {
            decimal point = 1;
            // Each case reads m_battleConfig without a null check, so the SCORE branch expects
            // that row to have been loaded.
            if (configType == ConfigType.SCORE)
            {
                switch (rank)
                {
                    case MusicalData.ClearType.S:
                        point = TemporaryData.GetInstance().m_battleConfig.point_rank_s_magni;
                        break;
                    case MusicalData.ClearType.A:
                        point = TemporaryData.GetInstance().m_battleConfig.point_rank_a_magni;
                        break;
                    case MusicalData.ClearType.B:
                        point = TemporaryData.GetInstance().m_battleConfig.point_rank_b_magni;
                        break;
                    case MusicalData.ClearType.C:
                        point = TemporaryData.GetInstance().m_battleConfig.point_rank_c_magni;
                        break;
                    case MusicalData.ClearType.NO:
                        point = TemporaryData.GetInstance().m_battleConfig.point_rank_d_magni;
                        break;
                    default:
                        break;
                }
            }
            else if (configType == ConfigType.DRAMA)
            {
                switch (rank)
                {
                    case MusicalData.ClearType.S:
                        point = TemporaryData.GetInstance().m_storyConfig.point_rank_s_magni;
                        break;
                    case MusicalData.ClearType.A:
                        point = TemporaryData.GetInstance().m_storyConfig.point_rank_a_magni;
                        break;
                    case MusicalData.ClearType.B:
                        point = TemporaryData.GetInstance().m_storyConfig.point_rank_b_magni;
                        break;
                    case MusicalData.ClearType.C:
                        point = TemporaryData.GetInstance().m_storyConfig.point_rank_c_magni;
                        break;
                    case MusicalData.ClearType.NO:
                        point = TemporaryData.GetInstance().m_storyConfig.point_rank_d_magni;
                        break;
                    default:
                        break;
                }
            }

                return (float)point;
        }


        /// <summary>
        /// The player's accumulated event point total. The release-index properties compare
        /// thresholds against it.
        /// </summary>
        public static int UserEventPoint { get { 
                return Singleton<UserStatus>.GetInstance().playerState.eventPoint; } }

        /// <summary>
        /// Points added by the most recent musical result, not the running total.
        /// </summary>
        public static int UserNowEventPoint { get { 
                return Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventPoint; } }

        //EventPointBonusItem

        public static bool isPointBonusItemEnable { get { return (PointBonusItemAssetMstID != 0); } } 

        /// <summary>
        /// Non-zero only for DRAMA events, matching the only branch that assigns
        /// mc_pointBonusItemAssetId.
        /// </summary>
        public static int PointBonusItemAssetMstID { get {
                if (configType == ConfigType.DRAMA)
                {
                    return TemporaryData.GetInstance().mc_pointBonusItemAssetId;
                }
                else
                {
                    return 0;
                } } }

        /// <summary>
        /// Player's stock of the bonus item, looked up by its asset id. It is 0 when the event has
        /// no bonus item.
        /// </summary>
        public static int UserPointBonusItemNum
        {
            get
            {
                if (isPointBonusItemEnable)
                {
                    return Singleton<UserStatus>.GetInstance().GetItemStockNumByMstId(PointBonusItemAssetMstID);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Scans every boost row and keeps the point value of the last row whose id matches. With
        /// no match, or when the table was never loaded (a warning is logged), it returns 0.
        /// </summary>
        public static float GetEventPointBoost(int _boostGroupId)
        {
            float point = 0.0f;
            if (TemporaryData.GetInstance().m_pointBoostManager == null)
            {
                Debug.LogWarning("EventDataAccessor:pointBoostManager is NULL");
            }
            else
            {
                foreach (var boostData in TemporaryData.GetInstance().m_pointBoostManager)
                {
                    if (_boostGroupId == boostData.id)
                    {
                        point = boostData.point;
                    }
                }
            }

            return point;
        }

        /// <summary>
        /// Same scan as GetEventPointBoost, but it reads the ticket value.
        /// </summary>
        public static float GetEventTicketBoost(int _boostGroupId)
        {
            float ticket = 0.0f;
            if (TemporaryData.GetInstance().m_pointBoostManager == null)
            {
                Debug.LogWarning("EventDataAccessor:pointBoostManager is NULL");
            }
            else
            {
                foreach (var boostData in TemporaryData.GetInstance().m_pointBoostManager)
                {
                    if (_boostGroupId == boostData.id)
                    {
                        ticket = boostData.ticket;
                    }
                }
            }

            return ticket;
        }

        /// <summary>
        /// Returns null while the event is not enabled. Otherwise it returns the first card row for
        /// the current event id whose card_mst_id matches, or null when there is none.
        /// </summary>
        public static EventSpecialEffectCard GetEventSpecialEffectCard(int _cardMstId)
        {
            if (!isEventEnable)
            {
                return null;
            }

            if (TemporaryData.GetInstance().m_specialEffectCard == null)
            {
                Debug.LogWarning("EventDataAccessor:specialEffectCard is NULL");
            }
            else
            {
                foreach (var item in TemporaryData.GetInstance().m_specialEffectCard)
                {
                    if (item.manager_mst_id != eventMstID)
                    {
                        continue;
                    }

                    if (item.card_mst_id == _cardMstId)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

                /// <summary>
                /// point_magni of the matching card, or 0 when the event is disabled or the card
                /// has no row for this event.
                /// </summary>
                public static float GetEventSpecialEffectCardPointMagni(int _cardMstId)
                {
                    if (!isEventEnable)
                    {
                        return 0.0f;
                    }

                    var card = GetEventSpecialEffectCard(_cardMstId);
                    if (card != null)
                    {
                        return card.point_magni;
                    }

                    return 0.0f;
                }

                /// <summary>
                /// ticket_magni of the matching card, or 0 under the same conditions as the point
                /// version.
                /// </summary>
                public static float GetEventSpecialEffectCardTicketMagni(int _cardMstId)
        {
            if (!isEventEnable)
            {
                return 0.0f;
            }

            var card = GetEventSpecialEffectCard(_cardMstId);
            if (card != null)
            {
                return card.ticket_magni;
            }

            return 0.0f;
        }

                /// <summary>
                /// Uses the first event musical group id in the player's list and fetches its
                /// master row. It is null when the player has no event group.
                /// </summary>
                public static MasterData.PerformMusicalGroup TargetMusicalMst
        {
            get {
                List<int> list = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.EVENT, null);
                if (list.Count > 0)
                {
                    return Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(list[0]);
                }
                else
                {
                    Debug.Log("TargetMusicalMst : Perfoem Musical Group Not Found.");
                    return null;
                }
            }
        }

                public static int TargetMusicalCurrentId
        {
            get {
                // TargetMusicalMst is null when the player has no event musical group; the id is
                // then 0.
                var targetMst = TargetMusicalMst;
                if (targetMst == null)
                {
                    return 0;
                }
                // Takes the EASY-rank game data for that group and returns the first entry's
                // mm_mstID, or 0 when there is none.
                var rankList = Singleton<UserStatus>.GetInstance().GetMusicalGameDataByGrpRank(targetMst.group_mst_id, MusicalData.Rank.EASY);
                if (rankList.Count > 0)
                {
                    return rankList[0].mm_mstID;
                }
                else
                {
                    return 0;
                }
            }
        }

                /// <summary>
                /// True when the group id is in the player's event group list, whatever the event
                /// type.
                /// </summary>
                public static bool CheckEventMusicalByMusicalGroupId(int _musicalGroupId)
        {
            List<int> list = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.EVENT, null);
            return list.Contains(_musicalGroupId);
        }
    }


    //SCORE--------

    public class Score
    {
        //Event Ticket

            public static AssetData.Asset EventTicketAsset { get {
                // Built fresh on each read: asset type 17, the current event id as asset id, and
                // the player's ticket count as amount.
                return new AssetData.Asset(17, EventDataAccessor.Common.eventMstID, UserTicketNum);
            } }

                /// <summary>
                /// Joins the fixed prefix with Utill's per-event suffix, which is the decimal event
                /// id. Example: event 12 gives "item_s_event_12".
                /// </summary>
                public static string EventTicketNoFrameIconName {
                    get {
                        return "item_s_event_" + EventDataAccessor.Utill.ManagerMstID2TicketIconNamePrefix(EventDataAccessor.Common.eventMstID);
                    }
                }

                /// <summary>
                /// Ticket count from player state; EventTicketAsset uses it as the asset amount.
                /// </summary>
                public static int UserTicketNum { get {
                        return Singleton<UserStatus>.GetInstance().playerState.eventTicketNum;
                    } }

        /// <summary>
        /// Maps character ids 1 through 7 to their event points, using 0 for characters missing
        /// from the list. Example: only character 3 with 40 points gives {1:0, 2:0, 3:40, ...,
        /// 7:0}. Returns null when player state has no character list.
        /// </summary>
        public static Dictionary<CharacterData.ID, int> UserVotePointByChara
        {
            get {
                List<CharacterData> list = Singleton<UserStatus>.GetInstance().playerState.eventCharacterList;
                if (list == null)
                {
                    return null;
                }
                 
                Dictionary<CharacterData.ID, int> dictionary = new Dictionary<CharacterData.ID, int>();
                for (int i = 1; i < 8; i++)
                {
                    var cData = list.Find(item => item.characterId == i);
                    int point = 0;
                    if (cData != null)
                    {
                        point = cData.eventPoint;
                    }

                    dictionary.Add((CharacterData.ID)i, point);
                }

                return dictionary;
            }
        }

                    /// <summary>
                    /// Returns 0 for non-SCORE events, the battle config multiplier for orders 1 to
                    /// 4, and 1 for any other order. This differs from ClearRank2BonusRatio, which
                    /// returns 1 outside its configs.
                    /// </summary>
                    public static float MusicalOrder2BonusRatio(int order)
        {
            if (EventDataAccessor.Common.configType != ConfigType.SCORE)
            {
                return 0.0f;
            }

            decimal point = 1;
            switch (order)
            {
                case 1:
                    point = TemporaryData.GetInstance().m_battleConfig.point_ranking_1_magni;
                    break;

                case 2:
                    point = TemporaryData.GetInstance().m_battleConfig.point_ranking_2_magni;
                    break;

                case 3:
                    point = TemporaryData.GetInstance().m_battleConfig.point_ranking_3_magni;
                    break;

                case 4:
                    point = TemporaryData.GetInstance().m_battleConfig.point_ranking_4_magni;
                    break;

                default:
                    break;
            }

            return (float)point;
        }

                /// <summary>
                /// Fixed value of 10, with no master or player lookup.
                /// </summary>
                public static int MatchingStartCountdownTime
        {
            get {
                return 10;
            }
        }

                /// <summary>
                /// Battle order from the last musical result, the same kind of value
                /// MusicalOrder2BonusRatio takes.
                /// </summary>
                public static int UserNowOrder
        {
            get {
                return Singleton<UserStatus>.GetInstance().musicalFinishResult.battleOrder;
            }
        }

                /// <summary>
                /// True only for an enabled SCORE event whose battle config sets
                /// active_musical_random_flg.
                /// </summary>
                public static bool IsOpenRandomEvent()
        {
            bool flag = false;

            if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == ConfigType.SCORE)
            {
                flag = EventDataAccessor.TemporaryData.GetInstance().m_battleConfig.active_musical_random_flg;
            }

            return flag;
        }

                /// <summary>
                /// Returns the choice stored on the cache, or 0 when the event is not an enabled
                /// SCORE event. A cache rebuild also resets the stored value to 0.
                /// </summary>
                public static int GetRandomMusicalMstId()
        {
            int mstId = 0;

            if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == ConfigType.SCORE)
            {
                EventDataAccessor.TemporaryData temporaryData = EventDataAccessor.TemporaryData.GetInstance();
                mstId = temporaryData.m_selectedRandomMstId;
            }
            return mstId;
        }

               /// <summary>
               /// Writes are ignored unless the event is an enabled SCORE event, so
               /// GetRandomMusicalMstId keeps returning 0 in that case.
               /// </summary>
               public static void SetRandomMusicalMstId(int _masterId)
        {
            if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == ConfigType.SCORE)
            {
                EventDataAccessor.TemporaryData temporaryData = EventDataAccessor.TemporaryData.GetInstance();
                temporaryData.m_selectedRandomMstId = _masterId;
            }
        }

               /// <summary>
               /// Reads the same flag as IsOpenRandomEvent, but checks only the config type and not
               /// isEventEnable.
               /// </summary>
               public static bool IsRandom()
        {
            bool flag = false;
            if (EventDataAccessor.Common.configType == ConfigType.SCORE)
            {
                flag = EventDataAccessor.TemporaryData.GetInstance().m_battleConfig.active_musical_random_flg;
            }

            return flag;
        }

        /// <summary>
        /// Jacket asset name from the battle config. It is an empty string for non-SCORE events.
        /// </summary>
        public static string GetRandomJacketName()
        {
            string jacketName = string.Empty;

            if (EventDataAccessor.Common.configType == ConfigType.SCORE)
            {
                jacketName = EventDataAccessor.TemporaryData.GetInstance().m_battleConfig.random_jacket_unityasset;
            }
            return jacketName;
        }
    }

    //DRAMA--------

    public class Drama
    {
        
        /// <summary>
        /// Returns 0 outside DRAMA events. Otherwise it returns 1, or point_special_magni when the
        /// musical data is flagged mm_isHitEvent. A null argument gives 1.
        /// </summary>
        public static float MusicalMstId2BonusRatio(MusicalGameData _mgd)
        {
            if (EventDataAccessor.Common.configType != ConfigType.DRAMA)
            {
                return 0.0f;
            }

            decimal point = 1;
            if (_mgd != null && _mgd.mm_isHitEvent)
            {
                point = TemporaryData.GetInstance().m_storyConfig.point_special_magni;
            }

            return (float)point;
        }

        /// <summary>
        /// Returns the cached list itself, which is empty for events other than DRAMA.
        /// </summary>
        public static List<EventDataAccessor.StoryContents> GetStoryContentsList()
        {
            return EventDataAccessor.TemporaryData.GetInstance().mc_storyContentsList;
        }

        /// <summary>
        /// Same walk as UserReleasePointRewardsLastIndex, using story point thresholds. Example:
        /// thresholds 0, 500, 1500 with 800 points return 1, and an empty list returns -1.
        /// </summary>
        public static int UserReleaseStoryContentsLastIndex
        { //just use less than next point
            get
            {
                List<EventDataAccessor.StoryContents> list = GetStoryContentsList();
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (!list[i].IsTermsMeet(EventDataAccessor.Common.UserEventPoint))
                        {
                            return i - 1;
                        }
                    }
                    return list.Count - 1;
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns the first story entry whose threshold is not yet reached, or null when all are
        /// reached.
        /// </summary>
        public static EventDataAccessor.StoryContents GetNextStoryContents()
        {
            int releasedRewardIndex = UserReleaseStoryContentsLastIndex;
            List<EventDataAccessor.StoryContents> list = GetStoryContentsList();
            if (list != null && list.Count > releasedRewardIndex + 1)
            {
                return list[releasedRewardIndex + 1];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// First checks the event story contents record: one with newFlg false counts as read.
        /// Otherwise it searches the event drama chapters for the episode whose id equals
        /// story_event_mst_id, and answers from the first chapter that has it by whether readCount
        /// is above 0. Returns false if neither source knows the story.
        /// </summary>
        public static bool IsUserReadStory(EventDataAccessor.StoryContents story)
        {
            DramaData.EventStory pES = Singleton<UserStatus>.GetInstance().eventStoryContents;
            if (pES != null && pES.contents != null)
            {
                DramaData.EventStory.Contents contents = pES.contents.Find(item => item.contentsId == story.eventStoryContentsMstID);
                if (contents != null && contents.newFlg == false)
                {
                    return true;
                }
            }

            if (Singleton<UserStatus>.GetInstance().dramaList != null && Singleton<UserStatus>.GetInstance().dramaList.EventDrama != null)
            {
                DramaData.EpisodeData data = null;
                foreach (DramaData.ChapterData chapter in Singleton<UserStatus>.GetInstance().dramaList.EventDrama)
                {
                    data = chapter.Episode.Find(item => item.id == story.story_event_mst_id);
                    if (data != null)
                    {
                        return (data.readCount > 0);
                    }
                }
            }

            return false;
        }
    }

    // common ------

    public interface RewardIF
    {
        /// <summary>
        /// Point and story rewards pass the player's point total. Ranking rewards pass a rank.
        /// </summary>
        bool IsTermsMeet(int num);

        string GetRewardTermsLabel();

        List<AssetData.Asset> GetRewardList();
    }

    /// <summary>
    /// Reward granted at a point threshold. After UpdateTemporaryClientData, index is the entry's
    /// position in the sorted list.
    /// </summary>
    public class PointReward : EventDataAccessor.RewardIF
    {
        public int index;
        public int point_range;
        public List<AssetData.Asset> rewardList;

        public bool IsTermsMeet(int num)
        {
            // Inclusive, so exactly 100 points meets a 100 threshold.
            return point_range <= num;
        }

        public string GetRewardTermsLabel()
        {
            // Example: a threshold of 300 gives "300pt".
            return (point_range + "pt");
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }

    /// <summary>
    /// Reward for a rank band. high_range holds rank_max and low_range holds rank_min from the
    /// master row.
    /// </summary>
    public class RankingReward: EventDataAccessor.RewardIF
    {
        public int index;
        public int high_range;
        public int low_range;
        public List<AssetData.Asset> rewardList;

        public bool IsTermsMeet(int num)
        {
            // Both ends are inclusive. Example: with low 11 and high 50, ranks 11 and 50 meet the
            // band and 51 does not.
            return (high_range >= num && num >= low_range);
        }

        public string GetRewardTermsLabel()
        {
            // Low bound first, then the high bound, then a fixed suffix. Example: "11～50" followed
            // by that suffix.
            return (low_range + "～" + high_range + "名");
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }

    }

    public class StoryContents : EventDataAccessor.RewardIF
    {
        public int eventStoryContentsMstID;
        public int index;
        public int point_range;
        public int unlock_drama_mst_id;
        public int story_event_mst_id;
        /// <summary>
        /// Initialized here so entries whose terms row has no 3013 slots still expose an empty
        /// list.
        /// </summary>
        public List<int> term_story_event_mst_id = new List<int>();
        /// <summary>
        /// Initialized so entries without a clear reward row still have an empty list. The
        /// completion reward step appends to it.
        /// </summary>
        public List<AssetData.Asset> rewardList = new List<AssetData.Asset>();

        /// <summary>
        /// Looks the master row up on each access, using story_event_mst_id.
        /// </summary>
        public MasterData.StoryEvent story_event {
            get { return Singleton<MasterStatus>.GetInstance().GetStoryEvent(story_event_mst_id); }
        }
        
        public bool IsTermsMeet(int num)
        {
            // Same inclusive point check as PointReward.
            return point_range <= num;
        }

    public string GetRewardTermsLabel()
        {
            // Fixed text, the same for every story entry, whatever its threshold.
            return ("觀看最終劇情");
        }
        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }

    }
    
    public class TicketData
    {
        public string aliasName;
        public string iconNameF;
        public string iconName;
    }


    public class Utill
    {
        /// <summary>
        /// Manager MST_ID 2 ticket icon prefix.
        /// </summary>
        /// <returns>The name of the manager M st I d2 ticket iconname prefix.</returns>
        /// <param name="mstId">ID to M st.</param>
        public static string ManagerMstID2TicketIconNamePrefix(int mstId)
        {
            // The prefix is just the decimal id, so EventTicketNoFrameIconName ends with the event
            // id.
            return mstId.ToString();
        }

        /// <summary>
        /// Only calls GetInstance, which rebuilds only when the cache is stale. It does not force a
        /// reload the way ClearTemporaryData does.
        /// </summary>
        public static void UpdateTemporaryData()
        {
            EventDataAccessor.TemporaryData.GetInstance();
        }

        // Clear local saved data, this enables you to retrieve data on master updates
        public static void ClearTemporaryData()
        {
            // Only drops the reference; the reload happens lazily on the next accessor call.
            EventDataAccessor.TemporaryData.Clear();
        }
    }
}
