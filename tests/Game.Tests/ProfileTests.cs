// The profile: the common menu's profile layer opened on Home, a comment typed into its input dialog and saved at
// the server stand-in, through taps as the Player sends them.
using System.Collections.Generic;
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

		// the invite tab shows the leader's SD model; leaving it by Return shows the title edit again to a player who holds
		// a title (no reward of the stand-in gives one: the list as its get_user_agree_list would answer it)
		Status.agreeDataList = new List<int> { 1 };
		UnityEngine.Transform profile = TitleTests.Find<ProfilePlaneBaseMain>().transform, sd = profile.Find("InfoFrame/StatusFrame/InviteBase/CharaBase/SDChara");
		Frames.Tap("OnClickTab", "InfoFrame/TabFrame/CommentTab");
		Frames.Tap("OnClickTab", "InfoFrame/TabFrame/InviteTab");
		Frames.Step(60);
		Assert.True(sd.GetChild(sd.childCount - 1).gameObject.activeSelf);
		Frames.Tap("OnClickReturn");
		Assert.True(profile.Find("TitleEditBase").gameObject.activeSelf);
	}
}
