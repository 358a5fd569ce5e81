// Stand-in for the game's server (not rebuilt): the calls it answers. A call is the path after
// ".../symfony/web/app.php/" minus its last segment, which is the payload: the game's Ralnezo.Security X_OR
// encoding of a Dorbetor.NewJSON object. The answer is the envelope Ralnezo.Rpc reads, {"data", "err"}, encoded
// the same way. Each answer is computed from what the Store holds for the caller (found by the "sid" of the
// payload) and from the Master file, in the game's own model classes. A call it does not know is answered
// with an error envelope and logged, so the gap shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dorbetor;
using Ralnezo;

namespace GameServer
{
	sealed class Api
	{
		const int ServerTimeDiff = 28800; // the server's clock is UTC+8, as the game assumes (MasterBase.ActiveTime)
		const int DeckCount = 5;
		const int DeckSize = 7;

		// A call's refusal: the "err" of the envelope, a number or a RequestManager.ErrorResponse as the caller reads it.
		sealed class Refusal : Exception
		{
			public readonly object err;
			public Refusal(object err, string why) : base(why) { this.err = err; }
		}

		sealed class Call
		{
			public Hashtable args;
			public Player player;
			public string note;
		}

		readonly Master master;
		readonly Store store;
		readonly string host;
		readonly object gate = new object();
		readonly Dictionary<string, Func<Call, object>> accountCalls;
		readonly Dictionary<string, Func<Call, object>> playerCalls;

		public Api(Master master, Store store, string host)
		{
			this.master = master;
			this.store = store;
			this.host = host;

			// Calls made before there is a session, or answered with a number as "err".
			accountCalls = new Dictionary<string, Func<Call, object>>
			{
				["ralnezo/connector"] = Connector,
				["tellarel/find_user"] = TellarelFindUser,
				["tellarel/create_user"] = TellarelCreateUser,
				["ralnezo/login"] = Login,
				["ralnezo/create"] = Create,
				["test/test_create_user"] = TestCreateUser,
				["purchase/verify_payment"] = VerifyPayment,
			};

			// Calls of a player, found by the session id ("sid") of the payload.
			playerCalls = new Dictionary<string, Func<Call, object>>
			{
				["common/get_master_recode"] = MasterRecode,
				["common/login_check"] = c => true,
				["user_data/create_user"] = CreateUserData,
				["user_data/get_basic"] = c => Basic(c.player),
				["user_data/get_basic_server_time"] = c => Basic(c.player),
				["user_data/get_state"] = c => State(c.player),
				["user_data/get_detail"] = c => State(c.player),
				["user_data/get_badge_state"] = c => Badge(c.player),
				["user_data/update_tutorial_main"] = UpdateTutorialMain,
				["user_data/update_tutorial_mini"] = UpdateTutorialMini,
				["user_data/update_tutorial_new_main"] = UpdateTutorialNewMain,
				["user_data/entry_player_name"] = c => EntryName(c, true, false),
				["user_data/entry_player_name_both"] = c => EntryName(c, true, true),
				["user_data/entry_player_name_real"] = c => EntryName(c, false, true),
				["home_scene/index"] = HomeScene,
				["login_bonus/get_list"] = c => LoginBonus(c.player),
				["news_info/banner_list"] = c => Banners(),
				["present_box/get_list"] = c => Presents(c, PresentBoxData.STATUS.DEFAULT),
				["present_box/get_list_num"] = c => c.player.presents.Count(b => b.status == PresentBoxData.STATUS.DEFAULT),
				["present_box/get_log"] = c => Presents(c, PresentBoxData.STATUS.USED),
				["card_data/get_card_list"] = CardList,
				["card_data/pictorial_data"] = c => c.player.pictorial,
				["card_deck/get_deck_list"] = c => c.player.decks,
				["card_deck/create_starter"] = CreateStarterDeck,
				["item_data/get_list"] = c => Items(c.player),
				["character_data/get_character_data_list"] = c => Characters(c.player),
				["theatre_avatar/get_avatar_list"] = c => Avatars(c.player),
				["backstage/get_present_list"] = c => Gifts(c.player),
				["collectiontree/user"] = c => new CollectionTreeUnlockListClass { collection_asset_mst_id = c.player.collectionAssets },
				["story_data/get_story_data_list"] = c => new Hashtable { [nameof(UserStatus.dramaList)] = Stories() },
				["musical/get_musical_list"] = c => new Hashtable { [nameof(UserStatus.musicalGameDataList)] = Musicals() },
			};
		}

		// route: the path after ".../app.php/", e.g. "user_data/get_basic/<payload>" or "/touring/list/<payload>/".
		public string Handle(string method, string route)
		{
			string[] segments = route.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string name = string.Join("/", segments.Take(Math.Max(segments.Length - 1, 1)));
			var call = new Call { args = segments.Length > 1 ? Decode(segments[segments.Length - 1]) : null };
			if (call.args == null) call.args = new Hashtable();

			lock (gate)
			{
				Hashtable envelope;
				string outcome;
				try
				{
					Func<Call, object> f;
					if (accountCalls.TryGetValue(name, out f))
					{
						envelope = new Hashtable { ["data"] = f(call) };
						outcome = "answered";
					}
					else if (playerCalls.TryGetValue(name, out f))
					{
						call.player = store.BySid(Str(call.args, "sid"));
						if (call.player == null) throw new Refusal(Error(401, RequestManager.ErrorResponse.TYPE.REBOOT, "no session: log in again"), "no such session");
						envelope = new Hashtable { ["data"] = f(call) };
						outcome = "answered";
					}
					else
					{
						envelope = new Hashtable { ["data"] = null, ["err"] = Error(404, RequestManager.ErrorResponse.TYPE.NONE, "the server stand-in does not answer " + name) };
						outcome = "UNKNOWN call, answered with an error";
					}
				}
				catch (Refusal r)
				{
					envelope = new Hashtable { ["data"] = null, ["err"] = r.err };
					outcome = "refused (" + r.Message + ")";
				}
				catch (Exception e)
				{
					envelope = new Hashtable { ["data"] = null, ["err"] = Error(500, RequestManager.ErrorResponse.TYPE.NONE, e.Message) };
					outcome = "FAILED: " + e;
				}
				store.Save();
				string who = call.player != null ? call.player.basic.id.ToString() : "-";
				Console.WriteLine($"{DateTime.Now:HH:mm:ss} {method} {name} player={who} {outcome}{(call.note != null ? " (" + call.note + ")" : "")}");
				return Security.encrypt(Security.Mode.X_OR, NewJSON.JsonEncode(envelope));
			}
		}

		static Hashtable Decode(string payload)
		{
			try
			{
				return NewJSON.JsonDecode(Security.decrypt(Security.Mode.X_OR, payload)) as Hashtable;
			}
			catch (Exception)
			{
				return null; // not X_OR JSON (the connector's payload is RSA: it is not read)
			}
		}

		static RequestManager.ErrorResponse Error(int code, RequestManager.ErrorResponse.TYPE type, string msg)
		{
			return new RequestManager.ErrorResponse { code = code, type = (int)type, title = "GameServer", msg = msg };
		}

		static string Str(Hashtable args, string key) { return args[key] as string; }

		static int Int(Hashtable args, string key) { return args[key] is double d ? (int)d : args[key] is string s && int.TryParse(s, out int i) ? i : 0; }

		static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		static DateTimeOffset ServerClock() { return DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromSeconds(ServerTimeDiff)); }

		// A copy of a stored object, so that an answer can be completed without changing the store.
		static T Copy<T>(T stored) { return NewJSON.JsonDecode<T>(NewJSON.JsonEncode(stored)); }

		#region account
		object Connector(Call c)
		{
			return new Hashtable
			{
				["url"] = "http://" + host + "/symfony/web/app.php/",
				["host"] = host,
				["assetbundle_url"] = "http://" + host + "/contents/asset/AssetBundles/",
				["adx_url"] = "http://" + host + "/contents/asset/",
			};
		}

		object TellarelFindUser(Call c)
		{
			TellarelLink link = store.Tellarel(Str(c.args, "session") ?? string.Empty);
			c.player = store.ByUuid(link.uuid);
			return new Tellarel.TellarelAccount.Account(link.uuid, link.account, null, "Android");
		}

		object TellarelCreateUser(Call c)
		{
			TellarelLink link = store.Tellarel(Str(c.args, "session") ?? string.Empty);
			c.player = store.ByUuid(Str(c.args, "lkey"));
			if (c.player == null) throw new Refusal(1, "no player with this login key");
			link.uuid = c.player.uuid;
			return new Tellarel.TellarelAccount.Account(link.uuid, link.account, null, "Android");
		}

		static Hashtable Keys(Player p)
		{
			return new Hashtable
			{
				["mL"] = new CmnAccount.LoginKey { uuid = p.uuid },
				["mS"] = new CmnAccount.SessionKey { sid = p.sid },
			};
		}

		object Login(Call c)
		{
			c.player = store.ByUuid(Str(c.args, "uuid"));
			if (c.player == null) throw new Refusal(1, "no player with this uuid");
			c.player.sid = Store.NewKey();
			return Keys(c.player);
		}

		object Create(Call c)
		{
			c.player = NewPlayer(Guid.NewGuid().ToString("N"));
			return Keys(c.player);
		}

		// A new account for a device whose login key no longer logs in: it keeps that key when it is free.
		object TestCreateUser(Call c)
		{
			string uuid = Str(c.args, "uuid");
			c.player = NewPlayer(string.IsNullOrEmpty(uuid) || store.ByUuid(uuid) != null ? Guid.NewGuid().ToString("N") : uuid);
			return Keys(c.player);
		}

		// Nothing is ever paid here (the Tellarel SDK stand-in answers unpaid), so no payment can be verified.
		object VerifyPayment(Call c)
		{
			c.player = store.BySid(Str(c.args, "sid"));
			throw new Refusal(1, "no payment for purchase " + Str(c.args, "purchase_item_data_id"));
		}

		Player NewPlayer(string uuid)
		{
			Player p = store.Add(uuid);
			NewPlayerRow start = master.Rows<NewPlayerRow>("new_player").FirstOrDefault() ?? new NewPlayerRow();
			p.state = new PlayerData.State
			{
				level = 1,
				jewelFree = start.jewel_free,
				money = start.money,
				gacha = start.gacha,
				emotional = start.emotional,
				tension = start.tension,
				ticket = start.ticket,
				SpTime = Now(),
			};
			MasterData.UserDataLv lv = Level(1);
			p.state.Sp = lv != null ? lv.stamina_max : 0;
			return p;
		}
		#endregion

		#region master data
		object MasterRecode(Call c)
		{
			int id = Int(c.args, "master_mst_id");
			MasterManager.MasterDataArray rows = master.Download(id, out bool known);
			c.note = "master " + id + (known ? ", " + rows.v.Count + " rows" : ": not in the master file, no rows");
			return rows;
		}

		MasterData.UserDataLv Level(int lv)
		{
			return master.Rows<MasterData.UserDataLv>(MasterManager.MASTER_TYPE.USER_DATA_LV).FirstOrDefault(r => r.lv == lv);
		}

		MasterData.UserDataSystem UserSystem()
		{
			int id = new PlayerData.SystemMst().GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
			return master.Rows<MasterData.UserDataSystem>(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM).FirstOrDefault(r => r.id == id && r.active_flg);
		}

		MasterData.CardMst CardMaster(int mstId)
		{
			return master.Rows<MasterData.CardMst>(MasterManager.MASTER_TYPE.CARD_MST).FirstOrDefault(r => r.card_mst_id == mstId);
		}
		#endregion

		#region player
		// The player's game data, made once after sign-up: characters, items and theatre avatars to start with.
		object CreateUserData(Call c)
		{
			Player p = c.player;
			c.note = "idx " + Int(c.args, "idx") + (p.dataCreated ? ", made before" : ", made now");
			if (!p.dataCreated)
			{
				foreach (CharacterRow row in master.Rows<CharacterRow>("character"))
				{
					p.characters.Add(new CharacterData { characterId = row.character_mst_id });
				}
				foreach (ItemRow row in master.Rows<ItemRow>("item").Where(r => r.initial_num > 0))
				{
					p.items.Add(new ItemData { mstId = row.item_mst_id, num = row.initial_num });
				}
				foreach (MasterData.TheatreAvatarMst row in master.Rows<MasterData.TheatreAvatarMst>(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST))
				{
					if (row.active_flg && row.price == 0 && row.jewel == 0) p.avatars.Add(row.theatre_avatar_mst_id);
				}
				p.dataCreated = true;
			}
			return false; // nothing more to make: the game asks again only on true
		}

		PlayerData.Basic Basic(Player p)
		{
			PlayerData.Basic basic = Copy(p.basic);
			basic.serverTimeNow = Now();
			basic.serverTimeDiff = ServerTimeDiff;
			MasterData.UserDataSystem system = UserSystem();
			basic.cardSlotLimit = system != null ? system.card_limit : 0;
			return basic;
		}

		PlayerData.State State(Player p)
		{
			PlayerData.State state = Copy(p.state);
			MasterData.UserDataLv lv = Level(state.level);
			MasterData.UserDataLv next = Level(state.level + 1);
			if (lv != null)
			{
				state.SpMax = lv.stamina_max;
				state.friendMax = lv.friend_max;
				state.cardMax = lv.card_max;
				state.spectatorMax = lv.spectator_max;
				state.emotionalMax = lv.emotional_max;
			}
			state.expMax = next != null ? next.exp : (lv != null ? lv.exp : 0);
			MasterData.UserDataSystem system = UserSystem();
			if (system != null)
			{
				state.SpHealSec = system.stamina_recover_time;
				state.tensionUsed = system.tension_used;
			}
			state.jewel = state.jewelFree + state.jewelBuy;
			state.friendNum = 0;
			state.systemMst = new PlayerData.SystemMst();
			state.lovelyRanking = Characters(p).OrderByDescending(ch => ch.lovelyExpTotal).ThenBy(ch => ch.characterId).ToList();
			return state;
		}

		PlayerData.BadgeInfo Badge(Player p)
		{
			return new PlayerData.BadgeInfo { present = p.presents.Any(b => b.status == PresentBoxData.STATUS.DEFAULT) };
		}

		object UpdateTutorialMain(Call c)
		{
			c.player.basic.tutorialMainCounter = Math.Max(c.player.basic.tutorialMainCounter, Int(c.args, "tutorialMainID"));
			return Basic(c.player);
		}

		object UpdateTutorialMini(Call c)
		{
			c.player.basic.tutorialMiniFlag |= 1 << Int(c.args, "tutorialMiniID");
			return Basic(c.player);
		}

		object UpdateTutorialNewMain(Call c)
		{
			c.player.tutorialNewMain = Math.Max(c.player.tutorialNewMain, Int(c.args, "tutorial_id"));
			return Basic(c.player);
		}

		object EntryName(Call c, bool name, bool real)
		{
			string text = (Str(c.args, "name") ?? string.Empty).Trim();
			if (text.Length == 0) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "empty name"), "empty name");
			if (name)
			{
				c.player.basic.name = text;
				c.player.basic.canChangeName = false;
			}
			if (real) c.player.basic.nameReal = text;
			return Basic(c.player);
		}

		object HomeScene(Call c)
		{
			Player p = c.player;
			PlayerData.LoginBonusData bonus = LoginBonus(p);
			PlayerData.State state = State(p);
			List<CharacterData.TheatreTalkInfo> talk = state.leaderCharacter > 0 ? Talks(state.leaderCharacter) : null;
			// One page holds every section, so the game asks no further page.
			return new Hashtable
			{
				[nameof(UserStatus.homeSceneConnection)] = new UserStatus.HomeSceneConnection
				{
					playerBasic = true,
					playerState = true,
					characterList = true,
					sdCommercialDataList = true,
					commercialStroryData = true,
					playerAcceptFriends = true,
					characterTalk = talk != null && talk.Count > 0,
					badgeInfo = true,
					loginBonus = true,
				},
				[nameof(UserStatus.playerBasic)] = Basic(p),
				[nameof(UserStatus.playerState)] = state,
				[nameof(UserStatus.characterList)] = state.lovelyRanking,
				[nameof(UserStatus.sdCommercialDataList)] = new List<SdCommercialData>(),
				[nameof(UserStatus.commercialStroryData)] = new DramaData.CommercialStory(),
				[nameof(UserStatus.playerAcceptFriends)] = new List<PlayerData.Friend>(),
				[nameof(UserStatus.characterTalk)] = talk,
				[nameof(UserStatus.badgeInfo)] = Badge(p),
				[nameof(UserStatus.loginBonus)] = bonus,
				[nameof(UserStatus.isApiFinish)] = true,
			};
		}

		// The bonus of the day, given once per server day into the present box; the days go round the rows of
		// the master file's login_bonus table. Asked again the same day, the list is empty.
		PlayerData.LoginBonusData LoginBonus(Player p)
		{
			var data = new PlayerData.LoginBonusData { bonusInfoList = new List<PlayerData.LoginBonusInfo>() };
			List<LoginBonusRow> rows = master.Rows<LoginBonusRow>("login_bonus").OrderBy(r => r.day).ToList();
			string today = ServerClock().ToString("yyyy-MM-dd");
			if (rows.Count == 0 || p.loginBonusDate == today) return data;

			p.loginBonusDate = today;
			p.loginBonusDays++;
			int index = (p.loginBonusDays - 1) % rows.Count;
			LoginBonusRow row = rows[index];
			List<AssetData.Asset> assets = rows.Select(r => new AssetData.Asset(0, (AssetData.TYPE)r.asset_type, r.asset_id, r.asset_num, r.asset_name)).ToList();
			GivePresent(p, assets[index], row.text);
			data.bonusInfoList.Add(new PlayerData.LoginBonusInfo
			{
				bonusType = (PlayerData.LOGIN_BONUS_TYPE)row.bonus_type,
				charaId = row.chara_id,
				text = row.text,
				getIdx = index,
				itemList = assets,
			});
			return data;
		}

		void GivePresent(Player p, AssetData.Asset asset, string message)
		{
			string now = ServerClock().ToString("yyyy-MM-dd HH:mm:ss");
			p.presents.Add(new PresentBoxData
			{
				id = ++p.lastPresentId,
				status = PresentBoxData.STATUS.DEFAULT,
				asset = asset,
				message = message,
				createDate = now,
				updateDate = now,
			});
		}

		List<PresentBoxData> Presents(Call c, PresentBoxData.STATUS status)
		{
			int offset = Int(c.args, "offset"), limit = Int(c.args, "limit");
			return c.player.presents.Where(b => b.status == status).OrderByDescending(b => b.id).Skip(offset).Take(limit).ToList();
		}

		List<PlayerData.BannerInfo> Banners()
		{
			return master.Rows<BannerRow>("banner")
				.Select(r => new PlayerData.BannerInfo(r.asset_name, r.scene_id) { info_mst_id = r.info_mst_id, weburl = r.weburl ?? string.Empty })
				.ToList();
		}
		#endregion

		#region cards and decks
		// A card of the player as the game shows it: the card master's row with the player's own values.
		CardData Card(Player p, CardData owned)
		{
			MasterData.CardMst mst = CardMaster(owned.mstId);
			if (mst == null) return owned;
			var card = new CardData(mst, p.pictorial.FirstOrDefault(pi => pi.card_mst_id == owned.mstId), owned);
			card.createDateTime = owned.createDateTime;
			return card;
		}

		object CardList(Call c)
		{
			// The game asks page 0 and keeps that page as the whole list, so page 0 holds every card.
			if (Int(c.args, "index") != 0) return new List<CardData>();
			return c.player.cards.Select(owned => Card(c.player, owned)).ToList();
		}

		CardData GiveCard(Player p, int mstId)
		{
			MasterData.CardMst mst = CardMaster(mstId);
			if (mst == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "card " + mstId + " is not in the master file"), "no card " + mstId);
			var card = new CardData(mst)
			{
				uid = (int)p.basic.id,
				dataId = ++p.lastCardDataId,
				createDateTime = (ulong)Now(),
			};
			p.cards.Add(card);
			CardData.Pictorial seen = p.pictorial.FirstOrDefault(pi => pi.card_mst_id == mstId);
			if (seen == null)
			{
				seen = new CardData.Pictorial { user_id = (int)p.basic.id, card_mst_id = mstId };
				p.pictorial.Add(seen);
			}
			seen.total_num++;
			return card;
		}

		// The first decks: deck 1 (the main deck) holds the starter card of every character, the chosen
		// character's card as leader; the other decks are empty. The chosen character leads the player.
		object CreateStarterDeck(Call c)
		{
			Player p = c.player;
			int charId = Int(c.args, "char_id");
			List<CharacterRow> characters = master.Rows<CharacterRow>("character").OrderBy(r => r.character_mst_id).ToList();
			if (!characters.Any(r => r.character_mst_id == charId)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no character " + charId), "no character " + charId);
			if (p.decks.Count > 0)
			{
				c.note = "made before";
				return p.decks;
			}

			var ids = new List<ulong>();
			foreach (CharacterRow row in characters.OrderBy(r => r.character_mst_id == charId ? 0 : 1))
			{
				if (row.starter_card_mst_id > 0) ids.Add(GiveCard(p, row.starter_card_mst_id).dataId);
			}
			for (int d = 1; d <= DeckCount; d++)
			{
				var deck = new DeckData { index = d, name = string.Empty, mainFlg = d == 1 ? DeckData.TYPE.MAIN : DeckData.TYPE.NONE, cardList = new List<DeckData.DeckDetail>() };
				for (int i = 0; i < DeckSize; i++)
				{
					deck.cardList.Add(new DeckData.DeckDetail { index = i + 1, cardDataId = d == 1 && i < ids.Count ? ids[i] : 0 });
				}
				p.decks.Add(deck);
			}
			p.state.leaderCharacter = charId;
			p.state.leaderCardDataId = ids.Count > 0 ? ids[0] : 0;
			return p.decks;
		}
		#endregion

		#region other lists
		List<ItemData> Items(Player p)
		{
			List<ItemRow> rows = master.Rows<ItemRow>("item");
			var items = new List<ItemData>();
			foreach (ItemData owned in p.items.Where(i => i.num > 0))
			{
				ItemRow row = rows.FirstOrDefault(r => r.item_mst_id == owned.mstId);
				if (row == null) continue;
				items.Add(new ItemData
				{
					mstId = row.item_mst_id,
					group = row.group,
					name = row.name,
					type = (ItemData.TYPE)row.type,
					listUsedFlg = row.list_used_flg,
					flavorText = row.flavor_text,
					unit = row.unit,
					value = row.value,
					num = owned.num,
				});
			}
			return items;
		}

		// The characters, ordered by id (the game indexes the list by id - 1), with the player's affection
		// counted out in the levels of the CHARACTER_LOVELY master.
		List<CharacterData> Characters(Player p)
		{
			List<MasterData.CharacterLovely> levels = master.Rows<MasterData.CharacterLovely>(MasterManager.MASTER_TYPE.CHARACTER_LOVELY);
			var list = new List<CharacterData>();
			foreach (CharacterRow row in master.Rows<CharacterRow>("character").OrderBy(r => r.character_mst_id))
			{
				CharacterData own = p.characters.FirstOrDefault(ch => ch.characterId == row.character_mst_id);
				int total = own != null ? own.lovelyExpTotal : 0;
				List<MasterData.CharacterLovely> steps = levels.Where(l => l.character_mst_id == row.character_mst_id).OrderBy(l => l.level).ToList();
				int lv = 1, rest = total, need = 0;
				foreach (MasterData.CharacterLovely step in steps)
				{
					need = step.exp;
					if (step.exp <= 0 || rest < step.exp) break;
					rest -= step.exp;
					lv = step.level + 1;
					need = 0;
				}
				var data = new CharacterData(row.character_mst_id, row.name, row.flavor_text, row.illustrator_name, row.cv_name, rest, lv, steps.Count > 0 ? steps.Max(s => s.level) : 1, Talks(row.character_mst_id));
				data.lovelyExpMax = need;
				data.lovelyExpTotal = total;
				list.Add(data);
			}
			return list;
		}

		List<CharacterData.TheatreTalkInfo> Talks(int characterId)
		{
			return master.Rows<CharacterTalkRow>("character_talk")
				.Where(r => r.character_mst_id == characterId)
				.Select(r => new CharacterData.TheatreTalkInfo { talkText = r.talk_text, voice = r.voice, faceType = r.face_type })
				.ToList();
		}

		// The theatre avatars of the master, by place (0 stage, 1 wall, 2 floor, 3 chair, others interior),
		// each with the number the player owns.
		Hashtable Avatars(Player p)
		{
			var lists = new List<AvatarData>[5];
			for (int i = 0; i < lists.Length; i++) lists[i] = new List<AvatarData>();
			foreach (MasterData.TheatreAvatarMst row in master.Rows<MasterData.TheatreAvatarMst>(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST).Where(r => r.active_flg).OrderBy(r => r.priority))
			{
				var place = (AvatarData.INTERIOR_PLACE)row.position;
				lists[Math.Min(row.position, 4)].Add(new AvatarData(row.theatre_avatar_mst_id, row.name, row.price, row.unityasset, place, p.avatars.Count(a => a == row.theatre_avatar_mst_id), true, false, row.sale_flg));
			}
			return new Hashtable
			{
				[nameof(UserStatus.stageList)] = lists[0],
				[nameof(UserStatus.wallList)] = lists[1],
				[nameof(UserStatus.floorList)] = lists[2],
				[nameof(UserStatus.chairList)] = lists[3],
				[nameof(UserStatus.interiorList)] = lists[4],
			};
		}

		// The presents for the idols, from the backstage present master, each with the number the player holds.
		List<GiftData.GiftItem> Gifts(Player p)
		{
			var list = new List<GiftData.GiftItem>();
			foreach (MasterData.BackstagePresentMst row in master.Rows<MasterData.BackstagePresentMst>(MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST).Where(r => r.active_flg).OrderBy(r => r.priority))
			{
				GiftData.GiftItem own = p.gifts.FirstOrDefault(g => g.stdId == row.backstage_present_mst_id);
				list.Add(new GiftData.GiftItem
				{
					stdId = row.backstage_present_mst_id,
					name = row.name,
					iconType = row.backstage_present_mst_id,
					salable = row.sale_flg,
					isopen = true,
					unlockText = string.Empty,
					price = row.price,
					tension = row.tension,
					favList = new List<GiftData.GiftItem.favData>(),
					num = own != null ? own.num : 0,
					sendCharaIDs = new List<int>(),
				});
			}
			return list;
		}

		// The main story by chapters, from the STORY_MAIN master; the master file holds no other stories.
		DramaData Stories()
		{
			var drama = new DramaData
			{
				MainDrama = new List<DramaData.ChapterData>(),
				EventDrama = new List<DramaData.ChapterData>(),
				MainCharaDrama = new List<DramaData.CharaList>(),
				OtherCharaDrama = new DramaData.CharaList { MainEpisode = new List<DramaData.EpisodeData>(), SubEpisode = new List<DramaData.EpisodeData>(), ExtEpisode = new List<DramaData.EpisodeData>() },
				CollectionDrama = new List<DramaData.EpisodeData>(),
			};
			foreach (var chapter in master.Rows<MasterData.StoryMain>(MasterManager.MASTER_TYPE.STORY_MAIN).Where(r => r.active_flg).GroupBy(r => r.chapter_mst_id).OrderBy(g => g.Key))
			{
				drama.MainDrama.Add(new DramaData.ChapterData
				{
					number = chapter.Key,
					text = string.Empty,
					image = string.Empty,
					Episode = chapter.OrderBy(r => r.index).Select(r => new DramaData.EpisodeData { id = r.story_mst_id, title = r.title, subtitle = r.flavor_text, image = r.thumbnail }).ToList(),
				});
			}
			return drama;
		}

		// The songs of the PERFORM_MST master; the player has played none of them yet.
		List<MusicalGameData> Musicals()
		{
			var list = new List<MusicalGameData>();
			foreach (MasterData.PerformMst row in master.Rows<MasterData.PerformMst>(MasterManager.MASTER_TYPE.PERFORM_MST).Where(r => r.active_flg))
			{
				list.Add(new MusicalGameData
				{
					mm_mstID = row.perform_publicly_mst_id,
					mm_title = row.title,
					mm_groupID = row.perform_publicly_musical_group_mst_id,
					mm_type = (MusicalData.Type)row.type,
					mm_attribute = (CardData.ATTRIBUTE)row.attribute,
					mm_rank = (MusicalData.Rank)row.rank,
					mm_level = row.level,
					mm_segment = (MusicalData.Segment)row.segment,
					mm_needAP = row.cost,
					mm_damageList = new[] { row.boo_damage_value, row.bad_damage_value, 0, 0, 0 },
					md_playStatus = MusicalData.PlayStatus.NO_PLAY,
				});
			}
			return list;
		}
		#endregion
	}
}
