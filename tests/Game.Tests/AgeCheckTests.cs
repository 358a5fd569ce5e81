// The first purchase of a session goes through the age dialogs (AgeCheckDialog2Ctrl, then
// AgeCheckInfoDialogCtrl), whose results reach ShopDialogCtrl through their close tweens, as the prefab wires them
// (Player/PlayerHost.cs).
// The store's calls are caught by a connector that records them and never answers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class AgeCheckTests : System.IDisposable
{
	class Wire : Dorbetor.HttpConnector
	{
		public static readonly List<string> Sent = new List<string>();
		public override void connect(Dorbetor.HttpHandler handler) { Sent.Add(handler.url); }
		public override Status status() { return Status.WAIT; }
		public override float progress() { return 0f; }
		public override byte[] data() { return null; }
		public override int error() { return 0; }
	}

	ShopDialogCtrl m_shop;
	AgeCheckDialog2Ctrl m_age;
	AgeCheckInfoDialogCtrl m_info;
	GameObject m_infoPanel;
	UILabel m_infoPanelTitle;

	// The shop as the common menu (MenuCommonDisp) holds it in the Player, opened (OnEnable asks the product list and
	// the stored age), and a BUY pressed in the jewel dialog before the stored age has come back.
	void OpenShopAndBuy()
	{
		Frames.Reset();
		Singleton<UserStatus>.Destroy();
		SetStatic(typeof(ShopDialogCtrl), "isAgeSet", false);     // a fresh start of the app
		SetStatic(typeof(Purchase), "bConfrimAgeLimit", false);
		Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey { sid = "sid" };
		Wire.Sent.Clear();
		Dorbetor.Http.Init(() => new Wire());
		RuntimeHelpers.RunClassConstructor(typeof(PlayerHost).TypeHandle);   // how the Player's prefabs hold their parts
		Host.RegisterScene("Menu", typeof(UIPanel));   // a scene holding the common menu
		Host.LoadScene("Menu");

		m_shop = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>().transform.Find("ShopDialog").GetComponent<ShopDialogCtrl>();
		m_shop.gameObject.SetActive(true);
		Frames.Step(3);
		Assert.Contains(Wire.Sent, u => u.StartsWith("purchase/find_age_limit/"));
		GameObject age = m_shop.transform.Find("AgeCheckDialog2Base").gameObject;
		m_age = age.GetComponent<AgeCheckDialog2Ctrl>();
		m_info = m_shop.transform.Find("AgeCheckInfoDialogBase").GetComponent<AgeCheckInfoDialogCtrl>();
		m_infoPanel = m_shop.transform.Find("ShopInfoPanel").gameObject;
		m_infoPanelTitle = m_infoPanel.transform.Find("ShopInfoDialogBase/TitleLabel").GetComponent<UILabel>();

		m_shop.transform.Find("JewelDialogBase").GetComponent<JewelDialogCtrl>().result = JewelDialogCtrl.RESULT.BUY;
		m_shop.OnFinishedJewel();
		Assert.True(age.activeSelf);
		Assert.True(Frames.StepUntil(() => age.transform.localScale == Vector3.one, 2));
	}

	[Fact]
	public void ClosingTheAgeDialogWithoutAChoiceCancelsThePurchase()
	{
		OpenShopAndBuy();

		Frames.Tap("OnClickClose");
		Assert.True(Frames.StepUntil(() => m_infoPanel.activeSelf, 2));

		Assert.Equal("取消購買", m_infoPanelTitle.text);
		Assert.False(m_age.gameObject.activeSelf);
		Assert.False(m_info.gameObject.activeSelf);
		Frames.Step(10);
		Assert.DoesNotContain(Wire.Sent, u => u.StartsWith("purchase/could_buy_payment/") || u.StartsWith("purchase/update_age_limit/"));
	}

	[Fact]
	public void TheDecidedBirthMonthIsConfirmedThenSentAsSetAge()
	{
		OpenShopAndBuy();
		for (int i = 0; i < 5; i++) Frames.Tap("OnClickYearDown");   // 1995
		Frames.Tap("OnClickMonthDown");                                // December

		// decide -> the confirmation shows what was entered; its cancel goes back to the age dialog
		Frames.Tap("OnClickDecide");
		Assert.True(Frames.StepUntil(() => m_info.gameObject.activeSelf && m_info.transform.localScale == Vector3.one, 2));
		Assert.False(m_age.gameObject.activeSelf);
		Assert.StartsWith("出生年月：1995年12月", Utility.FindChild(m_info.transform, "MsgLabel").GetComponent<UILabel>().text);
		Frames.Tap("OnClickCancel");
		Assert.True(Frames.StepUntil(() => m_age.gameObject.activeSelf && !m_info.gameObject.activeSelf, 2));
		Assert.DoesNotContain(Wire.Sent, u => u.StartsWith("purchase/update_age_limit/"));

		// decide again, OK -> the server is given the calendar year and the 1-based month
		Frames.StepUntil(() => m_age.transform.localScale == Vector3.one, 2);
		Frames.Tap("OnClickDecide");
		Assert.True(Frames.StepUntil(() => m_info.gameObject.activeSelf && m_info.transform.localScale == Vector3.one, 2));
		Frames.Tap("OnClickOk");
		Assert.True(Frames.StepUntil(() => Wire.Sent.Any(u => u.StartsWith("purchase/update_age_limit/")), 2));

		string sent = Wire.Sent.First(u => u.StartsWith("purchase/update_age_limit/")).Substring("purchase/update_age_limit/".Length);
		Hashtable args = (Hashtable)Dorbetor.NewJSON.JsonDecode(Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR, sent));
		Assert.Equal("1995", args["year"]);
		Assert.Equal("12", args["month"]);
		Assert.False(m_infoPanel.activeSelf);
	}

	// The shop's close (TermWork) releases the purchase service; these tests end before it, so they release it.
	public void Dispose()
	{
		PurchaseService.destroy();
	}

	static void SetStatic(System.Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}
}
