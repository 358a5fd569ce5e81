// The cast tree: reached from Home's theatre button through the menu's story frame and its decide button, as a user
// taps, the character's tree laid out from the collection tree masters, its first cell unlocked from its footer's
// dialog; then the server stand-in's unlock rules: a cell needs a cell above it unlocked and its keys, which it takes;
// the unlocked rewards shown by the album top's voice list.
using Xunit;
using static TitleTests;

public class CastTreeTests
{
	[Fact]
	public void TheMenusStoryFrameOpensTheCastsTreeAndItsCellsUnlockInOrderForTheirKeys()
	{
		CardFlow.PastTutorial();
		Frames.Tap("OnClickDCT");
		Assert.True(Frames.StepUntil(() => Find<CastTreeMenuBaseMain>() != null));
		Frames.Step(60);
		Device.Line("@StoryFrame1");   // 朝日奈響也
		Frames.Step(60);
		Frames.Tap("OnClickDecide");
		Assert.True(Frames.StepUntil(() => Find<FolderTreeCellBaseMain>() != null && Device.Find("BackLayer/0_No.1") != null));   // its first cell
		Assert.Equal(3, CardFlow.Status.GetItemStockNumByType(ItemData.TYPE.TREE_KEY));

		RequestManager requests = CardFlow.Requests;
		CardFlow.Sent(() => requests.RequestCollectionTreeUnlock(1, 1, 2), "collectiontree/unlock", false);   // the cell above it is locked
		int at = GameServerProcess.Lines().Length;
		foreach (string line in new[] { "@BackLayer/0_No.1/CellBtnBase", "OnClickFooterButton", "@DecideBtnBase" })   // the cell, its keys given
		{
			Device.Line(line);
			Frames.Step(30);
		}
		Assert.True(CardFlow.Answered("collectiontree/unlock", at));
		CardFlow.Sent(() => requests.RequestCollectionTreeUnlock(1, 1, 1), "collectiontree/unlock", false);   // unlocked before
		CardFlow.Sent(() => requests.RequestCollectionTreeUnlock(1, 1, 2), "collectiontree/unlock", true);
		Assert.Equal(1, CardFlow.Status.GetItemStockNumByType(ItemData.TYPE.TREE_KEY));
		int from = GameServerProcess.Lines().Length;
		requests.RequestCollectionTreeUnlockList(true, true, true);
		Assert.True(CardFlow.Answered("collectiontree/user", from));
		Assert.Equal(2, CardFlow.Status.GetCollectionTreeAssetUserDataList().Count);

		// the rewards, from the album top's voice button: the unlocked voices shown, not covered
		Frames.Tap("OnClickReturn");
		Assert.True(Frames.StepUntil(() => Find<CastTreeMenuBaseMain>() != null));
		Frames.Step(60);
		Frames.Tap("LoadLevelAlbum");
		Assert.True(Frames.StepUntil(() => Find<AlbumTopController>() != null));
		Frames.Step(60);
		Frames.Tap("OnClickVoice");
		Assert.True(Frames.StepUntil(() => Find<RewardVoiceBasePanelMain>() != null && Device.Find("ListPanel/1/TitleLabel") != null));
		Assert.Equal("[000000]語音 No.2", Device.Find("ListPanel/1/TitleLabel").GetComponent<UILabel>().text);
		Assert.False(Device.Find("ListPanel/0/TitleLabel").transform.parent.Find("HideSpr").gameObject.activeSelf);
		Frames.Tap("OnClickCell", "ListBase/ListPanel/0");
	}
}
