// Present box, friends, rankings: the lists those screens build with ScrollListBuilder: one cell
// per entry in order, the cell-setting delegates in their order and kept or dropped by their answer (the present
// box keeps its fill for the tab switch's rebuild and drops its fade-in), and the scroll to the player's own row.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScrollListBuilderTests
{
	// A vertical list 400 high with cells 100 apart, as the prefab holds it: its cell contents a hidden child.
	static ScrollListBuilder List()
	{
		Frames.Reset();
		GameObject go = new GameObject("ScrollListBuilderBase");
		go.transform.localPosition = new Vector3(0f, 50f, 0f);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.baseClipRegion = new Vector4(0f, 0f, 300f, 400f);
		go.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		GameObject contents = new GameObject("Contents");
		contents.transform.parent = go.transform;
		new GameObject("NameLabel").AddComponent<UILabel>().transform.parent = contents.transform;
		ScrollListBuilder list = go.AddComponent<ScrollListBuilder>();
		list.contents = contents.AddComponent<SystemCtrlObject>();
		list.listCellSize = new Vector2(100f, 100f);
		return list;
	}

	[Fact]
	public void CellsAreSetInitUpdateTermAndAKeptInitFillsTheRebuild()
	{
		ScrollListBuilder list = List();
		List<string> calls = new List<string>();
		int updates = 0;
		list.Build(10)
			.SetCellSettingInitDelegate(cells => { calls.Add("init" + cells.Count); cells.ForEach(c => c.Contents.AccessComponent<UILabel>("NameLabel").text = "row" + c.ContentsNo); return true; })
			.SetCellSettingUpdateDelegate(cells => { calls.Add("update"); return ++updates % 3 == 0; })
			.SetCellSettingTermDelegate(cells => { calls.Add("term" + list.IsInit); return false; });

		Assert.True(Frames.StepUntil(() => list.IsInit, 2));
		Frames.Step(3);
		Assert.Equal(new[] { "init10", "update", "update", "update", "termTrue" }, calls);
		Assert.Equal(Enumerable.Range(0, 10), list.CellList.Select(c => c.ContentsNo));
		Assert.Equal(Enumerable.Range(0, 10).Select(i => "row" + i), list.CellList.Select(c => c.Contents.AccessComponent<UILabel>("NameLabel").text));
		Assert.False(list.contents.gameObject.activeSelf);
		// the clip shows 4 cells; the cells from the top through one past the clip stay active
		Assert.Equal(Enumerable.Range(0, 10).Select(i => i <= 5), list.CellList.Select(c => c.gameObject.activeSelf));

		// the tab switch builds again: the kept init runs, the dropped term does not
		List<ScrollListBuilderObject> old = list.CellList;
		calls.Clear();
		list.Build(3);
		Assert.False(list.IsInit);
		Assert.True(Frames.StepUntil(() => list.IsInit, 2));
		Frames.Step(3);
		Assert.Equal(new[] { "init3", "update", "update", "update" }, calls);
		Assert.Equal(new[] { 0, 1, 2 }, list.CellList.Select(c => c.ContentsNo));
		Assert.All(old, c => Assert.True(c == null));
	}

	[Fact]
	public void ScrollingToARowNearTheEndStopsAtTheLastFullPage()
	{
		ScrollListBuilder list = List();
		UIPanel panel = list.GetComponent<UIPanel>();
		bool scrolled = false;
		// the ranking pages scroll to the player's own row once the cells are set
		list.Build(10).SetCellSettingTermDelegate(cells => { list.ToIndexScroll(8); scrolled = true; return false; });

		Assert.True(Frames.StepUntil(() => scrolled, 2));
		Frames.Step(60);
		// 10 rows of 100 in a clip of 400: row 6 is the furthest that can come to the top
		Assert.Equal(650f, list.transform.localPosition.y, 3);
		Assert.Equal(-600f, panel.clipOffset.y, 3);
		Assert.Equal(Enumerable.Range(0, 10).Select(i => i >= 6), list.CellList.Select(c => c.gameObject.activeSelf));
	}
}
