// A visitor's friend request in the theatre, and every screen's common dialog: DialogCtrl shows the
// buttons its Open call names; a press closes it and, once closed, runs the close callback (which can read the
// button pressed) and then the button's own, which may open the next dialog; the profile button runs without
// closing; presses while closing are ignored.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogCtrlTests
{
	static readonly string[] Buttons = { "PositiveBtn", "NegativeBtn", "CloseBtn", "FriendOrderBtn", "GoOutBtn", "ProfileBtn" };

	[Fact]
	public void FriendRequestDialogLeadsToItsConfirmationAsTheTheatreUsesIt()
	{
		Frames.Reset();
		GameObject go = new GameObject("DialogBase");
		go.SetActive(false);
		go.transform.localScale = Vector3.zero;
		TweenScale scale = go.AddComponent<TweenScale>();
		scale.from = Vector3.zero;
		scale.to = Vector3.one;
		scale.duration = 0.1f;
		foreach (string name in new[] { "TitleLabel", "MsgLabel" })
			new GameObject(name).AddComponent<UILabel>().transform.parent = go.transform;
		foreach (string name in Buttons)
			new GameObject(name).transform.parent = go.transform;
		DialogCtrl dialog = go.AddComponent<DialogCtrl>();
		List<string> log = new List<string>();
		System.Func<string[]> shown = () => Buttons.Where(b => go.transform.Find(b).gameObject.activeSelf).ToArray();

		// VisitorMain.OnClickName, for a visitor who is not a friend
		dialog.OpenFriendOrder("『Visitor』", string.Empty);
		dialog.SetFriendOrderCallback(() =>
		{
			log.Add("friend order");
			dialog.OpenMessage2Button("好友申請", "要向Visitor\n發送好友申請嗎？");
			dialog.SetPositiveCallback(() => log.Add("positive"));
			dialog.SetCloseCallback(() => log.Add("close " + dialog.GetPushBtnType()));
		});
		dialog.SetGoOutCallback(() => log.Add("go out"));
		dialog.SetCloseCallback(() => log.Add("close " + dialog.GetPushBtnType()));
		dialog.SetProfileCallback(() => log.Add("profile"));
		Assert.Equal(new[] { "CloseBtn", "FriendOrderBtn", "GoOutBtn", "ProfileBtn" }, shown());
		Assert.True(Frames.StepUntil(() => go.transform.localScale == Vector3.one, 2));

		dialog.OnClickProfile();
		Assert.Equal(new[] { "profile" }, log);
		Assert.True(go.activeSelf);

		dialog.OnClickFriendOrder();
		dialog.OnClickGoOut();
		Assert.True(Frames.StepUntil(() => log.Count == 3, 2));
		Assert.Equal(new[] { "profile", "close FRIEND_ORDER", "friend order" }, log);

		// the confirmation opens and stays open
		Frames.Step(30);
		Assert.True(go.activeSelf);
		Assert.Equal(Vector3.one, go.transform.localScale);
		Assert.Equal("好友申請", go.transform.Find("TitleLabel").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "PositiveBtn", "NegativeBtn", "CloseBtn" }, shown());

		dialog.OnClickPositive();
		Assert.True(Frames.StepUntil(() => !go.activeSelf, 2));
		Frames.Step(2);
		Assert.Equal(new[] { "profile", "close FRIEND_ORDER", "friend order", "close POSITIVE", "positive" }, log);
	}
}
