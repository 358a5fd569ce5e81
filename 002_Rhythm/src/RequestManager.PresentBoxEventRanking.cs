#define NOT_USE_RECONNECT
#define NEVER_ERROR
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class RequestManager : MonoSingleton<RequestManager>
{
	#region 変更の必要が少ないリクエスト

	/// <summary>
	/// プレゼントボックスリストの取得リクエストを行います
	/// </summary>
	/// <param name="isForce">取得済みの場合であっても、強制的に取得
	/// <c>true</c> 取得し直す
	/// <c>false</c> 既にリスト取得済みの場合は取得しない</param>
	public void RequestGetPresentBoxList(int _offset = 0, int _limit = 300, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Only the cached list is checked, not the in-flight flag, so a second non-forced call
		// made before the reply arrives sends another request. A non-null list, even an empty one,
		// counts as already fetched.
		if (!_isForce && null != Singleton<UserStatus>.GetInstance().presentBoxList)
		{
			return;
		}

		setRequest("PresentBoxList", true);
		// The list is set to null before sending, so a non-null value afterwards means this
		// response has been stored.
		Singleton<UserStatus>.GetInstance().presentBoxList = null;
		Dorbetor.Log.i(this.name + ": Request PresentBoxList");

		Hashtable param = new Hashtable();
		// With the defaults of offset 0 and limit 300, the first request asks for up to 300
		// entries starting at the first.
		param.Add("offset", _offset);
		param.Add("limit", _limit);

		string strMethod = "present_box/get_list";
		if (isNoHost == false)
		{
			connectStd<List<PresentBoxData>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					// The flag is cleared only on the success path; after an error reply the list
					// stays null and the flag keeps whatever GetErrorResponce leaves.
					Singleton<UserStatus>.GetInstance().presentBoxList = _dat;
					setRequest("PresentBoxList", false);
				}
			}, 15);
		}
		else
		{
			// Without a host an empty list is stored rather than null, so the guard above treats
			// the box as fetched and later calls return early.
			List<PresentBoxData> _dat = new List<PresentBoxData>();
			Singleton<UserStatus>.GetInstance().presentBoxList = _dat;
			setRequest("PresentBoxList", false);
		}
	}
	/// <summary>
	/// プレゼントボックスリストの数の取得リクエストを行います
	/// </summary>
	/// <param name="isForce">取得済みの場合であっても、強制的に取得
	/// <c>true</c> 取得し直す
	/// <c>false</c> 既にリスト取得済みの場合は取得しない</param>
	public void RequestGetPresentBoxListNum(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// This guard uses the in-flight flag, not cached data, so the count is fetched again on
		// every call that does not overlap one still pending.
		if (!_isForce && isRequest("PresentBoxListNum"))
		{
			return;
		}

		setRequest("PresentBoxListNum", true);
		// Zero is also a valid count, so readers must check the PresentBoxListNum flag to tell
		// "not yet received" from "no presents".
		Singleton<UserStatus>.GetInstance().presentBoxListNum = 0;
		Dorbetor.Log.i(this.name + ": Request PresentBoxListNum");

		Hashtable param = new Hashtable();

		string strMethod = "present_box/get_list_num";
		if (isNoHost == false)
		{
			connectStd<int>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().presentBoxListNum = _dat;
					setRequest("PresentBoxListNum", false);
				}
			}, 15);
		}
		else
		{
			// Without a host the count stays 0, matching the value set before the branch.
			Singleton<UserStatus>.GetInstance().presentBoxListNum = 0;
			setRequest("PresentBoxListNum", false);
		}
	}
	/// <summary>
	/// プレゼントボックスログの取得リクエストを行います
	/// </summary>
	/// <param name="isForce">取得済みの場合であっても、強制的に取得
	/// <c>true</c> 取得し直す
	/// <c>false</c> 既にリスト取得済みの場合は取得しない</param>
	public void RequestGetPresentBoxLog(int _offset = 0, int _limit = 300, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && null != Singleton<UserStatus>.GetInstance().presentBoxLog)
		{
			return;
		}

		setRequest("PresentBoxLog", true);
		Singleton<UserStatus>.GetInstance().presentBoxLog = null;
		Dorbetor.Log.i(this.name + ": Request PresentBoxLog");

		Hashtable param = new Hashtable();
		param.Add("offset", _offset);
		param.Add("limit", _limit);

		string strMethod = "present_box/get_log";
		if (isNoHost == false)
		{
			connectStd<List<PresentBoxData>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					// The log list follows the same null-means-unfetched rule as the present list.
					Singleton<UserStatus>.GetInstance().presentBoxLog = _dat;
					setRequest("PresentBoxLog", false);
				}
			}, 15);
		}
		else
		{
			List<PresentBoxData> _dat = new List<PresentBoxData>();
			Singleton<UserStatus>.GetInstance().presentBoxLog = _dat;
			setRequest("PresentBoxLog", false);
		}
	}
	/// <summary>
	/// プレゼント受け取りリクエストを行います
	/// </summary>
	/// <param name="isForce">処理中であっても強制的にリクエストを行うかどうか
	/// <c>true</c> 強制的に実行
	/// <c>false</c> 実行中の場合はリクエストしない</param>
	public void RequestOrderPresentBoxAccept(List<ulong> _ids, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("OrderPresentBoxAccept"))
		{
			return;
		}

		setRequest("OrderPresentBoxAccept", true);
		Dorbetor.Log.i(this.name + ": Request OrderPresentBoxAccept");

		Hashtable param = new Hashtable();
		param.Add("ids", _ids);

		string strMethod = "present_box/accept_present";
		if (isNoHost == false)
		{
			connectStd<List<ulong>>(strMethod, param, _isLogin, (_datas, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					// Only the ids the server echoes back are removed; a null or empty reply
					// leaves the present list and every cache below untouched.
					if (null != _datas && 0 < _datas.Count)
					{
						// Accepted presents are removed from the cached list first, then the
						// item-related caches are set to null so that non-forced requests fetch
						// them again, and the three forced requests below reload them right away.
						Singleton<UserStatus>.GetInstance().RemovePresentBox(_datas);
						Singleton<UserStatus>.GetInstance().cardStock = null;
						Singleton<UserStatus>.GetInstance().giftItemList = null;
						Singleton<UserStatus>.GetInstance().stageList = null;
						Singleton<UserStatus>.GetInstance().floorList = null;
						Singleton<UserStatus>.GetInstance().wallList = null;
						Singleton<UserStatus>.GetInstance().chairList = null;
						Singleton<UserStatus>.GetInstance().interiorList = null;
						MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
						MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
						MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
					}

					// This sits outside the count check, so a successful reply that accepts
					// nothing still clears the flag.
					setRequest("OrderPresentBoxAccept", false);
				}
			}, 15);
		}
		else
		{
			// Without a host nothing is removed from the present list and no caches are cleared.
			setRequest("OrderPresentBoxAccept", false);
		}
	}
	/// <summary>
	/// ショップ情報の取得リクエストを行います
	/// </summary>
	/// <param name="isForce">取得済みの場合であっても、強制的に取得
	/// <c>true</c> 取得し直す
	/// <c>false</c> 既にリスト取得済みの場合は取得しない</param>
	public void RequestGetGoodsShopList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && null != Singleton<UserStatus>.GetInstance().goodsShopItemList)
		{
			return;
		}

		setRequest("GetGoodsShopList", true);
		Singleton<UserStatus>.GetInstance().goodsShopItemList = null;
		Dorbetor.Log.i(this.name + ": Request GetGoodsShopList");

		Hashtable param = new Hashtable();

		string strMethod = "goods_shop/get_goods_list";
		if (isNoHost == false)
		{
			connectStd<List<GoodsShopData>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().goodsShopItemList = _dat;
					setRequest("GetGoodsShopList", false);
				}
			}, 15);
		}
		else
		{
			// Without a host the list stays null, so the cache guard never matches and every call
			// runs this branch again.
			Singleton<UserStatus>.GetInstance().goodsShopItemList = null;
			setRequest("GetGoodsShopList", false);
		}
	}
	/// <summary>
	/// ショップ情報の取得リクエストを行います
	/// </summary>
	/// <param name="isForce">取得済みの場合であっても、強制的に取得
	/// <c>true</c> 取得し直す
	/// <c>false</c> 既にリスト取得済みの場合は取得しない</param>
	public void RequestGetGoodsCommercialList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && null != Singleton<UserStatus>.GetInstance().goodsShopCMList)
		{
			return;
		}
		
		setRequest("GetGoodsCommercialList", true);
		Singleton<UserStatus>.GetInstance().goodsShopCMList = null;
		Dorbetor.Log.i(this.name + ": Request GetGoodsCommercialList");

		Hashtable param = new Hashtable();

		string strMethod = "goods_shop/get_commercial_list";
		if (isNoHost == false)
		{
			connectStd<List<GoodsShopData>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().goodsShopCMList = _dat;
					setRequest("GetGoodsCommercialList", false);
				}
			}, 15);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().goodsShopCMList = null;
			setRequest("GetGoodsCommercialList", false);
		}
	}
	/// <summary>
	/// 引き継ぎデータを取得します
	/// </summary>
	public void RequestGetTakeOverData(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// There is no cache or in-flight check here, so every call clears playerTakeOver and sends
		// a request.
		setRequest("GetTakeOverData", true);
		Singleton<UserStatus>.GetInstance().playerTakeOver = null;
		Dorbetor.Log.i(this.name + ": Request GetTakeOverData");

		Hashtable param = new Hashtable();

		string strMethod = "user_data/get_take_over_data";
		if (isNoHost == false)
		{
			connectStd<OrderData.TakeOverPassword>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().playerTakeOver = _dat;
					setRequest("GetTakeOverData", false);
				}
			}, 15);
		}
		else
		{

			Singleton<UserStatus>.GetInstance().playerTakeOver = new OrderData.TakeOverPassword();
			setRequest("GetTakeOverData", false);
		}
	}
	/// <summary>
	/// 報酬クエスト情報を取得します
	/// </summary>
	public void RequestGetRewardQuest(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetRewardQuest", true);
		Singleton<UserStatus>.GetInstance().rewardQuestData = null;
		Dorbetor.Log.i(this.name + ": Request GetRewardQuest");

		Hashtable param = new Hashtable();

		string strMethod = "quest/get_reward_quest";
		if (isNoHost == false)
		{
			connectStd<RewardQuestData>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().rewardQuestData = _dat;
					setRequest("GetRewardQuest", false);
				}
			}, 30);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().rewardQuestData = null;
			setRequest("GetRewardQuest", false);
		}
	}
	/// <summary>
	/// イベント pt ランキングを取得します(TOP画面用)
	/// </summary>
	public void RequestGetEventPointUserRankingForTop(int _eventId, int _index = 0, int _offset = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetEventPointUserRankingForTop", true);
		Singleton<UserStatus>.GetInstance().rewardQuestData = null;
		Dorbetor.Log.i(this.name + ": Request GetEventPointUserRankingForTop");

		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);
		// User rankings always send char_id 0; only the character rankings send a real character
		// id.
		param.Add("char_id", 0);
		param.Add("index", _index);
		param.Add("offset", _offset);
		param.Add("limit", _limit);

		string strMethod = "event_common/get_user_ranking_top";
		if (isNoHost == false)
		{
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					// The Top and ForUser requests share eventRankingUserUserList, so whichever
					// reply arrives last overwrites the other.
					Singleton<UserStatus>.GetInstance().eventRankingUserUserList = _dat;
					setRequest("GetEventPointUserRankingForTop", false);
				}
			}, 30);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
			setRequest("GetEventPointUserRankingForTop", false);
		}
	}
	/// <summary>
	/// イベント pt ランキングを取得します
	/// </summary>
	public void RequestGetEventPointUserRankingForUser(int _eventId, int _index = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetEventPointUserRankingForUser", true);
		Singleton<UserStatus>.GetInstance().rewardQuestData = null;
		Dorbetor.Log.i(this.name + ": Request GetEventPointUserRankingForUser");

		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);
		param.Add("char_id", 0);
		param.Add("index", _index);
		param.Add("limit", _limit);

		string strMethod = "event_common/get_user_ranking_user";
		if (isNoHost == false)
		{
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().eventRankingUserUserList = _dat;
					setRequest("GetEventPointUserRankingForUser", false);
				}
			}, 30);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
			setRequest("GetEventPointUserRankingForUser", false);
		}
	}
	/// <summary>
	/// イベント pt ランキングを取得します(TOP画面用)
	/// </summary>
	public void RequestGetEventPointCharRankingForTop(int _eventId, CharacterData.ID _charaId = CharacterData.ID.NONE, int _index = 0, int _offset = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetEventPointCharRankingForTop", true);
		// Like the other ranking requests, this sets rewardQuestData to null before sending.
		Singleton<UserStatus>.GetInstance().rewardQuestData = null;
		Dorbetor.Log.i(this.name + ": Request GetEventPointCharRankingForTop");

		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);
		param.Add("char_id", _charaId);
		param.Add("index", _index);
		param.Add("offset", _offset);
		param.Add("limit", _limit);

		string strMethod = "event_common/get_char_ranking_top";
		if (isNoHost == false)
		{
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					// Results are stored per character id, so rankings for different characters do
					// not overwrite each other.
					Singleton<UserStatus>.GetInstance().SetEventRankingCharUserList(_charaId, _dat);
					setRequest("GetEventPointCharRankingForTop", false);
				}
			}, 30);
		}
		else
		{
			// Without a host nothing is stored, so any list already kept for this character id
			// stays as it was.
			setRequest("GetEventPointCharRankingForTop", false);
		}
	}
	/// <summary>
	/// イベント pt ランキングを取得します
	/// </summary>
	public void RequestGetEventPointCharRankingForUser(int _eventId, CharacterData.ID _charaId = CharacterData.ID.NONE, int _index = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetEventPointCharRankingForUser", true);
		Singleton<UserStatus>.GetInstance().rewardQuestData = null;
		Dorbetor.Log.i(this.name + ": Request GetEventPointCharRankingForUser");

		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);
		param.Add("char_id", _charaId);
		param.Add("index", _index);
		param.Add("limit", _limit);

		string strMethod = "event_common/get_char_ranking_user";
		if (isNoHost == false)
		{
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().SetEventRankingCharUserList(_charaId, _dat);
					setRequest("GetEventPointCharRankingForUser", false);
				}
			}, 30);
		}
		else
		{
			setRequest("GetEventPointCharRankingForUser", false);
		}
	}
	/// <summary>
	/// イベント pt ランキングを取得します
	/// </summary>
	public void RequestGetEventPointCharRankingForChar(int _eventId, int _index = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetEventPointCharRankingForChar", true);
		Singleton<UserStatus>.GetInstance().rewardQuestData = null;
		Dorbetor.Log.i(this.name + ": Request GetEventPointCharRankingForChar");

		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);
		param.Add("index", _index);

		string strMethod = "event_common/get_char_ranking_char";
		if (isNoHost == false)
		{
			connectStd<List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().eventRankingCharCharList = _dat;
					setRequest("GetEventPointCharRankingForChar", false);
				}
			}, 30);
		}
		else
		{
			// An empty list rather than null is stored, so code that iterates this list can do so
			// without a null check.
			Singleton<UserStatus>.GetInstance().eventRankingCharCharList = new List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>();
			setRequest("GetEventPointCharRankingForChar", false);
		}
	}
	/// <summary>
	/// イベントストーリーコンテンツ情報の取得を行います
	/// </summary>
	public void RequestGetEventStoryContentsList(int _eventId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetEventStoryContentsList", true);
		Singleton<UserStatus>.GetInstance().eventStoryContents = null;
		Dorbetor.Log.i(this.name + ": Request GetEventStoryContentsList");

		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);

		string strMethod = "event_story/get_contents_list";
		if (isNoHost == false)
		{
			connectStd<DramaData.EventStory>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().eventStoryContents = _dat;
					setRequest("GetEventStoryContentsList", false);
				}
			}, 30);
		}
		else
		{
			// An empty EventStory is stored rather than null, so readers always get an object
			// back.
			Singleton<UserStatus>.GetInstance().eventStoryContents = new DramaData.EventStory();
			setRequest("GetEventStoryContentsList", false);
		}
	}

	#endregion

	#region ロード画面などの多段send時に呼ばれるリクエスト

	/// <summary>
	/// HomeSceneData を取得します
	/// </summary>
	/// <param name="isForce">取得済みの場合であっても、強制的に取得
	/// <c>true</c> 取得し直す
	/// <c>false</c> 既にbasic情報を持っている場合は取得しない</param>
	public void RequestHomeSceneData(int _index = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The guard tests playerBasic rather than any home-scene field; once basic data exists,
		// non-forced calls skip the whole home-scene fetch.
		if (!_isForce && null != Singleton<UserStatus>.GetInstance().playerBasic)
		{
			return;
		}

		setRequest("GetHomeData", true);
		Dorbetor.Log.i(this.name + ": Request GetHomeData");

		Hashtable param = new Hashtable();
		param.Add("index", _index);

		string strMethod = "home_scene/index";
		// Whole seconds since startup, truncated at send time; for example, 12.9 becomes 12.
		int sendTime = (int)Time.realtimeSinceStartup;
		if (isNoHost == false)
		{
			// The arguments are copied into a HomeSceneDataRequest instance, and its OnReceived is
			// used as the callback.
			connectStd<UserStatus>(strMethod, param, _isLogin, new HomeSceneDataRequest { _isUseCw = _isUseCw, strMethod = strMethod, sendTime = sendTime, _index = _index, _isForce = _isForce, _isLogin = _isLogin, manager = this }.OnReceived, 15);
		}
		else
		{
			// Without a host the home data is assembled from separate requests. GetHomeData is
			// cleared as soon as these calls return, and each sub-request keeps its own flag.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(_isForce, _isUseCw, _isLogin);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(_isForce, _isUseCw, _isLogin, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(_isForce, _isUseCw, _isLogin);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerLoginBonus(_isForce, _isUseCw, _isLogin);
			MonoSingleton<RequestManager>.GetInstance().RequestSdCommercial();
			MonoSingleton<RequestManager>.GetInstance().RequestCommercialStory(_isForce, _isUseCw, _isLogin);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends(false, _isForce, _isUseCw, _isLogin);
			// The first argument is passed as false here, while _isForce is passed through
			// unchanged.
			MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList(false, _isForce, _isUseCw, _isLogin);
			MonoSingleton<RequestManager>.GetInstance().RequestGetRewardQuest(_isForce, _isUseCw, _isLogin);
			MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataTheatreTalk(0, _isForce, _isUseCw, _isLogin);
			setRequest("GetHomeData", false);
		}
	}
	/// <summary>
	/// TheatreSceneData を取得します
	/// </summary>
	public void RequestTheatreSceneData(int _index = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("GetTheatreSceneData", true);
		Dorbetor.Log.i(this.name + ": Request TheatreSceneData");

		Hashtable param = new Hashtable();
		param.Add("index", _index);

		string strMethod = "theatre_scene/index";
		int sendTime = (int)Time.realtimeSinceStartup;
		if (isNoHost == false)
		{
			connectStd<UserStatus>(strMethod, param, _isLogin, new TheatreSceneDataRequest { _isUseCw = _isUseCw, strMethod = strMethod, sendTime = sendTime, _index = _index, _isForce = _isForce, _isLogin = _isLogin, manager = this }.OnReceived, 15);
		}
		else
		{
			// Without a host every sub-request is forced regardless of _isForce, apart from those
			// given false as their first argument.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
			MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData(0, false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestUpdateTheatreSpectator(false, true, true);
			// This reads playerState after RequestPlayerState has been called above; if
			// playerState is still null at this point, this line throws.
			MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataTheatreTalk(Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter, true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(false, true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestTheatreIsNewAvatar(true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestGetCheerStampAssetList(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestGetCheerStampList(true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus(true, true, true);
			setRequest("GetTheatreSceneData", false);
		}
	}

	#endregion

	#region 追加したリクエスト

	/// <summary>
	/// ユニットデッキを初期化します
	/// </summary>
	public void RequestOrderCreateCardDeck(int _charId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("OrderCreateCardDeck"))
		{
			return;
		}
		// Only character ids 1 to 7 are accepted; for example, 0 or 8 returns without setting the
		// flag or sending anything.
		if (0 >= _charId || 8 <= _charId)
		{
			return;
		}

		setRequest("OrderCreateCardDeck", true);
		Dorbetor.Log.i(this.name + ": Request OrderCreateCardDeck");

		Hashtable param = new Hashtable();
		param.Add("char_id", _charId);

		string strMethod = "card_deck/create_starter";
		if (isNoHost == false)
		{
			connectStd<List<DeckData>>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					Singleton<UserStatus>.GetInstance().playerDecks = _dat;
					// A forced card list reload follows, because creating the starter deck changes
					// the cards the player holds.
					RequestCardList(true, true, true);
					setRequest("OrderCreateCardDeck", false);
				}
			}, 15);
		}
		else
		{
			setRequest("OrderCreateCardDeck", false);
		}
	}
	/// <summary>
	/// プレイヤー名の登録を行います
	/// </summary>
	/// <param name="_name"></param>
	/// <param name="_isForce"></param>
	/// <param name="_isUseCw"></param>
	/// <param name="_isLogin"></param>
	public void RequestOrderEntryPlayerName(string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("OrderEntryPlayerName"))
		{
			return;
		}

		setRequest("OrderEntryPlayerName", true);
		Dorbetor.Log.i(this.name + ": Request OrderEntryPlayerName");

		Hashtable param = new Hashtable();
		param.Add("name", _name);

		string strMethod = "user_data/entry_player_name";
		int sendTime = (int)Time.realtimeSinceStartup;
		if (isNoHost == false)
		{
			connectStd<PlayerData.Basic>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					// localTime takes the send-time seconds captured before the request, not the
					// time the reply arrived.
					_dat.localTime = sendTime;
					Singleton<UserStatus>.GetInstance().playerBasic = _dat;
					RequestPlayerBasicServerTime(false, true, false);
					setRequest("OrderEntryPlayerName", false);
				}
			}, 15);
		}
		else
		{
			// Without a host a blank Basic is created if none exists, so the name can be stored
			// locally.
			if (Singleton<UserStatus>.GetInstance().playerBasic == null)
			{
				Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
			}

			Singleton<UserStatus>.GetInstance().playerBasic.name = _name;
			// Without a host, the name is applied locally and canChangeName is set to false.
			Singleton<UserStatus>.GetInstance().playerBasic.canChangeName = false;
			setRequest("OrderEntryPlayerName", false);
		}
	}
	/// <summary>
	/// プレイヤー本名の登録を行います
	/// </summary>
	/// <param name="_name"></param>
	/// <param name="_isForce"></param>
	/// <param name="_isUseCw"></param>
	/// <param name="_isLogin"></param>
	public void RequestOrderEntryPlayerNameReal(string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("OrderEntryPlayerNameReal"))
		{
			return;
		}

		setRequest("OrderEntryPlayerNameReal", true);
		Dorbetor.Log.i(this.name + ": Request OrderEntryPlayerNameReal");

		Hashtable param = new Hashtable();
		param.Add("name", _name);

		string strMethod = "user_data/entry_player_name_real";
		int sendTime = (int)Time.realtimeSinceStartup;
		if (isNoHost == false)
		{
			connectStd<PlayerData.Basic>(strMethod, param, _isLogin, (_dat, _err, _httpcode, _recon) =>
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false)
				{
					// As with the display name, localTime records the send time, and the whole
					// Basic object is replaced by the server copy.
					_dat.localTime = sendTime;
					Singleton<UserStatus>.GetInstance().playerBasic = _dat;
					RequestPlayerBasicServerTime(false, true, false);
					setRequest("OrderEntryPlayerNameReal", false);
				}
			}, 15);
		}
		else
		{
			if (Singleton<UserStatus>.GetInstance().playerBasic == null)
			{
				Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
			}

			// Without a host only nameReal is set; canChangeName is left as it is, unlike the
			// display-name request.
			Singleton<UserStatus>.GetInstance().playerBasic.nameReal = _name;
			setRequest("OrderEntryPlayerNameReal", false);
		}
	}

	#endregion
}
