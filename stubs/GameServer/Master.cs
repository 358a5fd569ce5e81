// Stand-in for the game's server (not rebuilt): its master data, read from a small file of its own
// (master.json). Each table has rows in the {k, v} form the game downloads (column names, rows of string
// cells). A table with an "id" is one of the game's masters (MasterManager.MASTER_TYPE) and is served by
// common/get_master_recode and listed in the version master; a table with only a "name" is the stand-in's
// own data (characters, items, login bonuses, …) from which it computes its answers. A table's revision is
// worked out from its content, so the game downloads a table again exactly when it changed. A date written "+Nd" or
// "-Nd" is that many days from the machine's day the server starts on (00:00:00 server time), so that an event's
// dates stay around the day it is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Dorbetor;

namespace GameServer
{
	sealed class Master
	{
		public class Table
		{
			public int id;
			public string name;
			public List<string> k = new List<string>();
			public List<List<string>> v = new List<List<string>>();
			public int revision;
		}

		class Content
		{
			public List<Table> tables = new List<Table>();
		}

		readonly List<Table> tables;
		readonly int versionRevision;

		Master(List<Table> tables)
		{
			this.tables = tables;
			foreach (Table t in tables) t.revision = Revision(NewJSON.JsonEncode(t.k) + NewJSON.JsonEncode(t.v));
			versionRevision = Revision(string.Join(",", tables.Select(t => t.id + ":" + t.name + ":" + t.revision)));
		}

		public static Master Load(string path)
		{
			Content file = NewJSON.JsonDecode<Content>(File.ReadAllText(path));
			if (file == null || file.tables == null) throw new InvalidDataException("master file " + path + " is not a {\"tables\": […]} JSON object");
			DateTime today = Api.Today();
			foreach (List<string> row in file.tables.SelectMany(t => t.v))
			{
				for (int i = 0; i < row.Count; i++)
					if (System.Text.RegularExpressions.Regex.IsMatch(row[i] ?? "", @"^[+-]\d+d$")) row[i] = today.AddDays(int.Parse(row[i].TrimEnd('d'))).ToString("yyyy-MM-dd HH:mm:ss");
			}
			return new Master(file.tables);
		}

		static int Revision(string content)
		{
			int r = BitConverter.ToInt32(SHA256.HashData(Encoding.UTF8.GetBytes(content)), 0) & 0x7fffffff;
			return r == 0 ? 1 : r;
		}

		// The {k, v} answer of common/get_master_recode for a master id; the version master (id 1) lists the
		// game's masters of the file with their revisions. A master the file does not hold has no rows.
		public MasterManager.MasterDataArray Download(int masterId, out bool known)
		{
			var array = new MasterManager.MasterDataArray();
			if (masterId == (int)MasterManager.MASTER_TYPE.VERSION_MASTER)
			{
				known = true;
				array.k = new List<string> { "id", "name", "revision" };
				array.v.Add(new List<string> { "1", "version_master", versionRevision.ToString() });
				foreach (Table t in tables.Where(t => t.id > 0))
				{
					array.v.Add(new List<string> { t.id.ToString(), t.name, t.revision.ToString() });
				}
				return array;
			}
			Table table = tables.FirstOrDefault(t => t.id == masterId && masterId > 0);
			known = table != null;
			if (table != null)
			{
				array.k = table.k;
				array.v = table.v;
			}
			return array;
		}

		// A table by its name, as the legacy loaders ask for one (null: not in the file).
		public Table Named(string name) { return tables.FirstOrDefault(t => t.name == name); }

		// The rows of a table as objects of a class whose fields are named by the columns, the way the game
		// decodes them (MasterManager.ConvertArrayToHash).
		public List<T> Rows<T>(MasterManager.MASTER_TYPE type) { return Rows<T>(tables.FirstOrDefault(t => t.id == (int)type)); }

		public List<T> Rows<T>(string name) { return Rows<T>(tables.FirstOrDefault(t => t.id == 0 && t.name == name)); }

		// The decoded rows of each table (null: a table the file does not hold) and row class. The tables do not
		// change after Load, so a table is decoded once for each class; every call gets a list of its own (the
		// callers sort and filter it) of the same row objects, which the server only reads. The calls come under
		// Api's lock.
		readonly Dictionary<(Table, Type), object> decoded = new Dictionary<(Table, Type), object>();

		List<T> Rows<T>(Table table)
		{
			object cached;
			if (!decoded.TryGetValue((table, typeof(T)), out cached))
			{
				var rows = new ArrayList();
				if (table != null)
				{
					foreach (List<string> row in table.v)
					{
						var hash = new Hashtable();
						for (int i = 0; i < table.k.Count && i < row.Count; i++) hash[table.k[i]] = row[i];
						rows.Add(hash);
					}
				}
				cached = NewJSON.JsonDecode<List<T>>(NewJSON.JsonEncode(rows));
				decoded[(table, typeof(T))] = cached;
			}
			return cached == null ? null : new List<T>((List<T>)cached);
		}
	}

	// Rows of the stand-in's own tables.
	class CharacterRow
	{
		public int character_mst_id;
		public string name;
		public string flavor_text;
		public string illustrator_name;
		public string cv_name;
		public int starter_card_mst_id;
	}

	class CharacterTalkRow
	{
		public int character_mst_id;
		public string talk_text;
		public string voice;
		public int face_type;
	}

	class ItemRow
	{
		public int item_mst_id;
		public int group;
		public string name;
		public int type;
		public bool list_used_flg;
		public string flavor_text;
		public string unit;
		public int value;
		public int initial_num;
	}

	class LoginBonusRow
	{
		public int day;
		public int bonus_type;
		public int chara_id;
		public string text;
		public int asset_type;
		public int asset_id;
		public int asset_num;
		public string asset_name;
	}

	class BannerRow
	{
		public string asset_name;
		public int scene_id;
		public int info_mst_id;
		public string weburl;
	}

	// A reward of the songs (every song has the same): kind "rank" (index 0-3: clear rank C, B, A, S),
	// "combo" (the pool the combo rewards of a play are drawn from), "mc" (the pool of the MC reward) or
	// "play_num" (given when the clears of a song reach border).
	class MusicalRewardRow
	{
		public string kind;
		public int index;
		public int border;
		public int rarity;
		public int asset_type;
		public int asset_id;
		public int asset_num;
		public string name;
	}

	// The effects a tension bonus is drawn from (MusicalData.TensionBonusResult.EffectType).
	class TensionBonusRow
	{
		public int type;
		public int value;
	}

	// A product of the jewel shop: what it gives (and a bonus), its price in yen, its sale window and
	// how often one player may buy it (0: no limit).
	class PurchaseItemRow
	{
		public int purchase_item_data_id;
		public string name;
		public int price;
		public string item_identifier;
		public int asset_type_id;
		public int asset_id;
		public int asset_count;
		public int bonus_asset_type_id;
		public int bonus_asset_id;
		public int bonus_asset_count;
		public string effective_from;
		public string effective_to;
		public string unityasset;
		public int sale_count;
	}

	// The monthly spending limit of players under an age (the game's texts: under 13, 5000 yen; under 20,
	// 20000 yen); from age_below on there is none.
	class AgeLimitRow
	{
		public int age_below;
		public int monthly_limit;
	}

	// The seller's notice (特定商取引法表記) purchase/get_sctl_param answers; url is a path on this server.
	class SctlRow
	{
		public string title;
		public string message;
		public string url;
	}

	class NewPlayerRow
	{
		public int jewel_free;
		public int money;
		public int gacha;
		public int emotional;
		public int tension;
		public int ticket;
		public int gift_send_num; // the backstage visits a new player has
	}
}
