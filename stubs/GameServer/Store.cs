// Stand-in for the game's server (not rebuilt): what it stores for each player, kept in one JSON file
// (players.json in the data folder, written with the game's Dorbetor.NewJSON after every call that changed
// it). A player is created at sign-up with a uuid (the login key the game keeps) and a session id (sent with
// every later call); logging in again with the uuid finds the same player and gives a new session id. The
// Tellarel SDK's session tokens are linked here to the account they signed up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Dorbetor;

namespace GameServer
{
	class Player
	{
		public string uuid;
		public string sid;
		public int loginTime; // when the session began (seconds), which a change of the server's day is compared with
		public PlayerData.Basic basic;
		public PlayerData.State state;
		public int tutorialNewMain;
		public bool dataCreated;
		public List<CardData> cards = new List<CardData>();
		public List<CardData.Pictorial> pictorial = new List<CardData.Pictorial>();
		public List<DeckData> decks = new List<DeckData>();
		public List<ItemData> items = new List<ItemData>();
		public List<CharacterData> characters = new List<CharacterData>();
		public List<int> avatars = new List<int>();
		public List<GiftData.GiftItem> gifts = new List<GiftData.GiftItem>();
		public List<PresentBoxData> presents = new List<PresentBoxData>();
		public List<long> collectionAssets = new List<long>();
		public string loginBonusDate;
		public int loginBonusDays;
		public ulong lastCardDataId;
		public ulong lastPresentId;
		public List<StoryRecord> stories = new List<StoryRecord>();
		public List<MusicalRecord> musicals = new List<MusicalRecord>();
		public MusicalGameData playing; // the play begun by musical/spend_by_musical, until it is finished
		public int playingDeckIndex;
		public int birthYear; // the birth year and month of purchase/update_age_limit (0: not given)
		public int birthMonth;
		public string buyingProduct; // the product purchase/could_buy_payment allowed, until the purchase ends
		public List<PurchaseRecord> purchases = new List<PurchaseRecord>();
		public List<GachaRecord> gachas = new List<GachaRecord>(); // the presses of each gacha's buttons and the cards drawn from its box (ApiCards.cs)
		public OrderData.TakeOverPassword takeOver; // the take-over code of user_data/get_take_over_data, until it is used or expires
		public List<long> informWarnReceived = new List<long>(); // the notices the player has read (user_data/set_inform_warn_received)
		public List<int> rewardQuestGot = new List<int>(); // the reward quest steps whose reward the player took (ApiEvents.cs)
		public List<EventRecord> events = new List<EventRecord>(); // the player's points in each event (ApiEvents.cs)
		public List<int> battleScores = new List<int>(); // the scores of the score battle's other players last matched (ApiEvents.cs)
		public List<int> bingoGot = new List<int>(); // the bingo rewards taken: card * 100 + line * 10 + column, + 90 + line or 80 + column for a line's, + 0 the card's
		public List<ShopBuy> shopBuys = new List<ShopBuy>(); // the item and goods shop purchases, which their trade limits count (ApiShops.cs)
		public List<FriendLink> friends = new List<FriendLink>(); // friends and friend requests, kept on both players (ApiSocial.cs)
		public List<long> sdCommercialsEnded = new List<long>(); // the mini-dramas seen to the end (ApiHome.cs)
		public TheatreDeckData theatreDeck; // the theatre's layout, once changed (ApiTheatre.cs)
		public List<int> harvestTimes = new List<int>(); // when each seat of the theatre was last harvested (ApiTheatre.cs)
		public List<TheatreVisit> theatreVisits = new List<TheatreVisit>(); // the friends who visited this player's theatre (ApiTheatre.cs)
	}

	// How often the player has read a story.
	class StoryRecord
	{
		public DramaData.STORY_TYPE type;
		public int id;
		public int readNum;
	}

	// The player's results on a song, and the deck of the best score (the card masters, for the ranking).
	class MusicalRecord
	{
		public int musicalId;
		public MusicalData.ClearType clearRank;
		public MusicalData.ComboStatus comboStatus;
		public int highScore;
		public int maxCombo;
		public int playNum;
		public int clearNum;
		public List<int> bestDeck = new List<int>();
	}

	// A paid purchase, as a verified payment records it (the billing stand-in never pays, so none is made
	// here; the age limit counts them).
	class PurchaseRecord
	{
		public int purchaseItemDataId;
		public string itemIdentifier;
		public int price;
		public string date; // server time, yyyy-MM-dd HH:mm:ss
	}

	class TellarelLink
	{
		public string session;
		public string account;
		public string uuid;
	}

	sealed class Store
	{
		class Content
		{
			public long lastPlayerId;
			public List<Player> players = new List<Player>();
			public List<TellarelLink> tellarel = new List<TellarelLink>();
		}

		readonly string path;
		readonly Content content;
		string saved; // the JSON the file holds: the one last read or written (null: none yet)

		Store(string path, Content content, string saved)
		{
			this.path = path;
			this.content = content;
			this.saved = saved;
		}

		public static Store Open(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string text = File.Exists(path) ? File.ReadAllText(path) : null;
			Content content = text != null ? NewJSON.JsonDecode<Content>(text) : new Content();
			if (content == null) throw new InvalidDataException("player store " + path + " is not readable JSON");
			return new Store(path, content, text);
		}

		// The file written again, unless it already holds what the store holds.
		public void Save()
		{
			string json = NewJSON.JsonEncode(content);
			if (json == saved) return;
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, json);
			File.Move(tmp, path, true);
			saved = json;
		}

		public static string NewKey()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		public Player ByUuid(string uuid) { return string.IsNullOrEmpty(uuid) ? null : content.players.FirstOrDefault(p => p.uuid == uuid); }

		public Player BySid(string sid) { return string.IsNullOrEmpty(sid) ? null : content.players.FirstOrDefault(p => p.sid == sid); }

		public List<Player> Players { get { return content.players; } }

		public Player Add(string uuid)
		{
			var player = new Player { uuid = uuid, sid = NewKey() };
			player.basic = new PlayerData.Basic
			{
				id = ++content.lastPlayerId,
				name = string.Empty,
				nameReal = string.Empty,
				canChangeName = true,
				myselfComment = string.Empty,
				thxComment = string.Empty,
				comment = string.Empty,
			};
			player.basic.publicId = (100000000 + player.basic.id).ToString();
			content.players.Add(player);
			return player;
		}

		public TellarelLink Tellarel(string session)
		{
			TellarelLink link = content.tellarel.FirstOrDefault(t => t.session == session);
			if (link == null)
			{
				link = new TellarelLink { session = session, account = "T" + (1000000 + content.tellarel.Count + 1), uuid = string.Empty };
				content.tellarel.Add(link);
			}
			return link;
		}
	}
}
