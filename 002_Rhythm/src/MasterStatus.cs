/*
 * Keeps the game's master data in memory: loading code passes records one at a time to the Set
 * methods, and other code reads them back through the Get methods. Each table is a Hashtable under
 * a string key built from the record's id fields, and it is created on the first Set, so a Get run
 * before any load finds no table. Three storage shapes appear: one record per key that a later
 * record replaces, a list per key that grows with each call, and "system" tables where
 * GetActiveSystem picks one row by date window or record id. Date filtering goes through IsActive,
 * which checks active_flg and, when a time is given, the start and end dates. Some tables are
 * built from others (the per-musical avatar index, the combine group card ids), so they hold only
 * what was loaded before they were built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MasterData;
using System;

/// <summary>
/// Other code reaches the one shared instance through Singleton&lt;MasterStatus&gt;.GetInstance(),
/// as CheckNgWord does. All tables below live on that instance, so a reload has to reset or
/// overwrite them.
/// </summary>
public class MasterStatus : Singleton<MasterStatus>
{
	/// <summary>
	/// Backs CurrentVersionMstRevision. Nothing else in this class reads or writes it, so its value
	/// comes only from callers of the property.
	/// </summary>
	private int m_currentVersionMstRevision = 0;
	/// <summary>
	/// Public table of VersionMaster records keyed by the id as a string. SetVersionMaster marks
	/// each record with IsNotUpdate before storing it.
	/// </summary>
	public Hashtable versionMasterList;

	/// <summary>
	/// Event masters grouped by the name of their MASTER_TYPE value. Each group is a Hashtable
	/// keyed by the record's own GetMasterKey result. The dictionary exists from construction,
	/// unlike the lazily created tables.
	/// </summary>
	private Dictionary<string, Hashtable> EventMasterInternalList = new Dictionary<string, Hashtable>();

	/// <summary>
	/// Maps the string form of an NgWord's type to the list of every word of that type. The whole
	/// table is dropped when SetNgWord is called with isInit.
	/// </summary>
	private Hashtable NgWordList;
	private Hashtable seriesMstList;
	private Hashtable cardMstList;
	private Hashtable cardFusionSystemList;
	private Hashtable cardGrowTypeList;
	/// <summary>
	/// Maps a card id string to a list of that card's skills. The list is kept sorted by descending
	/// priority on every insert.
	/// </summary>
	private Hashtable CardSkillMstList;
	private Hashtable CardSkillDetailList;
	private Hashtable cardSkillGrowTypeList;
	private Hashtable CardLeaderSkillMstList;
	private Hashtable CardLeaderSkillDetailList;
	private Hashtable CardCommonSystemMstList;
	private Hashtable CardCombineGroupList;
	/// <summary>
	/// Two-level table: combine group id string maps to an inner Hashtable, which maps combine
	/// index string to a card id.
	/// </summary>
	private Hashtable CardCombineGroupCardIdList;
	private Hashtable CardCopyrightGroupList;
	private Hashtable gachaSystemList;
	private Hashtable gachaCommercialList;
	private Hashtable theatreAvatarMstList;
	private Hashtable theatreAvatarTermsList;
	/// <summary>
	/// Derived index from musical id string to the avatars unlocked for that musical. Only
	/// UpdateTheatreAvatarMstListByMusical fills it, and each call rebuilds it from scratch.
	/// </summary>
	private Hashtable theatreAvatarMstListByMusical;
	private Hashtable backstagePresentMstList;
	private Hashtable userDataSystemList;
	private Hashtable userDataLvList;

	private Hashtable performMstList;
	private Hashtable performSystemList;
	private Hashtable performMusicalGroupList;
	private Hashtable performSeriesBonusList;
	private Hashtable PerformDressBonusList;
	private Hashtable performPubliclyMcCardList;

	private Hashtable StoryNewbieList;
	private Hashtable StoryMemberList;
	private Hashtable StoryLovelyList;
	private Hashtable StoryEventList;
	private Hashtable StoryClearRewardList;

	private Hashtable SkillContinueTermsList;
	private Hashtable SkillProcTermsList;
	private Hashtable SkillTargetTermsList;

	private Hashtable CharacterLovelytList;

	private Hashtable CpkFileVersiontList;
	private Hashtable UserAgreeList;
	private Hashtable AssetMstList;
	/// <summary>
	/// Holds one TouringTheaterMst object as given, not a table. GetTouringTheaterMstAll reads its
	/// lists.
	/// </summary>
	private TouringTheaterMst TouringTheaterMstList;
	/// <summary>
	/// These two lists are public and are replaced whole by their setters, so readers see the
	/// caller's list object itself.
	/// </summary>
	public List<MasterData.CollectionTreeMst> CollectionTreeMstList;
	public List<MasterData.CollectionTreeAssetMst> CollectionTreeAssetMst;
	private List<MasterData.CommonSdCommercialScriptMst> CommonSdCommercialScriptMstList;
	private Hashtable SocialConnectorTextList;
	//----------------------------------------------------------------------------
	#region 共通関数

	/// <summary>
	/// リストに登録
	/// </summary>
	static private void SetMasterData<DataType>(ref Hashtable _hash, string _key, DataType _data)
	{
		// Stores one record per key. A null record is ignored and leaves the table untouched, even
		// if the table was never created.
		if (_data == null)
		{
			return;
		}
		// The table is passed by ref so that the first call can create it and write it back into
		// the caller's field.
		if (_hash == null)
		{
			_hash = new Hashtable();
		}
		// Hashtable.Add throws on a key that already exists, so the old entry is removed first.
		// The record loaded last under a key wins.
		if (_hash.ContainsKey(_key))
		{
			_hash.Remove(_key);
		}
		_hash.Add(_key, _data);
	}
	static private void SetMasterDataByList<DataType>(ref Hashtable _hash, string _key, DataType _data)
	{
		// Appends to a per-key list instead of replacing. Adding the same record twice leaves it
		// in the list twice. The stored value is cast to List<DataType>, so every call for one
		// table must use the same DataType.
		if (_data == null)
		{
			return;
		}
		if (_hash == null)
		{
			_hash = new Hashtable();
		}
		if (!_hash.ContainsKey(_key))
		{
			_hash.Add(_key, new List<DataType>());
		}
		((List<DataType>)_hash[_key]).Add(_data);
	}
	// 指定日を元にシステムマスターを取得する
	static private MasterBase.System GetActiveSystem(int _time, Hashtable _list, int _recodeId = 0)
	{
		// Without a record id, it returns the entry with the highest id whose date window contains
		// _time. Example: id 1 runs all year and id 3 runs only in March. For a March time it
		// returns id 3, whatever order the Hashtable yields. For a May time it returns id 1. _list
		// must not be null, because the foreach dereferences it.
		int tmpId = 0;
		MasterBase.System ret = null;
		foreach (DictionaryEntry kvp in _list)
		{
			MasterBase.System now_sys = (MasterBase.System)kvp.Value;
			// Every entry, the first one included, must pass the checks below. When no entry
			// qualifies, null is returned.
			// When a record id is given, entries are only compared by id: the matching one
			// is picked and the search stops, and the dates are not checked.
			if (_recodeId > 0)
			{
				if (_recodeId != now_sys.id)
				{
					continue;
				}
				tmpId = now_sys.id;
				ret = now_sys;
				break;

			}
			// Skipping lower ids before the date test keeps the highest qualifying id as the
			// answer. An entry that fails the date test never becomes the answer, whatever its id.
			if (ret != null && tmpId > now_sys.id)
			{
				continue;
			}
			
			int start = Utility.DateTime2UnixTime(now_sys.start_date_utc);
			int end = Utility.DateTime2UnixTime(now_sys.end_date_utc);
			// Both ends are inclusive. A time equal to the start or to the end date still counts
			// as inside the window.
			if (start > _time || _time > end)
			{
				continue;
			}
			tmpId = now_sys.id;
			ret = now_sys;
			// This stops early when the picked entry already has the requested id.
			if (_recodeId == tmpId)
			{
				break;
			}
		}
		return ret;
	}
	// 指定日を元に複数系マスターを取得する
	static private List<DataType> GetActiveList<DataType>(List<DataType> _list, int _time = 0)
	{
		// Keeps the order of _list and returns a new list, so the caller can change the result
		// without touching the stored list. When _time is 0, only active_flg is checked.
		List<DataType> ret = new List<DataType>();
		foreach (object data in _list)
		{
			// Every element must be a MasterBase.ActiveTime, or the cast throws
			// InvalidCastException.
			if (IsActive((MasterBase.ActiveTime)data, _time))
			{
				ret.Add((DataType)data);
			}
		}
		return ret;
	}
	/// <summary>
	/// Same filter over a Hashtable's values. The result's order follows Hashtable enumeration,
	/// which is not defined, so callers must not rely on it.
	/// </summary>
	static private List<DataType> GetActiveList<DataType>(Hashtable _list, int _time = 0)
	{
		List<DataType> ret = new List<DataType>();
		foreach (object data in _list.Values)
		{
			if (IsActive((MasterBase.ActiveTime)data, _time))
			{
				ret.Add((DataType)data);
			}
		}
		return ret;
	}
	static public bool IsActive(MasterBase.ActiveTime _timeData, int _time)
	{
		// A record whose active_flg is cleared is rejected even when no time is given.
		if (!_timeData.active_flg)
		{
			return false;
		}
		// A time of zero or less skips the date test entirely, so the answer then depends only on
		// active_flg.
		if (_time > 0)
		{
			int start = Utility.DateTime2UnixTime(_timeData.start_date_utc);
			int end = Utility.DateTime2UnixTime(_timeData.end_date_utc);
			// Example: start converts to 100 and end to 200. Times 100 and 200 pass, while 99 and
			// 201 fail.
			if (start > _time || _time > end)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same as IsActive, but the window ends at follow_date_utc instead of end_date_utc. Records
	/// can therefore count as live past their end date, until follow_date_utc.
	/// </summary>
	static public bool IsActiveEventFollow(MasterBase.ActiveTime _timeData, int _time)
	{
		if (!_timeData.active_flg)
		{
			return false;
		}
		if (_time > 0)
		{
			int start = Utility.DateTime2UnixTime(_timeData.start_date_utc);
			int follow = Utility.DateTime2UnixTime(_timeData.follow_date_utc);
			// Both bounds are inclusive here too.
			if (start > _time || _time > follow)
			{
				return false;
			}
		}
		return true;
	}
	#endregion

	//----------------------------------------------------------------------------
	//--|	バージョンマスター　本家にあるリソースバージョン
	//==============================================================================

	public int CurrentVersionMstRevision
	{
		get { return  m_currentVersionMstRevision; }
		set { m_currentVersionMstRevision = value; }
	}

	/// <summary>
	/// マスターデータ登録　リソースバージョン
	/// </summary>
	public void SetVersionMaster(MasterData.VersionMaster _data)
	{
		// Stores a resource version record and flags whether the revision already downloaded
		// matches the one in the master.
		if (_data == null)
		{
			return;
		}
		if (versionMasterList == null)
		{
			versionMasterList = new Hashtable();
		}
		// The table key is the id alone, so two records with the same id and different names
		// replace each other.
		string key = string.Empty + _data.id;
		string masterKey = _data.name + _data.id.ToString();
		// The download record is looked up by name followed by id. For example, name "card" with
		// id 3 gives "card3".
		int userVersion = MonoSingleton<MasterManager>.GetInstance().GetDownloadRevision(masterKey);
		// IsNotUpdate is set on every call, true only when the revisions are exactly equal. Any
		// difference, including a lower server revision, counts as an update.
		if (_data.revision == userVersion)
		{
			_data.IsNotUpdate = true;
		}
		else
		{
			_data.IsNotUpdate = false;
		}

		// A later record with the same id replaces the earlier one.
		if (versionMasterList.ContainsKey(key))
		{
			versionMasterList.Remove(key);
		}
		versionMasterList.Add(key, _data);
	}

	//----------------------------------------------------------------------------
	//--|	NGワード
	//==============================================================================
	/// <summary>
	/// マスターデータ登録　NGワード
	/// </summary>
	public void SetNgWord(MasterData.NgWord _data, bool isInit)
	{
		// Pass isInit on the first word of a load. It discards every list of every type, so words
		// from a previous load do not pile up in the lists.
		if (isInit) NgWordList = null;
		// Words are grouped by the string form of their type and appended. A word sent twice is
		// stored twice.
		string key = String.Empty + _data.type;
		SetMasterDataByList<MasterData.NgWord>(ref NgWordList, key, _data);
	}

	/// <summary>
	/// マスターがNGワードを含んでいるか
	/// </summary>
	public int GetNgWord(MasterData.NgWord.TYPE _type, string _text, out string _word)
	{
		// Checks every type from 0 up to and including _type. With _type cast to 2, it searches
		// lists "0", "1" and "2" in that order. Lower-numbered lists are searched first, and the
		// first word found anywhere ends the search.
		for(int i = 0; i <= (int)_type; ++i)
		{
			string key = String.Empty + i;
			if (NgWordList != null && NgWordList.ContainsKey(key))
			{
				// The search uses the current culture's comparison with no options. Matching can
				// therefore depend on the device culture.
				var comp = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
				var option = System.Globalization.CompareOptions.None;
				List<MasterData.NgWord> list = (List<MasterData.NgWord>)NgWordList[key];
				foreach(MasterData.NgWord data in list)
				{
					// The returned value is the position of the word in _text, and _word is the
					// word itself. CheckNgWord needs both to wrap the match.
					var index = comp.IndexOf(_text, data.word, option);
					if (-1 < index)
					{
						_word = data.word;
						return index;
					}
				}
			}
		}
		//みつからなかったらnull
		_word = null;
		// -1 together with a null _word means no list held a word found in the text.
		return -1;
	}

	/// <summary>
	/// 外部参照用
	/// </summary>
	public bool CheckNgWord (MasterData.NgWord.TYPE _type, string _text, out string _disp_text, string _form_start = null, string _form_end = null)
	{
		// _disp_text always starts as the input. On a hit, it is changed only by the bracket swap
		// and the optional wrap markers.
		_disp_text = _text;
		// ngword listが提供する文字列に符号があったら、持っている文字を置き換える。わかりにくくしようとする。
		string text;
		// The symbol check runs before the word lists. When it finds something, the word lists are
		// not searched, and the match text comes from the symbol check.
		var index = UnregisteredFontChecker.getStringNGUISymbol(_text, out text);
		if (-1 < index)
		{
			// Each bracket is swapped for one full-width character, so the string keeps its
			// length. The index from the symbol check then still points at the same place.
			_disp_text = _disp_text.Replace("[", "［").Replace("]", "］");
		}
		else
		{
			// The word-list search runs on the singleton instance's tables through GetNgWord.
			index = Singleton<MasterStatus>.GetInstance().GetNgWord(_type, _text, out text);
		}
		if (-1 < index)
		{
			if (_form_start != null && _form_end != null)
			{
				// The end marker is inserted first so that index still points at the match start
				// when the start marker goes in. Example: "abcNGdef", index 3, word "NG", markers
				// "<" and ">". The first insert gives "abcNG>def", the second gives "abc<NG>def".
				// Wrapping happens only when both markers are given.
				_disp_text = _disp_text.Insert(index + text.Length, _form_end).Insert(index, _form_start);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	//----------------------------------------------------------------------------
	//--|	シリーズ
	//==============================================================================

	/// <summary>
	/// マスターデータ登録　シリーズ
	/// </summary>
	public void SetSeriesMst(MasterData.SeriesMst _data)
	{
		string key = string.Empty + _data.series_mst_id;
		SetMasterData<MasterData.SeriesMst>(ref seriesMstList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　シリーズ
	/// </summary>
	public MasterData.SeriesMst GetSeriesMst(int _mstId)
	{
		string key = string.Empty + _mstId;
		// Like the other single-record getters, this returns null both when nothing was loaded and
		// when the id is missing. Callers cannot tell the two cases apart.
		if (seriesMstList == null || !seriesMstList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.SeriesMst)seriesMstList[key];
	}

	//----------------------------------------------------------------------------
	//--|	カード
	//==============================================================================

	/// <summary>
	/// マスターデータ登録　カード
	/// </summary>
	public void SetCardMst(MasterData.CardMst _data)
	{
		string key = string.Empty + _data.card_mst_id;
		SetMasterData<MasterData.CardMst>(ref cardMstList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　カード
	/// </summary>
	public MasterData.CardMst GetCardMst(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (cardMstList == null || !cardMstList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.CardMst)cardMstList[key];
	}

	/// <summary>
	/// Returns the stored table itself, so changes made by callers affect every later lookup. It is
	/// null until the first SetCardMst.
	/// </summary>
	public Hashtable GetCardMstList
	{
		get
		{
			return cardMstList;
		}
	}

	/// <summary>
	/// マスターデータ登録　カード作成マスター
	/// </summary>
	public void SetCardFusionSystem(MasterData.CardFusionSystem _data)
	{
		string key = String.Empty + _data.id;
		SetMasterData<MasterData.CardFusionSystem>(ref cardFusionSystemList, key, _data);
	}

	/// <summary>
	/// 有効なカード作成マスター取得
	/// _recodeId指定時はそちらを優先して取る
	/// </summary>
	public MasterData.CardFusionSystem GetCardFusionSystem(int _time, int _recodeId = 0)
	{
		// The fusion table must have been loaded before this call, since GetActiveSystem
		// enumerates it without a null check. A positive _recodeId returns that row even when it
		// is out of date.
		var data = GetActiveSystem(_time, cardFusionSystemList, _recodeId);
		return (CardFusionSystem)data;
	}

	/// <summary>
	/// マスターデータ登録　カード研磨情報
	/// </summary>
	public void SetCardGrowType(MasterData.CardGrowType _data)
	{
		// Composite key of grow type and level. For example, grow_type 2 at level 10 is stored as
		// "2_10", and GetCardGrowType builds the same string.
		string key = String.Empty + _data.grow_type + "_" + _data.level;
		SetMasterData<MasterData.CardGrowType>(ref cardGrowTypeList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　カード研磨情報
	/// </summary>
	public MasterData.CardGrowType GetCardGrowType(int _type, int _level)
	{
		string key = String.Empty + _type + "_" + _level;
		if (cardGrowTypeList == null || !cardGrowTypeList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.CardGrowType)cardGrowTypeList[key];
	}


	/// <summary>
	/// マスターデータ削除　カードスキル
	/// </summary>
	public void CleanCardSkillMstList()
	{
		// Empties the table but keeps the object. It does nothing if no skill was ever loaded.
		if (CardSkillMstList != null)
		{
			CardSkillMstList.Clear();
		}
	}

	/// <summary>
	/// マスターデータ登録　カードスキル
	/// </summary>
	public void SetCardSkillMst(MasterData.CardSkillMst _data)
	{
		if (_data == null)
		{
			return;
		}
		if (CardSkillMstList == null)
		{
			CardSkillMstList = new Hashtable();
		}
		// Skills are grouped per card. The existing list is reused, so records from earlier calls
		// stay unless CleanCardSkillMstList ran first.
		string key = string.Empty + _data.card_mst_id;
		List<MasterData.CardSkillMst> list = null;
		if (CardSkillMstList.ContainsKey(key))
		{
			list = (List<MasterData.CardSkillMst>)CardSkillMstList[key];
			// The key is removed and the same list added back after sorting. A plain reassignment
			// would have the same effect.
			CardSkillMstList.Remove(key);
		}
		else
		{
			list = new List<MasterData.CardSkillMst>();
		}
		list.Add(_data);

		//高い順に返してほしい嗚呼・・・
		list.Sort((MasterData.CardSkillMst mca1, MasterData.CardSkillMst mca2) =>
		{
			// Sorts by descending priority. For example, priorities 1, 5, 3 become 5, 3, 1.
			// List.Sort is not stable, so skills with equal priority may change order on each
			// insert.
			return mca2.priority - mca1.priority;
		});

		CardSkillMstList.Add(key, list);
	}

	/// <summary>
	/// マスターデータ取得　カードスキル
	/// </summary>
	public List<MasterData.CardSkillMst> GetCardSkillMst(int _mstId, int _time = 0)
	{
		string key = string.Empty + _mstId;
		// A negative id, a missing table or an unknown card gives null. A card whose skills are
		// all inactive gives an empty list instead.
		if (_mstId < 0 || CardSkillMstList == null || !CardSkillMstList.ContainsKey(key))
		{
			return null;
		}
		List<MasterData.CardSkillMst> ret = (List<MasterData.CardSkillMst>)CardSkillMstList[key];
		// Filtering keeps the priority order and returns a new list, so the stored list is not
		// exposed. A _time of 0 filters only on active_flg.
		List<MasterData.CardSkillMst> list = GetActiveList<MasterData.CardSkillMst>(ret, _time);
		return list;
	}

	/// <summary>
	/// マスターデータ登録　カードスキル表記データ
	/// </summary>
	public void SetCardSkillDetail(MasterData.CardSkillDetail _data)
	{
		string key = string.Empty + _data.card_skill_detail_mst_id;
		SetMasterData<MasterData.CardSkillDetail>(ref CardSkillDetailList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　カードスキル表記データ
	/// </summary>
	public MasterData.CardSkillDetail GetCardSkillDetail(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (CardSkillDetailList == null || !CardSkillDetailList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.CardSkillDetail)CardSkillDetailList[key];
	}

	/// <summary>
	/// マスターデータ登録　カードスキル補正値
	/// </summary>
	public void SetCardSkillGrowType(MasterData.CardSkillGrowType _data)
	{
		string key = String.Empty + _data.card_type + "_" + _data.rarity + "_" + _data.level;
		SetMasterData<MasterData.CardSkillGrowType>(ref cardSkillGrowTypeList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　カードスキル補正値
	/// </summary>
	public MasterData.CardSkillGrowType GetCardSkillGrowType(int _cardType, int _rarity, int _level)
	{
		string key = String.Empty + _cardType + "_" + _rarity + "_" + _level;
		if (cardSkillGrowTypeList == null || !cardSkillGrowTypeList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.CardSkillGrowType)cardSkillGrowTypeList[key];
	}


	/// <summary>
	/// マスターデータ削除　リーダーカードボーナス
	/// </summary>
	public void CleanCardLeaderSkillMstList()
	{
		if (CardLeaderSkillMstList != null)
		{
			CardLeaderSkillMstList.Clear();
		}
	}

	/// <summary>
	/// マスターデータ登録　リーダーカードスキル
	/// </summary>
	public void SetCardLeaderSkillMst(MasterData.CardLeaderSkillMst _data)
	{
		if (_data == null)
		{
			return;
		}
		if (CardLeaderSkillMstList == null)
		{
			CardLeaderSkillMstList = new Hashtable();
		}
		// Same grouping, reuse and descending-priority sort as SetCardSkillMst, applied to leader
		// skills.
		string key = string.Empty + _data.card_mst_id;
		List<MasterData.CardLeaderSkillMst> list = null;
		if (CardLeaderSkillMstList.ContainsKey(key))
		{
			list = (List<MasterData.CardLeaderSkillMst>)CardLeaderSkillMstList[key];
			CardLeaderSkillMstList.Remove(key);
		}
		else
		{
			list = new List<MasterData.CardLeaderSkillMst>();
		}
		list.Add(_data);

		//高い順に返してほしい嗚呼・・・
		list.Sort((MasterData.CardLeaderSkillMst mca1, MasterData.CardLeaderSkillMst mca2) =>
		{
			return mca2.priority - mca1.priority;
		});

		CardLeaderSkillMstList.Add(key, list);
	}

	/// <summary>
	/// マスターデータ取得　リーダーカードスキル
	/// </summary>
	public List<MasterData.CardLeaderSkillMst> GetCardLeaderSkillMst(int _mstId, int _time = 0)
	{
		string key = string.Empty + _mstId;
		// Returns null or an active-filtered copy under the same rules as GetCardSkillMst.
		if (_mstId < 0 || CardLeaderSkillMstList == null || !CardLeaderSkillMstList.ContainsKey(key))
		{
			return null;
		}
		List<MasterData.CardLeaderSkillMst> ret = (List<MasterData.CardLeaderSkillMst>)CardLeaderSkillMstList[key];
		List<MasterData.CardLeaderSkillMst> list = GetActiveList<MasterData.CardLeaderSkillMst>(ret, _time);
		return list;
	}

	/// <summary>
	/// マスターデータ登録　リーダーカードスキル表記データ
	/// </summary>
	public void SetCardLeaderSkillDetail(MasterData.CardLeaderSkillDetail _data)
	{
		string key = string.Empty + _data.leader_skill_detail_mst_id;
		SetMasterData<MasterData.CardLeaderSkillDetail>(ref CardLeaderSkillDetailList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　リーダーカードスキル表記データ
	/// </summary>
	public MasterData.CardLeaderSkillDetail GetCardLeaderSkillDetail(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (CardLeaderSkillDetailList == null || !CardLeaderSkillDetailList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.CardLeaderSkillDetail)CardLeaderSkillDetailList[key];
	}

	/// <summary>
	/// マスターデータ登録　もしパ＆イベントリリース日情報
	/// </summary>
	public void SetCardCommonSystemMst(MasterData.CardCommonSystemMst _data)
	{
		string key = String.Empty + _data.id;
		SetMasterData<MasterData.CardCommonSystemMst>(ref CardCommonSystemMstList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　もしパ＆イベントリリース日情報
	/// </summary>
	public MasterData.CardCommonSystemMst GetCardCommonSystemMst(int _time)
	{
		// Unlike the other system getters, this one checks for a missing table and returns null.
		if (CardCommonSystemMstList == null)
		{
			return null;
		}
		// No record id is passed, so the answer is always the highest id whose window contains
		// _time.
		var data = GetActiveSystem(_time, CardCommonSystemMstList);
		return (CardCommonSystemMst)data;
	}

	/// <summary>
	/// マスターデータ登録　カード合成条件
	/// </summary>
	public void SetCardCombineGroup(MasterData.CardCombineGroup _data)
	{
		string key = string.Empty + _data.group_mst_id;
		SetMasterData<MasterData.CardCombineGroup>(ref CardCombineGroupList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　カード合成条件
	/// </summary>
	public MasterData.CardCombineGroup GetCardCombineGroup(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (CardCombineGroupList == null || !CardCombineGroupList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.CardCombineGroup)CardCombineGroupList[key];
	}

	/// <summary>
	/// マスターデータ削除　カード合成ID一覧
	/// </summary>
	public void CleanCardCombineGroupCardList()
	{
		if (CardCombineGroupCardIdList != null)
		{
			CardCombineGroupCardIdList.Clear();
		}
	}

	/// <summary>
	/// マスターデータ登録　カード合成ID一覧
	/// </summary>
	public void SetCardCombineGroupCardIdList(MasterData.CardMst _data)
	{
		// Builds the group-to-card index from card records. The outer table is created even when
		// this card is skipped.
		if (CardCombineGroupCardIdList == null)
		{
			CardCombineGroupCardIdList = new Hashtable();
		}
		// Cards whose combine_group_mst_id is 0 or below add nothing to the index.
		if (_data.combine_group_mst_id > 0) // 更新データの場合は0になっている
		{
			string key1 = string.Empty + _data.combine_group_mst_id;
			if (!CardCombineGroupCardIdList.ContainsKey(key1))
			{
				CardCombineGroupCardIdList.Add(key1, new Hashtable());
			}
			// Within a group, a card is filed under its combine_index. A later card with the same
			// group and index replaces the earlier one.
			string key2 = string.Empty + _data.combine_index;
			Hashtable list = (Hashtable)CardCombineGroupCardIdList[key1];
			if (list.ContainsKey(key2))
			{
				list.Remove(key2);
			}
			list.Add(key2, _data.card_mst_id);
		}
	}

	/// <summary>
	/// マスターデータ取得　カード合成ID一覧
	/// </summary>
	public int GetCardCombineGroupCardId(int _gourp, int _index)
	{
		// Returns 0 when the group or the index is unknown, so 0 means "no card" to callers.
		int ret = 0;
		string key1 = string.Empty + _gourp;
		// SetCardCombineGroupCardIdList must have run at least once, because the outer table is
		// used here without a null check.
		if (CardCombineGroupCardIdList.ContainsKey(key1))
		{
			Hashtable list = (Hashtable)CardCombineGroupCardIdList[key1];
			string key2 = string.Empty + _index;
			if (list.ContainsKey(key2))
			{
				ret = (int)list[key2];
			}
		}
		return ret;
	}

	/// <summary>
	/// マスターデータ登録　カード著作権情報
	/// </summary>
	public void SetCardCopyrightGroup(MasterData.CardCopyrightGroup _data)
	{
		string key = string.Empty + _data.group_mst_id;
		SetMasterData<MasterData.CardCopyrightGroup>(ref CardCopyrightGroupList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　カード著作権情報
	/// </summary>
	public MasterData.CardCopyrightGroup GetCardCopyrightGroup(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (CardCopyrightGroupList == null || !CardCopyrightGroupList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.CardCopyrightGroup)CardCopyrightGroupList[key];
	}

	//----------------------------------------------------------------------------
	//--|	ガチャ
	//==============================================================================
	
	/// <summary>
	/// マスターデータ登録　ガチャシステム
	/// </summary>
	public void SetGachaSystem(MasterData.GachaSystem _data)
	{
		// The gacha system table must be loaded before GetGachaSystem is called, for the same
		// reason as the fusion table.
		string key = String.Empty + _data.id;
		SetMasterData<MasterData.GachaSystem>(ref gachaSystemList, key, _data);
	}

	/// <summary>
	/// 有効なガチャシステム取得
	/// _recodeId指定時はそちらを優先して取る
	/// </summary>
	public MasterData.GachaSystem GetGachaSystem(int _time, int _recodeId = 0)
	{
		var data = GetActiveSystem(_time, gachaSystemList, _recodeId);
		return (GachaSystem)data;
	}

	/// <summary>
	/// マスターデータ登録　ガチャ用商品
	/// </summary>
	public void SetGachaCommercial(MasterData.GachaCommercial _data)
	{
		if (_data == null)
		{
			return;
		}
		string key = string.Empty + _data.id;
		SetMasterData<MasterData.GachaCommercial>(ref gachaCommercialList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　ガチャ用商品
	/// </summary>
	public List<MasterData.GachaCommercial> GetGachaCommercial(int _gachaMstId)
	{
		// A negative id or a missing table returns null. A valid id with no commercials returns an
		// empty list.
		if (_gachaMstId < 0 || gachaCommercialList == null)
		{
			return null;
		}
		List<MasterData.GachaCommercial> ret = new List<MasterData.GachaCommercial>();
		foreach (MasterData.GachaCommercial data in gachaCommercialList.Values)
		{
			if (data.gacha_mst_id == _gachaMstId)
			{
				ret.Add(data);
			}
		}
		ret.Sort((MasterData.GachaCommercial mca1, MasterData.GachaCommercial mca2) =>
		{
			// Matches are sorted by ascending index. For example, indexes 3, 1, 2 come out as 1,
			// 2, 3, which gives a fixed order no matter how the Hashtable enumerates.
			return mca1.index - mca2.index;
		});
		return ret;
	}

	//----------------------------------------------------------------------------
	//--|	劇場
	//==============================================================================

	/// <summary>
	/// マスターデータ登録　着せかえ
	/// </summary>
	public void SetTheatreAvatarMst(MasterData.TheatreAvatarMst _data)
	{
		// Avatars are keyed by their own id. UpdateTheatreAvatarMstListByMusical reads this table
		// to build its index.
		string key = string.Empty + _data.theatre_avatar_mst_id;
		SetMasterData<MasterData.TheatreAvatarMst>(ref theatreAvatarMstList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　着せかえ
	/// </summary>
	public MasterData.TheatreAvatarMst GetTheatreAvatarMst(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (_mstId < 0 || theatreAvatarMstList == null || !theatreAvatarMstList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.TheatreAvatarMst)theatreAvatarMstList[key];
	}

	/// <summary>
	/// マスターデータ登録　着せかえ解放条件
	/// </summary>
	public void SetTheatreAvatarTerms(MasterBase.Terms _data)
	{
		string key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterBase.Terms>(ref theatreAvatarTermsList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　着せかえ解放条件
	/// </summary>
	public MasterBase.Terms GetTheatreAvatarTerms(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (_mstId < 0 || theatreAvatarTermsList == null || !theatreAvatarTermsList.ContainsKey(key))
		{
			return null;
		}
		return (MasterBase.Terms)theatreAvatarTermsList[key];
	}

	/// <summary>
	/// マスターデータ生成　着せかえ(音楽ID指定)
	/// 着せかえ情報を読み込むたびに生成を行うことができるようにする
	/// </summary>
	public void UpdateTheatreAvatarMstListByMusical()
	{
		// 一度削除する
		theatreAvatarMstListByMusical = null;

		// Avatars and terms must both be loaded before this runs. Otherwise the index stays null,
		// and GetTheatreAvatarMstListByMusical returns null for every musical.
		if (theatreAvatarMstList == null || theatreAvatarTermsList == null)
		{
			return;
		}
		// Each avatar is looked up through its main terms. An avatar with no matching terms record
		// is left out of the index.
		foreach (var theatreAvatarMst in theatreAvatarMstList.Values)
		{
			MasterData.TheatreAvatarMst theatre_avatar_mst = (MasterData.TheatreAvatarMst)theatreAvatarMst;

			// 音楽IDの取得
			MasterBase.Terms termsData = GetTheatreAvatarTerms(theatre_avatar_mst.main_terms_mst_id);
			if(termsData != null) 
			{
				bool isTerm = false;
				int musicalMstId = 0;
				// Terms slots are numbered from 1 through length inclusive.
				for (int cnt = 1; cnt <= termsData.length; cnt++)
				{
					// The value of the first slot whose type is 4000 becomes the musical key. An
					// avatar without such a slot is skipped.
					if(termsData.getType(cnt) == 4000)
					{
						musicalMstId = termsData.getValue(cnt);
						isTerm = true;
						break;
					}
				}
				if(isTerm == false)
				{
					continue;
				}

				isTerm = false;
				MusicalData.TheaterAvatarInfo.UNLOCK_TYPE termType = MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.NONE;
				// A second pass picks the unlock type from the first slot that qualifies. A slot
				// of type 4002 qualifies only when its value is 5, and gives S_RANK_CLEAR. Any
				// slot of type 4003 qualifies and gives FULL_COMBO. If both appear, the one in the
				// lower-numbered slot wins.
				for (int cnt = 1; cnt <= termsData.length; cnt++)
				{
					if (termsData.getType(cnt) == 4002 && termsData.getValue(cnt) == 5)
					{
						isTerm = true;
						termType = MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR;
						break;
					}
					if (termsData.getType(cnt) == 4003)
					{
						isTerm = true;
						termType = MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO;
						break;
					}
				}
				// Avatars with a musical slot but no qualifying unlock slot stay out of the index.
				if (isTerm == false)
				{
					continue;
				}
				
				// 登録する
				SetMasterDataByList<MusicalData.TheaterAvatarInfo>(
					ref theatreAvatarMstListByMusical, 
					musicalMstId.ToString(),
					new MusicalData.TheaterAvatarInfo(theatre_avatar_mst.theatre_avatar_mst_id, termType)
				);
			}
		}
	}
	
	/// <summary>
	/// マスターデータ取得　着せかえ(音楽ID指定)
	/// </summary>
	public List<MusicalData.TheaterAvatarInfo> GetTheatreAvatarMstListByMusical(int _mstIdByMusical)
	{
		// Returns the stored list itself, not a copy. The list reflects the last rebuild only.
		string key = string.Empty + _mstIdByMusical;
		if (_mstIdByMusical < 0 || theatreAvatarMstListByMusical == null || !theatreAvatarMstListByMusical.ContainsKey(key))
		{
			return null;
		}
		return (List<MusicalData.TheaterAvatarInfo>)theatreAvatarMstListByMusical[key];
	}

	/// <summary>
	/// マスターデータ登録　楽屋裏お呼ばれ
	/// </summary>
	public void SetBackstagePresentMst(MasterData.BackstagePresentMst _data)
	{
		string key = string.Empty + _data.backstage_present_mst_id;
		SetMasterData<MasterData.BackstagePresentMst>(ref backstagePresentMstList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　楽屋裏お呼ばれ
	/// </summary>
	public MasterData.BackstagePresentMst GetBackstagePresentMst(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (_mstId < 0 || backstagePresentMstList == null || !backstagePresentMstList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.BackstagePresentMst)backstagePresentMstList[key];
	}

	//----------------------------------------------------------------------------
	//--|	プレイヤー情報
	//==============================================================================

	/// <summary>
	/// マスターデータ系システム登録　プレイヤー
	/// </summary>
	public void SetUserDataSystem(MasterData.UserDataSystem _data)
	{
		// Like the other system tables, this must be loaded before GetUserDataSystem enumerates
		// it.
		string key = String.Empty + _data.id;
		SetMasterData<MasterData.UserDataSystem>(ref userDataSystemList, key, _data);
	}

	/// <summary>
	/// 有効なプレイヤーマスター取得
	/// _recodeId指定時はそちらを優先して取る
	/// </summary>
	public MasterData.UserDataSystem GetUserDataSystem(int _time, int _recodeId = 0)
	{
		var data = GetActiveSystem(_time, userDataSystemList, _recodeId);
		return (UserDataSystem)data;
	}

	/// <summary>
	/// マスターデータ登録　プレイヤー ランク
	/// </summary>
	public void SetUserDataLv(MasterData.UserDataLv _data)
	{
		// Keyed by rank level. A negative level in GetUserDataLv returns null without a lookup.
		string key = string.Empty + _data.lv;
		SetMasterData<MasterData.UserDataLv>(ref userDataLvList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　プレイヤー ランク
	/// </summary>
	public MasterData.UserDataLv GetUserDataLv(int _lv)
	{
		string key = string.Empty + _lv;
		if (_lv < 0 || userDataLvList == null || !userDataLvList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.UserDataLv)userDataLvList[key];
	}

	//----------------------------------------------------------------------------
	//--|	ミュージカル
	//==============================================================================

	/// <summary>
	/// マスターデータ登録　ミュージカル
	/// </summary>
	public void SetPerformMst(MasterData.PerformMst _data)
	{
		string key = string.Empty + _data.perform_publicly_mst_id;
		SetMasterData<MasterData.PerformMst>(ref performMstList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　ミュージカル
	/// </summary>
	public MasterData.PerformMst GetPerformMst(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (performMstList == null || !performMstList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.PerformMst)performMstList[key];
	}
	
	/// <summary>
	/// マスターデータリスト取得　ミュージカル
	/// </summary>
	public Hashtable GetPerformMstList()
	{
		// Returns the stored table itself. It is null before the first SetPerformMst.
		return performMstList;
	}

	/// <summary>
	/// マスターデータ登録　ミュージカル系システム
	/// </summary>
	public void SetPerformSystem(MasterData.PerformSystem _data)
	{
		string key = String.Empty + _data.id;
		SetMasterData<MasterData.PerformSystem>(ref performSystemList, key, _data);
	}

	/// <summary>
	/// 有効なミュージカルシステム取得
	/// _recodeId指定時はそちらを優先して取る
	/// </summary>
	public MasterData.PerformSystem GetPerformSystem(int _time, int _recodeId = 0)
	{
		var data = GetActiveSystem(_time, performSystemList, _recodeId);
		return (PerformSystem)data;
	}

	/// <summary>
	/// マスターデータ登録　ミュージカルboss情報
	/// </summary>
	public void SetPerformMusicalGroup(MasterData.PerformMusicalGroup _data)
	{
		string key = string.Empty + _data.group_mst_id;
		SetMasterData<MasterData.PerformMusicalGroup>(ref performMusicalGroupList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　ミュージカルboss情報
	/// </summary>
	public MasterData.PerformMusicalGroup GetPerformMusicalGroup(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (performMusicalGroupList == null || !performMusicalGroupList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.PerformMusicalGroup)performMusicalGroupList[key];
	}

	/// <summary>
	/// マスターデータリスト取得　ミュージカルboss情報
	/// </summary>
	public Hashtable GetPerformMusicalGroupList()
	{
		return performMusicalGroupList;
	}

	/// <summary>
	/// マスターデータ登録　シリーズボーナス情報
	/// </summary>
	public void SetPerformSeriesBonusMst(MasterData.PerformSeriesBonus _data)
	{
		// Key is rarity and awake joined by "_". For example, rarity 4 with awake 1 gives "4_1".
		string key = string.Empty + _data.rariry + "_" + _data.awake;
		SetMasterData<MasterData.PerformSeriesBonus>(ref performSeriesBonusList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　シリーズボーナス情報
	/// </summary>
	public MasterData.PerformSeriesBonus GetPerformSeriesBonusMst(int _rariry, int _awake)
	{
		string key = string.Empty + _rariry + "_" + _awake;
		if (performSeriesBonusList == null || !performSeriesBonusList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.PerformSeriesBonus)performSeriesBonusList[key];
	}
	
	/// <summary>
	/// マスターデータ登録　着替ええ情報
	/// </summary>
	public void SetPerformDressBonusMst(MasterData.PerformDressBonus _data)
	{
		// Keyed by the num field alone.
		string key = string.Empty + _data.num;
		SetMasterData<MasterData.PerformDressBonus>(ref PerformDressBonusList, key, _data);
	}
	
	/// <summary>
	/// マスターデータ取得　着替え情報
	/// </summary>
	public MasterData.PerformDressBonus GetPerformDressBonusMst(int _num)
	{
		string key = string.Empty + _num;
		if (PerformDressBonusList == null || !PerformDressBonusList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.PerformDressBonus)PerformDressBonusList[key];
	}

	/// <summary>
	/// マスターデータ登録　出席カード数情報
	/// </summary>
	public void SePerformPubliclyMcCardMst(MasterData.PerformPubliclyMcCard _data)
	{
		// Key is card id then group id. For example, card 101 in group 7 gives "101_7", and the
		// getter must pass its arguments in that order.
		string key = string.Empty + _data.card_mst_id + "_" + _data.group_mst_id;
		SetMasterData<MasterData.PerformPubliclyMcCard>(ref performPubliclyMcCardList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　出席カード数情報
	/// </summary>
	public MasterData.PerformPubliclyMcCard GetPerformPubliclyMcCardMst(int _card_mst_id, int _perform_group_mst_id)
	{
		string key = string.Empty + _card_mst_id + "_" + _perform_group_mst_id;
		if (performPubliclyMcCardList == null || !performPubliclyMcCardList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.PerformPubliclyMcCard)performPubliclyMcCardList[key];
	}

	/// <summary>
	/// マスターデータ取得　ミュージカル参加カード情報
	/// </summary>
	public List<MasterData.PerformPubliclyMcCard> GetPerformPubliclyMcCardMstList(int _card_mst_id)
	{
		// Scans every record, and always returns a list. The list is empty when nothing is loaded
		// or no record matches the card.
		List<MasterData.PerformPubliclyMcCard> list = new List<MasterData.PerformPubliclyMcCard>();
		if (performPubliclyMcCardList != null)
		{
			foreach (var data in performPubliclyMcCardList.Values)
			{
				if (((MasterData.PerformPubliclyMcCard)data).card_mst_id == _card_mst_id)
				{
					list.Add((MasterData.PerformPubliclyMcCard)data);
				}
			}
		}
		return list;
	}


	// ストーリー解放
	/// <summary>
	/// マスターデータ登録新規追加キャラ
	/// </summary>
	public void SetStoryNewbie(MasterData.StoryNewbie _data)
	{
		string key = string.Empty + _data.story_mst_id;
		SetMasterData<MasterData.StoryNewbie>(ref StoryNewbieList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得新規追加キャラ
	/// </summary>
	public MasterData.StoryNewbie GetStoryNewbie(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (StoryNewbieList == null || !StoryNewbieList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.StoryNewbie)StoryNewbieList[key];
	}

	/// <summary>
	/// マスターデータ登録メンバー
	/// </summary>
	public void SetStoryMember(MasterData.StoryMember _data)
	{
		string key = string.Empty + _data.story_mst_id;
		SetMasterData<MasterData.StoryMember>(ref StoryMemberList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得メンバー
	/// </summary>
	public MasterData.StoryMember GetStoryMember(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (StoryMemberList == null || !StoryMemberList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.StoryMember)StoryMemberList[key];
	}

	/// <summary>
	/// マスターデータリスト取得メンバー SelectCharacter リスト
	/// </summary>
	public List<MasterData.StoryMember> GetStoryMemberCharacterList(int characterMstId_)
	{
		// Returns null when nothing is loaded, and a list, possibly empty, otherwise.
		if (StoryMemberList == null)
		{
			return null;
		}

		var list = new List<MasterData.StoryMember>();

		// The result follows Hashtable enumeration order, which is not defined, so callers that
		// need an order must sort the list themselves.
		foreach (string key in StoryMemberList.Keys)
		{
			var data = (MasterData.StoryMember)StoryMemberList[key];
			if (data.character_mst_id == characterMstId_)
			{
				list.Add(data);
			}
		}
		return list;
	}
	

	/// <summary>
	/// マスターデータ登録恋仲
	/// </summary>
	public void SetStoryLovely(MasterData.StoryLovely _data)
	{
		string key = string.Empty + _data.story_mst_id;
		SetMasterData<MasterData.StoryLovely>(ref StoryLovelyList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得恋仲
	/// </summary>
	public MasterData.StoryLovely  GetStoryLovely(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (StoryLovelyList == null || !StoryLovelyList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.StoryLovely)StoryLovelyList[key];
	}

	/// <summary>
	/// マスターデータリスト取得恋仲 SelectCharacter リスト
	/// </summary>
	public List<MasterData.StoryLovely> GetStoryLovelyCharacterList(int characterMstId_)
	{
		// Same null-versus-empty rule and undefined order as GetStoryMemberCharacterList.
		if (StoryLovelyList == null)
		{
			return null;
		}

		var list = new List<MasterData.StoryLovely>();

		foreach (string key in StoryLovelyList.Keys)
		{
			var data = (MasterData.StoryLovely)StoryLovelyList[key];
			if (data.character_mst_id == characterMstId_)
			{
				list.Add(data);
			}
		}
		return list;
	}

	/// <summary>
	/// マスターデータ登録 イベントストーリー
	/// </summary>
	public void SetStoryEvent(MasterData.StoryEvent _data)
	{
		string key = string.Empty + _data.story_mst_id;
		SetMasterData<MasterData.StoryEvent>(ref StoryEventList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得 イベントストーリー
	/// </summary>
	public MasterData.StoryEvent GetStoryEvent(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (StoryEventList == null || !StoryEventList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.StoryEvent)StoryEventList[key];
	}

	/// <summary>
	/// マスターデータ登録　ストーリー
	/// </summary>
	public void SetStoryClearReward(MasterData.StoryClearReward _data)
	{
		string key = string.Empty + _data.story_clear_reward_mst_id;
		SetMasterData<MasterData.StoryClearReward>(ref StoryClearRewardList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　ストーリー
	/// </summary>
	public MasterData.StoryClearReward GetStoryClearReward(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (StoryClearRewardList == null || !StoryClearRewardList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.StoryClearReward)StoryClearRewardList[key];
	}

	//---|	スキルデータ	|---
	
	/// <summary>
	/// マスターデータ登録条件情報_継続条件
	/// </summary>
	public void SetSkillContinueTerms(MasterData.SkillContinueTerms _data)
	{
		string key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterData.SkillContinueTerms>(ref SkillContinueTermsList, key, _data);
	}
	
	/// <summary>
	/// マスターデータ取得条件情報_継続条件
	/// </summary>
	public MasterData.SkillContinueTerms GetSkillContinueTerms(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (SkillContinueTermsList == null || !SkillContinueTermsList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.SkillContinueTerms)SkillContinueTermsList[key];
	}

	
	/// <summary>
	/// マスターデータ登録条件情報_発動条件
	/// </summary>
	public void SetSkillProcTerms(MasterData.SkillProcTerms _data)
	{
		string key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterData.SkillProcTerms>(ref SkillProcTermsList, key, _data);
	}
	
	/// <summary>
	/// マスターデータ取得条件情報_発動条件
	/// </summary>
	public MasterData.SkillProcTerms GetSkillProcTerms(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (SkillProcTermsList == null || !SkillProcTermsList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.SkillProcTerms)SkillProcTermsList[key];
	}


	/// <summary>
	/// マスターデータ登録条件情報_対象条件
	/// </summary>
	public void SetSkillTargetTerms(MasterData.SkillTargetTerms _data)
	{
		string key = string.Empty + _data.terms_mst_id;
		SetMasterData<MasterData.SkillTargetTerms>(ref SkillTargetTermsList, key, _data);
	}
	
	/// <summary>
	/// マスターデータ取得条件情報_対象条件
	/// </summary>
	public MasterData.SkillTargetTerms GetSkillTargetTerms(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (SkillTargetTermsList == null || !SkillTargetTermsList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.SkillTargetTerms)SkillTargetTermsList[key];
	}

	/// <summary>
	/// マスターデータ登録　恋仲イベント
	/// </summary>
	public void SetCharacterLovely(MasterData.CharacterLovely _data, bool isInit)
	{
		// Pass isInit on the first record of a load to drop every character's list. Otherwise
		// entries keep being appended to the lists from earlier loads.
		if (isInit) CharacterLovelytList = null;

		string key = string.Empty + _data.character_mst_id;
		// Records are grouped per character. GetCharacterLovely returns the stored list itself.
		SetMasterDataByList<MasterData.CharacterLovely>(ref CharacterLovelytList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　恋仲イベント
	/// </summary>
	public List<MasterData.CharacterLovely> GetCharacterLovely(int _mstIdByCharacter)
	{
		string key = string.Empty + _mstIdByCharacter;
		if (_mstIdByCharacter < 0 || CharacterLovelytList == null || !CharacterLovelytList.ContainsKey(key))
		{
			return null;
		}
		return (List<MasterData.CharacterLovely>)CharacterLovelytList[key];
	}

	// CPKのバージョンリストを登録
	public void SetCpkFileVersion(MasterData.CpkVersion _data)
	{
		// Keyed by id, so two rows with the same file name and different ids are both kept.
		// GetCpkFileVersionByFileName reports that case.
		string key = string.Empty + _data.id;
		SetMasterData<MasterData.CpkVersion>(ref CpkFileVersiontList, key, _data);
	}

	public Hashtable GetCPKFileVersionList()
	{
		// Returns the stored table itself, or null before the first load.
		return CpkFileVersiontList;
	}

	// 取得関数：CPK Stage pakとCPK dlg pakなど(プロローグチュートリアル　と　共通)
	public List<MasterData.CpkVersion> GetCpkFileVersionByStage(int _stage, int _unixtime)
	{
		// A missing table is logged as an error and returns null. The filtered variants that take
		// a prefix return an empty list instead.
		if (CpkFileVersiontList == null)
		{
			Debug.LogError("error MasterStatus:CpkFileVersiontList is null");
			return null;
		}

		// Filters by date first, then by stage. The result holds the same records as the Fast
		// variant, in Hashtable enumeration order.
		List<MasterData.CpkVersion> tmpList = GetActiveList<MasterData.CpkVersion>(CpkFileVersiontList, _unixtime);
		
		List<MasterData.CpkVersion> retList = new List<MasterData.CpkVersion>();
		foreach (MasterData.CpkVersion _data in tmpList)
		{
			if (_data.download_stage == _stage)
			{
				retList.Add(_data);
			}
		}
		return retList;
	}

	// プロローグ以外用
	public List<MasterData.CpkVersion> GetCpkFileVersionByStageFast(int _stage, int _unixtime)
	{
		// One pass with the cheap stage test first, so IsActive and its date conversions run only
		// for records of the wanted stage.
		if (CpkFileVersiontList == null)
		{
			Debug.LogError("error MasterStatus:CpkFileVersiontList is null");
			return null;
		}
		
		List<MasterData.CpkVersion> tmpList = new List<MasterData.CpkVersion>();
		foreach (MasterData.CpkVersion data in CpkFileVersiontList.Values)
		{
			// && stops at the stage test, so records of other stages never reach IsActive.
			if (data.download_stage == _stage && IsActive(data, _unixtime))
			{
				tmpList.Add(data);
			}
		}
		return tmpList;
	}

	// 取得関数：指定CPK名
	public MasterData.CpkVersion GetCpkFileVersionByFileName(string _cpkFileName, int _unixtime)
	{
		// A missing table is logged and returns null, the same as when no active row has this
		// name.
		if (CpkFileVersiontList == null)
		{
			Debug.LogError("error MasterStatus:CpkFileVersiontList is null");
			return null;
		}


		List<MasterData.CpkVersion> tmpList = GetActiveList<MasterData.CpkVersion>(CpkFileVersiontList, _unixtime);

		// Names must match exactly, including case.
		List<MasterData.CpkVersion> retList = tmpList.FindAll(item => item.cpk_file_name == _cpkFileName);

		if (retList.Count == 0)
		{
			return null;
		}

		// Duplicates are only logged. Which one is returned depends on Hashtable enumeration
		// order.
		if (retList.Count > 1)
		{
			Debug.LogError("Error:cpk版本的靜態表有重複@name:" + _cpkFileName);
		}

		return retList[0];
	}

	// 取得関数：指定CPK名 リスト 
	public List<MasterData.CpkVersion> GetCpkFileVersionListByPrefixName(string _cpkFileNamePrefix, int _unixtime)
	{
		// Unlike the stage getters, a missing table gives an empty list and no log.
		List<MasterData.CpkVersion> tmpList = new List<MasterData.CpkVersion>();

		if (CpkFileVersiontList != null)
		{
			List<MasterData.CpkVersion> list = GetActiveList<MasterData.CpkVersion>(CpkFileVersiontList, _unixtime);

			// IndexOf equal to 0 keeps only names that begin with the prefix.
			// string.IndexOf(string) compares using the current culture.
			tmpList = list.FindAll(item => item.cpk_file_name.IndexOf(_cpkFileNamePrefix) == 0);
		}
		
		return tmpList;
	}

	// Top以外用
	public List<MasterData.CpkVersion> GetCpkFileVersionListByPrefixNameFast(string _cpkFileNamePrefix, int _unixtime)
	{
		// Same result as the non-Fast version. The prefix test runs first, so dates are converted
		// only for names that match.
		List<MasterData.CpkVersion> tmpList = new List<MasterData.CpkVersion>();

		if (CpkFileVersiontList != null)
		{
			foreach (MasterData.CpkVersion data in CpkFileVersiontList.Values)
			{
				if (data.cpk_file_name.IndexOf(_cpkFileNamePrefix) == 0 && IsActive(data, _unixtime))
				{
					tmpList.Add(data);
				}
			}
		}
		return tmpList;
	}


	public void SetEventMasterInternal(MasterManager.MASTER_TYPE type, object _data)
	{
		// The group for a MASTER_TYPE is created on first use, keyed by the enum value's name.
		if (!EventMasterInternalList.ContainsKey(type.ToString()))
		{
			EventMasterInternalList.Add(type.ToString(), new Hashtable());
		}
		// The record's runtime type must have a public parameterless method named GetMasterKey,
		// since its result's string form becomes the key. A null _data throws here, before
		// SetMasterData can ignore it.
		string key = string.Empty + ((_data.GetType().GetMethod("GetMasterKey")).Invoke(_data, null)).ToString();
		// The table already exists, so SetMasterData never replaces the local variable. Its
		// inserts therefore land in the table held by the dictionary.
		Hashtable hash = EventMasterInternalList[type.ToString()];
		SetMasterData<object>(ref hash, key, _data);
	}

	public Dictionary<string, Hashtable> GetEventMasterInternalList()
	{
		// Returns the live dictionary, so callers see later inserts and can change its contents.
		return EventMasterInternalList;
	}


	/// <summary>
	/// マスターデータ登録　利用規約情報
	/// </summary>
	public void SetUserAgree(MasterData.UserAgree _data)
	{
		string key = string.Empty + _data.id;
		SetMasterData<MasterData.UserAgree>(ref UserAgreeList, key, _data);
	}
	
	/// <summary>
	/// マスターデータ取得　利用規約情報
	/// </summary>
	public MasterData.UserAgree GetUserAgree(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (UserAgreeList == null || !UserAgreeList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.UserAgree)UserAgreeList[key];
	}


	/// <summary>
	/// マスターデータ登録　アセット情報
	/// </summary>
	public void SetAssetMst(MasterData.AssetMst _data)
	{
		// Keyed by asset_id. GetAssetMstByTypeValue instead scans the same table by type and
		// value.
		string key = string.Empty + _data.asset_id;
		SetMasterData<MasterData.AssetMst>(ref AssetMstList, key, _data);
	}
	
	/// <summary>
	/// マスターデータ取得　アセット情報
	/// </summary>
	public MasterData.AssetMst GetAssetMst(int _mstId)
	{
		string key = string.Empty + _mstId;
		if (AssetMstList == null || !AssetMstList.ContainsKey(key))
		{
			return null;
		}
		return (MasterData.AssetMst)AssetMstList[key];
	}

	/// <summary>
	/// マスターデータ取得　アセット(type,value指定)
	/// </summary>
	public MasterData.AssetMst GetAssetMstByTypeValue(int _type, int _value)
	{
		// Linear scan that returns the first match in Hashtable enumeration order. If several
		// assets share a type and value, any of them may be returned.
		if (AssetMstList != null)
		{
			foreach (var item in AssetMstList.Values)
			{
				if (((MasterData.AssetMst)item).type == _type && ((MasterData.AssetMst)item).value == _value)
				{
					return (MasterData.AssetMst)item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// マスターデータ登録　巡業劇場情報
	/// </summary>
	public void SetTouringTheaterMst(TouringTheaterMst _TouringTheaterMst)
	{
		// Replaces the stored object whole. No table is built from it.
		TouringTheaterMstList = _TouringTheaterMst;
	}
	public List<TouringTheaterMenu> GetTouringTheaterMstAll()
	{
		List<TouringTheaterMenu> list = new List<TouringTheaterMenu>();
		// SetTouringTheaterMst must have run first, because the field is used here without a null
		// check. A new menu list is built on every call.
		foreach (TouringTheaterMst.TouringTheaterMstData data in TouringTheaterMstList.touring_list)
		{
			TouringTheaterMenu temp = new TouringTheaterMenu();
			// Every menu receives the same reward group and reward lists from the stored object.
			temp.SetMst(data, TouringTheaterMstList.reward_groupe_list, TouringTheaterMstList.reward_list);
			list.Add(temp);
		}
		return list;
	}

	public void SetCollectionTreeMst(List<MasterData.CollectionTreeMst> _CollectionTreeMstList)
	{
		// Stores the caller's list itself. Later changes the caller makes to that list are seen
		// here too.
		CollectionTreeMstList = _CollectionTreeMstList;
	}

	public void SetCollectionTreeAssetMst(List<MasterData.CollectionTreeAssetMst> _CollectionTreeAssetMst)
	{
		CollectionTreeAssetMst = _CollectionTreeAssetMst;
	}

	/// <summary>
	/// マスターデータ登録　視聴取りだし広告
	/// </summary>
	public void SetCommonSdCommercialScriptMstList(List<MasterData.CommonSdCommercialScriptMst> _CommonSdCommercialScriptMst)
	{
		// Stores the given list as is. The getter hands back the same list.
		CommonSdCommercialScriptMstList = _CommonSdCommercialScriptMst;
	}

	/// <summary>
	/// マスターデータ取得　視聴取りだし広告
	/// </summary>
	public List<MasterData.CommonSdCommercialScriptMst> GetCommonSdCommercialScriptMstList()
	{
		return CommonSdCommercialScriptMstList;
	}

	/// <summary>
	/// マスターデータ登録　ソーシャルコネクトメッセージ情報
	/// </summary>
	public void SetSocialConnectorText(MasterData.SnsCommentMst _data)
	{
		string key = string.Empty + _data.id;
		SetMasterData<MasterData.SnsCommentMst>(ref SocialConnectorTextList, key, _data);
	}

	/// <summary>
	/// マスターデータ取得　ソーシャルコネクトメッセージ情報
	/// </summary>
	public MasterData.SnsCommentMst GetSocialConnectorText(int _time, int _scene_id)
	{
		// Returns null when nothing is loaded, no row is active at _time, or no active row has
		// this scene.
		MasterData.SnsCommentMst ret = null;
		if (SocialConnectorTextList != null)
		{
			// Rows are first filtered by active_flg and, when _time is positive, by date window.
			List<MasterData.SnsCommentMst> list = GetActiveList<MasterData.SnsCommentMst>(SocialConnectorTextList, _time);

			if (list != null)
			{
				foreach (SnsCommentMst sncmmMst in list)
				{
					// The loop keeps going after a match, so the last matching row in Hashtable
					// enumeration order is the one returned. That order is not defined.
					if (sncmmMst.scene_id == _scene_id)
					{
						ret = sncmmMst;
					}
				}
			}
		}
		return ret;
	}
}
