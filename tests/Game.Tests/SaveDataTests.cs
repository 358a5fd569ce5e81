// Local save data: the options (OptionMenuData) saved in one run are what the next run reads back at Boot's start.
using System.Linq;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void OptionsSavedInOneRunAreReadInTheNext()
	{
		GameServerProcess.FirstRun();
		OptionMenuData options = Singleton<OptionMenuData>.GetInstance();
		Assert.True(options.swOnSignalPushNotification && options.swRhythmEffect.All(on => on));   // nothing saved: all on
		Assert.Equal(OptionMenuData.RhythmQuality.HIGH, options.typeRhythmQuality);
		options.swRhythmEffect[2] = false;
		options.numRhythmTimingOffset = -12;
		options.swOnSignalPushNotification = false;
		options.SaveData();

		GameServerProcess.NextRun();
		options = Singleton<OptionMenuData>.GetInstance();
		Assert.Equal(new[] { true, true, false }, options.swRhythmEffect);
		Assert.Equal(OptionMenuData.RhythmQuality.LOW, options.typeRhythmQuality);
		Assert.Equal(-12, options.numRhythmTimingOffset);
		Assert.False(options.swOnSignalPushNotification);
	}
}
