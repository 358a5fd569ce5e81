// Stand-in for the game's server (not rebuilt): the calls it answers. A call is the path after
// ".../symfony/web/app.php/" minus its last segment, which is the payload: the game's Ralnezo.Security X_OR
// encoding of a Dorbetor.NewJSON object. The answer is the envelope Ralnezo.Rpc reads, {"data", "err"}, encoded
// the same way. Each answer is computed from what the Store holds for the caller (found by the "sid" of the
// payload) and from the Master file, in the game's own model classes. A call it does not know is answered
// with an error envelope and logged, so the gap shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Dorbetor;
using Ralnezo;

namespace GameServer
{
	sealed partial class Api
	{
		const int ServerTimeDiff = 28800; // the server's clock is UTC+8, as the game assumes (MasterBase.ActiveTime)
		const int DeckCount = 7;   // the deck screens page through seven (DeckMainListBase.DECK_HAVING_LENGTH)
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
		public Version minVersion; // the oldest game version it answers (--min-version; null: any)
		public TimeSpan? dateChange; // the time of its clock at which the server's day changes (--date-change; null: never)
		public int assetVersion; // the asset bundles' version (--asset-version)
		// Calls Purchase reads without the envelope: their answer object is the whole reply.
		static readonly HashSet<string> bareCalls = new HashSet<string> { "purchase/list_android", "purchase/get_sctl_param" };

		public Api(Master master, Store store, string host)
		{
			this.master = master;
			this.store = store;
			this.host = host;
			// A card's skills and leader skills, which the game's CardData takes from these masters.
			MasterStatus skills = Singleton<MasterStatus>.GetInstance();
			master.Rows<MasterData.CardSkillMst>(MasterManager.MASTER_TYPE.CARD_SKILL_MST).ForEach(skills.SetCardSkillMst);
			master.Rows<MasterData.CardSkillDetail>(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL).ForEach(skills.SetCardSkillDetail);
			master.Rows<MasterData.CardLeaderSkillMst>(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST).ForEach(skills.SetCardLeaderSkillMst);
			master.Rows<MasterData.CardLeaderSkillDetail>(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL).ForEach(skills.SetCardLeaderSkillDetail);
			master.Rows<MasterData.SkillContinueTerms>(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE).ForEach(skills.SetSkillContinueTerms);
			master.Rows<MasterData.SkillProcTerms>(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC).ForEach(skills.SetSkillProcTerms);
			master.Rows<MasterData.SkillTargetTerms>(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET).ForEach(skills.SetSkillTargetTerms);

			// Calls made before there is a session, or answered with a number as "err" (the purchase/* calls of
			// Purchase and PaymentVerify, which find their player themselves).
			accountCalls = new Dictionary<string, Func<Call, object>>
			{
				["ralnezo/connector"] = Connector,
				["tellarel/find_user"] = TellarelFindUser,
				["tellarel/create_user"] = TellarelCreateUser,
				["ralnezo/login"] = Login,
				["ralnezo/create"] = Create,
				["test/test_create_user"] = TestCreateUser,
				["purchase/verify_payment"] = VerifyPayment,
				["purchase/list_android"] = PurchaseList,
				["purchase/find_age_limit"] = FindAgeLimit,
				["purchase/update_age_limit"] = UpdateAgeLimit,
				["purchase/could_buy_payment"] = CouldBuyPayment,
				["purchase/get_sctl_param"] = SctlParam,
				["arpg/MasterData/load"] = LegacyLoad,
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
				["present_box/get_list_num"] = c => Waiting(c.player),
				["present_box/get_log"] = c => Presents(c, PresentBoxData.STATUS.POP),   // taken: the log, as the present box screen reads it
				["card_data/get_card_list"] = CardList,
				["card_data/pictorial_data"] = c => c.player.pictorial,
				["card_deck/get_deck_list"] = c => c.player.decks,
				["card_deck/create_starter"] = CreateStarterDeck,
				["item_data/get_list"] = c => Items(c.player),
				["character_data/get_character_data_list"] = c => Characters(c.player),
				["theatre_avatar/get_avatar_list"] = c => Avatars(c.player),
				["backstage/get_present_list"] = c => Gifts(c.player),
				["collectiontree/user"] = c => new CollectionTreeUnlockListClass { collection_asset_mst_id = c.player.collectionAssets },
				["story_data/get_story_data_list"] = c => new Hashtable { [nameof(UserStatus.dramaList)] = Stories(c.player) },
				["story_data/start_story"] = StartStory,
				["story_data/finish_story"] = FinishStory,
				["user_data/set_leader_char"] = SetLeaderChar,
				["musical/get_musical_list"] = c => new Hashtable { [nameof(UserStatus.musicalGameDataList)] = Musicals(c.player) },
				["musical/spend_by_musical"] = SpendByMusical,
				["musical/retry_by_musical"] = RetryByMusical,
				["musical/finish_by_musical"] = FinishByMusical,
				["musical/find_friend_actor_list"] = FriendActors,
				["musical/get_ranking_data"] = Ranking,
				["purchase/cancel_buy_payment"] = CancelBuyPayment,
			};
			AddEventCalls();
			AddCardCalls();
			AddShopCalls();
			AddSocialCalls();
			AddHomeCalls();
			AddTheatreCalls();
		}

		// The calls of each area, in a file of its own (ApiEvents.cs, ApiCards.cs, ApiShops.cs, ApiSocial.cs, ApiHome.cs,
		// ApiTheatre.cs).
		partial void AddEventCalls();
		partial void AddCardCalls();
		partial void AddShopCalls();
		partial void AddSocialCalls();
		partial void AddHomeCalls();
		partial void AddTheatreCalls();

		// route: the path after ".../app.php/", e.g. "user_data/get_basic/<payload>" or "/touring/list/<payload>/".
		public string Handle(string method, string route)
		{
			string[] segments = route.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string name = string.Join("/", segments.Take(Math.Max(segments.Length - 1, 1)));
			var call = new Call { args = segments.Length > 1 ? Decode(segments[segments.Length - 1]) : null };
			if (call.args == null) call.args = new Hashtable();

			lock (gate)
			{
				object envelope;
				string outcome;
				try
				{
					Func<Call, object> f;
					string version = Str(call.args, "version");
					if (version != null && minVersion != null && Version.Parse(version) < minVersion)
						throw new Refusal(Error(1004, RequestManager.ErrorResponse.TYPE.NONE, "有新版本，請更新至最新版本。"), "game version " + version + ", older than " + minVersion);
					if (accountCalls.TryGetValue(name, out f))
					{
						object data = f(call);
						envelope = bareCalls.Contains(name) ? data : new Hashtable { ["data"] = data };
						outcome = "answered";
					}
					else if (playerCalls.TryGetValue(name, out f))
					{
						call.player = store.BySid(Str(call.args, "sid"));
						if (call.player == null) throw new Refusal(Error(401, RequestManager.ErrorResponse.TYPE.REBOOT, "no session: log in again"), "no such session");
						if (call.player.loginTime < DayBegan())
						{
							call.player.loginTime = Now();   // told once: the session goes on in the new day
							throw new Refusal(Error(1102, RequestManager.ErrorResponse.TYPE.NONE, "日期更新。"), "the day changed at " + dateChange + " since the session began");
						}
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

		// The connector's payload is RSA (Security.Mode.RSA): blocks encrypted with the game's public key
		// (Resources/Ralnezo/public), read here with the private half of that key pair, private.pem beside the program.
		static readonly Lazy<RSA> s_key = new Lazy<RSA>(() =>
		{
			RSA key = RSA.Create();
			key.ImportFromPem(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "private.pem")));
			return key;
		});

		static Hashtable Decode(string payload)
		{
			try
			{
				return NewJSON.JsonDecode(Security.decrypt(Security.Mode.X_OR, payload)) as Hashtable ?? DecodeRsa(payload);
			}
			catch (Exception)
			{
				return DecodeRsa(payload);
			}
		}

		static Hashtable DecodeRsa(string payload)
		{
			try
			{
				byte[] blocks = Convert.FromBase64String(payload.Replace("_", "/"));
				var text = new StringBuilder();
				for (int at = 0, size = s_key.Value.KeySize / 8; at < blocks.Length; at += size)
					text.Append(Encoding.UTF8.GetString(s_key.Value.Decrypt(blocks.AsSpan(at, size).ToArray(), RSAEncryptionPadding.Pkcs1)));
				return NewJSON.JsonDecode(text.ToString()) as Hashtable;
			}
			catch (Exception)
			{
				return null;
			}
		}

		static RequestManager.ErrorResponse Error(int code, RequestManager.ErrorResponse.TYPE type, string msg)
		{
			return new RequestManager.ErrorResponse { code = code, type = (int)type, title = "GameServer", msg = msg };
		}

		static string Str(Hashtable args, string key) { return args[key] as string; }

		static int Int(Hashtable args, string key) { return args[key] is double d ? (int)d : args[key] is string s && int.TryParse(s, out int i) ? i : 0; }

		static bool Bool(Hashtable args, string key) { return args[key] is bool b ? b : Int(args, key) != 0; }

		public static double DaysAhead; // how far the server's clock runs ahead of the machine's (Program's --days-ahead)

		static int Now() { return (int)ServerClock().ToUnixTimeSeconds(); }

		static DateTimeOffset ServerClock() { return DateTimeOffset.UtcNow.AddDays(DaysAhead).ToOffset(TimeSpan.FromSeconds(ServerTimeDiff)); }

		// The machine's day, server time, from which the master file's relative dates count (Master.Load).
		public static DateTime Today() { return DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromSeconds(ServerTimeDiff)).Date; }

		// When the server's current day began, at the --date-change time of its clock (0: its day never changes).
		long DayBegan()
		{
			if (dateChange == null) return 0;
			DateTimeOffset now = ServerClock(), began = new DateTimeOffset(now.Date + dateChange.Value, now.Offset);
			return (began > now ? began.AddDays(-1) : began).ToUnixTimeSeconds();
		}

		// The server time as the masters and the store write it.
		static string ServerNow() { return ServerClock().ToString("yyyy-MM-dd HH:mm:ss"); }

		// Whether the server time is within from..to, both included (a missing date counts as empty text).
		static bool OnSale(string from, string to)
		{
			string now = ServerNow();
			return string.CompareOrdinal(from ?? string.Empty, now) <= 0 && string.CompareOrdinal(now, to ?? string.Empty) <= 0;
		}

		// A copy of a stored object, so that an answer can be completed without changing the store.
		static T Copy<T>(T stored) { return NewJSON.JsonDecode<T>(NewJSON.JsonEncode(stored)); }

		#region account
		object Connector(Call c)
		{
			// An older game is still pointed here: the connector's answer has no version-up, its calls after are refused so.
			string version = Str(c.args, "game_version");
			c.note = "game " + version + ", platform " + Int(c.args, "platform") + (minVersion != null && version != null && Version.Parse(version) < minVersion ? ", older than " + minVersion + ": version-up" : "");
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
			c.player.loginTime = Now();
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
			p.loginTime = Now();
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
				giftSendNum = start.gift_send_num,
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

		// The legacy loader (Server.MasterData.load): a table by its name ("t"), its rows whose "k" column holds one of
		// the ids ("i", in their order; all rows without), as {k, v}; a table the file does not hold is refused with 1
		// (no table).
		object LegacyLoad(Call c)
		{
			Master.Table table = master.Named(Str(c.args, "t"));
			if (table == null) throw new Refusal(1, "no table " + Str(c.args, "t"));
			int key = table.k.IndexOf(Str(c.args, "k") ?? "id");
			ArrayList ids = c.args["i"] as ArrayList;
			List<List<string>> rows = ids == null ? table.v
				: ids.Cast<object>().Select(id => table.v.FirstOrDefault(r => key >= 0 && r[key] == Convert.ToString(id))).Where(r => r != null).ToList();
			c.note = table.name + ", " + rows.Count + " rows";
			return new Hashtable { ["k"] = table.k, ["v"] = rows };
		}

		// The legacy direct table (DataBase.DirectTableConnector, POST GUI/rpc/DirectTable.jsp, form "tbl"), plain JSON
		// as WebDB.LocalDB reads it: [name, {column: index}, rows], a cell that is a number given as one; a table the file
		// does not hold has no columns and no rows.
		public string DirectTable(string form)
		{
			string name = form.Split('&').Where(f => f.StartsWith("tbl=")).Select(f => Uri.UnescapeDataString(f.Substring(4).Replace('+', ' '))).FirstOrDefault();
			Master.Table table = master.Named(name) ?? new Master.Table { name = name };
			Console.WriteLine($"{DateTime.Now:HH:mm:ss} POST GUI/rpc/DirectTable.jsp {name}, {table.v.Count} rows");
			var columns = new Hashtable();
			for (int i = 0; i < table.k.Count; i++) columns[table.k[i]] = i;
			return NewJSON.JsonEncode(new ArrayList { name, columns,
				table.v.Select(r => new ArrayList(r.Select(cell => double.TryParse(cell, out double n) ? (object)n : cell).ToList())).ToList() });
		}

		MasterData.UserDataLv Level(int lv)
		{
			return master.Rows<MasterData.UserDataLv>(MasterManager.MASTER_TYPE.USER_DATA_LV).FirstOrDefault(r => r.lv == lv);
		}

		// The active row of a system master with the id the player's system master names for it.
		T SystemRow<T>(MasterManager.MASTER_TYPE type) where T : MasterBase.System
		{
			int id = new PlayerData.SystemMst().GetSystemMstId(type);
			return master.Rows<T>(type).FirstOrDefault(r => r.id == id && r.active_flg);
		}

		MasterData.UserDataSystem UserSystem() { return SystemRow<MasterData.UserDataSystem>(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM); }

		MasterData.CardMst CardMaster(int mstId)
		{
			return master.Rows<MasterData.CardMst>(MasterManager.MASTER_TYPE.CARD_MST).FirstOrDefault(r => r.card_mst_id == mstId);
		}
		#endregion

		#region player
		// The player's game data, made once after sign-up: characters, items and theatre avatars to start with, and
		// the decks, empty (deck 1 the main deck), which the tutorial's first song plays with.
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
				for (int d = 1; d <= DeckCount; d++)
				{
					var deck = new DeckData { index = d, name = string.Empty, mainFlg = d == 1 ? DeckData.TYPE.MAIN : DeckData.TYPE.NONE, cardList = new List<DeckData.DeckDetail>() };
					for (int i = 0; i < DeckSize; i++) deck.cardList.Add(new DeckData.DeckDetail { index = i + 1 });
					p.decks.Add(deck);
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
			basic.assetVersion = assetVersion;
			// the first notice of the master file the player has not confirmed
			basic.warnData = master.Rows<PlayerData.InformWarning>("notice").FirstOrDefault(n => !p.informWarnReceived.Contains(n.id));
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
			state.lovelyRanking = LovelyRanking(p);
			return EventState(p, state);   // every answer that holds the state names the event (the game keeps the last)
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
			RewardQuestRow quest = CurrentRewardQuest(p);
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
					rewardQuestData = quest != null,
					badgeInfo = true,
					loginBonus = true,
				},
				[nameof(UserStatus.playerBasic)] = Basic(p),
				[nameof(UserStatus.playerState)] = state,
				[nameof(UserStatus.characterList)] = state.lovelyRanking,
				[nameof(UserStatus.sdCommercialDataList)] = SdCommercials(p),
				[nameof(UserStatus.commercialStroryData)] = new DramaData.CommercialStory(),
				[nameof(UserStatus.playerAcceptFriends)] = new List<PlayerData.Friend>(),
				[nameof(UserStatus.characterTalk)] = talk,
				[nameof(UserStatus.rewardQuestData)] = quest != null ? RewardQuestData(p, quest) : null,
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
			string now = ServerNow();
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

		// The presents waiting in the player's box.
		static int Waiting(Player p) { return p.presents.Count(b => b.status == PresentBoxData.STATUS.DEFAULT); }

		// The banner table's banners and the current event's (ApiEvents.cs).
		List<PlayerData.BannerInfo> Banners()
		{
			return master.Rows<BannerRow>("banner")
				.Select(r => new PlayerData.BannerInfo(r.asset_name, r.scene_id) { info_mst_id = r.info_mst_id, weburl = r.weburl ?? string.Empty })
				.Concat(new[] { EventBanner() }.Where(b => b != null))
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
			card.skill?.ForEach(s => s.level = 1);   // a new card's skill is at its first level
			p.cards.Add(card);
			AddToBook(p, mstId);
			return card;
		}

		// One more card of the master counted in the player's card book (its entry made the first time).
		static void AddToBook(Player p, int mstId)
		{
			CardData.Pictorial seen = p.pictorial.FirstOrDefault(pi => pi.card_mst_id == mstId);
			if (seen == null)
			{
				seen = new CardData.Pictorial { user_id = (int)p.basic.id, card_mst_id = mstId };
				p.pictorial.Add(seen);
			}
			seen.total_num++;
		}

		// The first cards: deck 1 (the main deck) gets the starter card of every character, the chosen character's
		// card as leader; the other decks stay empty. The chosen character leads the player.
		object CreateStarterDeck(Call c)
		{
			Player p = c.player;
			int charId = Int(c.args, "char_id");
			List<CharacterRow> characters = master.Rows<CharacterRow>("character").OrderBy(r => r.character_mst_id).ToList();
			if (!characters.Any(r => r.character_mst_id == charId)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no character " + charId), "no character " + charId);
			if (p.decks.Any(d => d.cardList.Any(card => card.cardDataId > 0)))
			{
				c.note = "made before";
				return p.decks;
			}

			var ids = new List<ulong>();
			foreach (CharacterRow row in characters.OrderBy(r => r.character_mst_id == charId ? 0 : 1))
			{
				if (row.starter_card_mst_id > 0) ids.Add(GiveCard(p, row.starter_card_mst_id).dataId);
			}
			DeckData main = p.decks.First(d => d.index == 1);
			for (int i = 0; i < DeckSize && i < ids.Count; i++) main.cardList[i].cardDataId = ids[i];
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
			// the jewels (the paid and the free), as items, always listed, as the item screen reads them
			var jewels = new[] { new ItemData { mstId = JewelBuyItem, num = p.state.jewelBuy }, new ItemData { mstId = JewelFreeItem, num = p.state.jewelFree } };
			foreach (ItemData owned in jewels.Concat(p.items.Where(i => i.num > 0)))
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

		// The characters, the player's affection highest first (then by id).
		List<CharacterData> LovelyRanking(Player p) { return Characters(p).OrderByDescending(ch => ch.lovelyExpTotal).ThenBy(ch => ch.characterId).ToList(); }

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

		// The main story by chapters, from the STORY_MAIN master, with how often the player read each; each
		// character's list (one per character): the stories that the CHARACTER_LOVELY levels the character has
		// passed open, and the member stories of the card groups the player holds a card of; the event stories by
		// event; the collection's stories.
		DramaData Stories(Player p)
		{
			var drama = new DramaData
			{
				MainDrama = new List<DramaData.ChapterData>(),
				EventDrama = new List<DramaData.ChapterData>(),
				MainCharaDrama = new List<DramaData.CharaList>(),
				OtherCharaDrama = new DramaData.CharaList { MainEpisode = new List<DramaData.EpisodeData>(), SubEpisode = new List<DramaData.EpisodeData>(), ExtEpisode = new List<DramaData.EpisodeData>() },
				CollectionDrama = Episodes(p, DramaData.STORY_TYPE.COLLECTION, master.Rows<MasterBase.DramaMst>(MasterManager.MASTER_TYPE.STORY_COLLECTION)),
			};
			foreach (var chapter in master.Rows<MasterData.StoryMain>(MasterManager.MASTER_TYPE.STORY_MAIN).Where(r => r.active_flg).GroupBy(r => r.chapter_mst_id).OrderBy(g => g.Key))
			{
				drama.MainDrama.Add(new DramaData.ChapterData
				{
					number = chapter.Key,
					text = string.Empty,
					image = string.Empty,
					Episode = chapter.OrderBy(r => r.index).Select(r => new DramaData.EpisodeData { id = r.story_mst_id, title = r.title, subtitle = r.flavor_text, image = r.thumbnail, readCount = ReadNum(p, DramaData.STORY_TYPE.MAIN, r.story_mst_id) }).ToList(),
				});
			}
			List<int> groups = p.cards.Select(card => CardMaster(card.mstId)).Where(mst => mst != null).Select(mst => mst.card_group_mst_id).ToList();
			foreach (CharacterData ch in Characters(p))
			{
				List<int> opened = master.Rows<MasterData.CharacterLovely>(MasterManager.MASTER_TYPE.CHARACTER_LOVELY).Where(l => l.character_mst_id == ch.characterId && l.level < ch.lovelyLvNum).Select(l => l.story_mst_id).ToList();
				drama.MainCharaDrama.Add(new DramaData.CharaList
				{
					MainEpisode = Episodes(p, DramaData.STORY_TYPE.LOVELY, master.Rows<MasterData.StoryLovely>(MasterManager.MASTER_TYPE.STORY_LOVELY).Where(r => opened.Contains(r.story_mst_id))),
					SubEpisode = Episodes(p, DramaData.STORY_TYPE.MEMBER, master.Rows<MasterData.StoryMember>(MasterManager.MASTER_TYPE.STORY_MEMBER).Where(r => r.character_mst_id == ch.characterId && groups.Contains(r.card_group_mst_id))),
					ExtEpisode = new List<DramaData.EpisodeData>(),
				});
			}
			foreach (var ev in master.Rows<MasterData.StoryEvent>(MasterManager.MASTER_TYPE.STORY_EVENT).GroupBy(r => r.event_mst_id).OrderBy(g => g.Key))
				drama.EventDrama.Add(new DramaData.ChapterData { number = ev.Key, text = string.Empty, image = string.Empty, Episode = Episodes(p, DramaData.STORY_TYPE.EVENT, ev) });
			return drama;
		}

		// The active stories of a master in their order, with how often the player read each.
		List<DramaData.EpisodeData> Episodes(Player p, DramaData.STORY_TYPE type, IEnumerable<MasterBase.DramaMst> rows)
		{
			return rows.Where(r => r.active_flg).OrderBy(r => r.index).Select(r => new DramaData.EpisodeData { id = r.story_mst_id, title = r.title, subtitle = r.flavor_text, image = r.thumbnail, readCount = ReadNum(p, type, r.story_mst_id) }).ToList();
		}

		// The songs of the PERFORM_MST master with the player's results on each; the rewards are the same
		// for every song (the musical_reward table).
		List<MusicalGameData> Musicals(Player p)
		{
			var list = new List<MusicalGameData>();
			foreach (MasterData.PerformMst row in master.Rows<MasterData.PerformMst>(MasterManager.MASTER_TYPE.PERFORM_MST).Where(r => r.active_flg))
			{
				list.Add(Musical(p, row));
			}
			return list;
		}

		MusicalGameData Musical(Player p, MasterData.PerformMst row)
		{
			List<MusicalRewardRow> rewards = master.Rows<MusicalRewardRow>("musical_reward");
			List<MusicalRewardRow> playNum = rewards.Where(r => r.kind == "play_num").OrderBy(r => r.border).ToList();
			MusicalRecord rec = p.musicals.FirstOrDefault(m => m.musicalId == row.perform_publicly_mst_id) ?? new MusicalRecord();
			var data = new MusicalGameData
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
				mm_damageList = new[] { 0, row.boo_damage_value, row.bad_damage_value, 0, 0, 0 },   // by judgement (NoteResult): a miss (BOO) and BAD cost life
				mm_rankBorderList = RankBorders(row),
				mm_rankRewardList = Enumerable.Range(0, RankCount).Select(i => Reward(rewards.FirstOrDefault(r => r.kind == "rank" && r.index == i))).ToArray(),
				mm_comboBorderList = ComboBorders(row),
				mm_comboRewardList = Enumerable.Range(0, MusicalData.MAX_COMBO_REWARD_NUM).Select(i => new MusicalData.RewardData()).ToArray(),
				mm_allComboRewardList = rewards.Where(r => r.kind == "combo").Select(Reward).ToArray(),
				mm_playNumBorderList = playNum.Select(r => r.border).ToArray(),
				mm_playNumRewardList = playNum.Select(Reward).ToArray(),
				mm_addExp = row.cost,
				md_playStatus = rec.playNum == 0 ? MusicalData.PlayStatus.NO_PLAY : rec.clearNum == 0 ? MusicalData.PlayStatus.NO_CLAER : MusicalData.PlayStatus.CLAER,
				md_clearRank = rec.clearRank,
				md_comboStatus = rec.comboStatus,
				md_highScore = rec.highScore,
				md_maxCombo = rec.maxCombo,
				md_totalPlayNum = rec.playNum,
				md_totalClearNum = rec.clearNum,
				md_ranking_manager_id = row.perform_publicly_mst_id,
			};
			MusicalGameData play = p.playing;
			if (play != null && play.mm_mstID == row.perform_publicly_mst_id)
			{
				data.mm_comboBorderList = play.mm_comboBorderList;
				data.mm_comboRewardList = play.mm_comboRewardList;
				data.mm_mcReward = play.mm_mcReward;
				data.md_playingLogId = play.md_playingLogId;
				data.md_tensionBonusResult = play.md_tensionBonusResult;
			}
			return data;
		}
		#endregion

		#region stories
		// The master of each story type whose stories the master file can hold.
		static readonly Dictionary<DramaData.STORY_TYPE, MasterManager.MASTER_TYPE> StoryMasters = new Dictionary<DramaData.STORY_TYPE, MasterManager.MASTER_TYPE>
		{
			[DramaData.STORY_TYPE.MAIN] = MasterManager.MASTER_TYPE.STORY_MAIN,
			[DramaData.STORY_TYPE.MEMBER] = MasterManager.MASTER_TYPE.STORY_MEMBER,
			[DramaData.STORY_TYPE.LOVELY] = MasterManager.MASTER_TYPE.STORY_LOVELY,
			[DramaData.STORY_TYPE.NEWBIE] = MasterManager.MASTER_TYPE.STORY_NEWBIE,
			[DramaData.STORY_TYPE.BACKSTAGE] = MasterManager.MASTER_TYPE.STORY_BACKSTAGE,
			[DramaData.STORY_TYPE.EVENT] = MasterManager.MASTER_TYPE.STORY_EVENT,
			[DramaData.STORY_TYPE.COLLECTION] = MasterManager.MASTER_TYPE.STORY_COLLECTION,
		};

		static int ReadNum(Player p, DramaData.STORY_TYPE type, int id)
		{
			StoryRecord read = p.stories.FirstOrDefault(s => s.type == type && s.id == id);
			return read != null ? read.readNum : 0;
		}

		// The story a call names ("story_type", "story_id"): an active row of its type's master.
		MasterBase.DramaMst Story(Call c, out DramaData.STORY_TYPE type)
		{
			type = (DramaData.STORY_TYPE)Int(c.args, "story_type");
			int id = Int(c.args, "story_id");
			MasterManager.MASTER_TYPE mst;
			MasterBase.DramaMst row = StoryMasters.TryGetValue(type, out mst) ? master.Rows<MasterBase.DramaMst>(mst).FirstOrDefault(r => r.story_mst_id == id && r.active_flg) : null;
			if (row == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no story " + type + " " + id), "no story " + type + " " + id);
			c.note = type + " " + id;
			return row;
		}

		// What a story gives when it is read the first time: its STORY_CLEAR_REWARD row, if it has one.
		AssetData.Asset StoryReward(MasterBase.DramaMst row)
		{
			MasterData.StoryClearReward reward = master.Rows<MasterData.StoryClearReward>(MasterManager.MASTER_TYPE.STORY_CLEAR_REWARD).FirstOrDefault(r => r.story_clear_reward_mst_id == row.clear_reward_mst_id);
			return row.clear_reward_mst_id > 0 && reward != null ? new AssetData.Asset(0, (AssetData.TYPE)reward.asset_type, reward.asset_id, reward.asset_num, row.title) : null;
		}

		object StartStory(Call c)
		{
			MasterBase.DramaMst row = Story(c, out DramaData.STORY_TYPE type);
			int readNum = ReadNum(c.player, type, row.story_mst_id);
			return new Hashtable { [nameof(UserStatus.orderDramaStart)] = new OrderData.DramaStartData { readNum = readNum, isFirst = readNum == 0, asset = readNum == 0 ? StoryReward(row) : null } };
		}

		// A story read to its end counts once more; the first time, its reward is given.
		object FinishStory(Call c)
		{
			MasterBase.DramaMst row = Story(c, out DramaData.STORY_TYPE type);
			StoryRecord read = c.player.stories.FirstOrDefault(s => s.type == type && s.id == row.story_mst_id);
			if (read == null) c.player.stories.Add(read = new StoryRecord { type = type, id = row.story_mst_id });
			read.readNum++;
			AssetData.Asset reward = read.readNum == 1 ? StoryReward(row) : null;
			if (reward != null) Give(c.player, reward, row.title);
			c.note += ", read " + read.readNum + (reward != null ? ", gave " + (AssetData.TYPE)reward.assetType + " " + reward.assetId + " x" + reward.assetNum : string.Empty);
			return new Hashtable
			{
				[nameof(UserStatus.orderDramaFinish)] = new OrderData.DramaFinishData { readNum = read.readNum },
			};
		}

		object SetLeaderChar(Call c)
		{
			int charId = Int(c.args, "char_id");
			if (!master.Rows<CharacterRow>("character").Any(r => r.character_mst_id == charId)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no character " + charId), "no character " + charId);
			c.player.state.leaderCharacter = charId;
			c.note = "character " + charId;
			return true;
		}
		#endregion

		#region what the player is given and spends
		const int JewelBuyItem = 1001; // the jewel items, as UserStatus.AddPlayerAsset counts them
		const int JewelFreeItem = 1002;

		// A reward: jewels, items, money, gacha points, experience and cards are given at once; anything else
		// goes to the present box (then the answer is true).
		bool Give(Player p, AssetData.Asset asset, string message)
		{
			switch ((AssetData.TYPE)asset.assetType)
			{
			case AssetData.TYPE.ITEM:
				if (asset.assetId == JewelBuyItem) p.state.jewelBuy += asset.assetNum;
				else if (asset.assetId == JewelFreeItem) p.state.jewelFree += asset.assetNum;
				else
				{
					ItemData own = p.items.FirstOrDefault(i => i.mstId == asset.assetId);
					if (own == null) p.items.Add(own = new ItemData { mstId = asset.assetId });
					own.num += asset.assetNum;
				}
				return false;
			case AssetData.TYPE.MONEY:
				p.state.money += asset.assetNum;
				return false;
			case AssetData.TYPE.GACHA:
				p.state.gacha += asset.assetNum;
				return false;
			case AssetData.TYPE.EXP:
				AddExp(p, asset.assetNum);
				return false;
			case AssetData.TYPE.CARD:
				for (int i = 0; i < Math.Max(asset.assetNum, 1); i++) GiveCard(p, asset.assetId);
				return false;
			default:
				GivePresent(p, asset, message);
				return true;
			}
		}

		// Experience, and the levels of the USER_DATA_LV master it reaches (a row's exp is the total it needs).
		void AddExp(Player p, int exp)
		{
			p.state.exp += exp;
			for (MasterData.UserDataLv next = Level(p.state.level + 1); next != null && p.state.exp >= next.exp; next = Level(p.state.level + 1)) p.state.level++;
		}

		// Jewels spent, the free ones first.
		void SpendJewels(Player p, int num)
		{
			if (p.state.jewelFree + p.state.jewelBuy < num) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "夢石不足"), "jewels " + (p.state.jewelFree + p.state.jewelBuy) + " < " + num);
			int free = Math.Min(p.state.jewelFree, num);
			p.state.jewelFree -= free;
			p.state.jewelBuy -= num - free;
		}

		// AP as the game counts it (MenuCommonDisp): full at SpTime, one point short for every SpHealSec
		// before it; AP above the maximum stays until it is spent.
		int Ap(Player p, out int max, out int heal)
		{
			MasterData.UserDataLv lv = Level(p.state.level);
			MasterData.UserDataSystem system = UserSystem();
			max = lv != null ? lv.stamina_max : 0;
			heal = system != null ? system.stamina_recover_time : 0;
			int remain = p.state.SpTime - Now();
			if (p.state.Sp >= max) return p.state.Sp;
			if (remain <= 0 || heal <= 0) return max;
			return max - (remain + heal - 1) / heal;
		}

		void SetAp(Player p, int ap)
		{
			int max, heal;
			Ap(p, out max, out heal);
			p.state.Sp = ap;
			p.state.SpTime = Now() + Math.Max(0, max - ap) * heal;
		}
		#endregion

		#region songs
		const int RankCount = 4; // clear ranks C, B, A, S
		const int RankingSize = 100;

		MasterData.PerformMst Song(int id)
		{
			MasterData.PerformMst row = master.Rows<MasterData.PerformMst>(MasterManager.MASTER_TYPE.PERFORM_MST).FirstOrDefault(r => r.perform_publicly_mst_id == id && r.active_flg);
			if (row == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no song " + id), "no song " + id);
			return row;
		}

		MasterData.PerformSystem PerformSystem()
		{
			return master.Rows<MasterData.PerformSystem>(MasterManager.MASTER_TYPE.PERFORM_SYSTEM).FirstOrDefault(r => r.active_flg);
		}

		// The score borders of the clear ranks: C and S from the song's master row, B and A evenly between.
		static int[] RankBorders(MasterData.PerformMst row)
		{
			int c = row.performance_border_c, s = row.performance_border_s;
			return new[] { c, c + (s - c) / 3, c + (s - c) * 2 / 3, s };
		}

		// The combo borders of the combo rewards: a quarter, half, three quarters and all of the song's notes.
		static int[] ComboBorders(MasterData.PerformMst row)
		{
			return Enumerable.Range(1, MusicalData.MAX_COMBO_REWARD_NUM).Select(k => row.note_max * k / MusicalData.MAX_COMBO_REWARD_NUM).ToArray();
		}

		static MusicalData.RewardData Reward(MusicalRewardRow row)
		{
			if (row == null) return new MusicalData.RewardData();
			return new MusicalData.RewardData { name = row.name, type = (AssetData.TYPE)row.asset_type, num = row.asset_num, rarity = (MusicalData.RewardData.RARITY)row.rarity, mstId = row.asset_id };
		}

		static AssetData.Asset Asset(MusicalData.RewardData reward)
		{
			return new AssetData.Asset(0, reward.type, reward.mstId, reward.num, reward.name);
		}

		static T Draw<T>(List<T> rows) { return rows.Count > 0 ? rows[Random.Shared.Next(rows.Count)] : default(T); }

		// A play begins: the song's AP is spent (and the tension points, when they are used), its combo
		// rewards and MC reward are drawn from the musical_reward table, and a tension bonus from the
		// tension_bonus table (five effects; the first is the one that counts, as the game reads it).
		object SpendByMusical(Call c)
		{
			Player p = c.player;
			MasterData.PerformMst row = Song(Int(c.args, "musical_id"));
			DeckData deck = p.decks.FirstOrDefault(d => d.index == Int(c.args, "deck_index"));
			if (deck == null || !deck.cardList.Any(d => d.cardDataId > 0)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no cards in deck " + Int(c.args, "deck_index")), "no deck " + Int(c.args, "deck_index"));
			int ap = Ap(p, out int max, out int heal);
			EventRecord tickets = TicketSong(p, row);   // an event's song is paid with its tickets (ApiEvents.cs)
			if (tickets == null && ap < row.cost) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "AP不足"), "AP " + ap + " < " + row.cost);
			if (tickets != null && tickets.tickets < row.cost) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "票券不足"), "tickets " + tickets.tickets + " < " + row.cost);

			var play = new MusicalGameData { mm_mstID = row.perform_publicly_mst_id, md_playingLogId = Store.NewKey(), mm_comboBorderList = ComboBorders(row) };
			if (Bool(c.args, "is_use_tension"))
			{
				MasterData.UserDataSystem system = UserSystem();
				int used = system != null ? system.tension_used : 0;
				List<TensionBonusRow> effects = master.Rows<TensionBonusRow>("tension_bonus");
				if (p.state.tension < used || effects.Count == 0) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "tension " + p.state.tension + " < " + used), "tension " + p.state.tension + " < " + used);
				p.state.tension -= used;
				play.md_tensionBonusResult = new MusicalData.TensionBonusResult
				{
					lotteryEffect = Enumerable.Range(0, 5).Select(i => Draw(effects)).Select(e => new MusicalData.TensionBonusResult.Effect { type = (MusicalData.TensionBonusResult.EffectType)e.type, value = e.value }).ToList(),
				};
			}
			List<MusicalRewardRow> rewards = master.Rows<MusicalRewardRow>("musical_reward");
			List<MusicalRewardRow> combo = rewards.Where(r => r.kind == "combo").ToList();
			play.mm_comboRewardList = Enumerable.Range(0, MusicalData.MAX_COMBO_REWARD_NUM).Select(i => Reward(Draw(combo))).ToArray();
			MusicalRewardRow mc = Draw(rewards.Where(r => r.kind == "mc").ToList());
			play.mm_mcReward = mc != null ? Reward(mc) : null;

			if (tickets != null) tickets.tickets -= row.cost;
			else SetAp(p, ap - row.cost);
			p.playing = play;
			p.playingDeckIndex = deck.index;
			c.note = "song " + row.perform_publicly_mst_id + (tickets != null ? ", tickets " + (tickets.tickets + row.cost) + " -> " + tickets.tickets : ", AP " + ap + " -> " + (ap - row.cost)) + (play.md_tensionBonusResult != null ? ", tension bonus " + play.md_tensionBonusResult.currentEffect.type : string.Empty);
			return new Hashtable
			{
				[nameof(UserStatus.playerState)] = State(p),
				[nameof(UserStatus.musicalGameDataList)] = new List<MusicalGameData> { play },
			};
		}

		// Going on after failing the play in progress costs the song's retry_used_jewel_num jewels.
		object RetryByMusical(Call c)
		{
			Player p = c.player;
			MasterData.PerformMst row = Song(Int(c.args, "musical_id"));
			if (p.playing == null || p.playing.mm_mstID != row.perform_publicly_mst_id) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no play of song " + row.perform_publicly_mst_id), "no play in progress");
			SpendJewels(p, row.retry_used_jewel_num);
			c.note = "song " + row.perform_publicly_mst_id + ", " + row.retry_used_jewel_num + " jewels";
			return new Hashtable
			{
				[nameof(UserStatus.itemStock)] = Items(p),
				[nameof(UserStatus.playerState)] = State(p),
			};
		}

		// The play in progress ends (song 0: a play with no song, the tutorial's or the timing calibration's,
		// which gives nothing). The clear rank comes from the score; the rewards given are those of the clear
		// ranks newly reached, the combo rewards whose border the longest combo reached, the MC reward when
		// the MC part was cleared, the clear-count reward whose border the clears now reach, the song's AP
		// cost as experience, the helper's gacha points and the tension bonus's experience or gacha points.
		object FinishByMusical(Call c)
		{
			Player p = c.player;
			int id = Int(c.args, "musical_id");
			var result = new UserStatus.MusicalFinishResult { loveStoryList = new List<string>(), memberStoryList = new List<string>() };
			var answer = new Hashtable
			{
				[nameof(UserStatus.musicalFinishResult)] = result,
				[nameof(UserStatus.mainQuestClearInfoList)] = new List<PlayerData.MainQuestInfo>(),
			};
			if (id == 0)
			{
				c.note = "no song: nothing given";
				return answer;
			}
			MasterData.PerformMst row = Song(id);
			MusicalGameData play = p.playing;
			if (play == null || play.mm_mstID != id || play.md_playingLogId != Str(c.args, "playing_log_id")) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no such play of song " + id), "no play " + Str(c.args, "playing_log_id"));
			p.playing = null;

			MusicalRecord rec = p.musicals.FirstOrDefault(m => m.musicalId == id);
			if (rec == null) p.musicals.Add(rec = new MusicalRecord { musicalId = id });
			int score = Int(c.args, "score"), combo = Int(c.args, "combo");
			int[] borders = RankBorders(row);
			var clear = (MusicalData.ClearType)borders.Count(b => score >= b);
			MusicalGameData song = Musical(p, row);
			var given = new List<AssetData.Asset>();
			for (int i = (int)rec.clearRank; i < (int)clear; i++) given.Add(Asset(song.mm_rankRewardList[i]));
			for (int i = 0; i < play.mm_comboBorderList.Length; i++)
			{
				if (combo >= play.mm_comboBorderList[i]) given.Add(Asset(play.mm_comboRewardList[i]));
			}
			if (Bool(c.args, "is_mc_clear") && play.mm_mcReward != null) given.Add(Asset(play.mm_mcReward));
			rec.playNum++;
			if (clear > MusicalData.ClearType.NO)
			{
				rec.clearNum++;
				int k = Array.IndexOf(song.mm_playNumBorderList, rec.clearNum);
				if (k >= 0) given.Add(Asset(song.mm_playNumRewardList[k]));
			}
			given.Add(new AssetData.Asset(0, AssetData.TYPE.EXP, 0, row.cost, "EXP"));
			Player helper = store.Players.FirstOrDefault(o => o != p && o.basic.id == Int(c.args, "friend_id"));
			MasterData.PerformSystem system = PerformSystem();
			if (helper != null && system != null) given.Add(new AssetData.Asset(0, AssetData.TYPE.GACHA, 0, system.appear_other_gacha_point, string.Empty));
			MusicalData.TensionBonusResult.Effect bonus = play.md_tensionBonusResult != null ? play.md_tensionBonusResult.currentEffect : null;
			if (bonus != null && bonus.type == MusicalData.TensionBonusResult.EffectType.EXP_BONUS) given.Add(new AssetData.Asset(0, AssetData.TYPE.EXP, 0, bonus.value, "EXP"));
			if (bonus != null && bonus.type == MusicalData.TensionBonusResult.EffectType.GACHA_BONUS) given.Add(new AssetData.Asset(0, AssetData.TYPE.GACHA, 0, bonus.value, string.Empty));
			AddEventPoints(p, row, score, clear, result, play);

			foreach (AssetData.Asset asset in given.Where(a => a.AssetType != AssetData.TYPE.NONE && a.assetNum > 0))
			{
				if (Give(p, asset, row.title)) result.isGotoPresentBox = true;
			}
			if (score > rec.highScore)
			{
				rec.highScore = score;
				DeckData deck = p.decks.FirstOrDefault(d => d.index == p.playingDeckIndex);
				rec.bestDeck = deck == null ? new List<int>() : deck.cardList.OrderBy(d => d.index).Select(d => p.cards.FirstOrDefault(card => card.dataId == d.cardDataId)).Select(card => card != null ? card.mstId : 0).ToList();
			}
			rec.maxCombo = Math.Max(rec.maxCombo, combo);
			rec.comboStatus = (MusicalData.ComboStatus)Math.Max((int)rec.comboStatus, Int(c.args, "combo_status"));
			if (clear > rec.clearRank) rec.clearRank = clear;
			c.note = "song " + id + ", score " + score + " (" + clear + "), combo " + combo + ", gave " + given.Count(a => a.AssetType != AssetData.TYPE.NONE && a.assetNum > 0) + (result.addEventPoint > 0 ? ", event +" + result.addEventPoint + "pt" : string.Empty) + (result.addEventTicket > 0 ? ", event tickets +" + result.addEventTicket : string.Empty) + (helper != null ? ", guest " + helper.basic.id : string.Empty);
			return answer;
		}

		// The helpers of a play: the other players, those nearest the player's level first, at most
		// PERFORM_SYSTEM's other_friend_actor_max. The store keeps no friends, so each brings
		// appear_other_gacha_point gacha points.
		object FriendActors(Call c)
		{
			MasterData.PerformSystem system = PerformSystem();
			if (system == null) return new List<PlayerData.Friend>();
			return store.Players
				.Where(o => o != c.player && o.state != null && o.state.leaderCardDataId > 0)
				.OrderBy(o => Math.Abs(o.state.level - c.player.state.level)).ThenBy(o => o.basic.id)
				.Take(system.other_friend_actor_max)
				.Select(o => Friend(o, system.appear_other_gacha_point))
				.ToList();
		}

		// Another player's leader card as the game shows it; null when the player has none.
		CardData LeaderCard(Player o)
		{
			CardData leader = o.cards.FirstOrDefault(card => card.dataId == o.state.leaderCardDataId);
			return leader != null ? Card(o, leader) : null;
		}

		PlayerData.Friend Friend(Player o, int gachaPoint)
		{
			return new PlayerData.Friend
			{
				id = (ulong)o.basic.id,
				name = o.basic.name,
				level = o.state.level,
				comment = o.basic.comment,
				thxComment = o.basic.thxComment,
				stat = PlayerData.FRIEND_STAT.NO,
				leaderCardData = LeaderCard(o),
				leaderCharacter = o.state.leaderCharacter,
				lovelyRanking = LovelyRanking(o),
				gachaPoint = gachaPoint,
			};
		}

		// The ranking of a song (its ranking manager id is the song's id): every player's best score on it,
		// highest first; the player's own place and the one above it in rankingData. The store keeps no
		// friends, so the friends' ranking is empty.
		object Ranking(Call c)
		{
			int id = Int(c.args, "ranking_manager_id");
			var entries = store.Players
				.Select(o => new { player = o, rec = o.musicals.FirstOrDefault(m => m.musicalId == id) })
				.Where(e => e.rec != null && e.rec.highScore > 0)
				.OrderByDescending(e => e.rec.highScore).ThenByDescending(e => e.rec.maxCombo).ThenBy(e => e.player.basic.id)
				.ToList();
			var list = new List<MusicalRankingData>();
			for (int i = 0; i < entries.Count && i < RankingSize; i++)
			{
				List<int> deck = entries[i].rec.bestDeck;
				list.Add(new MusicalRankingData
				{
					m_rank = i + 1,
					m_user_id = (int)entries[i].player.basic.id,
					m_score = entries[i].rec.highScore,
					m_combo = entries[i].rec.maxCombo,
					m_deck_index_1 = deck.ElementAtOrDefault(0),
					m_deck_index_2 = deck.ElementAtOrDefault(1),
					m_deck_index_3 = deck.ElementAtOrDefault(2),
					m_deck_index_4 = deck.ElementAtOrDefault(3),
					m_deck_index_5 = deck.ElementAtOrDefault(4),
					m_deck_index_6 = deck.ElementAtOrDefault(5),
					m_deck_index_7 = deck.ElementAtOrDefault(6),
					Friend = Friend(entries[i].player, 0),
				});
			}
			var data = new MusicalRankingClassData { aggregate_date = ServerNow() };
			int own = entries.FindIndex(e => e.player == c.player);
			if (own >= 0)
			{
				data.user_rank_name = "第" + (own + 1) + "名";
				data.user_score = entries[own].rec.highScore;
				if (own > 0)
				{
					data.next_range_name = "第" + own + "名";
					data.next_range_score = entries[own - 1].rec.highScore;
				}
			}
			c.note = "song " + id + ", " + entries.Count + " ranked";
			return new MusicalRankingList { rankingList = list, rankingFriendData = new List<MusicalRankingData>(), rankingData = data };
		}
		#endregion

		#region purchase
		// The caller of a purchase/* call; these answer a number as "err".
		Player Buyer(Call c)
		{
			c.player = store.BySid(Str(c.args, "sid"));
			if (c.player == null) throw new Refusal(1, "no such session");
			return c.player;
		}

		// The products of the purchase_item table on sale now (server time within effective_from..to).
		List<PurchaseItemRow> Products()
		{
			return master.Rows<PurchaseItemRow>("purchase_item")
				.Where(r => OnSale(r.effective_from, r.effective_to))
				.OrderBy(r => r.purchase_item_data_id).ToList();
		}

		static int Bought(Player p, PurchaseItemRow row) { return p.purchases.Count(b => b.purchaseItemDataId == row.purchase_item_data_id); }

		// The product list, in the form Purchase.getProductsList reads (not in the envelope), with how often
		// this player bought each product.
		object PurchaseList(Call c)
		{
			Player p = Buyer(c);
			var list = new ArrayList();
			foreach (PurchaseItemRow row in Products())
			{
				var bonus = new ArrayList();
				if (row.bonus_asset_count > 0) bonus.Add(new Hashtable { ["asset_type_id"] = row.bonus_asset_type_id, ["asset_id"] = row.bonus_asset_id, ["asset_count"] = row.bonus_asset_count });
				list.Add(new Hashtable
				{
					["purchase_item_data_id"] = row.purchase_item_data_id,
					["name"] = row.name,
					["price"] = row.price,
					["item_identifier"] = row.item_identifier,
					["asset_type_id"] = row.asset_type_id,
					["asset_id"] = row.asset_id,
					["asset_count"] = row.asset_count,
					["effective_from"] = row.effective_from,
					["effective_to"] = row.effective_to,
					["unityasset"] = row.unityasset,
					["purchase_campain_sale_count"] = row.sale_count,
					["purchase_campain_user_sale_count"] = row.sale_count > 0 ? Bought(p, row) : 0,
					["discount_assets"] = bonus,
				});
			}
			c.note = list.Count + " products";
			return new Hashtable { ["purchase_list"] = list };
		}

		// The player's age in whole years on the server's day, counted as the game's age dialog counts it
		// (AgeCheckInfoDialogCtrl); -1 when no birth month was given.
		int Age(Player p)
		{
			if (p.birthYear <= 0) return -1;
			DateTimeOffset now = ServerClock();
			return now.Year - p.birthYear - (now.Month < p.birthMonth ? 1 : 0);
		}

		static Hashtable AgeLimit(Player p)
		{
			return new Hashtable { ["error"] = 0, ["input_year"] = p.birthYear.ToString(), ["input_month"] = p.birthMonth.ToString() };
		}

		// The stored birth month; "error" 1 (and the question to ask) when none was given yet.
		object FindAgeLimit(Call c)
		{
			Player p = Buyer(c);
			c.note = p.birthYear > 0 ? "born " + p.birthYear + "-" + p.birthMonth : "no birth month yet";
			if (p.birthYear <= 0) return new Hashtable { ["error"] = 1, ["confrim_msg"] = "購買夢石前需要年齡認證。\n請輸入您的出生年月。" };
			return AgeLimit(p);
		}

		// Stores the birth month the first time it is given (a year from 1900 on, a month not in the future);
		// once stored it stays, so the age limit cannot be lifted by giving another one, and the stored one
		// is answered.
		object UpdateAgeLimit(Call c)
		{
			Player p = Buyer(c);
			if (p.birthYear > 0)
			{
				c.note = "kept born " + p.birthYear + "-" + p.birthMonth;
				return AgeLimit(p);
			}
			int year = Int(c.args, "year"), month = Int(c.args, "month");
			DateTimeOffset now = ServerClock();
			if (year < 1900 || month < 1 || month > 12 || year > now.Year || (year == now.Year && month > now.Month)) throw new Refusal(1, "birth month " + year + "-" + month + " is not possible");
			p.birthYear = year;
			p.birthMonth = month;
			c.note = "born " + year + "-" + month;
			return AgeLimit(p);
		}

		// Whether the product may be bought now: "error" 1 when the player's age limit (the purchase_age_limit
		// table: the spending of a calendar month, server time, of players under an age) would be passed, or
		// no birth month was given; 3 when the player bought the product as often as its sale count allows.
		// Allowed, it is the product being bought until cancel_buy_payment or verify_payment.
		object CouldBuyPayment(Call c)
		{
			Player p = Buyer(c);
			string productId = Str(c.args, "product_id");
			PurchaseItemRow row = Products().FirstOrDefault(r => r.item_identifier == productId);
			if (row == null) throw new Refusal(2, "no product " + productId + " on sale");
			int age = Age(p);
			AgeLimitRow limit = master.Rows<AgeLimitRow>("purchase_age_limit").Where(r => age < r.age_below).OrderBy(r => r.age_below).FirstOrDefault();
			string month = ServerClock().ToString("yyyy-MM");
			int spent = p.purchases.Where(b => b.date != null && b.date.StartsWith(month, StringComparison.Ordinal)).Sum(b => b.price);
			if (age < 0)
			{
				c.note = productId + ": no birth month";
				return new Hashtable { ["error"] = 1, ["dialog_title"] = "年齡認証錯誤", ["dialog_msg"] = "請先輸入您的出生年月。" };
			}
			if (limit != null && spent + row.price > limit.monthly_limit)
			{
				c.note = productId + ": age " + age + ", spent " + spent + " + " + row.price + " > " + limit.monthly_limit;
				return new Hashtable { ["error"] = 1, ["dialog_title"] = "超過限購額度", ["dialog_msg"] = "未滿" + limit.age_below + "歳，每月使用金額上限為" + limit.monthly_limit + "円。\n本月已使用" + spent + "円。" };
			}
			if (row.sale_count > 0 && Bought(p, row) >= row.sale_count)
			{
				c.note = productId + ": bought " + Bought(p, row) + " of " + row.sale_count;
				return new Hashtable { ["error"] = 3, ["dialog_title"] = "購買錯誤", ["dialog_msg"] = "此商品每人限購" + row.sale_count + "次。" };
			}
			p.buyingProduct = row.item_identifier;
			c.note = productId + ": allowed (age " + age + ", spent " + spent + " this month)";
			return new Hashtable { ["error"] = 0 };
		}

		// A purchase that failed or was cancelled is dropped; true when it was the one being bought.
		object CancelBuyPayment(Call c)
		{
			string productId = Str(c.args, "item_identifier");
			bool buying = c.player.buyingProduct != null && c.player.buyingProduct == productId;
			if (buying) c.player.buyingProduct = null;
			c.note = productId + (buying ? ": dropped" : ": was not being bought");
			return buying;
		}

		// The seller's notice (the sctl table), in the form Purchase reads (not in the envelope).
		object SctlParam(Call c)
		{
			Buyer(c);
			SctlRow row = master.Rows<SctlRow>("sctl").FirstOrDefault() ?? new SctlRow();
			return new Hashtable { ["sctl_param"] = new Hashtable { ["title"] = row.title, ["message"] = row.message, ["url"] = "http://" + host + row.url } };
		}
		#endregion
	}
}
