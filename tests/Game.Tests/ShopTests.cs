// The shop hub (ShopAllTop), reached from Home's shop button: jewels enlarge the card box or refill AP, through the
// controller's confirm and result dialogs (the scene's dialog builder, its buttons pressed as NGUI clicks them); the
// item shop and the goods shop, reached from the hub, sell for jewels and for tickets within each product's trade
// limit. The server stand-in keeps the jewel, ticket, AP and limit checks in force.
using System.Linq;
using UnityEngine;
using Xunit;
using static CardFlow;

public class ShopTests
{
	static PlayerData.State State { get { return Status.playerState; } }

	static string Dialog(DialogBuilder builder)
	{
		return builder.AccessComponent<UILabel>("TitleBaseLabel").text;
	}

	static void Press(DialogBuilder builder, string button)
	{
		Frames.Tap("@" + button);
		Frames.Step(30);
	}

	// A new player with the starter cast (as after the tutorial) on Home, its shop button pressed: the hub, shown.
	static DialogBuilder ShopAllTop()
	{
		StarterCastIn("Home", "home_scene/index");
		Frames.Tap("OnClickShopBtn");
		Assert.True(Frames.StepUntil(() => TitleTests.Find<ShopAllTopController>()?.sceneMain.gameObject.activeSelf == true && !Requests.GetIsRequesting()));
		Frames.Step(30);
		return TitleTests.Find<ShopAllTopController>().dialogBuilder;
	}

	[Fact]
	public void JewelsEnlargeTheCardBoxAndRefillAp()
	{
		DialogBuilder dialog = ShopAllTop();
		int jewels = State.jewel, box = State.CardMax;
		int from = GameServerProcess.Lines().Length;
		Frames.Tap("OnClickAppendCardBox");
		Assert.Equal("增加演員持有數", Dialog(dialog));
		Press(dialog, "DecideBtnBase");
		Assert.True(Answered("item_shop/add_card_having", from));
		Frames.Step(30);
		Assert.Contains("演員持有數已增加", dialog.AccessComponent<UILabel>("MessageBaseLabel").text);
		Assert.Equal(jewels - 10, State.jewel);
		Assert.Equal(box + 5, State.CardMax);
		Press(dialog, "DecideBtnBase");

		PlaySong();
		Assert.True(Frames.StepUntil(() => State.localSp == 10));   // as the header shows it
		Frames.Tap("OnClickHealAp");
		Assert.Equal("恢復全部AP", Dialog(dialog));
		Press(dialog, "DecideBtnBase");
		Assert.True(Answered("user_data/heal_stamina", from));
		Frames.Step(30);
		Assert.Contains("已恢復全部AP", dialog.AccessComponent<UILabel>("MessageBaseLabel").text);
		Assert.Equal(jewels - 20, State.jewel);
		Assert.Equal(30, State.Sp);   // the AP maximum added to the AP left
	}

	[Fact]
	public void TheServerRefusesWhatTheDialogsRefuse()
	{
		DialogBuilder dialog = ShopAllTop();
		int from = GameServerProcess.Lines().Length;
		Assert.True(Frames.StepUntil(() => State.localSp == State.SpMax));   // as the header shows it
		Frames.Tap("OnClickHealAp");
		Assert.Equal("ＡＰ已達上限", Dialog(dialog));
		Press(dialog, "DecideBtnBase");
		Requests.RequestOrderHealStamina();
		Refused("user_data/heal_stamina", from);

		for (int i = 1; i <= 5; i++)   // 50 jewels buy five
		{
			Requests.RequestOrderAddCardHavingShopItem();
			Assert.True(Answered("item_shop/add_card_having", from, i));
		}
		Assert.Equal(0, State.jewel);
		Frames.Tap("OnClickAppendCardBox");
		Assert.Equal("夢石不足", Dialog(dialog));
		Press(dialog, "DecideBtnBase");
		from = GameServerProcess.Lines().Length;
		Requests.RequestOrderAddCardHavingShopItem();
		Refused("item_shop/add_card_having", from);
		Requests.RequestPlayerState(true);
		Assert.True(Answered("user_data/get_state", from));
		Assert.Equal(0, State.jewel);
		Assert.Equal(25, State.cardAdd);
	}

	// A shop reached from the hub by its button: its list panel, once shown with the shop's data.
	static T Shop<T>(string button) where T : MonoBehaviour
	{
		ShopAllTop();
		Frames.Tap(button);
		Assert.True(Frames.StepUntil(() => TitleTests.Find<T>() != null && !Requests.GetIsRequesting()));
		Frames.Step(10);
		return TitleTests.Find<T>();
	}

	// The product's button of row `row` pressed, and the confirm dialog answered with `button`.
	static GameObject Buy(MonoBehaviour shop, int row, string buttonName = "BuyBtn", string answer = "DecideBtn")
	{
		Frames.Tap("OnClickChangeItem", "ListBase/BaseFrame/ClipPanel/" + row + "_ItemFrameBase(Clone)/" + buttonName);
		GameObject dialog = shop.transform.parent.Find("ChangeCheckDialog").gameObject;
		Frames.Answer(answer);
		Frames.Step(30);
		return dialog;
	}

	static int Stock(int item) { return Status.itemStock.Where(i => i.mstId == item).Sum(i => i.num); }

	[Fact]
	public void ItemShopSellsForJewels()
	{
		ItemShopMainBaseMain shop = Shop<ItemShopMainBaseMain>("OnClickItemShop");
		Assert.Equal(3, Status.itemShopItemList.Count);
		int potions = Stock(2001), from = GameServerProcess.Lines().Length;
		GameObject dialog = Buy(shop, 0);
		Assert.Equal("[575757]50→[009cff]45[-]", dialog.transform.Find("DialogPanel/InfoDialogBase/ResultLabel").GetComponent<UILabel>().text);
		Assert.True(Answered("item_shop/buy_item", from));
		Frames.Step(5);
		Assert.True(shop.transform.parent.Find("ChangeDecideDialog").gameObject.activeSelf);   // bought
		Assert.Equal(45, State.jewel);
		Assert.Equal(potions + 1, Stock(2001));
	}

	// A premium product is paid with bought jewels only, and a product sells no more than its trade limit:
	// the shop's dialog says so, and the server refuses (or answers -1, nothing bought) what the shop would not send.
	[Fact]
	public void ItemShopKeepsPremiumJewelsAndTradeLimits()
	{
		ItemShopMainBaseMain shop = Shop<ItemShopMainBaseMain>("OnClickItemShop");
		Frames.Tap("OnClickChangeItem", "ListBase/BaseFrame/ClipPanel/1_ItemFrameBase(Clone)/BuyBtn");   // 30 bought jewels; the player has none
		Frames.Step(30);
		Assert.Equal("本道具需用付費夢石購買", shop.transform.parent.Find("JewelBuyCheckDialog/DialogPanel/InfoDialogBase/TitleLabel").GetComponent<UILabel>().text);
		int from = GameServerProcess.Lines().Length;
		Requests.RequestOrderBuyItemShopItem(2);
		Refused("item_shop/buy_item", from);

		from = GameServerProcess.Lines().Length;
		for (int i = 1; i <= 4; i++)   // three a month
		{
			Status.itemShopRequest = false;
			Requests.RequestOrderBuyItemShopItem(1);
			Assert.True(Answered("item_shop/buy_item", from, i));
			Assert.Equal(i <= 3, Status.itemShopRequest);   // the fourth answers -1: nothing bought
		}
		Requests.RequestPlayerState(true);
		Requests.RequestGetItemShopList(true);
		Assert.True(Answered("item_shop/get_item_list", from));
		Assert.Equal(50 - 3 * 5, State.jewel);
		Assert.Equal(0, Status.GetItemShopItem(1).tradeNum);
	}

	[Fact]
	public void GoodsShopSellsForTicketsWithinTheTradeLimit()
	{
		GoodsShopMainBaseMain shop = Shop<GoodsShopMainBaseMain>("OnClickGoodsShop");
		Assert.Equal(2, Status.goodsShopItemList.Count);
		int from = GameServerProcess.Lines().Length;
		Buy(shop, 1, "ChangeBtn");   // an avatar for 10 tickets, one in its sale window
		Assert.True(Answered("goods_shop/buy_goods", from));
		Frames.Step(5);
		Assert.True(shop.transform.parent.Find("ChangeDecideDialog").gameObject.activeSelf);
		Assert.Equal(10, State.ticket);

		Frames.Answer();

		// sold out: its button off, so pressing the same row again buys nothing
		Assert.False(shop.transform.Find("ListBase/BaseFrame/ClipPanel/1_ItemFrameBase(Clone)/ChangeBtn").GetComponent<UIButtonCustom>().isEnabled);
		from = GameServerProcess.Lines().Length;
		Buy(shop, 1, "ChangeBtn");
		Frames.Step(5);
		Assert.Empty(GameServerProcess.Calls("goods_shop/buy_goods", from));
		Assert.False(shop.transform.parent.Find("ChangeDecideDialog").gameObject.activeSelf);
		int mark = GameServerProcess.Lines().Length;
		Requests.RequestOrderBuyGoodsShopItem(1, 4);   // 12 tickets
		Refused("goods_shop/buy_goods", mark);
		Requests.RequestPlayerState(true);
		Requests.RequestGetGoodsShopList(true);
		Assert.True(Answered("goods_shop/get_goods_list", from));
		Assert.Equal(10, State.ticket);
		Assert.Equal(0, Status.GetGoodsShopItem(2).tradeNum);
	}
}
