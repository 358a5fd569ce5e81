// The album: reached from Home through the cast tree menu and the album top, as a user taps, with the starter cast
// and the whole box of gacha 4 owned: the owned cards are counted and shown, sorted by rarity (highest first) by the
// sort buttons, and a card's detail opened from the list.
using System.Linq;
using Xunit;
using static TitleTests;

public class AlbumTests
{
	[Fact]
	public void TheAlbumCountsTheOwnedCardsAndSortsThemByItsButtons()
	{
		CardFlow.PastTutorial(box: true);
		Frames.Tap("OnClickDCT");
		Assert.True(Frames.StepUntil(() => Find<CastTreeMenuController>() != null));
		Frames.Step(60);
		Frames.Tap("LoadLevelAlbum");
		Assert.True(Frames.StepUntil(() => Find<AlbumTopController>() != null));
		Frames.Step(60);
		Frames.Tap("OnClickCast");
		Assert.True(Frames.StepUntil(() => Find<ThumbnailBaseMain>() != null));
		Frames.Step(30);
		Assert.Equal("10/13", Device.Find("CompBase/NumLabel").GetComponent<UILabel>().text);   // 7 starters and the box's 3 of the 13
		Assert.True(Device.Find("ThumbnailPanel/0/Thumbnail_0") != null);

		Frames.Tap("OnValueChangeSortButton");   // by rarity
		Frames.Tap("OnClickSortDirectionButton");   // highest first
		Assert.Equal("依稀有度排列", Device.Find("SortModeBtn/Container/_Label").GetComponent<UILabel>().text);
		Frames.Tap("OnClickThumbnail", "ThumbnailPanel/0/Thumbnail_0");
		CardDetailDisp detail = null;
		Assert.True(Frames.StepUntil(() => (detail = UnityEngine.Object.FindObjectsOfType<CardDetailDisp>().FirstOrDefault(d => d.name.EndsWith("(Clone)"))) != null));
		Assert.Equal(10103, detail.DispCardData.mstId);   // the UR
	}
}
