// Item use: the item screen (ItemSelect) reached from Home by the common menu's items entry, as a user taps, an
// AP drink picked from its list and used (its confirmation's OK), the result shown in the result dialog; against the
// server stand-in, which keeps the item screen's rule that a drink is used only while AP is below its maximum and
// gives its value in percent of the maximum. The trophy screen by the menu's trophy entry.
using UnityEngine;
using Xunit;
using static CardFlow;
using static TitleTests;

public class ItemUseTests
{
	static void MenuEntry(string button)
	{
		Frames.Tap("OnClickEtcMenu");
		Frames.Step(30);
		Device.Line("@MenuDialogBase/" + button);
	}

	[Fact]
	public void AnApDrinkPickedFromTheItemScreenRefillsTheApASongTook()
	{
		CardFlow.PastTutorial();
		CardFlow.PlaySong();   // 10 of the 20 AP
		MenuEntry("BtnItemSelect");
		Assert.True(Frames.StepUntil(() => Find<ItemSelectMain>() != null));
		Frames.Step(60);
		Assert.Equal("ＡＰ恢復藥（１００%）", Device.Find("ListPanel/1/NameLabel").GetComponent<UILabel>().text);   // after the jewels
		Frames.Tap("OnClickItemFrame", "SelectBase/ItemListBase/ListPanel/1/Frame");
		Frames.Tap("OnClickUse");
		int from = GameServerProcess.Lines().Length;
		Frames.Answer();
		Assert.True(CardFlow.Answered("item_data/use_item", from));
		Assert.Equal(10 + 20, CardFlow.Status.playerState.Sp);   // all of the maximum, past it
		CommonDialogCtrl result = Find<ItemSelectMain>().m_resultDlgCtrl;
		Assert.True(Frames.StepUntil(() => result.gameObject.activeSelf));
		Assert.Equal("已使用道具。", result.transform.Find("DialogPanel/InfoDialogBase/TitleLabel").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheMenusTrophyEntryShowsTheTrophies()
	{
		CardFlow.PastTutorial();
		MenuEntry("BtnTrophy");
		Assert.True(Frames.StepUntil(() => Find<TrophyBaseCtrl>() != null));
		Assert.Equal("1", Device.Find("PlateBase_7/TargetBase/TargetLabel").GetComponent<UILabel>().text);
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
