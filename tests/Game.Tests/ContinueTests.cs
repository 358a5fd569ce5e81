// Continue: when life runs out, continuing costs the song's jewels and is offered only to a player who has them
// (otherwise the jewel shop is offered); declining warns that the rewards are lost before ending, and a song without a
// continue price just ends.
using System.Linq;
using Rhythm;
using UnityEngine;
using Xunit;

public class ContinueTests
{
	static GameObject Child(GameObject parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent.transform.Find(name);
			if (t == null) { t = new GameObject(name).transform; t.parent = parent.transform; }
			parent = t.gameObject;
		}
		return parent;
	}

	// The rhythm screen's simple dialog (DialogPanelSimple/Dialog) beside the common menu's jewel shop.
	static SimpleDialogCtrl Dialog()
	{
		Frames.Reset();
		Singleton<UserStatus>.Destroy();
		Singleton<UserStatus>.GetInstance().playerState = new PlayerData.State();
		GameObject root = new GameObject("UI Root");
		GameObject go = Child(root, "DialogPanelSimple/Dialog");
		go.SetActive(false);
		go.AddComponent<UISprite>();
		TweenScale scale = go.AddComponent<TweenScale>();
		scale.to = Vector3.one;
		scale.duration = 0.1f;
		go.AddComponent<EscClickerNGUI>();
		Child(go, "LabelMsg").AddComponent<UILabel>();
		Child(go, "LabelTitle").AddComponent<UILabel>();
		Child(go, "CloseBtn");
		for (int i = 0; i < 3; i++)
		{
			GameObject b = Child(go, "ContainerBtn/BtnOrg" + i);
			b.AddComponent<UIButtonCustom>();
			Child(b, "ButtonImage").AddComponent<UISprite>();
			Child(b, "ButtonImage/ButtonLabel").AddComponent<UILabel>();
		}
		SimpleDialogCtrl dialog = go.AddComponent<SimpleDialogCtrl>();
		dialog.m_guardMask = Child(root, "GuardMask").AddComponent<UITexture>().transform;
		dialog.m_parentPanel = go.transform.parent.gameObject.AddComponent<UIPanel>();
		GameObject shop = Child(root, "MenuCommonDisp/ShopDialog");
		shop.SetActive(false);
		shop.AddComponent<ShopDialogCtrl>();
		go.SetActive(true);
		return dialog;
	}

	static UILabel Label(UIButtonCustom b) { return b.transform.Find("ButtonImage/ButtonLabel").GetComponent<UILabel>(); }

	static string[] Shown(SimpleDialogCtrl d)
	{
		return d.GetComponentsInChildren<UIButtonCustom>(true).Where(b => b.gameObject.activeSelf).Select(b => Label(b).text).ToArray();
	}

	static void Press(SimpleDialogCtrl d, string button)
	{
		UIButtonCustom.current = d.GetComponentsInChildren<UIButtonCustom>(true).First(b => b.gameObject.activeSelf && Label(b).text == button);
		d.OnClickButton();
		Frames.Step(30);
	}

	[Fact]
	public void ContinuingNeedsTheJewelsItCosts()
	{
		SimpleDialogCtrl d = Dialog();
		PlayerData.State state = Singleton<UserStatus>.GetInstance().playerState;
		state.jewel = 4;
		GuiContinueWindow window = new GuiContinueWindow(5);
		window.OpenWindow(false);
		Assert.Equal(new[] { "取消", "購買" }, Shown(d));   // too few: the jewel shop is offered
		Press(d, "取消");
		Assert.True(window.IsOpenWarning());
		state.jewel = 5;
		Press(d, "再次開始");
		Assert.Equal(new[] { "取消", "使用" }, Shown(d));
		bool isContinue = false;
		Assert.False(window.GetResult(ref isContinue));
		Press(d, "使用");
		Assert.True(window.GetResult(ref isContinue));
		Assert.True(isContinue);

		window.OpenWindow(false);
		Assert.Equal(new[] { "取消", "使用" }, Shown(d));
		Press(d, "取消");
		Press(d, "公演結束");
		Assert.True(window.GetResult(ref isContinue));
		Assert.False(isContinue);

		window = new GuiContinueWindow(0);   // a song that cannot be continued
		window.OpenWindow(false);
		Assert.Equal(new[] { "OK" }, Shown(d));
		Press(d, "OK");
		Assert.True(window.GetResult(ref isContinue));
		Assert.False(isContinue);
	}
}
