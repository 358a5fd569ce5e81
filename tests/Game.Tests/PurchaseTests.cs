// The purchase gate: the jewel shop (ShopDialogCtrl under the common menu's MenuCommonDisp), opened from the shop
// hub reached from Home, against the server stand-in and the Tellarel SDK stand-in, which never pays.
using System.Reflection;
using UnityEngine;
using Xunit;
using static CardFlow;
using static TitleTests;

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
		Private(typeof(ShopDialogCtrl), "isAgeSet").SetValue(null, false);   // a fresh program's memory
		Private(typeof(Purchase), "bConfrimAgeLimit").SetValue(null, false);
		StarterCastIn("Home", "home_scene/index");
		int from = GameServerProcess.Lines().Length;
		if (bornIn > 0)
		{
			PurchaseService.init();
			PurchaseService.setAge(bornIn, 1);   // as the age dialog sends it
			Assert.True(Frames.StepUntil(() => GameServerProcess.Calls("purchase/update_age_limit", from).Length > 0));
		}
		Frames.Tap("OnClickShopBtn");
		Assert.True(Frames.StepUntil(() => Find<ShopAllTopController>()?.sceneMain.gameObject.activeSelf == true && !Requests.GetIsRequesting()));
		int jewels = Status.playerState.jewel;

		// The products listed, once the shop knows the player's birth month (a new player's placeholder stored).
		Frames.Tap("OnClickOpenJewelShop");
		Assert.True(Frames.StepUntil(() => Find<JewelDialogCtrl>() != null && (bool)Private(typeof(ShopDialogCtrl), "isAgeSet").GetValue(null)));
		Frames.Step(30);
		Transform list = Find<JewelDialogCtrl>().transform.Find("ItemList/ScrollViewPanel");
		Assert.Equal("9,800", list.Find("3/PriceBase/PriceLabel").GetComponent<UILabel>().text);

		Frames.Tap("OnClickBuy", "ItemList/ScrollViewPanel/" + product + "/BuyBtn");
		Transform info = Find<MenuCommonDisp>().transform.Find("ShopDialog/ShopInfoPanel/ShopInfoDialogBase");
		Assert.True(Frames.StepUntil(() => info.gameObject.activeInHierarchy && info.Find("TitleLabel").GetComponent<UILabel>().text == dialog));
		Assert.Equal(storeAsked, TellarelPluginManager.purchasing);

		Frames.Tap("@ShopInfoDialogBase", "OnClickDecide");   // closing the dialog ends the shop
		Assert.True(Frames.StepUntil(() => !info.parent.parent.gameObject.activeSelf));
		Assert.Contains(cancelled, Assert.Single(GameServerProcess.Calls("purchase/cancel_buy_payment", from)));
		Assert.Equal(jewels, Status.playerState.jewel);   // as the server has it after the shop
	}
}
