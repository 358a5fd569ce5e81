// A ticked notice is reported read to the server stand-in; the title waits for its answer, which clears the
// notice, and goes on; the server sends it no more.
using System;
using Xunit;
using static TitleTests;

public class InformWarnTests
{
	[Fact]
	public void TheTitleGoesOnOnceTheServerTookTheTickedNotice()
	{
		using IDisposable server = NoticeServer();
		NoticeShown(out int from);
		Frames.Step(30);
		Frames.Tap("OnClickInformWarnDialogCheckBoxClick");
		Frames.Tap("OnClickInformWarnDialogOK");
		Assert.True(StartsInto(typeof(TutorialNameEntryController)));
		Assert.EndsWith("answered (notice 7)", Assert.Single(GameServerProcess.Calls("user_data/set_inform_warn_received", from)));
		Assert.Null(Singleton<UserStatus>.GetInstance().playerBasic.warnData);

		GameServerProcess.NextRun();
		Assert.True(GameServerProcess.StepToTitle());
		Assert.Null(Singleton<UserStatus>.GetInstance().playerBasic.warnData);
	}
}
