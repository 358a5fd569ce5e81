// The character profile: reached from Home by the common menu's profile entry, as a user taps; its page scroller
// turned to the second character's page, whose chibi-cast button makes that character the leader (the theatre's
// chibi cast) at the server stand-in; the leader's own button is refused on the screen.
using Xunit;
using static TitleTests;

public class CharaProfileTests
{
	[Fact]
	public void TheSecondCharactersPageMakesItTheLeader()
	{
		CardFlow.PastTutorial();
		Assert.Equal(1, CardFlow.Status.playerState.leaderCharacter);
		Frames.Tap("OnClickEtcMenu");
		Frames.Step(30);
		Device.Line("@MenuDialogBase/BtnCharaProfile");
		Assert.True(Frames.StepUntil(() => Find<CharaProfileMainBaseMain>() != null));
		Assert.True(CardFlow.Answered("character_data/watch_character_profile", 0));
		Frames.Step(60);

		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickDecideMiniCast");   // page 1: the leader already
		Frames.Step(30);
		Assert.Empty(GameServerProcess.Calls("user_data/set_leader_char", from));
		Frames.Tap("Close", "DialogPanel/InfoDialogBase/DecideBtn");
		Frames.Tap("OnClickPageScrollNext");
		Assert.True(Frames.StepUntil(() => Find<ScrollViewLoopCtrl>().GetPageNo() == 1 && !Find<ScrollViewLoopCtrl>().IsWorking()));
		Frames.Step(30);
		Frames.Tap("OnClickDecideMiniCast");
		Assert.True(CardFlow.Answered("user_data/set_leader_char", from));
		Assert.Equal(2, CardFlow.State().leaderCharacter);
	}
}
