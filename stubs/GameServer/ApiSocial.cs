// Stand-in for the game's server (not rebuilt): the social calls. Friends (friend_data/*): a request waits with
// the other player until accepted or rejected, and two players are friends only while both are within the
// friend_max of their level (USER_DATA_LV, at most USER_DATA_SYSTEM's friend_limit). The backstage: the idols
// waiting there, their talk, and presents given to them, one a visit (a new player has five; BACKSTAGE_PRESENT_MST:
// one owned, or its price in emotional points; its lovely raises the idol's affection, counted out in
// CHARACTER_LOVELY levels, and its tension the player's, up to USER_DATA_SYSTEM's tension_limit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	// A player's tie to another: REQUEST (asked by this player), ACCEPT (asked by the other, waiting for this
	// player's answer) or FRIEND; time is when it became so, isNew until the player has seen it.
	class FriendLink
	{
		public long id;
		public PlayerData.FRIEND_STAT stat;
		public int time;
		public bool isNew;
	}

	sealed partial class Api
	{
		const int FindFriendMax = 20; // players a search finds at most (the game asks 20 a page)

		partial void AddSocialCalls()
		{
			playerCalls["friend_data/get_friend_data_list"] = c => Friends(c, PlayerData.FRIEND_STAT.FRIEND);
			playerCalls["friend_data/get_friend_accept_list"] = c => Friends(c, PlayerData.FRIEND_STAT.ACCEPT);
			playerCalls["friend_data/get_friend_request_list"] = c => Friends(c, PlayerData.FRIEND_STAT.REQUEST);
			playerCalls["friend_data/find_auto_friend_list"] = FindAutoFriends;
			playerCalls["friend_data/find_friend_list_by_name"] = FindFriendsByName;
			playerCalls["friend_data/find_friend_list_by_public_id"] = FindFriendByPublicId;
			playerCalls["friend_data/request_friend"] = c => FriendOrder(c, nameof(UserStatus.orderFriendReq), RequestFriend);
			playerCalls["friend_data/cancel_friend"] = c => FriendOrder(c, nameof(UserStatus.orderFriendCancel), (p, o) => Unlink(p, o, PlayerData.FRIEND_STAT.REQUEST));
			playerCalls["friend_data/accept_friend"] = c => FriendOrder(c, nameof(UserStatus.orderFriendAdmit), AcceptFriend);
			playerCalls["friend_data/reject_friend"] = c => FriendOrder(c, nameof(UserStatus.orderFriendReject), (p, o) => Unlink(p, o, PlayerData.FRIEND_STAT.ACCEPT));
			playerCalls["friend_data/remove_friend"] = c => FriendOrder(c, nameof(UserStatus.orderFriendDel), (p, o) => Unlink(p, o, PlayerData.FRIEND_STAT.FRIEND));
			playerCalls["character_data/get_character_data_theatre_talk"] = c => Talks(Int(c.args, "character_mst_id"));
			playerCalls["backstage/update_backstage_status"] = c => Backstage(c.player);
			playerCalls["backstage/send_present"] = SendPresent;
			playerCalls["backstage/send_present_tutorial"] = c =>   // the backstage tutorial's present: no visit of the day, no EP (its guide says so)
			{
				int visits = c.player.state.giftSendNum, ep = c.player.state.emotional;
				object result = SendPresent(c);
				c.player.state.giftSendNum = visits;
				c.player.state.emotional = ep;
				return result;
			};
		}

		Player ById(long id) { return store.Players.FirstOrDefault(o => o.basic.id == id); }

		static FriendLink Link(Player p, Player o) { return p.friends.FirstOrDefault(l => l.id == o.basic.id); }

		int FriendMax(Player p)
		{
			MasterData.UserDataLv lv = Level(p.state.level);
			MasterData.UserDataSystem system = UserSystem();
			int max = lv != null ? lv.friend_max : 0;
			return system != null ? Math.Min(max, system.friend_limit) : max;
		}

		static bool FriendsFull(Player p, int max) { return p.friends.Count(l => l.stat == PlayerData.FRIEND_STAT.FRIEND) >= max; }

		// Another player as a friend list shows them, with the tie to this player.
		PlayerData.Friend FriendOf(Player o, FriendLink link)
		{
			PlayerData.Friend f = Friend(o, 0);
			f.message = o.basic.myselfComment;
			f.stat = link != null ? link.stat : PlayerData.FRIEND_STAT.NO;
			f.friend = link != null && link.stat == PlayerData.FRIEND_STAT.FRIEND;
			f.statUpdateTime = link != null ? link.time : 0;
			f.time = f.statUpdateTime; // the store keeps no login times: the time of the tie stands for it
			f.isNew = link != null && link.isNew;
			return f;
		}

		// The players tied to this one in the given way, newest first; "is_delete_new" marks them seen.
		List<PlayerData.Friend> Friends(Call c, PlayerData.FRIEND_STAT stat)
		{
			var list = new List<PlayerData.Friend>();
			foreach (FriendLink link in c.player.friends.Where(l => l.stat == stat).OrderByDescending(l => l.time))
			{
				Player o = ById(link.id);
				if (o == null) continue;
				list.Add(FriendOf(o, link));
				if (Bool(c.args, "is_delete_new")) link.isNew = false;
			}
			c.note = list.Count + " " + stat;
			return list;
		}

		// Players this one could ask: made, named, not this player and not tied to it.
		IEnumerable<Player> Strangers(Player p)
		{
			return store.Players.Where(o => o != p && o.dataCreated && !string.IsNullOrEmpty(o.basic.name) && Link(p, o) == null);
		}

		// The players nearest this one's level, the newest first.
		object FindAutoFriends(Call c)
		{
			List<PlayerData.Friend> found = Strangers(c.player).OrderBy(o => Math.Abs(o.state.level - c.player.state.level)).ThenByDescending(o => o.basic.id)
				.Take(FindFriendMax).Select(o => FriendOf(o, null)).ToList();
			c.note = found.Count + " found";
			return found;
		}

		// The players whose name holds the text, "limit" a page from page "page" (any player, ties shown).
		object FindFriendsByName(Call c)
		{
			string text = (Str(c.args, "name") ?? string.Empty).Trim();
			int limit = Math.Min(Int(c.args, "limit") > 0 ? Int(c.args, "limit") : FindFriendMax, FindFriendMax);
			List<PlayerData.Friend> found = text.Length == 0 ? new List<PlayerData.Friend>() : store.Players
				.Where(o => o.dataCreated && o.basic.name != null && o.basic.name.Contains(text)).OrderBy(o => o.basic.id)
				.Skip(Int(c.args, "page") * limit).Take(limit).Select(o => FriendOf(o, Link(c.player, o))).ToList();
			c.note = "\"" + text + "\": " + found.Count + " found";
			return found;
		}

		// The player with this public id, if there is one.
		object FindFriendByPublicId(Call c)
		{
			string id = (Str(c.args, "public_id") ?? Int(c.args, "public_id").ToString()).Trim();
			List<PlayerData.Friend> found = store.Players.Where(o => o.dataCreated && o.basic.publicId == id).Select(o => FriendOf(o, Link(c.player, o))).ToList();
			c.note = id + ": " + found.Count + " found";
			return found;
		}

		// An order on the players of "ids": one result for each, in the answer's field.
		object FriendOrder(Call c, string field, Func<Player, Player, OrderData.FRIEND_RESULT> order)
		{
			var results = new List<OrderData.FRIEND_RESULT>();
			var ids = c.args["ids"] as ArrayList ?? new ArrayList();
			foreach (object id in ids)
			{
				Player o = ById(Convert.ToInt64(id));
				results.Add(o == null || o == c.player ? OrderData.FRIEND_RESULT.ERROR : order(c.player, o));
			}
			c.note = string.Join(", ", ids.Cast<object>().Zip(results, (id, r) => id + " " + r));
			return new Hashtable { [field] = results };
		}

		void Tie(Player p, Player o, PlayerData.FRIEND_STAT mine, PlayerData.FRIEND_STAT theirs)
		{
			int now = Now();
			p.friends.RemoveAll(l => l.id == o.basic.id);
			o.friends.RemoveAll(l => l.id == p.basic.id);
			p.friends.Add(new FriendLink { id = o.basic.id, stat = mine, time = now });
			o.friends.Add(new FriendLink { id = p.basic.id, stat = theirs, time = now, isNew = true });
		}

		OrderData.FRIEND_RESULT RequestFriend(Player p, Player o)
		{
			FriendLink link = Link(p, o);
			if (link != null) return link.stat == PlayerData.FRIEND_STAT.FRIEND ? OrderData.FRIEND_RESULT.ALREADY : OrderData.FRIEND_RESULT.REQUESTED;
			if (FriendsFull(p, FriendMax(p))) return OrderData.FRIEND_RESULT.OVER_BY_SELF;
			if (FriendsFull(o, FriendMax(o))) return OrderData.FRIEND_RESULT.OVER_BY_FRIEND;
			Tie(p, o, PlayerData.FRIEND_STAT.REQUEST, PlayerData.FRIEND_STAT.ACCEPT);
			return OrderData.FRIEND_RESULT.SUCCESS;
		}

		OrderData.FRIEND_RESULT AcceptFriend(Player p, Player o)
		{
			FriendLink link = Link(p, o);
			if (link != null && link.stat == PlayerData.FRIEND_STAT.FRIEND) return OrderData.FRIEND_RESULT.ALREADY;
			if (link == null || link.stat != PlayerData.FRIEND_STAT.ACCEPT) return OrderData.FRIEND_RESULT.ERROR;
			if (FriendsFull(p, FriendMax(p))) return OrderData.FRIEND_RESULT.OVER_BY_SELF;
			if (FriendsFull(o, FriendMax(o))) return OrderData.FRIEND_RESULT.OVER_BY_FRIEND;
			Tie(p, o, PlayerData.FRIEND_STAT.FRIEND, PlayerData.FRIEND_STAT.FRIEND);
			return OrderData.FRIEND_RESULT.SUCCESS;
		}

		// The tie of the given kind ends on both sides (a request cancelled or rejected, a friend removed).
		static OrderData.FRIEND_RESULT Unlink(Player p, Player o, PlayerData.FRIEND_STAT stat)
		{
			FriendLink link = Link(p, o);
			if (link == null || link.stat != stat) return OrderData.FRIEND_RESULT.ERROR;
			p.friends.Remove(link);
			o.friends.RemoveAll(l => l.id == p.basic.id);
			return OrderData.FRIEND_RESULT.SUCCESS;
		}
	
		const int BackstageIdols = 3; // the idols waiting backstage (BackstageMain's BACKSTAGE_IDOL_MAX)

		// The idols backstage: the player's leader, then those the player is fondest of, each with their first talk.
		List<GiftData.GiftChar> Backstage(Player p)
		{
			return Characters(p).OrderBy(ch => ch.characterId == p.state.leaderCharacter ? 0 : 1).ThenByDescending(ch => ch.lovelyExpTotal).ThenBy(ch => ch.characterId)
				.Take(BackstageIdols).Select(ch =>
				{
					CharacterData.TheatreTalkInfo talk = Talks(ch.characterId).FirstOrDefault() ?? new CharacterData.TheatreTalkInfo { talkText = string.Empty, voice = string.Empty };
					return new GiftData.GiftChar { characterId = ch.characterId, message = talk.talkText, voice = talk.voice, faceType = talk.faceType };
				}).ToList();
		}

		// A present given to an idol: one the player holds, or else bought for its price in emotional points.
		object SendPresent(Call c)
		{
			Player p = c.player;
			int charId = Int(c.args, "char_id"), presentId = Int(c.args, "present_id");
			MasterData.BackstagePresentMst row = master.Rows<MasterData.BackstagePresentMst>(MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST).FirstOrDefault(r => r.backstage_present_mst_id == presentId && r.active_flg);
			CharacterData before = Characters(p).FirstOrDefault(ch => ch.characterId == charId);
			if (row == null || before == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no present " + presentId + " for character " + charId), "no present " + presentId + " or character " + charId);
			if (p.state.giftSendNum <= 0) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no visits left"), "no backstage visits left");
			GiftData.GiftItem own = p.gifts.FirstOrDefault(g => g.stdId == presentId && g.num > 0);
			if (own != null) own.num--;
			else if (row.sale_flg && p.state.emotional >= row.price) p.state.emotional -= row.price;
			else throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "EP不足"), "no present " + presentId + " held, EP " + p.state.emotional + " < " + row.price);
			p.state.giftSendNum--;

			CharacterData mine = p.characters.FirstOrDefault(ch => ch.characterId == charId);
			if (mine == null) p.characters.Add(mine = new CharacterData { characterId = charId });
			mine.lovelyExpTotal += row.lovely;
			CharacterData after = Characters(p).First(ch => ch.characterId == charId);
			MasterData.UserDataSystem system = UserSystem();
			int tension = p.state.tension;
			p.state.tension = Math.Min(tension + row.tension, system != null ? system.tension_limit : int.MaxValue);
			var result = new GiftData.GiftResult
			{
				result = GiftData.GiftResult.RESULT_TYPE._NORMAL,
				tension_before = tension,
				tension_after = p.state.tension,
				love_before = before.lovelyExpTotal,
				love_after = after.lovelyExpTotal,
				love_up = row.lovely,
				lovelyExp = after.lovelyExp,
				lovelyExpMax = after.lovelyExpMax,
				lovelyExpTotal = after.lovelyExpTotal,
				lovelyLvNum = after.lovelyLvNum,
				love_storyList = LovelyStories(charId, before.lovelyLvNum, after.lovelyLvNum),
				result_script_id = charId * 1000 + (int)GiftData.GiftResult.RESULT_TYPE._NORMAL + 1, // the idol's reaction, as the game's offline mode numbers it
			};
			c.note = "present " + presentId + " to " + charId + ", affection " + result.love_before + " -> " + result.love_after + " (level " + after.lovelyLvNum + "), tension " + tension + " -> " + p.state.tension;
			return result;
		}

		// The titles of the stories the CHARACTER_LOVELY levels from..to open.
		List<string> LovelyStories(int charId, int from, int to)
		{
			List<MasterBase.DramaMst> stories = master.Rows<MasterBase.DramaMst>(MasterManager.MASTER_TYPE.STORY_LOVELY);
			return master.Rows<MasterData.CharacterLovely>(MasterManager.MASTER_TYPE.CHARACTER_LOVELY)
				.Where(l => l.character_mst_id == charId && l.level >= from && l.level < to && l.story_mst_id > 0)
				.Select(l => stories.FirstOrDefault(s => s.story_mst_id == l.story_mst_id)).Where(s => s != null).Select(s => s.title).ToList();
		}
	}
}
