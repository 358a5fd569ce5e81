// J45 the purchase gate: the jewel shop (ShopDialogCtrl under MenuCommonDisp, with PurchaseService and Purchase
// as it wires them) against the server stand-in and the Tellarel SDK stand-in, which never pays.
using System.Reflection;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	static FieldInfo Private(System.Type type, string field)
	{
		return type.GetField(field, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
	}

	[Theory]
	[InlineData(0, 0, true, "取消購買", "dropped")]                      // allowed: the store answers "purchase cancel"
	[InlineData(3, 2015, false, "超過限購額度", "was not being bought")]  // under 13: 9800 passes the month's 5000 limit
	public void NothingIsGrantedUnpaid(int product, int bornIn, bool storeAsked, string dialog, string cancelled)
	{
		int from = GameServerProcess.Lines().Length;
		GameServerProcess.FirstRun();
		Private(typeof(ShopDialogCtrl), "isAgeSet").SetValue(null, false);   // a fresh program's memory
		Private(typeof(Purchase), "bConfrimAgeLimit").SetValue(null, false);
		PurchaseService.destroy();
		Assert.True(GameServerProcess.StepToTitle());
		if (bornIn > 0)
		{
			PurchaseService.init();
			PurchaseService.setAge(bornIn, 1);   // as the age dialog sends it
			Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("purchase/update_age_limit", from).Length > 0));
		}
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
		Assert.True(Frames.StepUntil(() => Singleton<UserStatus>.GetInstance().playerState != null));
		int jewels = Singleton<UserStatus>.GetInstance().playerState.jewel;

		Host.RegisterScene("Menu", typeof(MenuCommonDisp));   // the shop as MenuCommonDisp holds it
		Host.LoadScene("Menu");
		var menu = (MenuCommonDisp)Object.FindObjectOfType(typeof(MenuCommonDisp));
		Transform info = menu.transform.SafeFind("ShopDialog/ShopInfoPanel/ShopInfoDialogBase");
		ShopDialogCtrl shop = menu.transform.SafeFind("ShopDialog").GetSafeComponent<ShopDialogCtrl>();
		JewelDialogCtrl jewel = shop.transform.SafeFind("JewelDialogBase").GetSafeComponent<JewelDialogCtrl>();
		// The player sees the products once the list has come and the shop's RequestCtrl is done with its order.
		GameObject order = shop.transform.SafeFind("RequestCtrl").gameObject;
		Assert.True(Frames.StepUntil(() => PurchaseService.isReady() && !order.activeSelf
			&& Private(typeof(ShopDialogCtrl), "m_getItemTypeList").GetValue(shop) != null && (bool)Private(typeof(ShopDialogCtrl), "isAgeSet").GetValue(null)));

		jewel.result = JewelDialogCtrl.RESULT.BUY;   // the product's BUY button, as its close tween reports it
		jewel.listIdx = product;
		shop.OnFinishedJewel();
		Assert.True(Frames.StepUntil(() => info.gameObject.activeInHierarchy && info.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text == dialog));
		Assert.Equal(storeAsked, TellarelPluginManager.purchasing);

		info.GetSafeComponent<ShopInfoPanelCtrl>().OnClickDecide();   // closing the dialog ends the shop
		Assert.True(Frames.StepUntil(() => !shop.gameObject.activeSelf));
		Assert.Contains(cancelled, Assert.Single(GameServerProcess.Calls("purchase/cancel_buy_payment", from)));
		Assert.Equal(jewels, Singleton<UserStatus>.GetInstance().playerState.jewel);   // as the server has it after the shop
	}
}
