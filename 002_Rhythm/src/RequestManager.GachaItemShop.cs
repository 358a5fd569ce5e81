/*
 * Client calls for the gacha draw, box-gacha reset, gacha rates, the item shop, collection-tree
 * unlocks, the inform-warn acknowledgement, the invite report and two test endpoints, plus
 * builders for placeholder friend records. Most request methods follow one pattern: optionally
 * bail out while a named request flag is set, raise that flag, build a Hashtable of parameters,
 * and hand connectStd a callback that runs GetErrorResponce first, then writes the reply into the
 * shared UserStatus singleton and lowers the flag. When isNoHost is set, no connection is made: a
 * local placeholder result (or nothing) is stored and the flag is lowered at once. Callers read
 * the outcome from UserStatus fields rather than from a return value, so they must wait for the
 * flag to clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class RequestManager : MonoSingleton<RequestManager>
{
	/// <summary>
	/// Error payload that connectStd passes to each callback along with the HTTP code and a
	/// Reconnector; every callback here forwards it to GetErrorResponce before touching the data.
	/// </summary>
	public class ErrorResponse
	{
		/// <summary>
		/// MAX follows the last real member, so its integer value equals the count of the members
		/// before it.
		/// </summary>
		public enum TYPE
		{
			NONE,
			CANCEL,
			RETRY,
			REBOOT,
			MAX
		}

		public int code;
		/// <summary>
		/// Kept as a plain int rather than as TYPE, so a comparison against the enum needs a cast.
		/// </summary>
		public int type;
		public string title;
		public string msg;
	}

	/// <summary>
	/// Draws from a gacha button and applies the result to local state only after a successful
	/// reply; the UI reads UserStatus.orderGachaResult, which stays null until the callback or the
	/// offline path sets it.
	/// </summary>
	public void RequestOrderGachaV2Result(OrderData.GachaResultRequestParam _param, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Without _isForce a second call is ignored while the flag is raised; when
		// GetErrorResponce reports an error the callback returns before lowering the flag, so it
		// stays raised until another path clears it.
		if (!_isForce && isRequest("OrderGachaV2Result"))
		{
			return;
		}

		setRequest("OrderGachaV2Result", true);
        Dorbetor.Log.i(name + ": Request RequestOrderGachaV2Result");

		// Cleared first so a stale result from a previous draw cannot be mistaken for this one.
		Singleton<UserStatus>.GetInstance().orderGachaResult = null;

		Hashtable param = new Hashtable();
		param.Add("gacha_id", _param.gachaID);
		param.Add("button_id", _param.buttonID);
		param.Add("sale_flag", _param.isSale);
		// A negative selectCharaId leaves select_id out of the request: -1 sends only gacha_id,
		// button_id and sale_flag, while 0 or more is sent.
		if (0 <= _param.selectCharaId)
		{
			param.Add("select_id", _param.selectCharaId);
		}

		string strMethod = "gachanew/draw_gacha";
		StdCallback<OrderData.GachaResultData> _cb = delegate(OrderData.GachaResultData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}

			// Both snapshots are initialised before the result is published, so readers of
			// orderGachaResult see prepared data; a null _dat is still stored, which marks the
			// draw as finished with no result.
			if (_dat != null)
			{
				if (_dat.beforeData != null)
				{
					_dat.beforeData.InitParam();
				}
				if (_dat.afterData != null)
				{
					_dat.afterData.InitParam();
				}
			}
			Singleton<UserStatus>.GetInstance().orderGachaResult = _dat;

			if (_dat != null && _dat.getBox != null)
			{
				foreach (OrderData.GachaResultData.GetBox iter in _dat.getBox)
				{
					CardData cardData = iter.card;

					// カードをお預けセールで獲得した場合はカードストックに加算しない
					if (false == iter.isGotoPresentBox)
					{
						Singleton<UserStatus>.GetInstance().AddCardData(cardData);
					}
					// Every drawn card is recorded in the pictorial, even one that skipped the
					// card stock.
					Singleton<UserStatus>.GetInstance().AddCardPictorial(cardData);
				}
			}

			//ステータス加算
			GachaData gachaData = Singleton<UserStatus>.GetInstance().GetGachaDataByMstId(_param.gachaID);
			// Looked up from the locally held gacha list by gacha id and button id; the branch
			// below dereferences both results.
			GachaData.GachaButtonData gachaButtonData = Singleton<UserStatus>.GetInstance().GetGachaButtonData(_param.gachaID, _param.buttonID);

			// 無料用確率ガチャの場合はスキップ
			if (GachaData.V2Type.Friend == gachaData.GachaV2Type && 0 == gachaButtonData.cost)
			{
			}
			else if (_dat != null)
			{
				// Local balances are reduced from the amounts the server reports as spent rather
				// than from the button price. For example, usedGachaPt 300 lowers
				// playerState.gacha by 300.
				foreach (AssetData.Asset asset in _dat.usedAssets)
				{
					Singleton<UserStatus>.GetInstance().UsedPlayerAsset(asset);
				}
				Singleton<UserStatus>.GetInstance().playerState.gacha -= _dat.usedGachaPt;
			}

			if (_dat != null)
			{
				// The gacha's local state is replaced with the server's after snapshot, so
				// counters such as remaining draws follow the server.
				Singleton<UserStatus>.GetInstance().UpdateGachaData(_param.gachaID, _dat.afterData);
			}

			setRequest("OrderGachaV2Result", false);
		};

		if (isNoHost)
		{
			// The offline path fills ten empty GetBox entries and never runs the callback, so no
			// cards, assets or gacha points change.
			OrderData.GachaResultData data = new OrderData.GachaResultData();
			data.getBox = new List<OrderData.GachaResultData.GetBox>();
			for (int i = 0; i < 10; ++i)
			{
				OrderData.GachaResultData.GetBox getBox = new OrderData.GachaResultData.GetBox();
				data.getBox.Add(getBox);
			}

			Singleton<UserStatus>.GetInstance().orderGachaResult = data;
			setRequest("OrderGachaV2Result", false);
		}
		else
		{
			int time = 60;	// ガチャ演出があるので長め
			connectStd<OrderData.GachaResultData>(strMethod, param, _isLogin, _cb, time);
		}
	}

	/// <summary>
	/// Resets a box gacha on the server and stores the reply in orderBoxGachaReset, which is null
	/// until the callback or the offline path sets it.
	/// </summary>
	public void RequestBoxGachaReset(int _gachaID, int _boxID, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("BoxGachaReset"))
		{
			return;
		}

		setRequest("BoxGachaReset", true);
        Dorbetor.Log.i(name + ": Request RequestBoxGachaReset");

		Singleton<UserStatus>.GetInstance().orderBoxGachaReset = null;

		Hashtable param = new Hashtable();
		param.Add("gacha_id", _gachaID);
		param.Add("box_id", _boxID);

		string strMethod = "gachanew/box_reset";
		StdCallback<OrderData.BoxGachaResetData> _cb = delegate(OrderData.BoxGachaResetData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}

			if (_dat != null)
			{
				if (_dat.beforeData != null)
				{
					_dat.beforeData.InitParam();
				}
				if (_dat.afterData != null)
				{
					_dat.afterData.InitParam();
				}
			}
			Singleton<UserStatus>.GetInstance().orderBoxGachaReset = _dat;

			// Unlike the draw, this line reads _dat.afterData without a null check on _dat.
			Singleton<UserStatus>.GetInstance().UpdateGachaData(_gachaID, _dat.afterData);

			setRequest("BoxGachaReset", false);
		};

		if (isNoHost)
		{
			// Offline, an empty reset result is stored and the local gacha data is left unchanged.
			OrderData.BoxGachaResetData data = new OrderData.BoxGachaResetData();

			Singleton<UserStatus>.GetInstance().orderBoxGachaReset = data;
			setRequest("BoxGachaReset", false);
		}
		else
		{
			int time = 60;	// ガチャ演出があるので長め
			connectStd<OrderData.BoxGachaResetData>(strMethod, param, _isLogin, _cb, time);
		}
	}

	/// <summary>
	/// Fetches the rate table for one gacha into UserStatus.gachaRateData; offline, a table from
	/// MakeDummy is used instead.
	/// </summary>
	public void RequestGachaRate(int _gachaID, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("RequestGachaRate"))
		{
			return;
		}

		setRequest("RequestGachaRate", true);
        Dorbetor.Log.i(name + ": Request RequestGachaRate");

		Singleton<UserStatus>.GetInstance().gachaRateData = null;

		Hashtable param = new Hashtable();
		param.Add("gacha_id", _gachaID);

		string strMethod = "gachanew/get_gacha_rate";
		StdCallback<GachaRateData> _cb = delegate(GachaRateData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}

			Singleton<UserStatus>.GetInstance().gachaRateData = _dat;

			setRequest("RequestGachaRate", false);
		};

		if (isNoHost)
		{
			GachaRateData data = new GachaRateData();
			data.MakeDummy(_gachaID);

			Singleton<UserStatus>.GetInstance().gachaRateData = data;
			setRequest("RequestGachaRate", false);
		}
		else
		{
			int time = 60;	// データ量が多いので長め
			connectStd<GachaRateData>(strMethod, param, _isLogin, _cb, time);
		}
	}

	/// <summary>
	/// Cached fetch: when itemShopItemList is already non-null and _isForce is false, the call
	/// returns without any request. The guard checks the list rather than the flag, so a second
	/// call made while the first is in flight (list still null) sends another request.
	/// </summary>
	public void RequestGetItemShopList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && Singleton<UserStatus>.GetInstance().itemShopItemList != null)
		{
			return;
		}

		setRequest("GetItemShopList", true);
		// Nulled before sending so callers can watch for it to become non-null as the completion
		// signal.
		Singleton<UserStatus>.GetInstance().itemShopItemList = null;
        Dorbetor.Log.i(name + ": Request GetItemShopList");

		Hashtable param = new Hashtable();

		string strMethod = "item_shop/get_item_list";
		StdCallback<List<ItemShopData>> _cb = delegate(List<ItemShopData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}

			Singleton<UserStatus>.GetInstance().itemShopItemList = _dat;

			setRequest("GetItemShopList", false);
		};

		if (isNoHost)
		{
			// Offline the list stays null, so every later call passes the cache check and runs
			// again.
			Singleton<UserStatus>.GetInstance().itemShopItemList = null;
			setRequest("GetItemShopList", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<List<ItemShopData>>(strMethod, param, _isLogin, _cb, time);
		}
	}

	/// <summary>
	/// Same cache-then-fetch pattern as the item list, applied to itemShopCMList.
	/// </summary>
	public void RequestGetItemCommercialList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && Singleton<UserStatus>.GetInstance().itemShopCMList != null)
		{
			return;
		}

		setRequest("GetItemCommercialList", true);
		Singleton<UserStatus>.GetInstance().itemShopCMList = null;
        Dorbetor.Log.i(name + ": Request GetItemCommercialList");

		Hashtable param = new Hashtable();

		string strMethod = "item_shop/get_commercial_list";
		StdCallback<List<ItemShopData>> _cb = delegate(List<ItemShopData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}

			Singleton<UserStatus>.GetInstance().itemShopCMList = _dat;

			setRequest("GetItemCommercialList", false);
		};

		if (isNoHost)
		{
			Singleton<UserStatus>.GetInstance().itemShopCMList = null;
			setRequest("GetItemCommercialList", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<List<ItemShopData>>(strMethod, param, _isLogin, _cb, time);
		}
	}

	/// <summary>
	/// Buys _num units of shop item _id; after a successful reply the price is deducted from the
	/// local jewel balances and the item's assets are granted locally.
	/// </summary>
	public void RequestOrderBuyItemShopItem(int _id, int _num = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("OrderBuyItemShopItem"))
		{
			return;
		}

		setRequest("OrderBuyItemShopItem", true);
        Dorbetor.Log.i(name + ": Request OrderBuyItemShopItem");

		Hashtable param = new Hashtable();
		param.Add("id", _id);
		param.Add("num", _num);

		string strMethod = "item_shop/buy_item";
		StdCallback<int> _cb = delegate(int _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}

			// A reply of zero or more counts as success and is then stored as presentBoxListNum; a
			// negative reply changes nothing but still lowers the flag.
			if (0 <= _datas)
			{
				// Reads the cached shop list, so RequestGetItemShopList must have filled it before
				// a purchase.
				Singleton<UserStatus>.GetInstance().itemShopRequest = true;
				ItemShopData targetData = Singleton<UserStatus>.GetInstance().GetItemShopItem(_id);

				// Total jewel always drops by price times count; the split between paid and free
				// depends on buy_type.
				int usedJewel = targetData.price * _num;
				Singleton<UserStatus>.GetInstance().playerState.jewel -= usedJewel;
				// buy_type 1 charges only the paid balance. Any other type spends free jewels
				// first and takes the rest from paid: with usedJewel 100 and jewelFree 30,
				// jewelFree becomes 0 and jewelBuy drops by 70.
				if (1 == targetData.buy_type)
				{
					Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= usedJewel;
				}
				else
				{
					if (usedJewel <= Singleton<UserStatus>.GetInstance().playerState.jewelFree)
					{
						Singleton<UserStatus>.GetInstance().playerState.jewelFree -= usedJewel;
					}
					else
					{
						int remainder = usedJewel - Singleton<UserStatus>.GetInstance().playerState.jewelFree;
						Singleton<UserStatus>.GetInstance().playerState.jewelFree = 0;
						Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= remainder;
					}
				}
				
				// The assets are granted only when BuyItemShopItem returns data for the id; the
				// jewels above are deducted either way.
				ItemShopData boughtItemData = Singleton<UserStatus>.GetInstance().BuyItemShopItem(_id, _num);
				if (boughtItemData != null)
				{
					foreach (AssetData.Asset addAsset in boughtItemData.asset)
					{
						Singleton<UserStatus>.GetInstance().AddPlayerAsset(addAsset);
					}
				}

				Singleton<UserStatus>.GetInstance().presentBoxListNum = _datas;
			}

			setRequest("OrderBuyItemShopItem", false);
		};

		if (isNoHost)
		{
			setRequest("OrderBuyItemShopItem", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<int>(strMethod, param, _isLogin, _cb, time);
		}
	}
	
	/// <summary>
	/// Raises the card holding limit. On a true reply the price and step size are read from master
	/// data for the player's current time, then applied locally.
	/// </summary>
	public void RequestOrderAddCardHavingShopItem(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		if (!_isForce && isRequest("OrderAddCardHavingShopItem"))
		{
			return;
		}
		
		setRequest("OrderAddCardHavingShopItem", true);
		Dorbetor.Log.i(name + ": Request OrderAddCardHavingShopItem");
		
		Hashtable param = new Hashtable();
		
		string strMethod = "item_shop/add_card_having";
		StdCallback<bool> _cb = delegate(bool _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}
			
			if (_datas)
			{
				// The cost and size are read when the reply arrives, so a master-data change
				// between request and reply uses the newer values.
				MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(Singleton<UserStatus>.GetInstance().playerBasic.now(), 0);
				int userCardMaxAddCost = userDataSystem.add_card_having_price;
				int userCardMaxAddSize = userDataSystem.add_card_having_num;
				
				// Only the total jewel balance is reduced here; jewelFree and jewelBuy are left as
				// they are.
				Singleton<UserStatus>.GetInstance().playerState.jewel -= userCardMaxAddCost;
				Singleton<UserStatus>.GetInstance().playerState.cardAdd += userCardMaxAddSize;
			}
			
			setRequest("OrderAddCardHavingShopItem", false);
		};
		
		if (isNoHost)
		{
			setRequest("OrderAddCardHavingShopItem", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<bool>(strMethod, param, _isLogin, _cb, time);
		}
	}
	
	
	/**
	 * コレクションツリーの解放状態を受け取る 
	 * @param _isForce	リクエスト中でも通信する場合はtrue
	 * @param _isUseCw	古い フラグをtrueにすると通信エラー終了時に設定される通信エラー用コールバック
	 * @param _isLogin	古い フラグをtrueにするとregister通信（sso_id取得）を行う
	 */ 
	public void RequestCollectionTreeUnlockList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// There is no isRequest guard here, so each call sends a request.
		setRequest("RequestGetCollectionTreeUnlockList", true);
		Hashtable param = new Hashtable();
		string strMethod = "/collectiontree/user";

		if (isNoHost)
		{
			setRequest("RequestGetCollectionTreeUnlockList", false);
		}
		else
		{

			connectStd<CollectionTreeUnlockListClass>(strMethod, param, _isLogin,
	                          delegate(CollectionTreeUnlockListClass _data, ErrorResponse _err, int _httpcode, Reconnector _recon)
	        {
	            if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
	            {
	                return;
	            }
				// Each returned master id becomes a CollectionTreeAssetUserData with only that id
				// set, and the whole list replaces the stored one. A null reply leaves the stored
				// list unchanged but still lowers the flag.
				if (_data != null)
				{
					List<long> temp_list = _data.collection_asset_mst_id;
					List<CollectionTreeAssetUserData> temp_list2 = new List<CollectionTreeAssetUserData>();
					foreach (long mstid in temp_list)
					{
						CollectionTreeAssetUserData temp = new CollectionTreeAssetUserData();
						temp.collection_asset_mst_id = mstid;
						temp_list2.Add(temp);
					}
					Singleton<UserStatus>.GetInstance().SetCollectionTreeAssetUserDataList(temp_list2);
				}
				setRequest("RequestGetCollectionTreeUnlockList", false);
			}, 15);
		}
	}

	/**
	 * コレクションツリーを解放する 
	 * @param group_id コレクションツリーのクエリ文字列のg番号
	 * @param group_id_index ggの番号
	 * @param index コレクションツリーのクエリ文字列iの番号
	 * @param _isForce	リクエスト中でも通信する場合はtrue
	 * @param _isUseCw	古い フラグをtrueにすると通信エラー終了時に設定される通信エラー用コールバック
	 * @param _isLogin	古い フラグをtrueにするとregister通信（sso_id取得）を行う
	 */ 
	public void RequestCollectionTreeUnlock(int group_id, int group_id_index, int index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Sends a request on every call without checking the flag, like the unlock-list request.
		setRequest("RequestCollectionTreeUnlock", true);
		Hashtable param = new Hashtable();

		param.Add("group_id", group_id);
		param.Add("group_id_index", group_id_index);
		param.Add("index", index);

		string strMethod = "/collectiontree/unlock";

		if (isNoHost)
		{
			setRequest("RequestCollectionTreeUnlock", false);
		}
		else
		{
			connectStd<List<int>>(strMethod, param, _isLogin,
			          delegate(List<int> _agree_mst_id_array, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					return;
				}
				// group_id indexes the tree list and group_id_index is the key into that tree's
				// cell groups; an out-of-range value throws here, and the flag is then left
				// raised.
				List<FolderTreeCellState> target_state = CollectionTreeData.GetCollectionTreeDataList()[group_id].folderTreeCellStateGroupHash[group_id_index];
				FolderTreeCellState target_state2 = null;
				// The first cell whose index equals the requested index is chosen; later
				// duplicates are ignored.
				foreach (FolderTreeCellState state in target_state)
				{
					if (state.index == index)
					{
						target_state2 = state;
						break;
					}
				}
				// When no cell matches, the error is logged and the flag lowered, with no stock
				// change.
				if ( target_state2 == null)
				{
					Debug.LogError("collection tree get state not found.");
					setRequest("RequestCollectionTreeUnlock", false);
					return;
				}
				// Ten slots, one per key id in the switch below, in the order listed; an id that
				// is not listed is ignored.
				int[] total_number = new int[10];
				foreach(AssetData.Asset asset in target_state2.lock_key_asset)
				{
					switch(asset.assetId)
					{
					case 7001:
						// Each case assigns rather than adds, so if the same id appears twice in
						// lock_key_asset the last amount wins.
						total_number[0] = asset.assetNum;
						break;
					case 7002:
						total_number[1] = asset.assetNum;
						break;
					case 7003:
						total_number[2] = asset.assetNum;
						break;
					case 7004:
						total_number[3] = asset.assetNum;
						break;
					case 7005:
						total_number[4] = asset.assetNum;
						break;
					case 7006:
						total_number[5] = asset.assetNum;
						break;
					case 7007:
						total_number[6] = asset.assetNum;
						break;
					case 7101:
						total_number[7] = asset.assetNum;
						break;
					case 7102:
						total_number[8] = asset.assetNum;
						break;
					case 7103:
						total_number[9] = asset.assetNum;
						break;
					}
				}

				// Only TREE_KEY items are reduced, by the amounts the unlocked cell requires and
				// not by anything the server returns. For example, a cell needing 3 of 7002 turns
				// a stock of 5 into 2. Slots left at 0 leave their items unchanged.
				foreach(ItemData itemdata in Singleton<UserStatus>.GetInstance().itemStock)
				{
					if (itemdata.type != ItemData.TYPE.TREE_KEY)
						continue;
					switch(itemdata.mstId)
					{
					case 7001:
						itemdata.num -= total_number[0];
						break;
					case 7002:
						itemdata.num -= total_number[1];
						break;
					case 7003:
						itemdata.num -= total_number[2];
						break;
					case 7004:
						itemdata.num -= total_number[3];
						break;
					case 7005:
						itemdata.num -= total_number[4];
						break;
					case 7006:
						itemdata.num -= total_number[5];
						break;
					case 7007:
						itemdata.num -= total_number[6];
						break;
					case 7101:
						itemdata.num -= total_number[7];
						break;
					case 7102:
						itemdata.num -= total_number[8];
						break;
					case 7103:
						itemdata.num -= total_number[9];
						break;
					}
				}

				setRequest("RequestCollectionTreeUnlock", false);
				
			}, 15);
		}
	}
	
	/**
	 * 利用規約・プライバシーポリシーの更新の通知を、ユーザーが確認したことを報告する
	 * @param id		MstInformWarn.MstData.id
	 * @param _isForce	リクエスト中でも通信する場合はtrue
	 * @param _isUseCw	古い フラグをtrueにすると通信エラー終了時に設定される通信エラー用コールバック
	 * @param _isLogin	古い フラグをtrueにするとregister通信（sso_id取得）を行う
	 */
	public void RequestOrderInformWarnRecived(long id, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// There is no in-flight guard; each call sends a request.
		setRequest("RequestOrderInformWarnRecived", true);
		
		Hashtable param = new Hashtable();
		param.Add("id", id);
		string strMethod = "/user_data/set_inform_warn_received";
		StdCallback<bool> _cb = delegate(bool result, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}
			// 通知を消す
			if (result && Singleton<UserStatus>.GetInstance()!=null &&
				Singleton<UserStatus>.GetInstance().playerBasic!=null)
			{
				Singleton<UserStatus>.GetInstance().playerBasic.warnData = null;
			}
			setRequest("RequestOrderInformWarnRecived", false);
			
		};
		
		if (isNoHost)
		{
			setRequest("RequestOrderInformWarnRecived", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<bool>(strMethod, param, _isLogin, _cb, time);
		}
	}
	
	
	/**
	 * お呼ばれメゾンをFacebookでシェアしたので招待する。
	 * @param _isForce	リクエスト中でも通信する場合はtrue
	 * @param _isUseCw	古い フラグをtrueにすると通信エラー終了時に設定される通信エラー用コールバック
	 * @param _isLogin	古い フラグをtrueにするとregister通信（sso_id取得）を行う
	 */
	public void RequestInvite(int num, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
	{
		// _isForce defaults to true here, so by default the flag is not checked and each call
		// sends a request.
		if (!_isForce && isRequest("RequestInvite"))
		{
			return;
		}
		setRequest("RequestInvite", true);
		
		Hashtable param = new Hashtable();
		param.Add("num", num);
		
		string strMethod = "invitation/inviteFB";
		StdCallback<bool> _cb = delegate(bool rb, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}
			// Success changes no local state; it only logs and lowers the flag.
			Debug.Log("Request Invite Callback 成功!");
			
			setRequest("RequestInvite", false);
		};
		
		if (isNoHost)
		{
			setRequest("RequestInvite", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<bool>(strMethod, param, _isLogin, _cb, time);
		}
	}
	
	
	
	/**
	 * Memcacheのテストです。 
	 * @param _isForce	リクエスト中でも通信する場合はtrue
	 * @param _isUseCw	古い フラグをtrueにすると通信エラー終了時に設定される通信エラー用コールバック
	 * @param _isLogin	古い フラグをtrueにするとregister通信（sso_id取得）を行う
	 */ 
	public void RequestTestMemcache(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
	{	
		// _isForce also defaults to true here, so the in-flight guard is skipped unless a caller
		// passes false.
		if (!_isForce && isRequest("TestMemcache"))
		{
			return;
		}
		
		setRequest("TestMemcache", true);
		Hashtable param = new Hashtable();
		
		string strMethod = "test/test_memcache";
		StdCallback<UserStatus> _cb = delegate(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}
			
			// The reply's item stock and player state replace the local objects outright rather
			// than being merged into them.
			Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
			Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
			
			setRequest("TestMemcache", false);
		};
		
		if (isNoHost)
		{
			setRequest("TestMemcache", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<UserStatus>(strMethod, param, _isLogin, _cb, time);
		}
	}
	
	/**
	 * Apcのテストです。 
	 * @param _isForce	リクエスト中でも通信する場合はtrue
	 * @param _isUseCw	古い フラグをtrueにすると通信エラー終了時に設定される通信エラー用コールバック
	 * @param _isLogin	古い フラグをtrueにするとregister通信（sso_id取得）を行う
	 */ 
	public void RequestTestApc(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
	{	
		if (!_isForce && isRequest("TestApc"))
		{
			return;
		}
		
		setRequest("TestApc", true);
		Hashtable param = new Hashtable();
		
		string strMethod = "test/test_apc";
		StdCallback<UserStatus> _cb = delegate(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
			{
				return;
			}
			
			// Same wholesale replacement as the memcache test, against a different endpoint.
			Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
			Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
			
			setRequest("TestApc", false);
		};
		
		if (isNoHost)
		{
			setRequest("TestApc", false);
		}
		else
		{
			int time = 15;	// 基本APIなので短め
			connectStd<UserStatus>(strMethod, param, _isLogin, _cb, time);
		}
	}

	/// <summary>
	/// Builds a friend record whose fields come from the index. For index 6: id 6, time 600 * (6 %
	/// 4) = 1200, level 6 % 5 + 1 = 2, isNew true because 6 is even.
	/// </summary>
	private PlayerData.Friend GetDummyFriend(int index)
	{
		// A three-entry ranking with ids 1 to 3, built fresh for each call.
		List<CharacterData> cds = new List<CharacterData>() {
			new CharacterData(1, string.Empty, string.Empty, string.Empty, string.Empty, 10, 5, 0, null),
			new CharacterData(2, string.Empty, string.Empty, string.Empty, string.Empty, 20, 3, 0, null),
			new CharacterData(3, string.Empty, string.Empty, string.Empty, string.Empty, 30, 1, 0, null)
		};
		// The time cycles through 0, 600, 1200 and 1800 and the level through 1 to 5 as the index
		// rises.
		return new PlayerData.Friend()
		{
			id = (ulong)index,
			name = ("偽好友" + index.ToString()),
			leaderCardData = CardData.getTestData(0),
			message = "ㄅㄆㄇㄈㄉㄊㄋㄌㄍㄎㄏㄐㄑㄒㄓㄔㄕㄖㄗㄘ",
			time = 600 * (index % 4),
			level = (index % 5) + 1,
			lovelyRanking = cds,
			isNew = (index % 2 == 0),
			friend = true
		};
	}

	/**
	 * ゲーム外フレンド用ヒロイン.
	 * @param us UserStatus 
	 * @return PlayerData.Friend
	 */
	public static PlayerData.Friend GetOutSideDummyFriend(UserStatus us)
	{
		// A fixed friend built from the caller's data; it requires us to have at least one deck
		// with a leader card, since the first deck's leader is read directly.
		PlayerData.Friend friend = new PlayerData.Friend();
		friend.id = 0;
		friend.name = "Shining";
		// The card master is looked up by the leader card's mstId, and a fresh CardData is built
		// from it, so the friend does not share the player's card instance.
		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(us.playerDecks[0].leaderDeckDetail.cardData.mstId);
		friend.leaderCardData = new CardData(cardMst, null, null);
		friend.message = "請多指教";
		// Set to 600 below the current server-based time from the UserStatus singleton, which is
		// read here rather than from the us argument.
		friend.time = Singleton<UserStatus>.GetInstance().playerBasic.now() - 600;
		friend.level = 1;
		friend.lovelyRanking = new List<CharacterData>() {
			new CharacterData(1, string.Empty, string.Empty, string.Empty, string.Empty, 10, 5, 0, null),
			new CharacterData(2, string.Empty, string.Empty, string.Empty, string.Empty, 20, 3, 0, null),
			new CharacterData(3, string.Empty, string.Empty, string.Empty, string.Empty, 30, 1, 0, null)
		};
		return friend;
	}
}
