// Stand-in for the game's server (not rebuilt): the calls of the cards, decks and gacha, item use,
// the cast tree and the character profile. The gachas on offer are the stand-in's own tables: gacha (one
// row a gacha), gacha_button (its draw buttons: what a press costs and how many cards it draws) and gacha_lineup (the
// cards it draws; for a box gacha, how many of each the box holds). A draw takes a rarity by the GACHA_SYSTEM
// master's rates (the free rates for the friend gacha, the jewel rates for the others), then a card of that rarity
// from the lineup; a box gacha draws among the cards left in the box. The checks are the game's own, as its screens
// make them before they ask (GachaData.GachaButtonData.CheckGachaExec, CardMain, CardListCtrl, DeckMainListBase,
// CardDetailDisp, ItemSelectMain).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	// What a player did with a gacha: the presses of each button and, for a box gacha, the box being drawn from and
	// the cards taken out of it.
	class GachaRecord
	{
		public int gachaId;
		public List<int> presses = new List<int>();
		public int boxId = 1;
		public List<int> boxDrawn = new List<int>();
	}

	class GachaRow
	{
		public int gacha_id;
		public int type_v2;
		public int kind;
		public string name;
		public string tab_name;
		public string banner_image;
		public string start_date;
		public string end_date;
	}

	class GachaButtonRow
	{
		public int gacha_id;
		public int button_id;
		public int asset_type;
		public int asset_id;
		public int cost;
		public int cost_default;
		public int draw_counts;
		public int play_limit; // presses a player may make; -1: no limit
	}

	class GachaLineupRow
	{
		public int gacha_id;
		public int card_mst_id;
		public int box_num; // for a box gacha, how many the box holds
	}

	sealed partial class Api
	{
		partial void AddCardCalls()
		{
			playerCalls["gachanew/get_gacha_list"] = c => Gachas().Select(g => Gacha(c.player, g)).ToList();
			playerCalls["gachanew/get_gacha_rate"] = GachaRate;
			playerCalls["gachanew/draw_gacha"] = DrawGacha;
			playerCalls["gachanew/box_reset"] = BoxReset;
			playerCalls["card_deck/change_deck_card"] = ChangeDeckCard;
			playerCalls["card_deck/change_deck_name"] = ChangeDeckName;
			playerCalls["card_deck/set_main_deck"] = SetMainDeck;
			playerCalls["card_deck/reset_deck"] = ResetDeck;
			playerCalls["card_deck/auto_deck"] = AutoDeck;
			playerCalls["card_data/merg_card_list"] = MergCard;
			playerCalls["card_data/awake_card_list"] = AwakeCard;
			playerCalls["card_data/buy_card_list"] = SellCards;
			playerCalls["card_data/change_protected"] = ChangeProtected;
			playerCalls["card_data/change_showtype"] = ChangeShowType;
			playerCalls["item_data/use_item"] = UseItem;
			playerCalls["character_data/watch_character_profile"] = c => true;
			playerCalls["collectiontree/unlock"] = UnlockTreeCell;
		}

		static Refusal No(string why) { return new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, why), why); }

		static List<ulong> Ids(Hashtable args, string key)
		{
			var list = args[key] as IList;
			return list == null ? new List<ulong>() : list.Cast<object>().Select(o => Convert.ToUInt64(o, CultureInfo.InvariantCulture)).ToList();
		}

		static int Unix(string serverTime)
		{
			DateTime t = DateTime.ParseExact(serverTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			return (int)new DateTimeOffset(t, TimeSpan.FromSeconds(ServerTimeDiff)).ToUnixTimeSeconds();
		}

		CardData Owned(Player p, ulong dataId)
		{
			CardData card = p.cards.FirstOrDefault(o => o.dataId == dataId);
			if (card == null) throw No("no card " + dataId);
			return card;
		}

		static bool InDeck(Player p, ulong dataId) { return dataId != 0 && p.decks.Any(d => d.cardList.Any(s => s.cardDataId == dataId)); }

		// The card master's row of an owned card, and its card type (only NORMAL cards go in decks and are awakened).
		MasterData.CardMst Mst(CardData owned) { return CardMaster(owned.mstId) ?? new MasterData.CardMst(); }

		int StockRoom(Player p) { return State(p).getCardMax() - p.cards.Count; }

		int PresentRoom(Player p)
		{
			MasterData.UserDataSystem system = UserSystem();
			return (system != null ? system.present_limit : 0) - Waiting(p);
		}

		#region gacha
		// The gachas on offer now (server time within start_date..end_date).
		List<GachaRow> Gachas()
		{
			return master.Rows<GachaRow>("gacha")
				.Where(g => OnSale(g.start_date, g.end_date))
				.OrderBy(g => g.gacha_id).ToList();
		}

		GachaRow OfferedGacha(Call c)
		{
			int id = Int(c.args, "gacha_id");
			GachaRow g = Gachas().FirstOrDefault(r => r.gacha_id == id);
			if (g == null) throw No("no gacha " + id + " on offer");
			return g;
		}

		static GachaRecord Record(Player p, int gachaId, bool make)
		{
			GachaRecord rec = p.gachas.FirstOrDefault(r => r.gachaId == gachaId);
			if (rec == null && make) p.gachas.Add(rec = new GachaRecord { gachaId = gachaId });
			return rec ?? new GachaRecord { gachaId = gachaId };
		}

		// The lineup with each card's master row; for a box gacha, how many of each are left in the box.
		List<(MasterData.CardMst mst, int max, int now)> Lineup(Player p, GachaRow g)
		{
			GachaRecord rec = Record(p, g.gacha_id, false);
			return master.Rows<GachaLineupRow>("gacha_lineup")
				.Where(r => r.gacha_id == g.gacha_id)
				.Select(r => (mst: CardMaster(r.card_mst_id), max: r.box_num, now: r.box_num - rec.boxDrawn.Count(d => d == r.card_mst_id)))
				.Where(e => e.mst != null).ToList();
		}

		// The rate of each rarity the lineup holds, in percent: the GACHA_SYSTEM master's rates of the rarities
		// present, scaled to a hundred.
		List<(CardData.RARITY rarity, float rate)> RarityRates(GachaRow g, List<MasterData.CardMst> cards)
		{
			MasterData.GachaSystem s = SystemRow<MasterData.GachaSystem>(MasterManager.MASTER_TYPE.GACHA_SYSTEM) ?? new MasterData.GachaSystem();
			bool free = g.type_v2 == (int)GachaData.V2Type.Friend;
			var rates = new[]
			{
				(CardData.RARITY.N, free ? s.default_rate_n_free : s.default_rate_n_jewel),
				(CardData.RARITY.R, free ? s.default_rate_r_free : s.default_rate_r_jewel),
				(CardData.RARITY.SR, free ? s.default_rate_sr_free : s.default_rate_sr_jewel),
				(CardData.RARITY.UR, free ? s.default_rate_ur_free : s.default_rate_ur_jewel),
			}.Where(r => r.Item2 > 0 && cards.Any(m => m.rarity == (int)r.Item1)).ToList();
			float sum = rates.Sum(r => r.Item2);
			return rates.Select(r => (r.Item1, r.Item2 * 100f / sum)).ToList();
		}

		// The chance of each card of the lineup in percent: its rarity's rate shared among the rarity's cards, or
		// for a box gacha its share of the cards left (the lineup: Lineup's).
		List<(int id, float rate)> CardRates(GachaRow g, List<(MasterData.CardMst mst, int max, int now)> lineup)
		{
			if (g.kind == (int)GachaData.Kind.Box)
			{
				int left = lineup.Sum(e => e.now);
				return lineup.Select(e => (e.mst.card_mst_id, left > 0 ? e.now * 100f / left : 0f)).ToList();
			}
			List<MasterData.CardMst> cards = lineup.Select(e => e.mst).ToList();
			var rarities = RarityRates(g, cards);
			return cards.Select(m => (m.card_mst_id, rarities.Where(r => (int)r.rarity == m.rarity).Select(r => r.rate / cards.Count(o => o.rarity == m.rarity)).FirstOrDefault())).ToList();
		}

		List<GachaButtonRow> Buttons(GachaRow g) { return master.Rows<GachaButtonRow>("gacha_button").Where(b => b.gacha_id == g.gacha_id).OrderBy(b => b.button_id).ToList(); }

		static int PressesLeft(GachaRecord rec, GachaButtonRow b) { return b.play_limit < 0 ? -1 : Math.Max(0, b.play_limit - rec.presses.Count(x => x == b.button_id)); }

		// A gacha as the gacha screen shows it, with what this player has left of it.
		GachaData Gacha(Player p, GachaRow g)
		{
			GachaRecord rec = Record(p, g.gacha_id, false);
			var lineup = Lineup(p, g);
			int end = Unix(g.end_date);
			var data = new GachaData
			{
				gachaID = g.gacha_id,
				type_v2 = g.type_v2,
				kind = g.kind,
				bannerImage = g.banner_image,
				title = g.name,
				gachaName = g.name,
				tabName = g.tab_name,
				startTime = (ulong)Unix(g.start_date),
				endTime = (ulong)end,
				infoMsg = string.Empty,
				description = string.Empty,
				buttonList = Buttons(g).Select(b => new GachaData.GachaButtonData
				{
					disp = 1,
					buttonID = b.button_id,
					assetID = b.asset_id,
					type = b.asset_type,
					cost = b.cost,
					costDefault = b.cost_default,
					drawCounts = b.draw_counts,
					canPlayCounts = PressesLeft(rec, b),
					endTime = (ulong)end,
					balloonMessage = string.Empty,
					warningMessage = string.Empty,
				}).ToList(),
				cardLineupList = CardRates(g, lineup).Select(r => new GachaData.CardLineupData { id = r.id, rate = (int)Math.Round(r.rate * 1000f) }).ToList(),
				defaultRateList = RarityRates(g, lineup.Select(e => e.mst).ToList()).Select(r => new GachaData.RateData { rarity = r.rarity, rate = r.rate }).ToList(),
				specialRateList = new List<GachaData.RateData>(),
				bonusRateList = new List<GachaData.RateData>(),
			};
			if (g.kind == (int)GachaData.Kind.Box)
			{
				int top = lineup.Max(e => e.mst.rarity);
				data.boxLineupList = lineup.Select(e => new GachaData.BoxLineupData { id = e.mst.card_mst_id, isGet = e.now < e.max ? 1 : 0, now = e.now, max = e.max }).ToList();
				data.boxInfoData = new GachaData.BoxInfoData
				{
					boxID = rec.boxId,
					remainNow = lineup.Sum(e => e.now),
					remainList = lineup.GroupBy(e => e.mst.rarity).OrderByDescending(r => r.Key).Select(r => new GachaData.BoxRemainInfo { rarity = (CardData.RARITY)r.Key, now = r.Sum(e => e.now), max = r.Sum(e => e.max) }).ToList(),
					// A box may be reset once its top rarity has all been drawn.
					isResetOK = lineup.Where(e => e.mst.rarity == top).All(e => e.now == 0) ? 1 : 0,
				};
			}
			return data;
		}

		// The rates of each button's draw (the rate screen's tabs: one draw, several, special).
		object GachaRate(Call c)
		{
			GachaRow g = OfferedGacha(c);
			bool box = g.kind == (int)GachaData.Kind.Box;
			var lineup = Lineup(c.player, g);
			var rarities = RarityRates(g, lineup.Select(e => e.mst).ToList());
			var cards = CardRates(g, lineup);
			return new GachaRateData
			{
				gachaID = g.gacha_id,
				kind = g.kind,
				tabInfoDataList = Buttons(g).Take((int)GachaRateData.TabType.Max).Select((b, i) => new GachaRateData.TabInfoData
				{
					tabType = i,
					index = i,
					tabName = b.draw_counts + "次",
					rateDataAllList = new List<GachaRateData.RateDataAll>
					{
						new GachaRateData.RateDataAll
						{
							rateType = (int)(box ? GachaRateData.RateType.Box : GachaRateData.RateType.None),
							drawCounts = b.draw_counts,
							rateDataNowList = rarities.Select(r => new GachaRateData.RateData { rarity = r.rarity, rate = r.rate }).ToList(),
							rateDataBonusList = new List<GachaRateData.RateData>(),
							cardLineupDataList = cards.Select(r => new GachaRateData.CardLineupData { id = r.id, rate = r.rate.ToString("0.000", CultureInfo.InvariantCulture) + "%", rate2 = string.Empty }).ToList(),
						},
					},
				}).ToList(),
			};
		}

		static T Weighted<T>(List<(T item, float weight)> list)
		{
			double roll = Random.Shared.NextDouble() * list.Sum(e => e.weight);
			foreach (var e in list)
			{
				if ((roll -= e.weight) < 0) return e.item;
			}
			return list.Last(e => e.weight > 0).item;
		}

		// A press of a gacha's button: the checks of CheckGachaExec (the press limit, the cards left in a box, room
		// for the cards, what it costs), then the draw. The jewel buttons spend paid jewels (1001) or any jewels
		// (1002, the free ones first), as the screen counts them; tickets are counted against the draws; the friend
		// gacha spends gacha points. Cards beyond the stock's room go to the present box (dataId 0 in the answer).
		object DrawGacha(Call c)
		{
			Player p = c.player;
			GachaRow g = OfferedGacha(c);
			int buttonId = Int(c.args, "button_id");
			GachaButtonRow b = Buttons(g).FirstOrDefault(r => r.button_id == buttonId);
			if (b == null) throw No("gacha " + g.gacha_id + " has no button " + buttonId);
			GachaRecord rec = Record(p, g.gacha_id, true);
			bool box = g.kind == (int)GachaData.Kind.Box;
			var lineup = Lineup(p, g);
			if (PressesLeft(rec, b) == 0) throw No("button " + buttonId + " pressed its " + b.play_limit + " times");
			if (box && lineup.Sum(e => e.now) < b.draw_counts) throw No("box holds " + lineup.Sum(e => e.now) + " < " + b.draw_counts);
			int stock = StockRoom(p), presents = PresentRoom(p);
			if (b.asset_type == (int)AssetData.TYPE.GACHA ? stock < b.draw_counts : stock + presents < b.draw_counts) throw No("no room for " + b.draw_counts + " cards");

			GachaData before = Gacha(p, g);
			var used = new List<AssetData.Asset>();
			int usedPt = 0;
			if (b.asset_type == (int)AssetData.TYPE.GACHA)
			{
				if (p.state.gacha < b.cost) throw No("gacha points " + p.state.gacha + " < " + b.cost);
				p.state.gacha -= usedPt = b.cost;
			}
			else if (b.asset_id == JewelBuyItem)
			{
				if (p.state.jewelBuy < b.cost) throw No("paid jewels " + p.state.jewelBuy + " < " + b.cost);
				p.state.jewelBuy -= b.cost;
				used.Add(new AssetData.Asset(0, AssetData.TYPE.ITEM, JewelBuyItem, b.cost, string.Empty));
			}
			else if (b.asset_id == JewelFreeItem)
			{
				int free = Math.Min(p.state.jewelFree, b.cost);
				SpendJewels(p, b.cost);
				used.Add(new AssetData.Asset(0, AssetData.TYPE.ITEM, JewelFreeItem, free, string.Empty));
				if (b.cost > free) used.Add(new AssetData.Asset(0, AssetData.TYPE.ITEM, JewelBuyItem, b.cost - free, string.Empty));
			}
			else
			{
				ItemData ticket = p.items.FirstOrDefault(i => i.mstId == b.asset_id);
				int held = ticket != null ? ticket.num : 0;
				if (held < Math.Max(b.cost, b.draw_counts)) throw No("tickets " + b.asset_id + " " + held + " < " + Math.Max(b.cost, b.draw_counts));
				ticket.num -= b.cost;
				used.Add(new AssetData.Asset(0, AssetData.TYPE.ITEM, b.asset_id, b.cost, string.Empty));
			}

			var rarities = RarityRates(g, lineup.Select(e => e.mst).ToList());
			var got = new List<OrderData.GachaResultData.GetBox>();
			for (int i = 0; i < b.draw_counts; i++)
			{
				MasterData.CardMst mst;
				if (box)
				{
					mst = Weighted(Lineup(p, g).Select(e => (e.mst, (float)e.now)).ToList());
					rec.boxDrawn.Add(mst.card_mst_id);
				}
				else
				{
					var rarity = Weighted(rarities.Select(r => (r.rarity, r.rate)).ToList());
					mst = Weighted(lineup.Where(e => e.mst.rarity == (int)rarity).Select(e => (e.mst, 1f)).ToList());
				}
				bool isNew = !p.pictorial.Any(pi => pi.card_mst_id == mst.card_mst_id && pi.total_num > 0) && !got.Any(x => x.card.mstId == mst.card_mst_id);
				CardData card;
				if (p.cards.Count < State(p).getCardMax()) card = Card(p, GiveCard(p, mst.card_mst_id));
				else
				{
					GivePresent(p, new AssetData.Asset(0, AssetData.TYPE.CARD, mst.card_mst_id, 1, mst.name), g.name);
					card = new CardData(mst);
				}
				got.Add(new OrderData.GachaResultData.GetBox { index = i + 1, card = card, isNew = isNew });
			}
			rec.presses.Add(buttonId);
			c.note = "gacha " + g.gacha_id + " button " + buttonId + ": " + string.Join(",", got.Select(x => x.card.mstId + (x.isGotoPresentBox ? "(box)" : string.Empty)));
			return new OrderData.GachaResultData
			{
				type_v2 = g.type_v2,
				gacha_kind = g.kind,
				buttonID = buttonId,
				message = g.name,
				getBox = got,
				usedAssets = used,
				usedGachaPt = usedPt,
				canPlayCount = PressesLeft(rec, b),
				beforeData = before,
				afterData = Gacha(p, g),
			};
		}

		// A box gacha's box filled again (the next box), once its top rarity has all been drawn.
		object BoxReset(Call c)
		{
			GachaRow g = OfferedGacha(c);
			if (g.kind != (int)GachaData.Kind.Box) throw No("gacha " + g.gacha_id + " is not a box gacha");
			GachaData before = Gacha(c.player, g);
			if (before.boxInfoData.boxID != Int(c.args, "box_id")) throw No("box " + Int(c.args, "box_id") + " is not the box of gacha " + g.gacha_id);
			if (!before.IsBoxResetOK()) throw No("box " + before.boxInfoData.boxID + " still holds its top cards");
			GachaRecord rec = Record(c.player, g.gacha_id, true);
			rec.boxId++;
			rec.boxDrawn.Clear();
			c.note = "gacha " + g.gacha_id + ": box " + rec.boxId;
			return new OrderData.BoxGachaResetData { beforeData = before, afterData = Gacha(c.player, g) };
		}
		#endregion

		#region decks
		DeckData Deck(Call c)
		{
			int index = Int(c.args, "index");
			DeckData deck = c.player.decks.FirstOrDefault(d => d.index == index);
			if (deck == null) throw No("no deck " + index);
			c.note = "deck " + index;
			return deck;
		}

		static bool Full(DeckData deck) { return deck.cardList.Count == DeckSize && deck.cardList.All(s => s.cardDataId != 0); }

		void Place(DeckData deck, List<ulong> ids)
		{
			for (int i = 0; i < DeckSize; i++) deck.cardList.First(s => s.index == i + 1).cardDataId = i < ids.Count ? ids[i] : 0;
		}

		// A deck's cast, in order (the first leads): seven different cards of the player that may join a deck.
		object ChangeDeckCard(Call c)
		{
			DeckData deck = Deck(c);
			List<ulong> ids = Ids(c.args, "ids");
			if (ids.Count != DeckSize || ids.Distinct().Count() != DeckSize) throw No("a deck is " + DeckSize + " different cards, not " + string.Join(",", ids));
			foreach (ulong id in ids)
			{
				if (Mst(Owned(c.player, id)).card_type != (int)CardData.CARD_TYPE.NORMAL) throw No("card " + id + " cannot join a deck");
			}
			Place(deck, ids);
			return deck;
		}

		object ChangeDeckName(Call c)
		{
			DeckData deck = Deck(c);
			string name = (Str(c.args, "name") ?? string.Empty).Trim();
			if (name.Length == 0) throw No("empty deck name");
			deck.name = name;
			return deck;
		}

		// The main deck, which the songs play with: a full deck.
		object SetMainDeck(Call c)
		{
			DeckData deck = Deck(c);
			if (!Full(deck)) throw No("deck " + deck.index + " is not full");
			foreach (DeckData d in c.player.decks) d.mainFlg = d == deck ? DeckData.TYPE.MAIN : DeckData.TYPE.NONE;
			return c.player.decks;
		}

		// A deck emptied; not the main deck, nor one already empty.
		object ResetDeck(Call c)
		{
			DeckData deck = Deck(c);
			if (deck.mainFlg == DeckData.TYPE.MAIN) throw No("deck " + deck.index + " is the main deck");
			if (!Full(deck)) throw No("deck " + deck.index + " has no cast");
			Place(deck, new List<ulong>());
			deck.name = string.Empty;
			return deck;
		}

		// A deck cast with the player's strongest cards (performance, then toughness): those of the chosen
		// attribute (or of all attributes) first, or any for MAXIMAM.
		object AutoDeck(Call c)
		{
			DeckData deck = Deck(c);
			var type = (DeckData.AUTO)Int(c.args, "type");
			if (type <= DeckData.AUTO.NONE || type >= DeckData.AUTO.MAX) throw No("no auto type " + type);
			var attribute = (CardData.ATTRIBUTE)type;
			List<CardData> cards = c.player.cards.Select(o => Card(c.player, o)).Where(o => o.cardType == CardData.CARD_TYPE.NORMAL)
				.OrderBy(o => type == DeckData.AUTO.MAXIMAM || o.attribute == attribute || o.attribute == CardData.ATTRIBUTE.ALL ? 0 : 1)
				.ThenByDescending(o => o.performance).ThenByDescending(o => o.toughness).ThenBy(o => o.dataId).ToList();
			if (cards.Count < DeckSize) throw No(cards.Count + " cards for a deck of " + DeckSize);
			Place(deck, cards.Take(DeckSize).Select(o => o.dataId).ToList());
			c.note += ", " + type;
			return deck;
		}
		#endregion

		#region card training and selling
		MasterData.CardFusionSystem Fusion()
		{
			return SystemRow<MasterData.CardFusionSystem>(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM) ?? new MasterData.CardFusionSystem();
		}

		MasterData.CardCommonSystemMst CardSystem()
		{
			return master.Rows<MasterData.CardCommonSystemMst>(MasterManager.MASTER_TYPE.CARD_COMMON_SYSTEM_MST).FirstOrDefault(r => r.active_flg) ?? new MasterData.CardCommonSystemMst();
		}

		MasterData.CardGrowType Grow(int type, int level)
		{
			return master.Rows<MasterData.CardGrowType>(MasterManager.MASTER_TYPE.CARD_GROW_TYPE).FirstOrDefault(r => r.grow_type == type && r.level == level);
		}

		void SpendMoney(Player p, int money)
		{
			if (p.state.money < money) throw No("money " + p.state.money + " < " + money);
			p.state.money -= money;
		}

		// A card's level, experience and values at its level, from the CARD_GROW_TYPE master (a row's exp is what
		// reaching its level takes), as CardMainCalcUtil works them out.
		void Grown(CardData owned, int exp)
		{
			MasterData.CardMst mst = Mst(owned);
			int pool = owned.expNum + exp;
			MasterData.CardGrowType next;
			while (owned.levelNum < owned.levelMax && (next = Grow(mst.grow_type, owned.levelNum + 1)) != null && pool >= next.exp)
			{
				pool -= next.exp;
				owned.levelNum++;
			}
			next = owned.levelNum < owned.levelMax ? Grow(mst.grow_type, owned.levelNum + 1) : null;
			owned.expNum = next != null ? pool : 0;
			owned.expMax = next != null ? next.exp : 0;
			owned.expTotal += exp;
			MasterData.CardGrowType at = Grow(mst.grow_type, owned.levelNum);
			if (at != null)
			{
				owned.performance = mst.def_performance + (int)((mst.max_performance - mst.def_performance) * at.performance / 100f);
				owned.toughness = mst.def_toughness + (int)((mst.max_toughness - mst.def_toughness) * at.toughness / 100f);
			}
		}

		// Materials as the merge screen lets them be chosen: the player's, not the base, in no deck, not locked, and
		// no card that is only for awakening or limit breaks.
		List<CardData> Materials(Player p, CardData baseCard, List<ulong> ids)
		{
			if (ids.Count == 0 || ids.Distinct().Count() != ids.Count) throw No("materials " + string.Join(",", ids));
			var list = new List<CardData>();
			foreach (ulong id in ids)
			{
				CardData m = Owned(p, id);
				if (m == baseCard || InDeck(p, id) || m.isLock == 1) throw No("card " + id + " cannot be a material");
				list.Add(m);
			}
			return list;
		}

		void Remove(Player p, List<CardData> cards)
		{
			foreach (CardData m in cards) p.cards.Remove(m);
		}

		// A card trained with others, which are used up: each gives its merg_exp and half the experience it had,
		// more when it has the base's attribute (or all); the CARD_FUTION_SYSTEM master sets that bonus and the
		// money it costs (merg_level_up_cash_base a material for each level of the base).
		object MergCard(Call c)
		{
			Player p = c.player;
			CardData baseCard = Owned(p, Convert.ToUInt64(c.args["base_id"] ?? 0, CultureInfo.InvariantCulture));
			if (baseCard.levelNum >= baseCard.levelMax) throw No("card " + baseCard.dataId + " is at its highest level");
			List<CardData> materials = Materials(p, baseCard, Ids(c.args, "ids"));
			foreach (CardData m in materials)
			{
				var type = (CardData.CARD_TYPE)Mst(m).card_type;
				if (type == CardData.CARD_TYPE.AWAKE_ONLY || type == CardData.CARD_TYPE.LIMIT_ONLY || type == CardData.CARD_TYPE.AWAKE_LIMIT) throw No("card " + m.dataId + " is only for awakening");
			}
			MasterData.CardFusionSystem fusion = Fusion();
			int money = fusion.merg_cash_using_flg ? (int)(fusion.merg_level_up_cash_base * baseCard.levelNum * materials.Count) : 0;
			SpendMoney(p, money);
			var attribute = (CardData.ATTRIBUTE)Mst(baseCard).attribute;
			int exp = 0;
			foreach (CardData m in materials)
			{
				MasterData.CardMst mm = Mst(m);
				bool bonus = mm.attribute == (int)attribute || mm.attribute == (int)CardData.ATTRIBUTE.ALL;
				exp += (int)((mm.merg_exp + m.expTotal / 2) * (bonus ? fusion.merg_attribute_exp_bonus : 1f));
			}
			if (fusion.merg_bonus_success > 0) exp = (int)(exp * fusion.merg_bonus_success);
			Remove(p, materials);
			int was = baseCard.levelNum;
			Grown(baseCard, exp);
			c.note = "card " + baseCard.dataId + " +" + exp + " exp, level " + was + " -> " + baseCard.levelNum + ", " + money + " money";
			return new OrderData.Merg { afterCard = Card(p, baseCard), money = money, exp = exp, result = OrderData.TRAIN_RESULT.SUCCESS, rewardList = new List<OrderData.ResultRewardData>() };
		}

		// The card line a card belongs to: its original card (awaking_original_id of an awakened card, else itself).
		static int Line(MasterData.CardMst m) { return m.awaking_original_id > 0 ? m.awaking_original_id : m.card_mst_id; }

		// A card awakened (into its awaking_id card) or, once awakened, its limit broken (the level cap raised by
		// its rarity's step of CARD_COMMON_SYSTEM_MST), with another card of its line, which is used up; the checks
		// of CardMain.IsAwakeEnableCard. The CARD_FUTION_SYSTEM master sets the money (awake_level_up_cash_base
		// for each level of the base).
		object AwakeCard(Call c)
		{
			Player p = c.player;
			CardData baseCard = Owned(p, Convert.ToUInt64(c.args["base_id"] ?? 0, CultureInfo.InvariantCulture));
			MasterData.CardMst bm = Mst(baseCard);
			MasterData.CardCommonSystemMst system = CardSystem();
			if (bm.card_type != (int)CardData.CARD_TYPE.NORMAL || baseCard.limitNum >= system.limit_break_max) throw No("card " + baseCard.dataId + " cannot be trained further");
			CardData mat = Materials(p, baseCard, new List<ulong> { Convert.ToUInt64(c.args["fusion_id"] ?? 0, CultureInfo.InvariantCulture) })[0];
			MasterData.CardMst mm = Mst(mat);
			var matType = (CardData.CARD_TYPE)mm.card_type;
			bool special = matType == CardData.CARD_TYPE.AWAKE_ONLY || matType == CardData.CARD_TYPE.LIMIT_ONLY || matType == CardData.CARD_TYPE.AWAKE_LIMIT;
			bool fits = special
				? (matType != CardData.CARD_TYPE.AWAKE_ONLY || bm.awake == 0) && (matType != CardData.CARD_TYPE.LIMIT_ONLY || bm.awake > 0)
					&& (mm.character_mst_id <= 0 || mm.character_mst_id == bm.character_mst_id) && mm.rarity >= bm.rarity
				: matType == CardData.CARD_TYPE.NORMAL && Line(mm) == Line(bm);
			if (!fits || mat.limitNum >= system.limit_break_max) throw No("card " + mat.dataId + " cannot train card " + baseCard.dataId);
			MasterData.CardMst after = bm.awake == 0 ? CardMaster(bm.awaking_id) : bm;
			if (after == null) throw No("card " + bm.card_mst_id + " has no awakened form");
			MasterData.CardFusionSystem fusion = Fusion();
			int money = fusion.awake_cash_using_flg ? (int)(fusion.awake_level_up_cash_base * baseCard.levelNum) : 0;
			SpendMoney(p, money);
			Remove(p, new List<CardData> { mat });

			var mode = bm.awake == 0 ? OrderData.Awake.AWAKE_MODE.AWAKE : OrderData.Awake.AWAKE_MODE.LIMIT;
			if (mode == OrderData.Awake.AWAKE_MODE.LIMIT) baseCard.limitNum++;
			baseCard.mstId = after.card_mst_id;
			int[] step = { 0, system.limit_break_n_add_level, system.limit_break_r_add_level, system.limit_break_sr_add_level, system.limit_break_ur_add_level };
			baseCard.levelMax = after.max_level + (after.rarity > 0 && after.rarity < step.Length ? step[after.rarity] : 0) * baseCard.limitNum;
			Grown(baseCard, 0);
			if (mode == OrderData.Awake.AWAKE_MODE.AWAKE)
			{
				AddToBook(p, after.card_mst_id);
			}
			c.note = "card " + baseCard.dataId + " " + mode + " -> " + after.card_mst_id + " limit " + baseCard.limitNum + ", " + money + " money";
			return new OrderData.Awake { afterCard = Card(p, baseCard), money = money, mode = mode, rewardList = new List<OrderData.ResultRewardData>() };
		}

		// Cards let go (at most CARD_COMMON_SYSTEM_MST's card_buy_limit at once; none locked or in a deck) for their
		// price in gacha points and tickets.
		object SellCards(Call c)
		{
			Player p = c.player;
			List<ulong> ids = Ids(c.args, "ids");
			int limit = CardSystem().card_buy_limit;
			if (ids.Count == 0 || ids.Count > limit || ids.Distinct().Count() != ids.Count) throw No(ids.Count + " cards to let go (1 to " + limit + ")");
			List<CardData> cards = ids.Select(id => Owned(p, id)).ToList();
			CardData kept = cards.FirstOrDefault(o => o.isLock == 1 || InDeck(p, o.dataId));
			if (kept != null) throw No("card " + kept.dataId + " is locked or in a deck");
			foreach (CardData o in cards)
			{
				p.state.gacha += Mst(o).price_point;
				p.state.ticket += Mst(o).price_ticket;
			}
			Remove(p, cards);
			c.note = cards.Count + " cards";
			return State(p);
		}

		object ChangeProtected(Call c)
		{
			CardData card = Owned(c.player, Convert.ToUInt64(c.args["data_id"] ?? 0, CultureInfo.InvariantCulture));
			card.isLock = Int(c.args, "flg") != 0 ? 1 : 0;
			c.note = "card " + card.dataId + " lock " + card.isLock;
			return true;
		}

		// The art an awakened card shows (1: its original card's); only an awakened card has both.
		object ChangeShowType(Call c)
		{
			CardData card = Owned(c.player, Convert.ToUInt64(c.args["data_id"] ?? 0, CultureInfo.InvariantCulture));
			MasterData.CardMst mst = Mst(card);
			if (mst.card_type != (int)CardData.CARD_TYPE.NORMAL || mst.awake == 0) throw No("card " + card.dataId + " is not awakened");
			card.showType = Int(c.args, "type") != 0 ? 1 : 0;
			c.note = "card " + card.dataId + " show " + card.showType;
			return true;
		}
		#endregion

		#region cast tree
		// A cell of a cast tree (COLLECTION_TREE_MST: group_id the character, group_id_index its tree) unlocked, as the
		// tree screen allows it (CastTreeUserData.IsGet): its level or affection reached, a cell above it (if any) already
		// unlocked, and its keys held, which it takes; its reward (COLLECTION_TREE_ASSET_MST) is then the player's.
		object UnlockTreeCell(Call c)
		{
			Player p = c.player;
			List<MasterData.CollectionTreeMst> tree = master.Rows<MasterData.CollectionTreeMst>(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST)
				.Where(r => r.group_id == Int(c.args, "group_id") && r.group_id_index == Int(c.args, "group_id_index")).ToList();
			MasterData.CollectionTreeMst cell = tree.FirstOrDefault(r => r.tree_index == Int(c.args, "index"));
			if (cell == null || cell.collection_asset_mst_id == 0) throw No("no cell " + Int(c.args, "index") + " with a reward in tree " + cell?.group_id);
			if (p.collectionAssets.Contains(cell.collection_asset_mst_id)) throw No("cell " + cell.tree_index + " is unlocked");
			List<int> above = new[] { cell.parent_up, cell.parent_left, cell.parent_down }.Where(i => i != 0).ToList();
			if (above.Count > 0 && !tree.Any(r => above.Contains(r.tree_index) && p.collectionAssets.Contains(r.collection_asset_mst_id)))
				throw No("no cell above " + cell.tree_index + " is unlocked");
			CharacterData chara = p.characters.FirstOrDefault(o => o.characterId == cell.group_id);
			if (cell.main_lock_type == (int)FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL && p.state.level < cell.main_lock_value
				|| cell.main_lock_type == (int)FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL && (chara == null || chara.lovelyLvNum < cell.main_lock_value))
				throw No("cell " + cell.tree_index + " needs level " + cell.main_lock_value);
			var keys = new[] { (cell.key_lock_id_1, cell.key_lock_num_1), (cell.key_lock_id_2, cell.key_lock_num_2), (cell.key_lock_id_3, cell.key_lock_num_3) }.Where(k => k.Item1 != 0).ToList();
			foreach (var (id, num) in keys)
				if ((p.items.FirstOrDefault(i => i.mstId == id)?.num ?? 0) < num) throw No("key " + id + ": fewer than " + num + " held");
			foreach (var (id, num) in keys) p.items.First(i => i.mstId == id).num -= num;
			p.collectionAssets.Add(cell.collection_asset_mst_id);
			c.note = "tree " + cell.group_id + "/" + cell.group_id_index + " cell " + cell.tree_index + ": reward " + cell.collection_asset_mst_id;
			return new List<int>();
		}
		#endregion

		#region items
		// An item used, as the item screen allows it: an AP drink while AP is below its maximum (it gives its value
		// in percent of the maximum, rounded up; AP may go past the maximum), a staff item while the visits are
		// below five (value 0: back to five), a card slot item (its value more room).
		object UseItem(Call c)
		{
			Player p = c.player;
			int id = Int(c.args, "item_id"), num = Math.Max(1, Int(c.args, "num"));
			ItemRow row = master.Rows<ItemRow>("item").FirstOrDefault(r => r.item_mst_id == id);
			ItemData own = p.items.FirstOrDefault(i => i.mstId == id);
			if (row == null || own == null || own.num < num) throw No("item " + id + ": " + (own != null ? own.num : 0) + " held, " + num + " used");
			switch ((ItemData.TYPE)row.type)
			{
			case ItemData.TYPE.HEAL:
				int ap = Ap(p, out int max, out int heal);
				if (ap >= max) throw No("AP " + ap + " is full");
				SetAp(p, ap + (max * row.value + 99) / 100 * num);
				c.note = "AP " + ap + " -> " + Ap(p, out max, out heal);
				break;
			case ItemData.TYPE.STAFF:
				if (p.state.giftSendNum >= 5) throw No("visits " + p.state.giftSendNum + " are full");
				p.state.giftSendNum = row.value == 0 ? 5 : Math.Min(5, p.state.giftSendNum + row.value * num);
				break;
			case ItemData.TYPE.CARD_HAVE:
				p.state.cardAdd += row.value * num;
				break;
			default:
				throw No("item " + id + " is not used this way");
			}
			own.num -= num;
			return State(p);
		}
		#endregion
	}
}
