// Stand-in for the game's server (not rebuilt): the shop calls. Jewels refill AP (user_data/heal_stamina, from the
// shop hub and song select) and enlarge the card box (item_shop/add_card_having), at the prices of the
// USER_DATA_SYSTEM master; the item shop sells for jewels and the goods shop for tickets, from the stand-in's own
// item_shop / item_shop_asset / goods_shop tables, each product within its sale window and trade limit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	// A purchase of the item or goods shop, which the trade limits count.
	class ShopBuy
	{
		public string shop; // "item" or "goods"
		public int id;
		public int num;
		public string date; // server time, yyyy-MM-dd HH:mm:ss
	}

	// A product of the item shop (commercial 1: a banner of the shop's advertisement list); trade_type 0 sells
	// without limit, 1 trade_num a calendar month, 2 trade_num in the sale window; buy_type 1 is paid for with
	// bought jewels only.
	class ItemShopRow
	{
		public int id;
		public int commercial;
		public int sale_type;
		public int buy_type;
		public int price;
		public int trade_type;
		public int trade_num;
		public string lineup_text;
		public string detail_text;
		public string start_date;
		public string end_date;
		public string img;
	}

	// What an item shop product gives (once for each one bought).
	class ItemShopAssetRow
	{
		public int shop_id;
		public int asset_type;
		public int asset_id;
		public int asset_num;
	}

	// A product of the goods shop, paid for with tickets; type 1 sells trade_num a calendar month, 2 trade_num in
	// the sale window.
	class GoodsShopRow
	{
		public int id;
		public int commercial;
		public int type;
		public int price;
		public int trade_num;
		public int asset_type;
		public int asset_id;
		public int asset_num;
		public string start_date;
		public string end_date;
		public string img;
	}

	sealed partial class Api
	{
		partial void AddShopCalls()
		{
			playerCalls["user_data/heal_stamina"] = HealStamina;
			playerCalls["item_shop/add_card_having"] = AddCardHaving;
			playerCalls["item_shop/get_item_list"] = c => ItemShop(c.player, 0);
			playerCalls["item_shop/get_commercial_list"] = c => ItemShop(c.player, 1);
			playerCalls["item_shop/buy_item"] = BuyItem;
			playerCalls["goods_shop/get_goods_list"] = c => GoodsShop(c.player, 0);
			playerCalls["goods_shop/get_commercial_list"] = c => GoodsShop(c.player, 1);
			playerCalls["goods_shop/buy_goods"] = BuyGoods;
		}

		MasterData.UserDataSystem ShopSystem()
		{
			MasterData.UserDataSystem system = UserSystem();
			if (system == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no user data system"), "no USER_DATA_SYSTEM row");
			return system;
		}

		// All AP back for stamina_heal_jewel_num jewels: the AP maximum is added to the AP the player has, so it
		// may pass the maximum; refused while AP is at the maximum.
		object HealStamina(Call c)
		{
			Player p = c.player;
			int cost = ShopSystem().stamina_heal_jewel_num;
			int ap = Ap(p, out int max, out int heal);
			if (ap >= max) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "因ＡＰ已達上限，故無法恢復"), "AP " + ap + " is at its maximum " + max);
			SpendJewels(p, cost);
			SetAp(p, ap + max);
			c.note = "AP " + ap + " -> " + (ap + max) + ", " + cost + " jewels";
			return State(p);
		}

		// add_card_having_num more card places for add_card_having_price jewels, while the card box stays within
		// card_limit and the places added within card_limit less the card box of the level limit.
		object AddCardHaving(Call c)
		{
			Player p = c.player;
			MasterData.UserDataSystem system = ShopSystem();
			MasterData.UserDataLv top = Level(system.level_limit);
			int cardMax = (Level(p.state.level) != null ? Level(p.state.level).card_max : 0) + p.state.cardAdd;
			int add = system.add_card_having_num;
			if (cardMax + add > system.card_limit) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "因演員持有數已超過上限\n故無法增加"), "card box " + cardMax + " + " + add + " > " + system.card_limit);
			if (top == null || p.state.cardAdd + add > system.card_limit - top.card_max) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "因演員持有數已達到可擴充數上限\n故無法增加"), "added " + p.state.cardAdd + " + " + add + " > the limit");
			SpendJewels(p, system.add_card_having_price);
			p.state.cardAdd += add;
			c.note = "card box " + cardMax + " -> " + (cardMax + add) + ", " + system.add_card_having_price + " jewels";
			return true;
		}

		// What a shop sells is the player's at once, as the game's AddPlayerAsset counts it: presents for the idols and
		// theatre avatars as well as what Give gives.
		void GiveBought(Player p, AssetData.Asset asset, string message)
		{
			if (asset.AssetType == AssetData.TYPE.BACKSTAGE || asset.AssetType == AssetData.TYPE.AVATAR) GivePresentAsset(p, asset, message);
			else Give(p, asset, message);
		}

		// How many of a product the player may still buy: its trade_num less those bought this calendar month
		// (limit 1) or in its sale window (limit 2); trade_num itself without a limit.
		static int TradeLeft(Player p, string shop, int id, int limit, int tradeNum, string from)
		{
			if (limit == 0) return tradeNum;
			string since = limit == 1 ? ServerClock().ToString("yyyy-MM") : from ?? string.Empty;
			return tradeNum - p.shopBuys.Where(b => b.shop == shop && b.id == id && string.CompareOrdinal(b.date, since) >= 0).Sum(b => b.num);
		}

		static void Bought(Player p, string shop, int id, int num)
		{
			p.shopBuys.Add(new ShopBuy { shop = shop, id = id, num = num, date = ServerNow() });
		}

		List<ItemShopData> ItemShop(Player p, int commercial)
		{
			List<ItemShopAssetRow> assets = master.Rows<ItemShopAssetRow>("item_shop_asset");
			return master.Rows<ItemShopRow>("item_shop").Where(r => r.commercial == commercial && OnSale(r.start_date, r.end_date)).Select(r => new ItemShopData
			{
				id = r.id,
				sale_type = r.sale_type,
				buy_type = r.buy_type,
				price = r.price,
				trade_type = r.trade_type,
				tradeNum = TradeLeft(p, "item", r.id, r.trade_type, r.trade_num, r.start_date),
				asset = assets.Where(a => a.shop_id == r.id).Select(a => new AssetData.Asset(a.asset_type, a.asset_id, a.asset_num)).ToList(),
				lineup_text = r.lineup_text,
				detail_text = r.detail_text,
				startDate = r.start_date,
				endDate = r.end_date,
				img = r.img,
			}).ToList();
		}

		// num of an item shop product: its price in jewels (bought ones only for buy_type 1), its cards into the
		// present box, which must have room for them (the shop checks it too), the rest given at once. The answer is the number of presents
		// waiting, or -1 when the product is sold out (nothing is bought).
		object BuyItem(Call c)
		{
			Player p = c.player;
			int id = Int(c.args, "id"), num = Int(c.args, "num");
			ItemShopData item = ItemShop(p, 0).FirstOrDefault(i => i.id == id);
			if (item == null || num < 1) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "此商品不在販售期間"), "no item " + id + " x" + num + " on sale");
			if (item.trade_type != 0 && item.tradeNum < num)
			{
				c.note = "item " + id + ": " + item.tradeNum + " left";
				return -1;
			}
			int cards = item.asset.Count(a => a.assetType == (int)AssetData.TYPE.CARD) * num;
			ShopSystem(); // refused without a USER_DATA_SYSTEM row
			int room = PresentRoom(p);
			if (cards > room) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "禮物箱已滿"), "present box room " + room + " < " + cards);
			int cost = item.price * num;
			if (item.buy_type == (int)ItemShopData.BUY_TYPE.PREMIERE)
			{
				if (p.state.jewelBuy < cost) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "付費夢石不足"), "bought jewels " + p.state.jewelBuy + " < " + cost);
				p.state.jewelBuy -= cost;
			}
			else SpendJewels(p, cost);
			for (int i = 0; i < num; i++)
			{
				foreach (AssetData.Asset asset in item.asset)
				{
					if (asset.assetType == (int)AssetData.TYPE.CARD) GivePresent(p, asset, "道具商店");
					else GiveBought(p, asset, "道具商店");
				}
			}
			Bought(p, "item", id, num);
			c.note = "item " + id + " x" + num + ", " + cost + " jewels";
			return Waiting(p);
		}

		List<GoodsShopData> GoodsShop(Player p, int commercial)
		{
			return master.Rows<GoodsShopRow>("goods_shop").Where(r => r.commercial == commercial && OnSale(r.start_date, r.end_date)).Select(r => new GoodsShopData
			{
				id = r.id,
				price = r.price,
				tradeNum = TradeLeft(p, "goods", r.id, r.type, r.trade_num, r.start_date),
				asset = new AssetData.Asset(r.asset_type, r.asset_id, r.asset_num),
				type = r.type,
				startDate = r.start_date,
				endDate = r.end_date,
				img = r.img,
			}).ToList();
		}

		// num of a goods shop product for its price in tickets; false when it is sold out (nothing is bought).
		object BuyGoods(Call c)
		{
			Player p = c.player;
			int id = Int(c.args, "id"), num = Int(c.args, "num");
			GoodsShopData goods = GoodsShop(p, 0).FirstOrDefault(g => g.id == id);
			if (goods == null || num < 1) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "此商品不在販售期間"), "no goods " + id + " x" + num + " on sale");
			if (goods.tradeNum < num)
			{
				c.note = "goods " + id + ": " + goods.tradeNum + " left";
				return false;
			}
			int cost = goods.price * num;
			if (p.state.ticket < cost) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "兌換券不足"), "tickets " + p.state.ticket + " < " + cost);
			p.state.ticket -= cost;
			for (int i = 0; i < num; i++) GiveBought(p, goods.asset, "周邊商店");
			Bought(p, "goods", id, num);
			c.note = "goods " + id + " x" + num + ", " + cost + " tickets";
			return true;
		}
	}
}
