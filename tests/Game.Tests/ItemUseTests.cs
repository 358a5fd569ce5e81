// J36 item use: an AP drink used through the game's item use dialog (ItemUseDialogCtrl, which the song select opens
// when AP runs short) against the server stand-in, which keeps the item screen's rule that a drink is used only while
// AP is below its maximum and gives its value in percent of the maximum. The item screen itself (ItemSelect) has no
// way in: no scene loads it, and its test login asks the Tellarel plugin before the plugin has started.
using UnityEngine;
using Xunit;
using static CardFlow;

public class ItemUseTests
{
	[Fact]
	public void AnApDrinkRefillsTheApASongTook()
	{
		CardFlow.Home(character: 1);
		CardFlow.PlaySong();   // 10 of the 20 AP
		Assert.Equal(1, CardFlow.Status.GetItemStockNumByType(ItemData.TYPE.HEAL));

		ItemUseDialogCtrl dialog = new GameObject("ItemUseDialog").AddComponent<ItemUseDialogCtrl>();
		bool closed = false;
		dialog.Open("ＡＰ恢復", "要使用ＡＰ恢復藥嗎？", "ＡＰ恢復了！", ItemData.TYPE.HEAL, () => closed = true);
		int from = GameServerProcess.Lines().Length;
		dialog.OnClickUse();
		Assert.True(Frames.StepUntil(() => dialog.IsUse));
		Assert.Single(GameServerProcess.Calls("item_data/use_item", from));
		Assert.Equal(10 + 20, CardFlow.Status.playerState.Sp);   // all of the maximum, past it
		Assert.Equal(0, CardFlow.Status.GetItemStockNumByType(ItemData.TYPE.HEAL));
		dialog.OnClickOk();
		Assert.True(closed);
	}

	[Fact]
	public void ItemsAreUsedOnlyWhileTheyHelpAndWhileTheyAreHeld()
	{
		CardFlow.Home();
		foreach (int item in new[] { 2001, 2002, 3001 })   // AP is full; none held; a ticket is for the gacha
		{
			int from = GameServerProcess.Lines().Length;
			Requests.RequestOrderUseItem(item, 1, true);
			CardFlow.Refused("item_data/use_item", from);
		}
		Assert.Equal(20, CardFlow.State().Sp);
	}
}
