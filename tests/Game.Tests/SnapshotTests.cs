// The camera and the wallpaper: Home's camera button opens WebCamTest, whose snapshot is saved serialized
// (BinaryFormatter, ARSO.ari); Home's wallpaper button then shows it. Before any snapshot the button finds no file
// and Home goes on with its card background.
using System.IO;
using UnityEngine;
using Xunit;
using static TitleTests;

public class SnapshotTests
{
	const string Key = "home_prefs_key_wallpaper";

	[Fact]
	public void ASnapshotBecomesTheWallpaperAndNoneBeforeIsRead()
	{
		CardFlow.StarterCastIn("Home", "home_scene/index");
		Frames.Step(60);
		Frames.Tap("OnClickWallpaper");
		Frames.Step(120);
		Assert.Equal(0, PlayerPrefs.GetInt(Key, 0));

		Frames.Tap("OnClickCamera");
		Assert.True(Frames.StepUntil(() => Find<WebCamTestBaseMain>() != null && !CardFlow.Requests.GetIsRequesting()));
		Frames.Step(60);
		Frames.Tap("OnClickSnap");
		Transform panel = Find<WebCamTestBaseMain>().transform.Find("UIPanel");
		Assert.True(Frames.StepUntil(() => panel.gameObject.activeSelf && File.Exists(Path.Combine(Application.persistentDataPath, "ARSO.ari"))));
		Frames.Tap("OnClickReturn");
		Assert.True(Frames.StepUntil(() => Find<HomeBaseMain>() != null));
		Frames.Step(60);
		Frames.Tap("OnClickWallpaper");
		Assert.True(Frames.StepUntil(() => PlayerPrefs.GetInt(Key, 0) == 1));
		Assert.NotNull(Find<HomeBaseMain>().transform.Find("BgPanel/HomeCardBase/WallpaperTex").GetComponent<UITexture>().mainTexture);
	}
}
