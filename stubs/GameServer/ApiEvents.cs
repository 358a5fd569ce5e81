// Stand-in for the game's server (not rebuilt): the calls of the account's data take-over, the notices, the present
// box's accepting and the events (event story, event rankings and points, the score battle's players, reward quests,
// bingo cards), computed from what the Store holds for the player and from the Master file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	sealed partial class Api
	{
		const int TakeOverDays = 7; // how long an issued take-over code is valid
		const int TakeOverError = 1101; // the error by which the game asks the code again (RequestManager.GetErrorResponce)

		partial void AddEventCalls()
		{
			playerCalls["user_data/get_take_over_data"] = TakeOverData;
			playerCalls["user_data/take_over_user"] = TakeOverUser;
			playerCalls["user_data/set_inform_warn_received"] = InformWarnReceived;
			playerCalls["present_box/accept_present"] = AcceptPresents;
			playerCalls["quest/get_reward_quest"] = RewardQuest;
			playerCalls["quest/order_reward_quest_get"] = RewardQuestGet;
			playerCalls["bingocard/get_active_bingo_card_list"] = c => BingoCards(c.player);
			playerCalls["bingocard/get_bingo_card_infomation"] = BingoCardData;
			playerCalls["event_battle/get_battle_user_list"] = BattleUsers;
			playerCalls["event_story/get_contents_list"] = EventStoryContents;
			playerCalls["event_common/get_user_ranking_top"] = c => EventRanking(c, 0, true);
			playerCalls["event_common/get_user_ranking_user"] = c => EventRanking(c, 0, false);
			playerCalls["event_common/get_char_ranking_top"] = c => EventRanking(c, Int(c.args, "char_id"), true);
			playerCalls["event_common/get_char_ranking_user"] = c => EventRanking(c, Int(c.args, "char_id"), false);
			playerCalls["event_common/get_char_ranking_char"] = EventCharacterPoints;
		}

		#region take-over
		static ulong NowMs() { return (ulong)Now() * 1000; }

		// The player's take-over code (the id is the player's public id, the password new), valid for TakeOverDays
		// days, the time in milliseconds as the title reads it; while it is valid the same code is answered.
		object TakeOverData(Call c)
		{
			Player p = c.player;
			if (p.takeOver == null || p.takeOver.validTime <= NowMs())
			{
				const string letters = "abcdefghjkmnpqrstuvwxyz23456789";
				p.takeOver = new OrderData.TakeOverPassword
				{
					takeOverId = p.basic.publicId,
					password = new string(Enumerable.Range(0, 8).Select(i => letters[Random.Shared.Next(letters.Length)]).ToArray()),
					validTime = (ulong)(Now() + TakeOverDays * 86400) * 1000,
				};
				c.note = "issued";
			}
			return p.takeOver;
		}

		// The account of a valid take-over id and password moves to the calling device: the device's login key logs
		// in to it from now on, the device's own account is left without a key, the old device's key logs in no more
		// and its session ends. The code is used up. A wrong or expired id or password is refused with 1101.
		object TakeOverUser(Call c)
		{
			string id = Str(c.args, "take_over_id"), password = Str(c.args, "password");
			Player old = store.Players.FirstOrDefault(o => o.takeOver != null && o.takeOver.takeOverId == id);
			if (old == null || old.takeOver.password != password || old.takeOver.validTime <= NowMs())
				throw new Refusal(Error(TakeOverError, RequestManager.ErrorResponse.TYPE.NONE, "引繼ID或密碼錯誤，或已超過有效期限。"), "no valid take-over code " + id);
			Player device = c.player;
			string uuid = device.uuid;
			if (old != device)
			{
				device.uuid = string.Empty;
				device.sid = null;
				old.uuid = uuid;
				old.sid = Store.NewKey();
			}
			old.takeOver = null;
			c.note = "player " + old.basic.id + " to the device of player " + device.basic.id + " (" + Str(c.args, "os_version") + ")";
			return true;
		}
		#endregion

		// The player has read the notice (the terms or privacy policy update) with this id.
		object InformWarnReceived(Call c)
		{
			long id = Int(c.args, "id");
			if (!c.player.informWarnReceived.Contains(id)) c.player.informWarnReceived.Add(id);
			c.note = "notice " + id;
			return true;
		}

		#region present box
		// The presents of the ids are given to the player and move to the log; a card only while it fits in the
		// player's card storage, and only what the store can hold (others stay in the box). The answer is the ids
		// accepted now.
		object AcceptPresents(Call c)
		{
			Player p = c.player;
			List<ulong> ids = Ids(c.args, "ids");
			int room = StockRoom(p);
			var accepted = new List<ulong>();
			foreach (ulong id in ids)
			{
				PresentBoxData box = p.presents.FirstOrDefault(b => b.id == id && b.status == PresentBoxData.STATUS.DEFAULT);
				if (box == null) continue;
				AssetData.Asset asset = box.asset;
				if (asset.AssetType == AssetData.TYPE.CARD)
				{
					if (asset.assetNum > room) continue;
					room -= asset.assetNum;
				}
				if (!GivePresentAsset(p, asset, box.message)) continue;
				box.status = PresentBoxData.STATUS.POP;
				box.updateDate = ServerNow();
				accepted.Add(id);
			}
			c.note = accepted.Count + " of " + ids.Count + " accepted";
			return accepted;
		}

		// A present's asset given to the player; false when the store has no place for its type.
		bool GivePresentAsset(Player p, AssetData.Asset asset, string message)
		{
			switch (asset.AssetType)
			{
			case AssetData.TYPE.ITEM:
			case AssetData.TYPE.MONEY:
			case AssetData.TYPE.GACHA:
			case AssetData.TYPE.EXP:
			case AssetData.TYPE.CARD:
				Give(p, asset, message);
				return true;
			case AssetData.TYPE.EMOTIONAL:
				p.state.emotional += asset.assetNum;
				return true;
			case AssetData.TYPE.TICKET:
				p.state.ticket += asset.assetNum;
				return true;
			case AssetData.TYPE.AVATAR:
				for (int i = 0; i < Math.Max(asset.assetNum, 1); i++) p.avatars.Add(asset.assetId);
				return true;
			case AssetData.TYPE.BACKSTAGE:
				GiftData.GiftItem gift = p.gifts.FirstOrDefault(g => g.stdId == asset.assetId);
				if (gift == null) p.gifts.Add(gift = new GiftData.GiftItem { stdId = asset.assetId });
				gift.num += asset.assetNum;
				return true;
			default:
				return false;
			}
		}
		#endregion

		#region reward quests
		// The reward quest the player is on: the first of the reward_quest table whose steps' rewards were not all
		// taken (else the last). A step is clear when what the store holds reaches its value: stories read
		// ("story"), songs played ("song"), cards held ("card") or the level ("level").
		RewardQuestRow CurrentRewardQuest(Player p)
		{
			List<RewardQuestRow> quests = master.Rows<RewardQuestRow>("reward_quest").OrderBy(q => q.manager_mst_id).ToList();
			return quests.FirstOrDefault(q => Steps(q).Any(s => !p.rewardQuestGot.Contains(s.mst_id))) ?? quests.LastOrDefault();
		}

		List<RewardQuestStepRow> Steps(RewardQuestRow quest)
		{
			return master.Rows<RewardQuestStepRow>("reward_quest_step").Where(s => s.manager_mst_id == quest.manager_mst_id).OrderBy(s => s.mst_id).ToList();
		}

		static bool IsClear(Player p, RewardQuestStepRow step)
		{
			switch (step.kind)
			{
			case "story": return p.stories.Count(s => s.readNum > 0) >= step.value;
			case "song": return p.musicals.Sum(m => m.playNum) >= step.value;
			case "card": return p.cards.Count >= step.value;
			case "level": return p.state.level >= step.value;
			default: return false;
			}
		}

		object RewardQuest(Call c)
		{
			RewardQuestRow quest = CurrentRewardQuest(c.player);
			if (quest == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no reward quest"), "no reward quest");
			c.note = "quest " + quest.manager_mst_id;
			return RewardQuestData(c.player, quest);
		}

		// The quest as the game shows it (also in home_scene/index, for Home's quest banner).
		RewardQuestData RewardQuestData(Player p, RewardQuestRow quest)
		{
			return new RewardQuestData
			{
				manager_mst_id = quest.manager_mst_id,
				name = quest.name,
				sub_name = quest.sub_name,
				flavor_text = quest.flavor_text,
				next_flavor_text = quest.next_flavor_text,
				is_next_quest = master.Rows<RewardQuestRow>("reward_quest").Any(q => q.manager_mst_id > quest.manager_mst_id),
				complete_reward = new AssetData.Asset(0, (AssetData.TYPE)quest.asset_type, quest.asset_id, quest.asset_num, quest.name),
				status_list = Steps(quest).Select(s => new RewardQuestData.RewardQuestStatus
				{
					mst_id = s.mst_id,
					title = s.title,
					target = s.target,
					scene_id = s.scene_id,
					is_clear = IsClear(p, s),
					is_get = p.rewardQuestGot.Contains(s.mst_id),
					reward = new AssetData.Asset(0, (AssetData.TYPE)s.asset_type, s.asset_id, s.asset_num, s.title),
				}).ToList(),
			};
		}

		// A clear step's reward, once; with the quest's last one, the quest's complete reward (what Give cannot give
		// at once goes to the present box).
		object RewardQuestGet(Call c)
		{
			Player p = c.player;
			RewardQuestRow quest = CurrentRewardQuest(p);
			int id = Int(c.args, "mst_id");
			RewardQuestStepRow step = quest != null && quest.manager_mst_id == Int(c.args, "manager_mst_id") ? Steps(quest).FirstOrDefault(s => s.mst_id == id) : null;
			if (step == null || !IsClear(p, step) || p.rewardQuestGot.Contains(id))
				throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "此任務尚未達成"), "step " + Int(c.args, "manager_mst_id") + "/" + id + " not clear or taken");
			p.rewardQuestGot.Add(id);
			Give(p, new AssetData.Asset(0, (AssetData.TYPE)step.asset_type, step.asset_id, step.asset_num, step.title), quest.name);
			c.note = "step " + id;
			if (Steps(quest).All(s => p.rewardQuestGot.Contains(s.mst_id)))
			{
				Give(p, new AssetData.Asset(0, (AssetData.TYPE)quest.asset_type, quest.asset_id, quest.asset_num, quest.name), quest.name + " " + quest.sub_name);
				c.note += ", quest " + quest.manager_mst_id + " complete";
			}
			return true;
		}
		#endregion

		#region bingo cards
		// The bingo cards on now: those of the bingo_card table, an event card (type EVENT) only while the current event
		// runs, until its end; a normal card until the server day's end. Each has the bingo_task table's tasks, a task
		// clear as a reward quest step is; its badge counts the clear tasks whose reward was not taken.
		List<BingoCardInfo> BingoCards(Player p)
		{
			MasterData.EventManager ev = CurrentEvent();
			bool running = Running(ev);
			DateTimeOffset dayEnd = new DateTimeOffset(ServerClock().Date.AddDays(1), ServerClock().Offset);
			return master.Rows<BingoCardRow>("bingo_card").Where(b => b.type != (int)BingoCardInfo.BINGO_CARD_TYPE.EVENT || running).Select(b => new BingoCardInfo
			{
				type = b.type,
				manager_mst_id = b.manager_mst_id,
				badge_num = BingoTasks(p, b).Count(t => t.is_clear != 0 && t.is_get == 0),
				line_max = b.line_max,
				column_max = b.column_max,
				terms_start = (ulong)Now(),
				terms_end = (ulong)(b.type == (int)BingoCardInfo.BINGO_CARD_TYPE.EVENT ? new DateTimeOffset(DateTime.Parse(ev.end_date, System.Globalization.CultureInfo.InvariantCulture), ServerClock().Offset) : dayEnd).ToUnixTimeSeconds(),
			}).ToList();
		}

		static AssetData.Asset BingoAsset(int type, int id, int num) { return new AssetData.Asset(0, (AssetData.TYPE)type, id, num, string.Empty); }

		List<BingoCardData.BingoCardStatus> BingoTasks(Player p, BingoCardRow card)
		{
			return master.Rows<BingoTaskRow>("bingo_task").Select(t => new BingoCardData.BingoCardStatus
			{
				index_line = t.index_line,
				index_column = t.index_column,
				target = t.target,
				term_text = t.title,
				scene_id = t.scene_id,
				progress_str = string.Empty,
				is_clear = IsClear(p, new RewardQuestStepRow { kind = t.kind, value = t.value }) ? 1 : 0,
				is_get = p.bingoGot.Contains(card.manager_mst_id * 100 + t.index_line * 10 + t.index_column) ? 1 : 0,
				is_open = 1,
				reward = new List<AssetData.Asset> { BingoAsset(t.asset_type, t.asset_id, t.asset_num) },
			}).ToList();
		}

		// The player's bingo cards (task BINGO_CARD_DATA), after the tasks asked for are done: REWARD_AND_UPDATE_INDEX
		// gives the reward of every clear task not taken yet; REWARD_LINE the reward of each line or column of
		// index_data whose tasks are all clear, once; REWARD_COMPLETE the card's reward once every task is clear.
		object BingoCardData(Call c)
		{
			Player p = c.player;
			List<string> tasks = (c.args["task_list"] as ArrayList ?? new ArrayList()).Cast<object>().Select(t => t.ToString()).ToList();
			int only = Int(c.args, "manager_mst_id");
			var answer = new BingoCardManager();
			foreach (BingoCardInfo info in BingoCards(p).Where(i => only == 0 || i.manager_mst_id == only))
			{
				BingoCardRow card = master.Rows<BingoCardRow>("bingo_card").First(b => b.manager_mst_id == info.manager_mst_id);
				List<BingoCardData.BingoCardStatus> cells = BingoTasks(p, card);
				if (tasks.Contains(BingoCardManager.REQUEST_TASK.REWARD_AND_UPDATE_INDEX.ToString()))
				{
					foreach (BingoCardData.BingoCardStatus cell in cells.Where(t => t.is_clear != 0 && t.is_get == 0))
					{
						p.bingoGot.Add(card.manager_mst_id * 100 + cell.index_line * 10 + cell.index_column);
						Give(p, cell.reward[0], card.name);
						cell.is_get = 1;
						answer.rewardAndUpdateIndex.Add(new BingoCardManager.RewardAndUpdateIndex { reward = cell.reward });
					}
				}
				var lines = new List<BingoCardData.RewardBingoCardLine>();
				for (int type = 1; type <= 2; type++)
					for (int i = 1; i <= (type == 1 ? card.line_max : card.column_max); i++)
					{
						int k = i, key = card.manager_mst_id * 100 + (type == 1 ? 90 : 80) + i;
						List<BingoCardData.BingoCardStatus> row = cells.Where(t => (type == 1 ? t.index_line : t.index_column) == k).ToList();
						var line = new BingoCardData.RewardBingoCardLine
						{
							index_type = type,
							index = i,
							text = string.Empty,
							index_data = row.Select(t => new BingoCardData.RewardBingoCardLineIndex { index_line = t.index_line, index_column = t.index_column, is_clear = t.is_clear }).ToList(),
							is_get = p.bingoGot.Contains(key) ? 1 : 0,
							reward = new List<AssetData.Asset> { BingoAsset(card.line_asset_type, card.line_asset_id, card.line_asset_num) },
						};
						bool asked = row.All(t => (c.args["index_data"] as ArrayList ?? new ArrayList()).OfType<Hashtable>().Any(h => Int(h, "index_line") == t.index_line && Int(h, "index_column") == t.index_column));
						if (tasks.Contains(BingoCardManager.REQUEST_TASK.REWARD_LINE.ToString()) && asked && line.is_get == 0 && row.All(t => t.is_clear != 0))
						{
							p.bingoGot.Add(key);
							Give(p, line.reward[0], card.name);
							line.is_get = 1;
							answer.rewardLine.Add(line);
						}
						lines.Add(line);
					}
				bool complete = cells.All(t => t.is_clear != 0);
				var reward = new List<AssetData.Asset> { BingoAsset(card.asset_type, card.asset_id, card.asset_num) };
				if (tasks.Contains(BingoCardManager.REQUEST_TASK.REWARD_COMPLETE.ToString()) && only != 0 && complete && !p.bingoGot.Contains(card.manager_mst_id * 100))
				{
					p.bingoGot.Add(card.manager_mst_id * 100);
					Give(p, reward[0], card.name);
					answer.rewardComplete.reward = reward;
				}
				answer.bingoCardData.Add(new BingoCardData
				{
					manager_mst_id = card.manager_mst_id,
					name = card.name,
					banner_name = card.banner_name,
					flavor_text = card.flavor_text,
					next_flavor_text = string.Empty,
					type = card.type,
					now_cardnum = 1,
					max_cardnum = 1,
					is_clear = p.bingoGot.Contains(card.manager_mst_id * 100) ? 1 : 0,
					complete_text = card.complete_text,
					complete_reward = reward,
					line_max = card.line_max,
					column_max = card.column_max,
					status_list = cells,
					line_data_list = lines,
				});
			}
			c.note = answer.bingoCardData.Count + " cards, " + answer.rewardAndUpdateIndex.Count + " task rewards, " + answer.rewardLine.Count + " line rewards" + (answer.rewardComplete.reward.Count > 0 ? ", complete" : string.Empty);
			return answer;
		}
		#endregion

		#region events
		// The event of the EVENT_MANAGER master begun last (server time): named until the next begins, so that after its
		// end and its follow time the game still knows it is over.
		MasterData.EventManager CurrentEvent()
		{
			return master.Rows<MasterData.EventManager>(MasterManager.MASTER_TYPE.EVENT_MANAGER)
				.Where(e => e.active_flg && string.CompareOrdinal(e.start_date, ServerNow()) <= 0)
				.OrderByDescending(e => e.start_date).FirstOrDefault();
		}

		static bool Running(MasterData.EventManager ev) { return ev != null && string.CompareOrdinal(ServerNow(), ev.end_date) <= 0; }

		EventRecord EventOf(Player p, int eventId)
		{
			return p.events.FirstOrDefault(e => e.eventId == eventId) ?? new EventRecord { eventId = eventId };
		}

		// The player's record of the event, kept from now on.
		static EventRecord Record(Player p, int eventId)
		{
			EventRecord rec = p.events.FirstOrDefault(e => e.eventId == eventId);
			if (rec == null) p.events.Add(rec = new EventRecord { eventId = eventId });
			return rec;
		}

		// The player's record of the running score event when the song is one of its songs, which are paid with the
		// event's tickets in place of AP; else null.
		EventRecord TicketSong(Player p, MasterData.PerformMst row)
		{
			MasterData.EventManager ev = CurrentEvent();
			return Running(ev) && ev.config_type == (int)EventDataAccessor.ConfigType.SCORE && row.type == (int)MusicalData.Type.EVENT ? Record(p, ev.id) : null;
		}

		// The state names the current event, enabled until its end (then its follow time), with the player's points and
		// place in its ranking (0: no points).
		PlayerData.State EventState(Player p, PlayerData.State state)
		{
			MasterData.EventManager ev = CurrentEvent();
			state.eventMangerMstId = ev != null ? ev.id : 0;
			state.eventEnableFlag = Running(ev);
			state.eventPoint = ev != null ? EventOf(p, ev.id).point : 0;
			state.eventTicketNum = ev != null ? EventOf(p, ev.id).tickets : 0;
			state.eventRankingRank = state.eventPoint > 0 ? store.Players.Count(o => EventOf(o, ev.id).point > state.eventPoint) + 1 : 0;
			return state;
		}

		// Home's banner of the current event: to its top while it runs, after its end to its top in the follow time (the
		// game tells the event is over past that).
		PlayerData.BannerInfo EventBanner()
		{
			MasterData.EventManager ev = CurrentEvent();
			if (ev == null) return null;
			return new PlayerData.BannerInfo("banner_event_" + ev.id, (int)(Running(ev) ? PlayerData.BannerInfo.SCENE_ID.EVENT_TOP : PlayerData.BannerInfo.SCENE_ID.EVENT_AFTER)) { info_mst_id = ev.id };
		}

		// The points a play earns in the running event: its config's point_send_num times the difficulty's and the clear
		// rank's magni; in a score event only on its songs (type EVENT), with the magni of the player's place among the
		// battle's players (by score, as the game orders them), its other songs giving its tickets (item_send_num times
		// the difficulty's item magni); in a story event on every song, its songs with the special magni. A tension bonus
		// of event points adds its value. Each bonus is the part above the base.
		void AddEventPoints(Player p, MasterData.PerformMst row, int score, MusicalData.ClearType clear, UserStatus.MusicalFinishResult result, MusicalGameData play)
		{
			MasterData.EventManager ev = CurrentEvent();
			if (!Running(ev)) return;
			MasterData.EventBattleConfig battle = master.Rows<MasterData.EventBattleConfig>(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG).FirstOrDefault(b => ev.config_type == (int)EventDataAccessor.ConfigType.SCORE && b.id == ev.config_mst_id);
			MasterData.EventStoryConfig story = master.Rows<MasterData.EventStoryConfig>(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG).FirstOrDefault(b => ev.config_type == (int)EventDataAccessor.ConfigType.DRAMA && b.id == ev.config_mst_id);
			bool eventSong = row.type == (int)MusicalData.Type.EVENT;
			if (battle == null && story == null) return;
			if (battle != null && !eventSong)
			{
				decimal[] item = { battle.item_easy_magni, battle.item_normal_magni, battle.item_hard_magni, battle.item_expert_magni, battle.item_master_magni };
				result.addEventTicket = (int)(battle.item_send_num * item[Math.Max(row.rank, 1) - 1]);
				Record(p, ev.id).tickets += result.addEventTicket;
				return;
			}
			decimal[] rank = battle != null
				? new[] { battle.point_rank_d_magni, battle.point_rank_c_magni, battle.point_rank_b_magni, battle.point_rank_a_magni, battle.point_rank_s_magni }
				: new[] { story.point_rank_d_magni, story.point_rank_c_magni, story.point_rank_b_magni, story.point_rank_a_magni, story.point_rank_s_magni };
			decimal[] level = battle != null
				? new[] { battle.point_easy_magni, battle.point_normal_magni, battle.point_hard_magni, battle.point_expert_magni, battle.point_master_magni }
				: new[] { story.point_easy_magni, story.point_normal_magni, story.point_hard_magni, story.point_export_magni, story.point_master_magni };
			int baseline = (int)((battle != null ? battle.point_send_num : story.point_send_num) * level[Math.Max(row.rank, 1) - 1]);
			result.addBaseEventPoint = baseline;
			result.addRankBonusRatio = (float)rank[(int)clear];
			result.addRankBonusPoint = (int)(baseline * (rank[(int)clear] - 1));
			if (battle != null)
			{
				result.battleOrder = p.battleScores.Count(s => s > score) + 1;
				decimal[] order = { battle.point_ranking_1_magni, battle.point_ranking_2_magni, battle.point_ranking_3_magni, battle.point_ranking_4_magni };
				result.addScoreOrderBonusPoint = result.battleOrder <= order.Length ? (int)(baseline * (order[result.battleOrder - 1] - 1)) : 0;
			}
			else if (eventSong) result.addDramaMusicalBonusPoint = (int)(baseline * (story.point_special_magni - 1));
			MusicalData.TensionBonusResult.Effect bonus = play.md_tensionBonusResult != null ? play.md_tensionBonusResult.currentEffect : null;
			int tension = bonus != null && bonus.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS ? bonus.value : 0;
			result.addEventPoint = baseline + result.addRankBonusPoint + result.addScoreOrderBonusPoint + result.addDramaMusicalBonusPoint + tension;
			Record(p, ev.id).point += result.addEventPoint;
		}

		// The score battle's other players (at most three, those nearest the player's level first) with their best score
		// on the song, which the play's place is counted against. Song 0 (a random song): an event song of the rank.
		object BattleUsers(Call c)
		{
			Player p = c.player;
			int id = Int(c.args, "musical_id");
			MasterData.PerformMst row = id != 0 ? Song(id) : Draw(master.Rows<MasterData.PerformMst>(MasterManager.MASTER_TYPE.PERFORM_MST).Where(r => r.active_flg && r.type == (int)MusicalData.Type.EVENT && r.rank == Int(c.args, "rank")).ToList());
			if (row == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no event song of rank " + Int(c.args, "rank")), "no event song of rank " + Int(c.args, "rank"));
			MasterData.EventManager ev = CurrentEvent();
			var users = store.Players.Where(o => o != p && o.state != null && o.state.leaderCardDataId > 0)
				.OrderBy(o => Math.Abs(o.state.level - p.state.level)).ThenBy(o => o.basic.id).Take(3)
				.Select(o => new Rhythm.RhythmEventMatchingUserInfo
				{
					name = o.basic.name,
					level = o.state.level,
					leaderCard = LeaderCard(o),
					agreeMstId = o.state.agreeId,
					totalEventPoint = ev != null ? EventOf(o, ev.id).point : 0,
					resultScore = (o.musicals.FirstOrDefault(m => m.musicalId == row.perform_publicly_mst_id) ?? new MusicalRecord()).highScore,
				}).ToList();
			p.battleScores = users.Select(u => u.resultScore).ToList();
			c.note = "song " + row.perform_publicly_mst_id + ", " + users.Count + " players";
			return new Hashtable
			{
				[nameof(UserStatus.musicalMatchingMusicalMstId)] = row.perform_publicly_mst_id,
				[nameof(UserStatus.musicalMatchingUserInfoList)] = users,
			};
		}

		// The chapters of the event's story (EVENT_STORY_CONTENTS of its config, in order), each open once the
		// player's points reach its EVENT_STORY_CLEAR_TERMS point range; each with its clear reward.
		object EventStoryContents(Call c)
		{
			int eventId = Int(c.args, "event_id");
			MasterData.EventManager ev = master.Rows<MasterData.EventManager>(MasterManager.MASTER_TYPE.EVENT_MANAGER).FirstOrDefault(e => e.id == eventId && e.config_type == (int)EventDataAccessor.ConfigType.DRAMA);
			if (ev == null) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no story event " + eventId), "no story event " + eventId);
			int point = EventOf(c.player, eventId).point;
			List<MasterData.EventStoryClearTerms> terms = master.Rows<MasterData.EventStoryClearTerms>(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS);
			List<MasterData.EventStoryClearReward> rewards = master.Rows<MasterData.EventStoryClearReward>(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD);
			var contents = new List<DramaData.EventStory.Contents>();
			foreach (MasterData.EventStoryContents row in master.Rows<MasterData.EventStoryContents>(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS).Where(r => r.config_mst_id == ev.config_mst_id).OrderBy(r => r.index))
			{
				MasterData.EventStoryClearTerms term = terms.FirstOrDefault(t => t.terms_mst_id == row.clear_terms_mst_id);
				int range = 0;
				for (int i = 1; term != null && i <= term.length; i++) if (term.getType(i) == (int)MasterBase.Terms.Type.EVENT_POINT_RANGE) range = term.getValue(i);
				MasterData.EventStoryClearReward reward = rewards.FirstOrDefault(r => r.id == row.clear_reward_mst_id);
				var assets = new List<AssetData.Asset>();
				for (int i = 1; reward != null && i <= reward.length; i++) if (reward.getAssetType(i) != 0) assets.Add(new AssetData.Asset(reward.getAssetType(i), reward.getAssetId(i), reward.getAssetNum(i)));
				contents.Add(new DramaData.EventStory.Contents { contentsId = row.id, name = string.Empty, termsText = range + "pt", assets = assets, clearFlg = point >= range, newFlg = true });
			}
			c.note = "event " + eventId + ", " + point + "pt, " + contents.Count(x => x.clearFlg) + " of " + contents.Count + " open";
			return new DramaData.EventStory { contents = contents };
		}

		// An event ranking (char 0: the players' points, else their points for that character), highest first: the
		// page from "offset" (top), or the "limit" places around the player's own (user).
		object EventRanking(Call c, int character, bool top)
		{
			int eventId = Int(c.args, "event_id"), limit = Int(c.args, "limit");
			Func<EventRecord, int> points = e => character == 0 ? e.point : e.characterPoints.ElementAtOrDefault(character - 1);
			var ranked = store.Players.Select(o => new { player = o, point = points(EventOf(o, eventId)) }).Where(x => x.point > 0)
				.OrderByDescending(x => x.point).ThenBy(x => x.player.basic.id).ToList();
			int from = top ? Int(c.args, "offset") : Math.Max(0, ranked.FindIndex(x => x.player == c.player) - limit / 2);
			c.note = "event " + eventId + (character > 0 ? " character " + character : string.Empty) + ", " + ranked.Count + " ranked";
			return ranked.Skip(from).Take(limit).Select((x, i) => new EventAllRankingBase.SCORE_PT_RANKING_DATA
			{
				name = x.player.basic.name,
				mstId = x.player.basic.id,
				rank = from + i + 1,
				ranking = from + i + 1,
				evPt = x.point,
				leaderCard = LeaderCard(x.player),
			}).ToList();
		}

		// Every character's points in the event, summed over the players.
		object EventCharacterPoints(Call c)
		{
			int eventId = Int(c.args, "event_id");
			return master.Rows<CharacterRow>("character").OrderBy(r => r.character_mst_id).Select(r => new EventAllRankingBase.FAVORITE_PT_RANKING_DATA
			{
				charaId = (CharacterData.ID)r.character_mst_id,
				evPt = store.Players.Sum(o => EventOf(o, eventId).characterPoints.ElementAtOrDefault(r.character_mst_id - 1)),
			}).ToList();
		}
		#endregion
	}

	// A player's points in an event, in all and for each character (by id - 1), and tickets (a score event's).
	class EventRecord
	{
		public int eventId;
		public int point;
		public int tickets;
		public List<int> characterPoints = new List<int>();
	}

	// The stand-in's bingo cards (type: BingoCardInfo.BINGO_CARD_TYPE; the reward of the card and of each line) and the
	// tasks every card has, each cleared as a reward quest step is (kind, value).
	class BingoCardRow
	{
		public int manager_mst_id;
		public int type;
		public string name;
		public string banner_name;
		public string flavor_text;
		public int line_max;
		public int column_max;
		public string complete_text;
		public int asset_type;
		public int asset_id;
		public int asset_num;
		public int line_asset_type;
		public int line_asset_id;
		public int line_asset_num;
	}

	class BingoTaskRow
	{
		public int index_line;
		public int index_column;
		public string title;
		public string target;
		public int scene_id;
		public string kind;
		public int value;
		public int asset_type;
		public int asset_id;
		public int asset_num;
	}

	// The stand-in's reward quests: a quest's complete reward, and its steps, each with what clears it and its reward.
	class RewardQuestRow
	{
		public int manager_mst_id;
		public string name;
		public string sub_name;
		public string flavor_text;
		public string next_flavor_text;
		public int asset_type;
		public int asset_id;
		public int asset_num;
	}

	class RewardQuestStepRow
	{
		public int manager_mst_id;
		public int mst_id;
		public string title;
		public string target;
		public int scene_id;
		public string kind;
		public int value;
		public int asset_type;
		public int asset_id;
		public int asset_num;
	}
}
