// Deck frame, card detail, event rewards, song rewards: a tab row of TabSwitchAction
// tabs under a TabButtonManager. The first tab is on at start; a tap on another switches the old one off and the
// new one on and tells the screen its index once; a tap on the current tab does nothing; a disabled tab (the card
// detail's evolved tab of a card that cannot evolve) ignores taps until it is enabled again.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TabSwitchTests
{
	static TabSwitchAction Tab(Transform row, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = row;
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>();
		for (int group = 0; group < 2; group++)
		{
			TweenPosition tp = go.AddComponent<TweenPosition>();
			tp.tweenGroup = group;
			tp.enabled = false;
		}
		foreach (string part in new[] { "Background", "Sprite" })
			new GameObject(part).AddComponent<UISprite>().transform.parent = go.transform;
		new GameObject("Label").AddComponent<UILabel>().transform.parent = go.transform;
		return go.AddComponent<TabSwitchAction>();
	}

	[Fact]
	public void TappedTabBecomesTheOnlyOneOnAndDisabledTabsIgnoreTaps()
	{
		Frames.Reset();
		GameObject row = new GameObject("ContainerTabs");
		TabButtonManager manager = row.AddComponent<TabButtonManager>();
		List<TabSwitchAction> tabs = new[] { "Tab0", "Tab1", "Tab2" }.Select(n => Tab(row.transform, n)).ToList();
		manager.m_tabSwitchActionList = tabs;
		List<int> shown = new List<int>();
		manager.switchEvent = shown.Add;
		System.Func<bool[]> on = () => tabs.Select(t => t.SwitchFlag).ToArray();
		System.Func<int, Color> labelColor = i => tabs[i].transform.Find("Sprite").GetComponent<UISprite>().color;

		Frames.Step(2);
		Assert.Equal(new[] { true, false, false }, on());
		Assert.Equal(new[] { 0 }, shown);

		tabs[2].SendMessage("OnClick");
		Assert.Equal(new[] { false, false, true }, on());
		Assert.Equal(new[] { 0, 2 }, shown);
		Assert.Equal(2, manager.GetCurrentTabIndex());
		Assert.Equal(tabs[2].activeLabelColor, labelColor(2));
		Assert.Equal(tabs[0].normalLabelColor, labelColor(0));

		tabs[2].SendMessage("OnClick");
		Assert.Equal(new[] { false, false, true }, on());
		Assert.Equal(new[] { 0, 2 }, shown);

		tabs[1].Disable(true);
		Assert.True(tabs[1].IsDisable());
		tabs[1].SendMessage("OnClick");
		Assert.Equal(new[] { false, false, true }, on());
		Assert.Equal(new[] { 0, 2 }, shown);

		tabs[1].Disable(false);
		Assert.False(tabs[1].IsDisable());
		tabs[1].SendMessage("OnClick");
		Assert.Equal(new[] { false, true, false }, on());
		Assert.Equal(new[] { 0, 2, 1 }, shown);
	}
}
