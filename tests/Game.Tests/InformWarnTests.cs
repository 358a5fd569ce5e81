// J04: a ticked notice is reported read to the server stand-in; the title waits for its answer, which clears the
// notice, and goes on.
using Xunit;
using static TitleTests;

public class InformWarnTests
{
	[Fact]
	public void TheTitleGoesOnOnceTheServerTookTheTickedNotice()
	{
		PlayerAt(PlayerData.TutorialMainID.NONE);
		int from = GameServerProcess.Lines().Length;
		Singleton<UserStatus>.GetInstance().playerBasic.warnData = new PlayerData.InformWarning { id = 7, titleh = "隱私權政策", message = "更新" };
		CommonDialogCtrl notice = Find<TitleController>().m_informWarnCommonDialogCtrl;
		notice.transform.parent = Find<TitleController>().transform;
		Frames.Tap("SetSkipMain");
		Assert.True(Frames.StepUntil(() => notice.gameObject.activeSelf));
		Frames.Step(30);
		Frames.Tap("OnClickInformWarnDialogCheckBoxClick");
		Frames.Tap("OnClickInformWarnDialogOK");
		Assert.True(StartsInto(typeof(TutorialNameEntryController)));
		Assert.EndsWith("answered (notice 7)", Assert.Single(GameServerProcess.Calls("user_data/set_inform_warn_received", from)));
		Assert.Null(Singleton<UserStatus>.GetInstance().playerBasic.warnData);
	}
}
