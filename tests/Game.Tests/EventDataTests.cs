// The lists EventDataAccessor builds from the event masters (as MasterManager stores them in
// MasterStatus) for the player's current event, which the event top and the event rewards screen show.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static MasterData;
using Type = MasterManager.MASTER_TYPE;

public class EventDataTests
{
	const int Event = 5;
	const string Open = "2015-01-01 00:00:00", Close = "2037-12-31 23:59:59";

	static void Row(Type type, object row) { Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(type, row); }

	// The player in event 5, a story event (config type 1) with two chapters listed out of order, each with its own
	// clear reward, and a complete reward; its rankings: an event point ranking, and a vote ranking, which a story
	// event never shows.
	static void StoryEvent(bool rankingShown)
	{
		Frames.Reset();
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		EventDataAccessor.Utill.ClearTemporaryData();
		Singleton<UserStatus>.GetInstance().playerState = new PlayerData.State { eventMangerMstId = Event, eventEnableFlag = true, eventPoint = 150 };

		Row(Type.EVENT_MANAGER, new EventManager { id = Event, config_type = 1, config_mst_id = 50, active_flg = true, start_date = Open, end_date = Close, follow_date = Close });
		Row(Type.EVENT_STORY_CONFIG, new EventStoryConfig { id = 50, complete_reward_mst_id = 900, active_ranking_flg = rankingShown, active_flg = true });
		Row(Type.EVENT_STORY_CONTENTS, new EventStoryContents { id = 501, config_mst_id = 50, index = 20, clear_reward_mst_id = 902, clear_terms_mst_id = 702, clear_unlock_mst_id = 802 });
		Row(Type.EVENT_STORY_CONTENTS, new EventStoryContents { id = 502, config_mst_id = 50, index = 10, clear_reward_mst_id = 901, clear_terms_mst_id = 701, clear_unlock_mst_id = 801 });
		Row(Type.EVENT_STORY_CONTENTS, new EventStoryContents { id = 601, config_mst_id = 60, index = 1, clear_reward_mst_id = 901 });   // another event's
		Row(Type.EVENT_STORY_CLEAR_REWARD, new EventStoryClearReward { id = 901, asset_type_1 = (int)AssetData.TYPE.ITEM, asset_id_1 = 1002, asset_num_1 = 10 });
		Row(Type.EVENT_STORY_CLEAR_REWARD, new EventStoryClearReward { id = 902, asset_type_1 = (int)AssetData.TYPE.GACHA, asset_num_1 = 100, asset_type_3 = (int)AssetData.TYPE.CARD, asset_id_3 = 10101, asset_num_3 = 1 });
		Row(Type.EVENT_STORY_CLEAR_REWARD, new EventStoryClearReward { id = 900, asset_type_1 = (int)AssetData.TYPE.AVATAR, asset_id_1 = 1002, asset_num_1 = 1 });
		Row(Type.EVENT_STORY_CLEAR_TERMS, new EventStoryClearTerms { terms_mst_id = 701, type_1 = 9000, value_1 = 0 });
		Row(Type.EVENT_STORY_CLEAR_TERMS, new EventStoryClearTerms { terms_mst_id = 702, type_1 = 9000, value_1 = 300, type_2 = 3013, value_2 = 1 });
		Row(Type.EVENT_STORY_CLEAR_UNLOCK, new EventStoryClearUnlock { terms_mst_id = 801, type_1 = 3003, value_1 = 1 });
		Row(Type.EVENT_STORY_CLEAR_UNLOCK, new EventStoryClearUnlock { terms_mst_id = 802, type_1 = 3003, value_1 = 2 });
		Row(Type.EVENT_POINT_REWARD_DROP, new EventPointRewardDrop { id = 1, manager_mst_id = Event, index = 2, point_range = 200, reward_item_mst_id = 11 });
		Row(Type.EVENT_POINT_REWARD_DROP, new EventPointRewardDrop { id = 2, manager_mst_id = Event, index = 1, point_range = 100, reward_item_mst_id = 11 });
		Row(Type.EVENT_POINT_REWARD_ITEM, new EventPointRewardItem { id = 11, asset_type_1 = (int)AssetData.TYPE.MONEY, asset_num_1 = 500 });
		Row(Type.EVENT_RANKING_REWARD_RANGE, new EventRankingRewardRange { id = 1, manager_mst_id = Event, ranking_type = 1, index = 1, rank_min = 1, rank_max = 10, reward_item_mst_id = 21 });
		Row(Type.EVENT_RANKING_REWARD_RANGE, new EventRankingRewardRange { id = 2, manager_mst_id = Event, ranking_type = 2, index = 1, rank_min = 1, rank_max = 10, reward_item_mst_id = 21 });
		Row(Type.EVENT_RANKING_REWARD_ITEM, new EventRankingRewardItem { id = 21, asset_type_1 = (int)AssetData.TYPE.ITEM, asset_id_1 = 1002, asset_num_1 = 50 });
		Row(Type.EVENT_RANKING_REWARD_AGREE, new EventRankingRewardAgree { id = 1 });
	}

	static string Assets(List<AssetData.Asset> list)
	{
		return string.Join(",", list.Select(a => (AssetData.TYPE)a.assetType + ":" + a.assetId + "x" + a.assetNum));
	}

	// Each chapter, in the order of its index, lists its own clear reward; the last one the complete reward too.
	[Fact]
	public void StoryChaptersListTheirOwnClearRewardsAndTheLastTheCompleteReward()
	{
		StoryEvent(false);
		List<EventDataAccessor.StoryContents> chapters = EventDataAccessor.Drama.GetStoryContentsList();

		Assert.Equal(new[] { 502, 501 }, chapters.Select(c => c.eventStoryContentsMstID));
		Assert.Equal(new[] { 0, 1 }, chapters.Select(c => c.index));
		Assert.Equal("ITEM:1002x10", Assets(chapters[0].GetRewardList()));
		Assert.Equal("GACHA:0x100,CARD:10101x1,AVATAR:1002x1", Assets(chapters[1].GetRewardList()));
		// what opens each chapter: its points, the stories to have read first, the story it opens
		Assert.Equal(new[] { 0, 300 }, chapters.Select(c => c.point_range));
		Assert.Equal(new[] { 1 }, chapters[1].term_story_event_mst_id);
		Assert.Equal(new[] { 1, 2 }, chapters.Select(c => c.story_event_mst_id));
		// 150 points reach the first chapter only
		Assert.Equal(0, EventDataAccessor.Drama.UserReleaseStoryContentsLastIndex);
		Assert.Same(chapters[1], EventDataAccessor.Drama.GetNextStoryContents());
	}

	// The point rewards are in the order of their points; a story event shows its own ranking's rewards only when
	// its config says so, and never a vote ranking.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PointRewardsAreInOrderAndAStoryEventsRankingFollowsItsConfig(bool rankingShown)
	{
		StoryEvent(rankingShown);
		Assert.Equal(new[] { 100, 200 }, EventDataAccessor.Common.GetPointRewardList().Select(r => r.point_range));
		Assert.Equal("MONEY:0x500", Assets(EventDataAccessor.Common.GetPointRewardList()[0].GetRewardList()));
		Assert.Equal(0, EventDataAccessor.Common.UserReleasePointRewardsLastIndex);
		Assert.Equal(200, EventDataAccessor.Common.GetNextPointReward().point_range);

		Assert.Equal(rankingShown, EventDataAccessor.Common.isEnableRanking);
		Assert.False(EventDataAccessor.Common.isEnableVoteRanking);
		if (rankingShown)
		{
			EventDataAccessor.RankingReward top = Assert.Single(EventDataAccessor.Common.GetRankingRewardList());
			Assert.Equal("1～10名", top.GetRewardTermsLabel());
			Assert.True(top.IsTermsMeet(10) && !top.IsTermsMeet(11));
			Assert.Equal("ITEM:1002x50", Assets(top.GetRewardList()));
		}
	}
}
