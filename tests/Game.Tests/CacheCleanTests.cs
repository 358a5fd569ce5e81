// Cache repair on the title: through the Player's start, the server stand-in and taps.
using UnityEngine;
using Xunit;
using static TitleTests;

public class CacheCleanTests
{
	[Fact]
	public void CleanCacheDropsTheSavedMastersAndBootsAgain()
	{
		PlayerAt(PlayerData.TutorialMainID.NONE);
		System.Func<string> versions = () => PreviewLabs.PlayerPrefs.GetString("MasterRecodeInClientValues_" + (int)MasterManager.MASTER_TYPE.VERSION_MASTER);
		Assert.NotEqual("", versions());
		Frames.Tap("OnClickCleanCache");
		SystemDialogBase ask = Find<TitleController>().m_CleanCache;
		Assert.True(ask.gameObject.activeInHierarchy);
		Frames.Answer();
		Assert.True(Frames.StepUntil(() => SystemDialogController.GetInstance().IsActiveDialog()));
		Assert.Equal("刪除快取", SystemDialogController.GetInstance().m_DialogTitleLabel.text);
		Assert.Null(Singleton<MasterStatus>.GetInstance().versionMasterList);
		Assert.Equal("", versions());
		Frames.Answer();
		Assert.True(Frames.StepUntil(() => Find<Boot>() != null));
		Assert.True(GameServerProcess.StepToTitle());   // the reboot comes back to the title, its masters fetched anew
	}
}
