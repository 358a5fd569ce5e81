/*
 * Sends server requests for tutorial progress, story start and finish, goods shop purchases,
 * reward quests, account takeover, purchase cancellation, commercials, leader choice, bingo cards,
 * touring events and the gacha list, and stores each result in the shared UserStatus singleton
 * (the touring list also goes to MasterStatus). Each method sets a named request flag, builds a
 * Hashtable of parameters and passes an endpoint path plus a typed callback to connectStd. The
 * callback clears the flag only after GetErrorResponce returns false and the response has been
 * applied. When isNoHost is set, no call is made and the flag is cleared at once, sometimes after
 * writing a local value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class RequestManager : MonoSingleton<RequestManager> {
	// プレイヤー情報（チュートリアル進行度を更新）.
	public void RequestOrderUpdateTutorialMain(
		PlayerData.TutorialMainID _tutorialMainID = PlayerData.TutorialMainID.NONE,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin  = false
	) {
		// Unless _isForce is true, a call made while this key's flag is still set returns without
		// sending, so duplicate taps do not stack requests.
		if(!_isForce && isRequest("OrderUpdateTutorialMain"))
		{
			return;
		}
		// The flag is set before sending and cleared only on the success path or the isNoHost
		// path, so after an error it stays set until a forced call or a later success clears it.
		setRequest("OrderUpdateTutorialMain", true);

		Dorbetor.Log.i(this.name+": Request OrderUpdateTutorialMain");

		Hashtable sendHash = new Hashtable();
		// The enum is sent as its integer value under this key; the other tutorial methods use
		// different key names, so each endpoint's key must match.
		sendHash.Add("tutorialMainID", (int)_tutorialMainID );

		string seg4 = "user_data/update_tutorial_main";

		// The time is captured when the request is sent, not when the reply arrives, and the cast
		// truncates: 123.9 seconds since startup is sent as 123.
		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;

		if(!isNoHost)
		{
			connectStd<PlayerData.Basic>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					// The response body is used only when GetErrorResponce returns false;
					// otherwise nothing in UserStatus changes here.
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						// Stamping the new Basic record with the send time before it replaces
						// playerBasic gives RequestPlayerBasicServerTime a local reference point
						// for the server time.
						_dat.localTime = sendTime;
						Singleton<UserStatus>.GetInstance().playerBasic = _dat;
						RequestPlayerBasicServerTime();
						setRequest("OrderUpdateTutorialMain", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			// The isNoHost path changes no player data here; it only releases the flag.
			setRequest("OrderUpdateTutorialMain", false);
		}
	}

	// プレイヤー情報（チュートリアル進行度を更新）.
	public void RequestOrderUpdateTutorialNewMain(
		PlayerData.TutorialNewMainID _tutorialNewMainID = PlayerData.TutorialNewMainID.NONE,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin  = false
	) {
		// Same duplicate guard as the main tutorial update, but with its own key, so the two
		// updates can run at once.
		if(!_isForce && isRequest("OrderUpdateTutorialNewMain"))
		{
			return;
		}
		setRequest("OrderUpdateTutorialNewMain", true);

		Dorbetor.Log.i(this.name+": Request OrderUpdateTutorialNewMain");

		Hashtable sendHash = new Hashtable();
		sendHash.Add("tutorial_id", (int)_tutorialNewMainID );

		string seg4 = "user_data/update_tutorial_new_main";

		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;

		if(!isNoHost)
		{
			connectStd<PlayerData.Basic>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						// Same ordering as the main tutorial update: stamp localTime, replace
						// playerBasic, then request the server time.
						_dat.localTime = sendTime;
						Singleton<UserStatus>.GetInstance().playerBasic = _dat;
						RequestPlayerBasicServerTime();
						setRequest("OrderUpdateTutorialNewMain", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("OrderUpdateTutorialNewMain", false);
		}
	}

	// プレイヤー情報.
	public void RequestOrderUpdateTutorialMini(
		PlayerData.TutorialMiniID _tutorialMiniID = PlayerData.TutorialMiniID.NONE,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = false
	) {
		// Guarded by its own key, like the other tutorial updates.
		if(!_isForce && isRequest("OrderUpdateTutorialMini"))
		{
			return;
		}
		setRequest("OrderUpdateTutorialMini", true);

		Dorbetor.Log.i(this.name+": Request OrderUpdateTutorialMini");

		Hashtable sendHash = new Hashtable();
		sendHash.Add("tutorialMiniID", (int)_tutorialMiniID );

		string seg4 = "user_data/update_tutorial_mini";

		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;

		if(!isNoHost)
		{
			connectStd<PlayerData.Basic>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					// On success the returned Basic record replaces playerBasic completely, not
					// just its tutorial field.
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						_dat.localTime = sendTime;
						Singleton<UserStatus>.GetInstance().playerBasic = _dat;
						RequestPlayerBasicServerTime();
						setRequest("OrderUpdateTutorialMini", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			// Without a host, the mini-tutorial flag is written directly as -1 on the existing
			// playerBasic, which must already be set.
			Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
			setRequest("OrderUpdateTutorialMini", false);
		}
	}

	// プレイヤーの行動力を回復させる（送れるプレゼントの数の回復）.
	public void RequestOrderHealGiftSendNum(
		int _heal = 0,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = true
	)
	{
		// Unlike the tutorial methods, _isLogin defaults to true here.
		if(!_isForce && isRequest("OrderHealGiftSendNum"))
		{
			return;
		}
		setRequest("OrderHealGiftSendNum", true);

		Dorbetor.Log.i(this.name+": Request OrderHealGiftSendNum");

		Hashtable sendHash = new Hashtable();
		// The heal amount is sent as given; with the default of 0 the server decides the result,
		// and the callback stores whatever State it returns.
		sendHash.Add("heal", _heal );

		string seg4 = "user_data/heal_gift_send_num";

		if(!isNoHost)
		{
			connectStd<PlayerData.State>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						// The whole playerState is replaced by the server's State record, so any
						// local edits to it made before the reply are overwritten.
						Singleton<UserStatus>.GetInstance().playerState = _dat;
						setRequest("OrderHealGiftSendNum", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			// Offline, only giftSendNum is set to a fixed value on the existing playerState;
			// nothing else changes.
			Singleton<UserStatus>.GetInstance().playerState.giftSendNum = 5;
			setRequest("OrderHealGiftSendNum", false);
		}
	}

	// ドラマ開始.
	public void RequestOrderStartStory(
		DramaData.STORY_TYPE _storyType,
		int _storyId,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = false
	) {
		if(!_isForce && isRequest("OrderStartStory"))
		{
			return;
		}
		setRequest("OrderStartStory", true);

		Dorbetor.Log.i(this.name+": Request OrderStartStory");

		Hashtable sendHash = new Hashtable();
		// The story type enum is added to the Hashtable as the enum itself, not cast to int as the
		// tutorial IDs are.
		sendHash.Add("story_type", _storyType );
		sendHash.Add("story_id", _storyId );

		string seg4 = "story_data/start_story";

		if(!isNoHost)
		{
			// The reply is parsed as a full UserStatus, but only its orderDramaStart is copied
			// into the singleton.
			connectStd<UserStatus>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						// This stored start data is read later by RequestOrderFinishStory to grant
						// the story's asset, so the start call must finish before the finish call
						// for that grant to happen.
						Singleton<UserStatus>.GetInstance().orderDramaStart = _dat.orderDramaStart;
						setRequest("OrderStartStory", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			// Offline, an empty DramaStartData is stored so later reads of orderDramaStart find an
			// object.
			Singleton<UserStatus>.GetInstance().orderDramaStart = new OrderData.DramaStartData();
			setRequest("OrderStartStory", false);
		}
	}

	// ドラマ終了.
	public void RequestOrderFinishStory(
		DramaData.STORY_TYPE _storyType,
		int _storyId,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = false,
		bool _isBadgeUpdate = true
	) {
		if(!_isForce && isRequest("OrderFinishStory"))
		{
			return;
		}
		setRequest("OrderFinishStory", true);

		Dorbetor.Log.i(this.name+": Request OrderFinishStory");

		Hashtable sendHash = new Hashtable();
		sendHash.Add("story_type", _storyType );
		sendHash.Add("story_id", _storyId );

		string seg4 = "story_data/finish_story";

		if(!isNoHost)
		{
			connectStd<UserStatus>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						// Both finish data and the main quest clear list are taken from the reply
						// before the reward step, which reads the newly stored list.
						Singleton<UserStatus>.GetInstance().orderDramaFinish = _dat.orderDramaFinish;

						Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = _dat.mainQuestClearInfoList;

						// 初回の既読を付けたら、獲得したアイテムをプレイヤーに付与.
						if(_dat.orderDramaFinish.readNum == 1)
						{
							OrderData.DramaStartData orderData = Singleton<UserStatus>.GetInstance().orderDramaStart;
							// The asset comes from the data stored by the earlier start request;
							// if no start reply was stored, or it has no asset, nothing is added
							// from it.
							if( orderData != null && orderData.asset != null )
							{
								Singleton<UserStatus>.GetInstance().AddPlayerAsset(orderData.asset);
							}

							if( Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null )
							{
								// The loop runs to Count, so every entry of the list is visited.
								// An empty list gives 0, and the loop does not run.
								int cnt = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList.Count;
								for(int i=0; i<cnt; ++i)
								{
									PlayerData.MainQuestInfo info = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList[i];
									// Only entries whose reward type is PRESENT_ASSET_ITEM and
									// that carry an asset are added locally; other reward types
									// are skipped here.
									if( info.rewardType == PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM &&
										info.asset != null)
									{
										Singleton<UserStatus>.GetInstance().AddPlayerAsset(info.asset);
									}
								}
							}
						}

						// The flag is cleared before the badge request, so the badge refresh does
						// not delay the finish flag.
						setRequest("OrderFinishStory", false);

						// Callers that refresh badges themselves can pass false to skip this extra
						// request.
						if(_isBadgeUpdate){
							RequestPlayerBadgeState();
						}
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			// Offline, an empty DramaFinishData is stored and no rewards are added.
			Singleton<UserStatus>.GetInstance().orderDramaFinish = new OrderData.DramaFinishData();
			setRequest("OrderFinishStory", false);
		}
	}

	// ----------------------商品購入API----------------------
	public void RequestOrderBuyGoodsShopItem(
		int _id,
		int _num = 1,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = true
	) {
		// Guarded like the tutorial methods, so a second purchase call during a pending one is
		// dropped unless forced.
		if(!_isForce && isRequest("OrderBuyGoodsShopItem"))
		{
			return;
		}
		setRequest("OrderBuyGoodsShopItem", true);

		Dorbetor.Log.i(this.name+": Request OrderBuyGoodsShopItem");

		Hashtable sendHash = new Hashtable();
		sendHash.Add("id", _id );
		sendHash.Add("num", _num );

		string seg4 = "goods_shop/buy_goods";

		if(!isNoHost)
		{
			// The server returns only a bool, so the ticket count and owned items are updated
			// locally instead of being read back.
			connectStd<bool>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (bool _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						// A false reply leaves tickets and items untouched but still clears the
						// flag.
						if( _datas == true )
						{
							GoodsShopData targetData = Singleton<UserStatus>.GetInstance().GetGoodsShopItem( _id );
							// The price is read from the shop data before buying, and the cost is
							// price times quantity: a price of 300 with _num 2 removes 600
							// tickets.
							Singleton<UserStatus>.GetInstance().playerState.ticket -= (targetData.price * _num);//チケットを減らす
							Singleton<UserStatus>.GetInstance().GoodsShopRequest = true;
							// The tickets are already deducted before this call; if it returns
							// null, no asset is added, but the deduction stands.
							GoodsShopData data = Singleton<UserStatus>.GetInstance().BuyGoodsShopItem( _id, _num );//購入
							if( data != null )
							{
								Singleton<UserStatus>.GetInstance().AddPlayerAsset(data.asset);//アセットを増やす
							}
						}
						setRequest("OrderBuyGoodsShopItem", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("OrderBuyGoodsShopItem", false);
		}
	}
	/// <summary>
	/// This method sets its flag without checking it first, so every call sends a new request;
	/// _isForce has no effect.
	/// </summary>
	public void RequestOrderRewardQuestGet(int manager_mst_id_, int mst_id_, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("OrderRewardQuestGet", true);

		Dorbetor.Log.i(this.name+": Request OrderRewardQuestGet");

		Hashtable sendHash = new Hashtable();
		sendHash.Add("manager_mst_id", manager_mst_id_);

		sendHash.Add("mst_id", mst_id_);

		string seg4 = "quest/order_reward_quest_get";

		if(!isNoHost)
		{
			connectStd<bool>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					// The server reply is a bool and is not read; success alone triggers the local
					// reward grant.
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						RewardQuestData rqData = Singleton<UserStatus>.GetInstance().rewardQuestData;
						// The reward is added locally only when the cached rewardQuestData belongs
						// to the same manager ID as the request; otherwise the cache is left
						// alone.
						if(rqData.manager_mst_id == manager_mst_id_){
							// The reward is looked up by mst_id in the cached status list; with no
							// match, Find returns null and nothing is added.
							RewardQuestData.RewardQuestStatus rqStatus = rqData.status_list.Find(item => item.mst_id == mst_id_);
							if(rqStatus != null){
								Singleton<UserStatus>.GetInstance().AddPlayerAsset(rqStatus.reward);//アセットを増やす
							}
						}

						setRequest("OrderRewardQuestGet", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("OrderRewardQuestGet", false);
		}

	}
	
	// プレイヤー情報（引き継ぎユーザーID、パスワードの設定）.
	public void RequestOrderTakeOverUser(
		string _takeOverId,
		string _password,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = true)
	
	{
			// No duplicate check comes before the flag is set, so each call sends a takeover
			// request.
			setRequest("OrderTakeOverUser", true);

			Dorbetor.Log.i(this.name + ": Request OrderTakeOverUser");

			Hashtable sendHash = new Hashtable();
			sendHash.Add("take_over_id", _takeOverId);

			sendHash.Add("password", _password);

			//SC-4879 引継ぎ時に、osversionとUUIDをリクエストに乗せて送る
			string strDeviceInfo = SystemInfo.operatingSystem;
			// The device string joins three SystemInfo values with colons, in the form
			// "OS:model:processor".
			strDeviceInfo += ":" + SystemInfo.deviceModel;
			strDeviceInfo += ":" + SystemInfo.processorType;
			sendHash.Add("os_version",strDeviceInfo);
			// The UUID comes from the login key stored in UserStatus, so lKey must be set before
			// this method runs.
			Ralnezo.CmnAccount.LoginKey key = Singleton<UserStatus>.GetInstance().lKey;
			sendHash.Add("uuid",key.uuid);

			string seg4 = "user_data/take_over_user";

			if (!isNoHost)
		    {
				connectStd<bool>(
				seg4,
				sendHash,
				_isLogin,
				delegate(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					// On success only the flag is cleared; no user data is changed here.
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) {
					
						setRequest("OrderTakeOverUser", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
			}
		    else
			{
				setRequest("OrderTakeOverUser", false);
			}
	
	}
	// 課金関係--------------------------------------------------------------------
		// 購入を失敗したときリトライさせない処理（破棄）.
	public void RequestOrderCancelBuyPayment(
		PurchaseItemTypeData productData_,
		bool _isForce = true,
		bool _isUseCw = true,
		bool _isLogin = false)
	{
		// _isForce defaults to true for this method, so the duplicate guard is skipped unless the
		// caller passes false.
		if (!_isForce && isRequest("OrderCancelBuyPayment")) {
			return;
		}
		setRequest("OrderCancelBuyPayment", true);

		Hashtable sendHash = new Hashtable();
		string seg4 = "purchase/cancel_buy_payment";
		// The request carries both the item data ID and the store item identifier taken from
		// productData_.
		sendHash.Add("purchase_item_data_id", productData_.purchase_item_data_id);
		sendHash.Add("item_identifier", productData_.item_identifier);

		if(!isNoHost)
		{
			connectStd<bool>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4))
					{
						setRequest("OrderCancelBuyPayment", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("OrderCancelBuyPayment", false);
		}
	}
	
	/// <summary>
	/// This takes no parameters: _isUseCw and _isLogin are fixed to true inside the method, and
	/// there is no duplicate guard.
	/// </summary>
	public void RequestSdCommercial()
	{
		bool _isUseCw = true;
		bool _isLogin = true;
		setRequest("RequestSdCommercial", true);
		Hashtable sendHash = new Hashtable();
		string seg4 = "/common/sdcommercial/list";

		if(!isNoHost)
		{
			connectStd<List<SdCommercialData>>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (List<SdCommercialData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						// The returned list is passed to SetSdCommercialDataList rather than
						// assigned directly.
						Singleton<UserStatus>.GetInstance ().SetSdCommercialDataList (_dat);
						setRequest("RequestSdCommercial", false);

					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestSdCommercial", false);
		}
	}


	/// <summary>
	/// Sends the master ID of the commercial that ended; the bool reply is not read.
	/// </summary>
	public void RequestSdCommercialEnd(long master_id)
	{
		bool _isUseCw = true;
		bool _isLogin = true;
		setRequest("RequestSdCommercialEnd", true);
		Hashtable sendHash = new Hashtable();
		string seg4 = "/common/sdcommercial/end";
		sendHash.Add("master_id", master_id);

		if(!isNoHost)
		{
			connectStd<bool>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (bool sucess, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						setRequest("RequestSdCommercialEnd", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestSdCommercialEnd", false);
		}
	}


	/// <summary>
	/// There is no duplicate check; each call sends the request.
	/// </summary>
	public void RequestOrderSetLeaderChar(
		int _charMstId,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = true
	)
	{
		setRequest("OrderSetLeaderChar", true);

		Dorbetor.Log.i(this.name+": Request OrderSetLeaderChar");

		Hashtable sendHash = new Hashtable();
		sendHash.Add("char_id", _charMstId );

		string strMethod = "user_data/set_leader_char";

		if(!isNoHost)
		{
			connectStd<bool>(
				strMethod,
				sendHash,
				_isLogin, 
				delegate (bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// The leader is set from the argument, not from the bool reply, and only
						// after the server reports no error.
						Singleton<UserStatus>.GetInstance().playerState.leaderCharacter = _charMstId;
						setRequest("OrderSetLeaderChar", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("OrderSetLeaderChar", false);
		}
	}

	/// <summary>
	/// On success only the flag is cleared; no local state changes for the leader card.
	/// </summary>
	public void RequestOrderSetLeaderCard(
		ulong _cardDataId,
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = true
	)
	{
		setRequest("OrderSetLeaderCard", true);

		Dorbetor.Log.i(this.name+": Request OrderSetLeaderCard");

		Hashtable sendHash = new Hashtable();
		// The card ID is sent as a ulong under this key.
		sendHash.Add("date_id", _cardDataId );

		string strMethod = "user_data/set_leader_card";

		if(!isNoHost)
		{
			connectStd<bool>(
				strMethod,
				sendHash,
				_isLogin, 
				delegate (bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						setRequest("OrderSetLeaderCard", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("OrderSetLeaderCard", false);
		}
	}
		
	// コマーシャルストーリー情報を設定する.
	public void RequestCommercialStory(
		bool _isForce = true,
		bool _isUseCw = true,
		bool _isLogin = false
	)
	{
		setRequest("RequestCommercialStory", true);
		Hashtable sendHash = new Hashtable();
		string seg4 = "/story_data/get_commercial_story_data";

		if(!isNoHost)
		{
			connectStd<DramaData.CommercialStory>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (DramaData.CommercialStory _data, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						// The stored story is reset to null first, so a reply that is null or has
						// an id of 0 leaves no commercial story set.
						Singleton<UserStatus>.GetInstance().commercialStroryData = null;
						// Only a reply with a nonzero id is kept; for example, id 0 counts as
						// having no commercial story.
						if (_data != null && _data.id != 0) 
						{
							Singleton<UserStatus>.GetInstance().commercialStroryData = _data;
						}

						setRequest("RequestCommercialStory", false);

					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestCommercialStory", false);
		}
	}

    /// <summary>
    /// ビンゴカード情報を取得.
    /// </summary>
    public void RequestgetActiveBingoCardList(
        bool isBingoScene = false,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        setRequest("RequestgetActiveBingoCardList", true);

        Dorbetor.Log.i(this.name + ": Request RequestgetActiveBingoCardList");

        Hashtable sendHash = new Hashtable();
        // The bool is sent as an integer: true gives 1 and false gives 0.
        sendHash.Add("is_bingocard_scene", isBingoScene ? 1 : 0);

        string strMethod = "bingocard/get_active_bingo_card_list";

        if (!isNoHost)
        {
            connectStd<List<BingoCardInfo>>(
                strMethod,
                sendHash,
                _isLogin,
                delegate (List<BingoCardInfo> _list, ErrorResponse _err, int _httpcode, Reconnector _recon)
                {
                    if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                    {
                        // The returned list replaces bingoCardInfoList as a whole, including when
                        // it is null or empty.
                        Singleton<UserStatus>.GetInstance().bingoCardInfoList = _list;
                        setRequest("RequestgetActiveBingoCardList", false);
                    }
                },
                (int)APIWebClient.DEFAULT_TIMEOUT);
        }
        else
        {
            setRequest("RequestgetActiveBingoCardList", false);
        }
    }

    /// <summary>
    /// ビンゴカード情報.
    /// </summary>
    public void RequestGetBingoCardData(
        List<string> _task_list,
        int _manager_mst_id,
        ArrayList index_data,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        setRequest("RequestGetBingoCardData", true);

        Dorbetor.Log.i(this.name + ": Request RequestGetBingoCardData");

        Hashtable sendHash = new Hashtable();
        // The task list and index data are added to the Hashtable as collection objects, not as
        // strings.
        sendHash.Add("task_list", _task_list);
        sendHash.Add("manager_mst_id", _manager_mst_id);
        sendHash.Add("index_data", index_data);
        string strMethod = "bingocard/get_bingo_card_infomation";

        if (!isNoHost)
        {
            connectStd<BingoCardManager>(
                strMethod,
                sendHash,
                _isLogin,
                delegate (BingoCardManager _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
                {
                    if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                    {
                        // The returned manager object replaces the BingoCardManager stored in
                        // UserStatus.
                        Singleton<UserStatus>.GetInstance().BingoCardManager = _dat;
                        setRequest("RequestGetBingoCardData", false);
                    }
                },
                (int)APIWebClient.DEFAULT_TIMEOUT);
        }
        else
        {
            setRequest("RequestGetBingoCardData", false);
        }
    }

    /// <summary>
    /// ビンゴカード報酬情報取得.
    /// </summary>
    public void RequestOrderRewardBingoCardGet(
        int _manager_mst_id,
        int _indexLine,
        int _indexColumn,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        setRequest("RequestOrderRewardBingoCardGet", true);

        Dorbetor.Log.i(this.name + ": Request RequestOrderRewardBingoCardGet");

        Hashtable sendHash = new Hashtable();
        // These keys are camelCase, while RequestGetBingoCardData sends snake_case manager_mst_id,
        // so each endpoint's key spelling must be kept.
        sendHash.Add("managerMstId", _manager_mst_id);
        sendHash.Add("indexLine", _indexLine);
        sendHash.Add("indexColumn", _indexColumn);

        string strMethod = "bingocard/order_reward_bingo_card_get";

        if (!isNoHost)
        {
            connectStd<OrderData.BingoCardRewardData>(
                strMethod,
                sendHash,
                _isLogin,
                delegate (OrderData.BingoCardRewardData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                    if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                    {
                        // The reward data is only stored here; no asset is added locally in this
                        // method.
                        Singleton<UserStatus>.GetInstance().bingoCardRewardData = _dat;

                        setRequest("RequestOrderRewardBingoCardGet", false);
                    }
                },
                (int)APIWebClient.DEFAULT_TIMEOUT);
        }
        else
        {
            setRequest("RequestOrderRewardBingoCardGet", false);
        }
    }



	//リレー大会 一覧
	public void RequestTouringTheaterList(bool _isForce = true,
		bool _isUseCw = true,
		bool _isLogin = false
	){
		
		// No duplicate check comes before the flag is set; _isForce does not change behavior.
		setRequest("RequestTouringTheaterList", true);
		Hashtable sendHash = new Hashtable();
		string seg4 = "/touring/list";

		if(!isNoHost)
		{
			connectStd<TouringTheaterMst>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (TouringTheaterMst _data, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						// A null reply skips the master and user updates but still clears the
						// flag.
						if (_data != null) 
						{
							// The master data is stored first, then the user entries carried in
							// the same reply are passed to UserStatus.
							Singleton<MasterStatus>.GetInstance ().SetTouringTheaterMst (_data);
							List<TouringTheaterMenu> menuList = Singleton<MasterStatus>.GetInstance ().GetTouringTheaterMstAll ();
							Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
						}

						setRequest("RequestTouringTheaterList", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestTouringTheaterList", false);
		}
	}

	//リレー大会 選択
	public void RequestTouringTheaterStart(long terms_id, int deck_index,bool _isForce = true,
		bool _isUseCw = true,
		bool _isLogin = false
	){

		setRequest("RequestTouringTheaterStart", true);
		Hashtable sendHash = new Hashtable();
		sendHash.Add("terms_id", terms_id);
		sendHash.Add("deck_index", deck_index);

		string seg4 = "/touring/start";

		// The send time is taken before the request and passed with the returned Basic record to
		// updateBasicServerTime, like the tutorial updates do.
		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;

		if(!isNoHost)
		{
			connectStd<TouringTheaterStartResultData>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (TouringTheaterStartResultData _data, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						if (_data != null) 
						{
							Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
							// Each asset the server reports as used is subtracted locally through
							// UsedPlayerAsset, one call per entry.
							foreach( AssetData.Asset item in _data.usedAssets)
							{
								Singleton<UserStatus>.GetInstance().UsedPlayerAsset(item);
							}
							// playerState is replaced as a whole by the server's state, after the
							// used assets were applied, so the server values are the ones that
							// remain.
							Singleton<UserStatus>.GetInstance().playerState = _data.playerState;
							updateBasicServerTime(sendTime, _data.playerBasic);
						}
						setRequest("RequestTouringTheaterStart", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestTouringTheaterStart", false);
		}
	}

	//リレー大会 チェック
	public void RequestTouringTheaterCheck(bool _isForce = true,
		bool _isUseCw = true,
		bool _isLogin = false
	){

		setRequest("RequestTouringTheaterCheck", true);
		Hashtable sendHash = new Hashtable();
		string seg4 = "/touring/check";

		if(!isNoHost)
		{
			// The check reply uses the same result type as start, but only the touring user data
			// is applied.
			connectStd<TouringTheaterStartResultData>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (TouringTheaterStartResultData _data, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						if (_data != null) 
						{
							Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
						}

						setRequest("RequestTouringTheaterCheck", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestTouringTheaterCheck", false);
		}
	}

	//リレー大会 終了
	public void RequestTouringTheaterEnd(long terms_id, int deck_index,bool _isForce = true,
		bool _isUseCw = true,
		bool _isLogin = false
	){
		
		setRequest("RequestTouringTheaterEnd", true);
		Hashtable sendHash = new Hashtable();
		string seg4 = "/touring/end";
		sendHash.Add("terms_id", terms_id);
		sendHash.Add("deck_index", deck_index);
		if(!isNoHost)
		{
			// End and cancel pass user data to UpdateTouringTheaterUserDataList, while list, start
			// and check use SetTouringTheaterUserDataList.
			connectStd<TouringTheaterEnd>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (TouringTheaterEnd _data, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						if (_data != null) 
						{
							Singleton<UserStatus>.GetInstance().UpdateTouringTheaterUserDataList(_data.toruing_user_data);
						}

						setRequest("RequestTouringTheaterEnd", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestTouringTheaterEnd", false);
		}
	}

	//リレー大会　中断
	public void RequestTouringTheaterCancel(long terms_id, int deck_index, bool _isForce = true,
		bool _isUseCw = true,
		bool _isLogin = false
	){

		setRequest("RequestTouringTheaterCancel", true);
		Hashtable sendHash = new Hashtable();
		string seg4 = "/touring/cancel";
		sendHash.Add("terms_id", terms_id);
		sendHash.Add("deck_index", deck_index);
		if(!isNoHost)
		{
			// Cancel sends the same parameters as end and handles the reply the same way.
			connectStd<TouringTheaterEnd>(
				seg4,
				sendHash,
				_isLogin, 
				delegate (TouringTheaterEnd _data, ErrorResponse _err, int _httpcode, Reconnector _recon) 
				{
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, seg4)) 
					{
						if (_data != null) 
						{
							Singleton<UserStatus>.GetInstance().UpdateTouringTheaterUserDataList(_data.toruing_user_data);
						}

						setRequest("RequestTouringTheaterCancel", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT);
		}
		else
		{
			setRequest("RequestTouringTheaterCancel", false);
		}
	}
	// ----------------ガチャV2----------------
	// 通信結果をユーザーステータスに保存する.
	//ガチャ情報取得
	public void RequestGachaV2DataList(
		bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = true
	)
	{
		// There is no duplicate guard; each call clears the list and sends again.
		setRequest("GachaV2DataList", true);
		// The cached list is set to null before sending, so code reading gachaDataList sees null
		// until the reply arrives.
		Singleton<UserStatus>.GetInstance().gachaDataList = null;
		Dorbetor.Log.i(this.name+": Request GachaV2DataList");

		Hashtable sendHash = new Hashtable();
		string strMethod = "gachanew/get_gacha_list";

		if(!isNoHost)
		{
			connectStd<List<GachaData>>(
				strMethod,
				sendHash,
				_isLogin, 
				delegate (List<GachaData> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) {
					if(!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// Tab names are cleared before the loop, so names from an earlier list do
						// not carry over into this one.
						Singleton<UserStatus>.GetInstance().ClearGachaTabName();	// ガチャ名を持たないマスター（4.3.3時点ではサーチガチャ）でS/Aを表示させるために、一旦綺麗にしておく.

						foreach(GachaData it in _datas){
							if( it!=null ){
								// InitParam runs on each non-null entry before it is stored; null
								// entries are skipped but stay in the stored list.
								it.InitParam();
								string name = string.Empty;
								// ガチャTabTypeで他ガチャ終了時名が入っていなければ、個別のガチャ名を入れる.
								if (!Singleton<UserStatus>.GetInstance().GetGachaTabName(it.GachaTabType, ref name) && !string.IsNullOrEmpty(it.tabName)){
									Singleton<UserStatus>.GetInstance().SetGachaTabName(it.GachaTabType, it.tabName); 
								}
							}
						}
						// The list is stored only after every entry has been initialized and the
						// tab names have been built.
						Singleton<UserStatus>.GetInstance().gachaDataList = _datas;
						setRequest("GachaV2DataList", false);
					}
				},
				(int)APIWebClient.DEFAULT_TIMEOUT*4);
		}
		else
		{
			List<GachaData> list = new List<GachaData>();
			// Offline, the list gets four default-constructed GachaData entries, so gachaDataList
			// is not left null.
			for(int cnt = 0; cnt < 4; cnt++)
			{
				GachaData gachaData = new GachaData();
				list.Add( gachaData );
			}

			Singleton<UserStatus>.GetInstance().gachaDataList = list;
			setRequest("GachaV2DataList", false);
		}
	}

} // RequestManager
