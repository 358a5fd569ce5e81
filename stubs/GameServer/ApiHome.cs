// Stand-in for the game's server (not rebuilt): Home's own calls. The SD mini-dramas ("commercials") of the file's
// sd_commercial table come with home_scene/index until the player has seen them to the end (common/sdcommercial/end).
// The profile: the comments the player writes, and the titles (称号) held, which are the title presents the player
// took from the present box, one of which is shown (set_agree, 0 for none).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	class SdCommercialRow
	{
		public long master_id;
		public string script;
	}

	sealed partial class Api
	{
		partial void AddHomeCalls()
		{
			playerCalls["common/sdcommercial/end"] = SdCommercialEnd;
			playerCalls["user_data/entry_player_comment"] = EntryComment;
			playerCalls["user_data/get_user_agree_list"] = c => new Hashtable { [nameof(UserStatus.agreeDataList)] = Titles(c.player) };
			playerCalls["user_data/set_agree"] = SetAgree;
		}

		// The mini-dramas the player has not yet seen to the end, each one script.
		List<SdCommercialData> SdCommercials(Player p)
		{
			return master.Rows<SdCommercialRow>("sd_commercial").Where(r => !p.sdCommercialsEnded.Contains(r.master_id))
				.Select(r => new SdCommercialData { master_id = r.master_id, script_list = new List<string> { r.script } }).ToList();
		}

		object SdCommercialEnd(Call c)
		{
			long id = Int(c.args, "master_id");
			if (!master.Rows<SdCommercialRow>("sd_commercial").Any(r => r.master_id == id)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no such mini-drama"), "no mini-drama " + id);
			if (!c.player.sdCommercialsEnded.Contains(id)) c.player.sdCommercialsEnded.Add(id);
			c.note = "mini-drama " + id;
			return true;
		}

		// One of the comments, by the key the game sends: "myself" (the profile's), "comment" (going out), "thx" (thanks).
		object EntryComment(Call c)
		{
			PlayerData.Basic basic = c.player.basic;
			if (c.args.ContainsKey("myself")) basic.myselfComment = Str(c.args, "myself") ?? string.Empty;
			else if (c.args.ContainsKey("comment")) basic.comment = Str(c.args, "comment") ?? string.Empty;
			else if (c.args.ContainsKey("thx")) basic.thxComment = Str(c.args, "thx") ?? string.Empty;
			else throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "no comment"), "no comment");
			c.note = string.Join(",", c.args.Keys.Cast<string>().Where(k => k == "myself" || k == "comment" || k == "thx"));
			return Basic(c.player);
		}

		static List<int> Titles(Player p)
		{
			return p.presents.Where(b => b.status == PresentBoxData.STATUS.POP && b.asset.AssetType == AssetData.TYPE.AGREE).Select(b => b.asset.assetId).Distinct().ToList();
		}

		object SetAgree(Call c)
		{
			int id = Int(c.args, "agree_id");
			if (id != 0 && !Titles(c.player).Contains(id)) throw new Refusal(Error(1, RequestManager.ErrorResponse.TYPE.NONE, "title not held"), "title " + id + " not held");
			c.player.state.agreeId = id;
			return State(c.player);
		}
	}
}
