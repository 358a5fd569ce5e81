// Data take-over: the title's take-over dialogs through the Player's start and the server stand-in: one device
// issues a code, another enters it, and the account moves to the second device.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TitleTests;

public class TakeOverTests
{
	static TitleController Title { get { return Find<TitleController>(); } }

	// The title's main buttons are up (its step is MAIN).
	static bool OnTitleMain()
	{
		return GameServerProcess.StepToTitle() && Frames.StepUntil(() => Title.m_goMainBtns.activeSelf && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting());
	}

	// A button of an open take-over dialog, as the scene wires it: the press closes the dialog, whose tween then
	// ends and calls it back.
	static void Press(SystemDialogBase dialog, string button)
	{
		Assert.True(Frames.StepUntil(() => dialog.gameObject.activeSelf));
		Frames.Step(30);
		Frames.Tap("Close", "DialogPanel/InfoDialogBase/" + button);
		Assert.True(Frames.StepUntil(() => !dialog.gameObject.activeSelf));
	}

	static string Label(SystemDialogBase dialog, string path)
	{
		return dialog.transform.Find("InfoDialogBase/" + path).GetComponent<UILabel>().text;
	}

	// Device A issues its code on the title.
	static (long id, string takeOverId, string password) IssueOnNewDevice()
	{
		GameServerProcess.FirstRun();
		Assert.True(OnTitleMain());
		long player = Singleton<UserStatus>.GetInstance().playerBasic.id;
		Frames.Tap("OnClickTakeover");
		Press(Title.m_TakeoverSelect, "IssueBtn");
		Assert.True(Frames.StepUntil(() => Label(Title.m_TakeoverIssue, "IDTextBase/Label") != string.Empty));
		return (player, Label(Title.m_TakeoverIssue, "IDTextBase/Label"), Label(Title.m_TakeoverIssue, "PassTextBase/Label"));
	}

	static void Enter(string id, string password)
	{
		Frames.Tap("OnClickTakeoverInput");
		SystemDialogBase input = Title.m_TakeoverInput;
		Assert.True(Frames.StepUntil(() => input.gameObject.activeSelf));
		Device.Line("type InfoDialogBase/IDInput " + id);
		Device.Line("type InfoDialogBase/PassInput " + password);
		int from = GameServerProcess.Lines().Length;
		Press(input, "DecideBtn");
		Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("user_data/take_over_user", from).Length == 1));
	}

	[Fact]
	public void TheAccountMovesToTheDeviceThatEntersItsCode()
	{
		var a = IssueOnNewDevice();
		Assert.Contains("有效期限", Label(Title.m_TakeoverIssue, "MsgLabel"));
		string deviceA = Save();

		// device B: a new account on the title, then A's code
		GameServerProcess.FirstRun();
		Assert.True(OnTitleMain());
		long b = Singleton<UserStatus>.GetInstance().playerBasic.id;
		Assert.NotEqual(a.id, b);
		int from = GameServerProcess.Lines().Length;
		Enter(a.takeOverId, a.password);
		Assert.True(Frames.StepUntil(() => !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()));
		Press(Title.m_TakeoverFinish, "DecideBtn");
		// the finish reboots: the next login on B finds A's player
		Assert.True(Frames.StepUntil(() => Find<Boot>() != null));
		Assert.True(OnTitleMain());
		Assert.Equal(a.id, Singleton<UserStatus>.GetInstance().playerBasic.id);
		Assert.Single(GameServerProcess.Calls("user_data/take_over_user", from));

		// device A no longer logs in: Boot tells it its data went to another device
		Restore(deviceA);
		GameServerProcess.NextRun();
		Assert.True(Frames.StepUntil(() => SystemDialogController.GetInstance() != null && SystemDialogController.GetInstance().IsActiveDialog()));
		Assert.Equal("繼承結束", SystemDialogController.GetInstance().m_DialogTitleLabel.text);
	}

	// 1101: the game asks for the code again, and the account stays where it was.
	[Fact]
	public void AWrongPasswordIsAskedAgainAndMovesNothing()
	{
		var a = IssueOnNewDevice();
		GameServerProcess.FirstRun();
		Assert.True(OnTitleMain());
		long b = Singleton<UserStatus>.GetInstance().playerBasic.id;
		Enter(a.takeOverId, a.password + "x");
		SystemDialogController error = SystemDialogController.GetInstance();
		Assert.True(Frames.StepUntil(() => error.IsActiveDialog()));
		Assert.Equal("重新輸入", error.m_Decide1BtnLabel.text);
		Press(error.m_DialogCtrl, "Decide1Btn");
		Assert.True(Frames.StepUntil(() => Title.m_TakeoverInput.gameObject.activeSelf));

		GameServerProcess.NextRun();
		Assert.True(OnTitleMain());
		Assert.Equal(b, Singleton<UserStatus>.GetInstance().playerBasic.id);
	}

	// The device's saved data (its login key, the SDK's session), to start it again after another device ran.
	static string Save()
	{
		string copy = Frames.SaveFolder + "-device-" + Guid.NewGuid().ToString("N");
		Copy(Frames.SaveFolder, copy);
		return copy;
	}

	static void Restore(string copy)
	{
		Directory.Delete(Frames.SaveFolder, true);
		Copy(copy, Frames.SaveFolder);
		Directory.Delete(copy, true);
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target, true);
		}
	}
}
