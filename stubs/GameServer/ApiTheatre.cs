// Stand-in for the game's server (not rebuilt): the theatre calls. A player's theatre is a layout of avatars
// (THEATRE_AVATAR_MST: a stage, a wall, a floor, a chair and twelve interior places), at first the first one owned
// of each; a changed layout buys the avatars it names that the player lacks, at their price in emotional points.
// Its seats hold the player's friends, then other players, then spectators with no player; each seat bears emotional
// points, harvested at most once an hour. A visit to a friend's theatre is kept with that friend (their visitor
// list); a cheer there leaves its stamp with them and gives the visitor gacha points, once a day for each friend.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	// A visit to a player's theatre, kept with that player: who came, when, and the stamp they left (0: none).
	class TheatreVisit
	{
		public long id;
		public int time;
		public CheerStampData stamp;
	}

	sealed partial class Api
	{
		const int TheatreSeats = 30;        // three lines of ten chairs (TheaterMain's visitor lines)
		const int HarvestSeconds = 3600;    // a seat bears again an hour after its harvest
		const int HarvestEmotional = 10;    // the emotional points a seat bears
		const int CheerGachaPoints = 10;    // what a cheer gives the visitor

		partial void AddTheatreCalls()
		{
			playerCalls["theatre_scene/index"] = TheatreScene;
			playerCalls["theatre_avatar/get_avatar_deck_data"] = c => new Hashtable { [nameof(UserStatus.theatreDeck)] = Deck(c.player) };
			playerCalls["theatre_avatar/change_avatar_deck"] = ChangeAvatarDeck;
			playerCalls["theatre_avatar/is_new_avatar"] = c => false;
			playerCalls["theatre_avatar/close_new_avatar"] = c => true;
			playerCalls["theatre_avatar/get_series_list"] = c => new Hashtable { [nameof(UserStatus.seriesDataList)] = Series(c.player) };
			playerCalls["theatre_visitor/get_spectator_list"] = c => new Hashtable { [nameof(UserStatus.visitorList)] = Spectators(c.player) };
			playerCalls["theatre_visitor/update_spectator_list"] = c => new Hashtable { [nameof(UserStatus.visitorList)] = Spectators(c.player) };
			playerCalls["theatre_visitor/harvest_spectator_list"] = Harvest;
			playerCalls["backstage/is_new_present"] = c => false;   // asked at a harvest's end: the seats bear no presents
			playerCalls["theatre_friend/get_visitor_list"] = TheatreVisitors;
			playerCalls["theatre_friend/visit_friend_theatre"] = VisitFriendTheatre;
			playerCalls["theatre_avatar/get_friend_avatar_list"] = c => Avatars(FriendOfCall(c, "friend_id"));
			playerCalls["theatre_avatar/get_friend_avatar_deck_data"] = c => new Hashtable { [nameof(UserStatus.theatreDeck)] = Deck(FriendOfCall(c, "friend_id")) };
			playerCalls["theatre_visitor/update_friend_spectator_list"] = c => new Hashtable { [nameof(UserStatus.visitorList)] = Spectators(FriendOfCall(c, "friend_id")) };
			playerCalls["theatre_friend/get_cheer_stamp_asset_list"] = c => master.Rows<CheerStampAssetData>("cheer_stamp");
			playerCalls["theatre_friend/get_cheer_stamp_list"] = c => c.player.theatreVisits.Where(v => v.stamp != null).Select(v => v.stamp).ToList();
			playerCalls["theatre_friend/cheer_friend_theatre"] = CheerFriendTheatre;
		}

		// The theatre's data in one page, as theatre_scene/index gives it.
		object TheatreScene(Call c)
		{
			Player p = c.player;
			PlayerData.State state = State(p);
			Hashtable avatars = Avatars(p);
			return new Hashtable
			{
				[nameof(UserStatus.theatreSceneConnection)] = new UserStatus.TheatreSceneConnection
				{
					playerBasic = true, playerState = true, characterList = true, badgeInfo = true,
					stageList = true, floorList = true, wallList = true, chairList = true, interiorList = true,
					theatreDeck = true, visitorList = true, playerFriends = true, isNewAvatar = true,
					cheerStampList = true, cheerStampAssetList = true, giftCharList = true,
				},
				[nameof(UserStatus.playerBasic)] = Basic(p),
				[nameof(UserStatus.playerState)] = state,
				[nameof(UserStatus.characterList)] = state.lovelyRanking,
				[nameof(UserStatus.badgeInfo)] = Badge(p),
				[nameof(UserStatus.stageList)] = avatars[nameof(UserStatus.stageList)],
				[nameof(UserStatus.floorList)] = avatars[nameof(UserStatus.floorList)],
				[nameof(UserStatus.wallList)] = avatars[nameof(UserStatus.wallList)],
				[nameof(UserStatus.chairList)] = avatars[nameof(UserStatus.chairList)],
				[nameof(UserStatus.interiorList)] = avatars[nameof(UserStatus.interiorList)],
				[nameof(UserStatus.theatreDeck)] = Deck(p),
				[nameof(UserStatus.visitorList)] = Spectators(p),
				[nameof(UserStatus.playerFriends)] = Friends(c, PlayerData.FRIEND_STAT.FRIEND),
				[nameof(UserStatus.isNewAvatar)] = false,
				[nameof(UserStatus.cheerStampList)] = p.theatreVisits.Where(v => v.stamp != null).Select(v => v.stamp).ToList(),
				[nameof(UserStatus.cheerStampAssetList)] = master.Rows<CheerStampAssetData>("cheer_stamp"),
				[nameof(UserStatus.giftCharList)] = Backstage(p),
				[nameof(UserStatus.isApiFinish)] = true,
			};
		}

		// The player's layout: as stored, else the first avatar owned of each place, no interiors.
		TheatreDeckData Deck(Player p)
		{
			if (p.theatreDeck != null) return p.theatreDeck;
			List<MasterData.TheatreAvatarMst> rows = master.Rows<MasterData.TheatreAvatarMst>(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST);
			Func<int, int> first = place => rows.Where(r => r.position == place && p.avatars.Contains(r.theatre_avatar_mst_id)).Select(r => r.theatre_avatar_mst_id).FirstOrDefault();
			return new TheatreDeckData(first(0), first(1), first(2), first(3), new int[(int)AvatarData.INTERIOR_PLACE.MAX]);
		}

		// A new layout: each avatar it names must be in the master at its place; those the player lacks are bought
		// for their price in emotional points (refused when the points are short).
		object ChangeAvatarDeck(Call c)
		{
			Player p = c.player;
			List<MasterData.TheatreAvatarMst> rows = master.Rows<MasterData.TheatreAvatarMst>(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST).Where(r => r.active_flg).ToList();
			var interiors = (c.args["interior_list"] as ArrayList ?? new ArrayList()).Cast<object>().Select(Convert.ToInt32).ToArray();
			var deck = new TheatreDeckData(Int(c.args, "stage_id"), Int(c.args, "wall_id"), Int(c.args, "floor_id"), Int(c.args, "chair_id"), interiors);
			var named = new[] { deck.stageId, deck.wallId, deck.floorId, deck.chairId }.Select((id, place) => rows.FirstOrDefault(r => r.theatre_avatar_mst_id == id && r.position == place)).ToList();
			named.AddRange(interiors.Where(id => id != 0).Select(id => rows.FirstOrDefault(r => r.theatre_avatar_mst_id == id && r.position >= 4)));
			if (named.Contains(null)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no such avatar"), "an avatar not in the master at its place");
			List<MasterData.TheatreAvatarMst> buy = named.Where(r => !p.avatars.Contains(r.theatre_avatar_mst_id)).Distinct().ToList();
			int price = buy.Sum(r => r.price);
			if (buy.Any(r => !r.sale_flg) || p.state.emotional < price) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "EP不足"), "buying " + buy.Count + " for EP " + price + ", EP " + p.state.emotional);
			p.state.emotional -= price;
			p.avatars.AddRange(buy.Select(r => r.theatre_avatar_mst_id));
			p.theatreDeck = deck;
			c.note = "stage " + deck.stageId + ", wall " + deck.wallId + ", floor " + deck.floorId + ", chair " + deck.chairId + (buy.Count > 0 ? ", bought " + string.Join(" ", buy.Select(r => r.theatre_avatar_mst_id)) + " for EP " + price : string.Empty);
			Hashtable answer = Avatars(p);
			answer[nameof(UserStatus.playerState)] = State(p);
			return answer;
		}

		// The series of the SERIES_MST master, each with the number of its avatars the player owns.
		List<AvatarSeriesData> Series(Player p)
		{
			List<MasterData.TheatreAvatarMst> avatars = master.Rows<MasterData.TheatreAvatarMst>(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST);
			return master.Rows<MasterData.SeriesMst>(MasterManager.MASTER_TYPE.SERIES_MST)
				.Select(r => new AvatarSeriesData(r.name, default(AvatarData.EFFECT_ID), 0f, avatars.Count(a => a.series_mst_id == r.series_mst_id && p.avatars.Contains(a.theatre_avatar_mst_id)))).ToList();
		}

		// The seats: the player's friends, then the other players, then spectators with no player; each bears its
		// emotional points an hour after its last harvest.
		List<VisitorData> Spectators(Player p)
		{
			List<Player> players = p.friends.Where(l => l.stat == PlayerData.FRIEND_STAT.FRIEND).Select(l => ById(l.id)).Where(o => o != null)
				.Concat(store.Players.Where(o => o != p && o.dataCreated && !string.IsNullOrEmpty(o.basic.name) && Link(p, o)?.stat != PlayerData.FRIEND_STAT.FRIEND).OrderByDescending(o => o.basic.id))
				.Take(TheatreSeats).ToList();
			var list = new List<VisitorData>();
			for (int i = 0; i < TheatreSeats; i++)
			{
				Player o = i < players.Count ? players[i] : null;
				int last = i < p.harvestTimes.Count ? p.harvestTimes[i] : 0;
				var seat = new VisitorData
				{
					index = i + 1,
					userId = o != null ? (int)o.basic.id : 0,
					status = VisitorData.UNIT_STATUS.CAN_DO,
					name = o != null ? o.basic.name : string.Empty,
					text = string.Empty,
					rarity = VisitorData.DROP_RARITY.NORMAL,
					assetType = AssetData.TYPE.EMOTIONAL,
					assetNum = HarvestEmotional,
					lastHarvestDate = last,
					nextHarvestDate = last + HarvestSeconds,
					visitorType = o == null ? VisitorData.VISITOR_TYPE.NONE : Link(p, o)?.stat == PlayerData.FRIEND_STAT.FRIEND ? VisitorData.VISITOR_TYPE.FRIEND : VisitorData.VISITOR_TYPE.OTHER,
				};
				if (o != null) seat.friendData = FriendOf(o, Link(p, o));
				list.Add(seat);
			}
			return list;
		}

		// The seats of "index_list" harvested: each that bears gives its emotional points (up to the level's
		// emotional_max) and bears again in an hour.
		object Harvest(Call c)
		{
			Player p = c.player;
			int now = Now(), got = 0;
			MasterData.UserDataLv lv = Level(p.state.level);
			List<int> seats = (c.args["index_list"] as ArrayList ?? new ArrayList()).Cast<object>().Select(Convert.ToInt32).ToList();
			foreach (int index in seats.Where(i => i >= 1 && i <= TheatreSeats).Distinct())
			{
				while (p.harvestTimes.Count < index) p.harvestTimes.Add(0);
				if (p.harvestTimes[index - 1] + HarvestSeconds > now) continue;
				p.harvestTimes[index - 1] = now;
				got += HarvestEmotional;
			}
			p.state.emotional = Math.Min(p.state.emotional + got, lv != null && lv.emotional_max > 0 ? Math.Max(lv.emotional_max, p.state.emotional) : int.MaxValue);
			c.note = "seats " + string.Join(",", seats) + ": EP +" + got + " -> " + p.state.emotional;
			return true;
		}

		// The player a call names by "key" (a friend of the caller's), else refused.
		Player FriendOfCall(Call c, string key)
		{
			Player o = ById(Int(c.args, key));
			if (o == null || Link(c.player, o)?.stat != PlayerData.FRIEND_STAT.FRIEND) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "not a friend"), "player " + Int(c.args, key) + " is not a friend");
			c.note = "friend " + o.basic.id;
			return o;
		}

		// Those who visited the theatre of "search_uid" (0: the caller's), the latest first.
		object TheatreVisitors(Call c)
		{
			Player owner = Int(c.args, "search_uid") == 0 ? c.player : ById(Int(c.args, "search_uid")) ?? c.player;
			return owner.theatreVisits.OrderByDescending(v => v.time).Select(v => ById(v.id)).Where(o => o != null).Select(o => FriendOf(o, Link(c.player, o))).ToList();
		}

		// A visit to a friend's theatre, kept with the friend (one a visitor, the latest).
		object VisitFriendTheatre(Call c)
		{
			Player o = FriendOfCall(c, "friend_uid");
			TheatreVisit visit = Visit(c.player, o);
			visit.time = Now();
			return new VisitorData.VisitFriend { isMissionClear = false };
		}

		TheatreVisit Visit(Player p, Player o)
		{
			TheatreVisit visit = o.theatreVisits.FirstOrDefault(v => v.id == p.basic.id);
			if (visit == null) o.theatreVisits.Add(visit = new TheatreVisit { id = p.basic.id });
			return visit;
		}

		// A cheer at a friend's theatre: its stamp is left there; the first of the day there gives gacha points.
		object CheerFriendTheatre(Call c)
		{
			Player o = FriendOfCall(c, "friend_uid");
			int stampId = Int(c.args, "stamp_mst_id");
			if (!master.Rows<CheerStampAssetData>("cheer_stamp").Any(s => s.mst_id == stampId)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no stamp " + stampId), "no stamp " + stampId);
			TheatreVisit visit = Visit(c.player, o);
			bool first = visit.stamp == null || DateTimeOffset.FromUnixTimeSeconds(visit.time).ToOffset(ServerClock().Offset).Date != ServerClock().Date;
			visit.time = Now();
			visit.stamp = new CheerStampData { stamp_mst_id = stampId, stamp_pos_x = Float(c.args, "stamp_pos_x"), stamp_pos_y = Float(c.args, "stamp_pos_y") };
			var reward = new OrderData.TheatreCheerRewardData { assets = new List<AssetData.Asset>(), talkText = string.Empty, voice = string.Empty };
			if (first)
			{
				var points = new AssetData.Asset(0, AssetData.TYPE.GACHA, 0, CheerGachaPoints, "轉蛋pt");
				Give(c.player, points, "cheer");
				reward.assets.Add(points);
			}
			c.note += ", stamp " + stampId + (first ? ", gave GACHA x" + CheerGachaPoints : string.Empty);
			return reward;
		}

		static float Float(Hashtable args, string key) { return args[key] is double d ? (float)d : 0f; }
	}
}
