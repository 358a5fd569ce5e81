// Options: from Home the menu's option entry opens EtcMenu on its option panel. A volume slider moved, a mute
// toggled and a switch flipped change the settings; leaving saves them, the next run reads them back, and the
// reset (with its dialog's OK) puts them back to default. Through the title (Boot reads the saved options) and taps.
using UnityEngine;
using Xunit;
using static TitleTests;

public class OptionsTests
{
	static AdxSoundManager Sound { get { return AdxSoundManager.GetInstance(); } }

	static OptionMenuData Options { get { return Singleton<OptionMenuData>.GetInstance(); } }

	static void OpenOptions()
	{
		Assert.True(TapToStart(typeof(HomeController)));
		HomeTests.MenuUp();
		Frames.Tap("SetChangeOptionMenu");
		Assert.True(Frames.StepUntil(() => Find<OptionMenuController>() != null && !CardFlow.Requests.GetIsRequesting()));
		Frames.Step(60);
	}

	[Fact]
	public void OptionsAreSavedReadBackOnTheNextRunAndReset()
	{
		PlayerAt(PlayerData.TutorialMainID.MAIN007);
		OpenOptions();
		Device.Line("slide VolumeContainer/SliderBGM 0.3");
		Device.Line("toggle VolumeContainer/ToggleSE on");
		Frames.Tap("@SpriteSwitchBase1/Switch/mBG");
		Assert.True(Frames.StepUntil(() => !Options.swPnoteByApRecover));
		Assert.Equal(0.3f, Sound.m_volumeBGM);
		Assert.True(Sound.m_muteSE);
		Frames.Tap("SetChangeHome");
		Assert.True(Frames.StepUntil(() => Find<HomeController>() != null));

		GameServerProcess.NextRun();
		Assert.True(GameServerProcess.StepToTitle());
		Assert.Equal(0.3f, Sound.m_volumeBGM);
		Assert.True(Sound.m_muteSE);
		Assert.False(Options.swPnoteByApRecover);

		OpenOptions();
		Frames.Tap("@Dialog1/ResetBtn");
		Frames.Step(60);
		Frames.Tap("@ContainerBtn/1");
		Assert.True(Frames.StepUntil(() => Options.swPnoteByApRecover));
		Assert.Equal(AdxSoundManager.DEFAULT_VOLUME, Sound.m_volumeBGM);
		Assert.False(Sound.m_muteSE);

		// the effects turned off after the reset keep the volume
		Device.Line("slide VolumeContainer/SliderBGM 0.3");
		Frames.Tap("OnClickEffectOff");
		Frames.Step(60);
		Frames.Tap("@ContainerBtn/1");
		Assert.True(Frames.StepUntil(() => System.Array.TrueForAll(Options.swRhythmEffect, on => !on)));
		Assert.Equal(0.3f, Sound.m_volumeBGM);
	}
}
