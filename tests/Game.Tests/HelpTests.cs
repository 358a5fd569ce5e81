// Help and legal pages: the common menu's help entry opens the help layer, whose topics come from
// help/help_set.json in the help CPK the title downloads; a topic opens, and a topic's button opens its legal page
// (the credits) in the web view. Through the title and taps as the Player sends them.
using System.Linq;
using UnityEngine;
using Xunit;
using static TitleTests;

public class HelpTests
{
	[Fact]
	public void HelpTopicsAndTheCreditPageOpen()
	{
		PlayerAt(PlayerData.TutorialMainID.MAIN007);
		Assert.True(TapToStart(typeof(HomeController)));
		HomeTests.MenuUp();
		Frames.Tap("SetChangeEtcMenu");
		Frames.Step(30);
		Frames.Tap("@MenuDialogBase/HelpBtn");
		Assert.True(Frames.StepUntil(() => Object.FindObjectsOfType<UIPanel>().Count(p => p.name == "FrameS(Clone)") == 6));
		Assert.Equal("遊戲的玩法", GameObject.Find("FrameL(Clone)").transform.Find("TitleLabel").GetComponent<UILabel>().text);

		Frames.Tap("@FrameS(Clone)/InfoFrame#0");
		Assert.True(Frames.StepUntil(() => Find<HelpMainController>().GetComponent<TweenParam>().enabled == false && Find<HelpMainController>().transform.Find("Dialog").localScale == Vector3.one));
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("@FrameS(Clone)/InfoFrame/InfoBtn#2");   // the third topic with a page: the credits
		Assert.True(Frames.StepUntil(() => WebGUI.isReady() && GameServerProcess.Lines().Skip(from).Any(l => l.Contains("simple_web/credit/") && l.EndsWith(" page web/credit.html"))));
	}
}
