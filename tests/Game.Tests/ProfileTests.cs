// J20b the profile: the common menu's profile layer opened on Home, a comment typed into its input dialog and saved at
// the server stand-in, through taps as the Player sends them.
using Xunit;
using static CardFlow;

public class ProfileTests
{
	[Fact]
	public void TheProfileOpensAndATypedCommentIsSaved()
	{
		int from = HomeTests.NewPlayerHome();
		Frames.Tap("OpenProfileOwn");
		Assert.True(Answered("user_data/get_user_agree_list", from));
		Frames.Step(60);
		Frames.Tap("OnClickEditBtn", "InfoFrame/StatusFrame/ProfileInfoBase/EditBase/CommentChangeBtn");
		Frames.Step(60);
		Device.Line("type InputDialog/InputLabel 請多指教");
		Frames.Tap("OnClickDecide");
		Assert.True(Answered("user_data/entry_player_comment", from));
		Assert.Equal("請多指教", Status.playerBasic.myselfComment);
	}
}
