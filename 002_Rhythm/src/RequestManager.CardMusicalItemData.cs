/*
 * Fetches friend, theatre-visitor, card, card-pictorial, musical, ranking, event-battle, item,
 * gift and deck data for the RequestManager singleton, and stores each result on the shared
 * UserStatus singleton. Each public request follows the same pattern. setRequest marks a named
 * request as pending, and the target field is often cleared. A Hashtable of parameters is then
 * sent through connectStd to a server method path, and the callback stores the reply and marks the
 * request finished with the same name. When isNoHost is set, no connection is made: dummy data is
 * built locally and stored, with the same pending and finished calls. Several requests return
 * early when their UserStatus field is already filled and _isForce is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;

public partial class RequestManager : MonoSingleton<RequestManager>
{
	//フレンド取得API
	public void RequestFindAutoFriends(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The three friend searches all write findFriends, so the response stored last is the one
		// readers see. Clearing it to null first lets readers tell that no result for this search
		// has arrived yet.
		setRequest ("FindAutoFriends", true);
		Singleton<UserStatus>.GetInstance().findFriends = null;

		Log.i ( this.name + ": Request FindAutoFriends");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		// This endpoint is called with an empty parameter table.
		_strMethod   = "friend_data/find_auto_friend_list";
		if (!isNoHost)
		{
			// The type argument fixes the type of the data handed to the callback along with the
			// error, HTTP code and reconnector. The trailing number is passed through to
			// connectStd as given.
			connectStd<List<PlayerData.Friend> >(_strMethod, _SendData, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                       {
				// When GetErrorResponce returns true, the callback stops here. findFriends then
				// stays null, and this method never marks FindAutoFriends as finished.
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().findFriends = _datas;
				
				setRequest ("FindAutoFriends", false);
			}, 15);
		}
		else
		{
			List<PlayerData.Friend> _dumFriend = new List<PlayerData.Friend>();
			// The no-host list holds twenty dummy friends, built by GetDummyFriend for numbers 1
			// through 20 inclusive.
			for(int i = 1; i <=20; i++)
			{
				PlayerData.Friend _friend = this.GetDummyFriend(i);
				
				_dumFriend.Add(_friend);
			}
			
			Singleton<UserStatus>.GetInstance().findFriends = _dumFriend;
			setRequest ("FindAutoFriends", false);
		}
	}
	//フレンド取得API
	public void RequestFindFriendsByName(string _name, int _page=0, int _limit=20, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest ("FindFriendsByName", true);
		Singleton<UserStatus>.GetInstance().findFriends = null;
		
		Log.i ( this.name + ": Request FindFriendsByName");
		
		Hashtable _SendData = new Hashtable ();
		// With the defaults, a call for "abc" sends name "abc", page 0 and limit 20.
		_SendData.Add ("name", _name);
		_SendData.Add ("page", _page);
		_SendData.Add ("limit",_limit);
		string             _strMethod;
		
		_strMethod   = "friend_data/find_friend_list_by_name";
		if (!isNoHost)
		{
			connectStd<List<PlayerData.Friend> >(_strMethod, _SendData, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().findFriends = _datas;
				
				setRequest ("FindFriendsByName", false);
			}, 15);
		}
		else
		{
			List<PlayerData.Friend> _dumFriend = new List<PlayerData.Friend>();
			for(int i= 1; i <=20; i++)
			{
				PlayerData.Friend _friend = this.GetDummyFriend(i);
				
				_dumFriend.Add(_friend);
			}
			
			Singleton<UserStatus>.GetInstance().findFriends = _dumFriend;
			setRequest ("FindFriendsByName", false);
		}
	}
	
	//フレンド取得API
	public void RequestFindFriendByPublicId(string _publicId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest ("FindFriendByPublicId", true);
		Singleton<UserStatus>.GetInstance().findFriends = null;
		
		Log.i ( this.name + ": Request FindFriendByPublicId");
		
		Hashtable _SendData = new Hashtable ();
		// The public id is sent unchanged under the public_id key. The reply is a list in the same
		// format as the other friend searches.
		_SendData.Add ("public_id",_publicId);
		string             _strMethod;
		
		_strMethod   = "friend_data/find_friend_list_by_public_id";
		if (!isNoHost)
		{
			connectStd<List<PlayerData.Friend> >(_strMethod, _SendData, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().findFriends = _datas;
				
				setRequest ("FindFriendByPublicId", false);
			}, 15);
		}
		else
		{
			List<PlayerData.Friend> _dumFriend = new List<PlayerData.Friend>();
			for(int i= 1; i <=20; i++)
			{
				PlayerData.Friend _friend = this.GetDummyFriend(i);
				
				_dumFriend.Add(_friend);
			}
			
			Singleton<UserStatus>.GetInstance().findFriends = _dumFriend;
			setRequest ("FindFriendByPublicId", false);
		}
	}

	//シアターフレンドの閲覧者リストを取得
	public void RequestGetTheatreVisitorList ( int _searchUid = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Unlike the friend searches, neither visitor list is cleared here, so the previous list
		// stays readable while this request is pending.
		setRequest ("GetTheatreVisitorList", true);
		
		Log.i ( this.name + ": Request GetTheatreVisitorList");
		
		Hashtable _SendData = new Hashtable ();
		// The same _searchUid is captured by the callback below to choose which UserStatus field
		// receives the list.
		_SendData.Add ("search_uid", _searchUid);
		
		string             _strMethod;
		
		_strMethod   = "theatre_friend/get_visitor_list";
		if (!isNoHost)
		{
			connectStd<List<PlayerData.Friend> >(_strMethod, _SendData, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				//ユーザ情報 : プレイヤーの場合は0が送られて来る
				if( _searchUid == 0)
				{
					Singleton<UserStatus>.GetInstance().playerTheatreVisitor = _datas;
				}
				//ユーザ情報 : 他人の場合
				else
				{
					Singleton<UserStatus>.GetInstance().otherTheatreVisitor = _datas;
				}
				setRequest ("GetTheatreVisitorList", false);
			}, 15);
		}
		else
		{
			List<PlayerData.Friend> _dumFriend = new List<PlayerData.Friend>();
			for(int i= 1; i <=20; i++)
			{
				PlayerData.Friend _friend = this.GetDummyFriend(i);
				
				_dumFriend.Add(_friend);
			}
			//ユーザ情報 : プレイヤーの場合は0が送られて来る
			if(_searchUid == 0)
			{
				Singleton<UserStatus>.GetInstance().playerTheatreVisitor = _dumFriend;
			}
			//ユーザ情報 : 他人の場合
			else
			{
				Singleton<UserStatus>.GetInstance().otherTheatreVisitor = _dumFriend;
			}
			setRequest ("GetTheatreVisitorList", false);
		}
	}

	public void RequestCardList ( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// With cardStock already filled and _isForce false, the call returns without touching any
		// request flag, so no CardList request is started.
		if (!_isForce && Singleton<UserStatus>.GetInstance().cardStock != null) {
						return;
		}
		
		// Nulling cardStock first means a forced refresh exposes no stale cards until the reply is
		// stored.
		Singleton<UserStatus>.GetInstance().cardStock = null;
		
		// Paging always starts at index 0, which is sent as the only parameter.
		RequestCardListOffset (0, _isUseCw, _isLogin);
		
	}
	
	/// <summary>
	/// Sends the given index under the "index" key and stores whatever list the server returns.
	/// </summary>
	private void RequestCardListOffset ( int _index = 0, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest ("CardList", true);
		
		Log.i ( this.name + ": Request CardList");
		
		Hashtable _SendData = new Hashtable ();
		_SendData.Add ("index", _index);
		
		string             _strMethod;
		
		_strMethod   = "card_data/get_card_list";
		if (!isNoHost)
		{
			connectStd<List<CardData> >(_strMethod, _SendData, _isLogin, (List<CardData> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				// The received list replaces cardStock as a whole; it is not appended to an
				// existing list.
				Singleton<UserStatus>.GetInstance().cardStock = _datas;
				
				setRequest ("CardList", false);
				
			}, 60);
		}
		else
		{
			List<CardData> _dumCards = new List<CardData>();
			// The no-host stock is twenty cards, each from CardData.getTestData(0).
			for(int i= 0; i <20;i++)
			{
				_dumCards.Add(CardData.getTestData(0));
			}
			Singleton<UserStatus>.GetInstance().cardStock = _dumCards;
			
			setRequest ("CardList", false);
		}

	}
	
	//カード図鑑API
	public void RequestCardPictorial(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The guard checks the table, not the list. The no-host branch fills only the table, so
		// after it runs, later unforced calls return here while cardPictorialList stays null.
		if (!_isForce && Singleton<UserStatus>.GetInstance().cardPictorialTable != null) {
			return;
		}
		
		setRequest ("CardPictorial", true);
		Singleton<UserStatus>.GetInstance().cardPictorialList = null;
		Singleton<UserStatus>.GetInstance().cardPictorialTable = null;
		
		Log.i ( this.name + ": Request CardPictorial");
		
		Hashtable _SendData = new Hashtable ();

		string             _strMethod;
		
		_strMethod   = "card_data/pictorial_data";
		if (!isNoHost)
		{
			connectStd<List<CardData.Pictorial>>(_strMethod, _SendData, _isLogin, (List<CardData.Pictorial> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				//扱いやすいように一時Mapを作っておく
				Hashtable pictTable = new Hashtable();
				// pictTable maps each nonzero card_mst_id to its pictorial entry, and entries with
				// id 0 are skipped. Hashtable.Add throws ArgumentException if two received entries
				// share the same nonzero id.
				foreach(CardData.Pictorial _data in _datas)
				{
					int mstId = _data.card_mst_id;
					
					if(mstId == 0)
					{
						continue;
					}
					
					pictTable.Add(mstId, _data);
				}
				
				//UserData上で扱いやすいようCardDataに変換
				Singleton<UserStatus>.GetInstance().cardPictorialList = new List<CardData>();
				// The list and the table are rebuilt together, so both hold the same CardData
				// objects.
				Singleton<UserStatus>.GetInstance().cardPictorialTable = new Hashtable();
				
				// The loop walks the master table rather than the server list, so every master
				// card gets an entry. For example, with master ids 10 and 11 and a reply covering
				// only 10, card 11 is built with a null pictorial. Hashtable enumeration order is
				// unspecified, so the list is not sorted by id.
				Hashtable masterTable = Singleton<MasterStatus>.GetInstance().GetCardMstList;
				foreach (DictionaryEntry data in masterTable)
				{
					MasterData.CardMst mst = (MasterData.CardMst) data.Value;
					int mstId = mst.card_mst_id;
					
					CardData.Pictorial picDat = pictTable.ContainsKey(mstId) ? (CardData.Pictorial)pictTable[mstId] : null;
					
					CardData cardData = new CardData(mst, picDat, null);
					
					Singleton<UserStatus>.GetInstance().cardPictorialList.Add(cardData);
					
					// Hashtable.Add throws if two master entries carry the same card_mst_id, which
					// would leave the request unfinished.
					Singleton<UserStatus>.GetInstance().cardPictorialTable.Add(mstId, cardData);
				}
				
				setRequest ("CardPictorial", false);
			}, 60);
		}
		else
		{
			// No-host mode stores only an empty table; cardPictorialList remains null from the
			// reset above.
			Singleton<UserStatus>.GetInstance().cardPictorialTable = new Hashtable();
			setRequest ("CardPictorial", false);
		}
	}
	
	//音楽ゲーム情報取得API
	public void RequestMusicalList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest ("MusicalList", true);
		
		// The list is cleared on every call because this request has no cache guard.
		Singleton<UserStatus>.GetInstance().musicalGameDataList = null;
		
		Log.i ( this.name + ": Request MusicalList");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		_strMethod   = "musical/get_musical_list";
		if (!isNoHost)
		{	
			// The reply is read as a whole UserStatus object, but only its musicalGameDataList is
			// copied onto the singleton.
			connectStd<UserStatus>(_strMethod, _SendData, _isLogin, (UserStatus _dat, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                       {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				Singleton<UserStatus>.GetInstance().musicalGameDataList = _dat.musicalGameDataList;
				
				setRequest ("MusicalList", false);
			}, 60);
		}
		else
		{
			// No-host setup is delegated entirely to SelMusicalManager.SettingMusicalByNohost
			// before the request is marked finished.
			Rhythm.SelMusicalManager.SettingMusicalByNohost();
			setRequest("MusicalList", false);
		}
	}
	
	
	//音楽ゲーム情報取得API
	public void RequestMusicalRankingList(int _manager_id, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest ("MusicalRankingList", true);
		
		// Only the main ranking list is cleared. friendRankingDataList and rankingData keep their
		// earlier values until a non-null reply replaces them.
		Singleton<UserStatus>.GetInstance().musicalRankingDataList = null;
		
		Log.i ( this.name + ": Request MusicalRankingList");
		
		Hashtable _SendData = new Hashtable ();
		// The manager id is sent under ranking_manager_id and selects which ranking the reply
		// describes.
		_SendData.Add ("ranking_manager_id", _manager_id);
		
		string             _strMethod;
		
		_strMethod   = "musical/get_ranking_data";
		if (!isNoHost)
		{	
			connectStd<MusicalRankingList>(_strMethod, _SendData, _isLogin, (MusicalRankingList _dat, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                               {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				// A null reply without an error still finishes the request, leaving
				// musicalRankingDataList null and the other two ranking fields unchanged.
				if(_dat != null)
				{
					Singleton<UserStatus>.GetInstance().musicalRankingDataList = _dat.rankingList;
	
					Singleton<UserStatus>.GetInstance().friendRankingDataList = _dat.rankingFriendData;

					Singleton<UserStatus>.GetInstance().rankingData = _dat.rankingData;
				}
				setRequest ("MusicalRankingList", false);
			}, 60);
		}
		else
		{
			// This uses the same no-host call as RequestMusicalList, and no ranking field is set
			// here.
			Rhythm.SelMusicalManager.SettingMusicalByNohost();
			
			setRequest("MusicalRankingList", false);
		}
	}
	
	
	//フレンドキャラ取得API
	public void RequestFindFriendActorList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The cached friend-actor list is reused unless _isForce is true.
		if (!_isForce && Singleton<UserStatus>.GetInstance().musicalFriendActorList != null) {
			return;
		}
		
		setRequest ("FindFriendActorList", true);
		Singleton<UserStatus>.GetInstance().musicalFriendActorList = null;
		
		Log.i ( this.name + ": Request FindFriendActorList");
		
		Hashtable _SendData = new Hashtable ();
		
		string             _strMethod;
		
		_strMethod   = "musical/find_friend_actor_list";
		if (!isNoHost)
		{
			connectStd<List<PlayerData.Friend> >(_strMethod, _SendData, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().musicalFriendActorList = _datas;
				
				//フレンドがリーダーにしているキャラカードのデータを取得
				foreach(PlayerData.Friend _friendData in Singleton<UserStatus>.GetInstance().musicalFriendActorList)
				{
					// The loop walks the list object just assigned, so the upgraded cards appear
					// in musicalFriendActorList itself. Friends without a leader card are left as
					// received.
					if(_friendData.leaderCardData != null)
					{
						// The received card's mstId selects the master entry. The new CardData is
						// built from that entry with the received card passed as its third
						// argument.
						MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_friendData.leaderCardData.mstId);
						if(cardMst != null)
						{
							_friendData.leaderCardData = new CardData(cardMst, null, _friendData.leaderCardData);
						}
						else
						{
							// With no master entry, the error is logged with the missing id, and
							// the received leaderCardData is kept as it is.
							Log.e("Error:RequestFindFriendActorList:有不存在的卡片靜態表:id:"+_friendData.leaderCardData.mstId);
						}
					}
				}
				setRequest ("FindFriendActorList", false);
			}, 15);
		}
		else
		{
			List<PlayerData.Friend> _dumFriend = new List<PlayerData.Friend>();
			for(int i= 1; i <=20; i++)
			{
				PlayerData.Friend _friend = this.GetDummyFriend(i);
				
				_dumFriend.Add(_friend);
			}
			
			Singleton<UserStatus>.GetInstance().musicalFriendActorList = _dumFriend;
			setRequest ("FindFriendActorList", false);
		}
	}
	
	//音楽ゲーム情報取得API
	public void RequestMusicalBattleUserList(int _musicalId = 0,int _rank = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest ("MusicalBattleUserList", true);
		
		Log.i ( this.name + ": Request MusicalBattleUserList");
		
		Hashtable _SendData = new Hashtable ();
		// Both values default to 0 and are sent as musical_id and rank.
		_SendData.Add("musical_id",_musicalId);
		_SendData.Add("rank",_rank);
		string             _strMethod;

		_strMethod   = "event_battle/get_battle_user_list";
		if (!isNoHost)
		{	
			connectStd<UserStatus>(_strMethod, _SendData, _isLogin, (UserStatus _dat, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                       {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				// The reply is read as a UserStatus, and only the matching musical id and the
				// opponent list are copied from it.
				Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId = _dat.musicalMatchingMusicalMstId;
				Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList = _dat.musicalMatchingUserInfoList;
				setRequest ("MusicalBattleUserList", false);
			}, 60);
		}
		else
		{
			// A fresh list is assigned before the dummies are added, so any earlier opponents are
			// dropped.
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList = new List<Rhythm.RhythmEventMatchingUserInfo>();
			
			// The no-host branch sets a fixed musical id and adds three dummy opponents from
			// GetDummy(1), GetDummy(2) and GetDummy(3).
			Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId = 100311;
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(1));
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(2));
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(3));
			setRequest ("MusicalBattleUserList", false);
		}
	}
	
	//音楽ゲーム情報取得API
	public void RequestUserEventCharacterList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest ("UserEventCharacterList", true);
		
		Log.i ( this.name + ": Request UserEventCharacterList");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		_strMethod   = "event_battle/get_char_vote_list";
		if (!isNoHost)
		{	
			connectStd<List<CharacterData>>(_strMethod, _SendData, _isLogin, (List<CharacterData> _dat, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				// The list is stored on playerState rather than directly on UserStatus.
				Singleton<UserStatus>.GetInstance().playerState.eventCharacterList = _dat;
				setRequest ("UserEventCharacterList", false);
			}, 60);
		}
		else
		{
			Singleton<UserStatus>.GetInstance().playerState.eventCharacterList = new List<CharacterData>();
			// The loop runs for i = 1 to 7, giving seven characters with eventPoint i × 100. For
			// example, character 3 gets 300 and character 7 gets 700.
			for(int i = 1;i < 8;i++)
			{
				CharacterData _charData = new CharacterData();
				_charData.characterId = i;
				_charData.eventPoint = i * 100;
				Singleton<UserStatus>.GetInstance().playerState.eventCharacterList.Add(_charData);
				
			}
			setRequest("UserEventCharacterList", false);
		}
	}
	
	//アイテムリスト取得 - Request ItemList
	//-------------------------------
	public void RequestItemList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The item stock is cached: an unforced call returns as soon as itemStock is non-null.
		if (!_isForce && Singleton<UserStatus>.GetInstance().itemStock != null) {
			return;
		}
		
		setRequest ("ItemStock", true);
		Singleton<UserStatus>.GetInstance().itemStock = null;
		
		Log.i ( this.name + ": Request ItemStock");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		_strMethod   = "item_data/get_list";
		if (!isNoHost)
		{
			connectStd<List<ItemData>>(_strMethod, _SendData, _isLogin, (List<ItemData> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().itemStock = _datas;
				
				setRequest ("ItemStock", false);
				
			}, 15);
		}
		else
		{
			// The no-host stock is ten hand-built items covering the JEWEL, HEAL, GACHA_TICKET,
			// POINT_UP and STAFF types. Items in one group have distinct mstIds; for example,
			// group 2001 holds ids 2001, 2002 and 2003 with value 100, 50 and 30.
			List<ItemData> _dumItems = new List<ItemData>();
			
			ItemData _dummy = new ItemData();
			_dummy.flavorText = "夢幻的石頭";
			_dummy.group = 1001;
			_dummy.mstId = 1001;
			_dummy.name = "夢石(付費)";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.JEWEL;
			_dummy.unit = "個";
			_dummy.value = 0;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "夢幻的石頭"; 
			_dummy.group = 1001;
			_dummy.mstId = 1002;
			_dummy.name = "夢石(免費)";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.JEWEL;
			_dummy.unit = "個";
			_dummy.value = 0;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "恢復全部AP";
			_dummy.group = 2001;
			_dummy.mstId = 2001;
			_dummy.name = "ＡＰ恢復藥（１００%）";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.HEAL;
			_dummy.unit = "個";
			_dummy.value = 100;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "恢復一半AP";
			_dummy.group = 2001;
			_dummy.mstId = 2002;
			_dummy.name = "ＡＰ恢復藥（５０％）";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.HEAL;
			_dummy.unit = "個";
			_dummy.value = 50;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "恢復少量AP";
			_dummy.group = 2001;
			_dummy.mstId = 2003;
			_dummy.name = "ＡＰ恢復藥（３０％）";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.HEAL;
			_dummy.unit = "個";
			_dummy.value = 30;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "抽轉蛋";
			_dummy.group = 3001;
			_dummy.mstId = 3001;
			_dummy.name = "轉蛋票券（固定）";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.GACHA_TICKET;
			_dummy.unit = "張";
			_dummy.value = 0;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "抽轉蛋";
			_dummy.group = 3001;
			_dummy.mstId = 3002;
			_dummy.name = "轉蛋票券（活動）";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.GACHA_TICKET;
			_dummy.unit = "張";
			_dummy.value = 0;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "獲得點數上升";
			_dummy.group = 4001;
			_dummy.mstId = 4001;
			_dummy.name = "活動ＰＴUP";
			_dummy.num = 10;
			_dummy.type = ItemData.TYPE.POINT_UP;
			_dummy.unit = "個";
			_dummy.value = 1;
			_dumItems.Add(_dummy);
			
			_dummy = new ItemData();
			_dummy.flavorText = "恢復所有探訪次數";
			_dummy.group = 5001;
			_dummy.mstId = 5001;
			_dummy.name = "工作證Ｓ";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.STAFF;
			_dummy.unit = "次";
			_dummy.value = 0;
			_dumItems.Add(_dummy);

			_dummy = new ItemData();
			_dummy.flavorText = "恢復單次探訪次數";
			_dummy.group = 5001;
			_dummy.mstId = 5002;
			_dummy.name = "工作證";
			_dummy.num = 1;
			_dummy.type = ItemData.TYPE.STAFF;
			_dummy.unit = "次";
			_dummy.value = 1;
			_dumItems.Add(_dummy);
			
			Singleton<UserStatus>.GetInstance().itemStock = _dumItems;
			setRequest ("ItemStock", false);
		}
	}
	
	//サービス：Update Backstage Status - Update Backstage Status
	//-------------------------------
	public void RequestUpdateBackstageStatus(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The request key is spelled "UpdateBackstageStatue" in the pending call, the finished
		// call and the log line alike. Anything checking this request must use that same string.
		setRequest ("UpdateBackstageStatue", true);
		// giftCharList is cleared on every call, because this request has no cache guard.
		Singleton<UserStatus>.GetInstance().giftCharList = null;
		
		Log.i ( this.name + ": Request UpdateBackstageStatue");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		_strMethod   = "backstage/update_backstage_status";
		if (!isNoHost)
		{
			connectStd<List<GiftData.GiftChar> >(_strMethod, _SendData, _isLogin, (List<GiftData.GiftChar> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                     {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().giftCharList = _datas;
				
				setRequest ("UpdateBackstageStatue", false);
				
			}, 15);
		}
		else
		{
			// No-host data is taken from the NoHostGiftCharData singleton's GetDataList.
			Singleton<UserStatus>.GetInstance().giftCharList = Singleton<NoHostGiftCharData>.GetInstance().GetDataList();
			setRequest ("UpdateBackstageStatue", false);
		}
	}


	//プレゼントアイテム一覧情報を取得
	//-------------------------------
	public void RequestGiftItemList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The gift list is cached: an unforced call returns as soon as giftItemList is non-null.
		if (!_isForce && Singleton<UserStatus>.GetInstance().giftItemList != null) {
			return;
		}
		
		setRequest ("GiftItemList", true);
		Singleton<UserStatus>.GetInstance().giftItemList = null;
		
		Log.i ( this.name + ": Request GiftItemList");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		_strMethod   = "backstage/get_present_list";
		if (!isNoHost)
		{
			connectStd<List<GiftData.GiftItem>>(_strMethod, _SendData, _isLogin, (List<GiftData.GiftItem> _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                  {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().giftItemList = _datas;
				
				setRequest ("GiftItemList", false);
				
			}, 15);
		}
		else
		{
			List<GiftData.GiftItem> _dumItems = new List<GiftData.GiftItem>();
			
			//プレゼントの検査用アイテム生成
			for(int i= 0; i < 30;i++)
			{
				// Thirty dummy gifts are built for i = 0 to 29, with every property derived from
				// i.
				GiftData.GiftItem _dummy = new GiftData.GiftItem();
				
				_dummy.uid = 0;
				_dummy.salable = true;
				_dummy.name = "美好的禮物" + i.ToString();
				// Index 0–9 gives open, non-newbie items priced 10 × i. Index 10–24 gives open
				// newbie items priced 300 × i, so i = 12 costs 3600. Index 25–29 gives locked
				// newbie items with unlockText set.
				if(i<10)
				{
					_dummy.price = 10 * i;
					
					_dummy.newbie = false;
					_dummy.isopen = true;
				}
				else if(i<25)
				{
					_dummy.price = 300 * i;
					
					_dummy.newbie = true;
					_dummy.isopen = true;
				}
				else
				{
					_dummy.price = 300 * i;
					
					_dummy.newbie = true;
					_dummy.isopen = false;
					
					_dummy.unlockText = "會因應某種條件解鎖！";
				}
				
				// Only the last dummy, index 29, is marked not salable.
				if (i == 29)
				{
					_dummy.salable = false;
				}

				// i % 3 cycles the stock id, icon and count. For example, i = 7 gives 7 % 3 = 1,
				// so num is 7 and stdId and iconType are 2001; i = 8 gives num 16 with 3001.
				if(i%3 == 0)
				{
					_dummy.num = 0;
					_dummy.stdId = 1001;
					_dummy.iconType = 1001;
				}
				else if(i%3 == 1)
				{
					_dummy.num = i;
					_dummy.stdId = 2001;
					_dummy.iconType = 2001;
				}
				else
				{
					_dummy.num = 2 * i;
					_dummy.stdId = 3001;
					_dummy.iconType = 3001;
				}

				// Tension rises from 10 for i = 0 to 300 for i = 29.
				_dummy.tension = (i+1) * 10;
				
				_dummy.favList = new List<GiftData.GiftItem.favData>();
				
				GiftData.GiftItem.favData _dummyFav = new GiftData.GiftItem.favData();
				GiftData.GiftItem.favData _dummyFav2= new GiftData.GiftItem.favData();
				
				// The first favourite alternates between charaID 1 and 2 by parity from i = 1 to
				// 19. For i 10–19, the second favourite takes the other id: i = 12 gives a first
				// charaID of 12 % 2 + 1 = 1 and a second of 13 % 2 + 1 = 2. Index 20–29 uses
				// charaID 9999, which is _GOOD below 25 and _GREAT from 25.
				if(i<1)
				{
					_dummyFav.charaID = 0;
					_dummyFav.type = GiftData.GiftItem.FAVTYPE._NORMAL;
					
					_dummyFav2.charaID = 0;
					_dummyFav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i<10)
				{
					_dummyFav.charaID = i%2+1;
					_dummyFav.type = GiftData.GiftItem.FAVTYPE._GOOD;
					
					_dummyFav2.charaID = 0;
					_dummyFav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i<20)
				{
					_dummyFav.charaID = i%2+1;
					_dummyFav.type = GiftData.GiftItem.FAVTYPE._GOOD;
					
					_dummyFav2.charaID = (i+1)%2+1;
					_dummyFav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i<25)
				{
					_dummyFav.charaID = 9999;
					_dummyFav.type = GiftData.GiftItem.FAVTYPE._GOOD;
					
					_dummyFav2.charaID = 0;
					_dummyFav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else
				{
					_dummyFav.charaID = 9999;
					_dummyFav.type = GiftData.GiftItem.FAVTYPE._GREAT;
					
					_dummyFav2.charaID = 0;
					_dummyFav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				_dummy.favList.Add(_dummyFav);
				_dummy.favList.Add(_dummyFav2);
				
				//送り手情報を追加
				_dummy.sendCharaIDs = new List<int>();
				// The integer form of Random.Range excludes its maximum, so each draw is -1, 0, 1
				// or 2. Only 1 or 2 is kept, and a second id is added only when it differs from
				// the first, giving zero, one or two distinct senders.
				int _dum = UnityEngine.Random.Range(-1,3);
				if ( _dum > 0 ) _dummy.sendCharaIDs.Add( _dum);
				int _dum2 = UnityEngine.Random.Range(-1,3);
				if( _dum2 > 0 && _dum != _dum2) _dummy.sendCharaIDs.Add(_dum2);
				
				_dumItems.Add(_dummy);
			}
			
			Singleton<UserStatus>.GetInstance().giftItemList = _dumItems;
			setRequest ("GiftItemList", false);
		}
	}
	
	
	//プレゼントアイテムが新規獲得アイテムがあるかを調査する機能
	//-------------------------------
	public void RequestIsNewItem(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
	{
		// _isForce defaults to true here. Passing false returns at once, leaving isNewGiftItem and
		// the request flags untouched.
		if (!_isForce) {
			return;
		}
		
		setRequest ("IsNewGiftItem", true);
		// The flag is reset to false before asking, so it reads false until a successful reply
		// arrives.
		Singleton<UserStatus>.GetInstance().isNewGiftItem = false;
		
		Log.i ( this.name + ": Request IsNewGiftItem");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		_strMethod   = "backstage/is_new_present";
		if (!isNoHost)
		{
			// The reply is a bare bool that replaces isNewGiftItem directly.
			connectStd<bool>(_strMethod, _SendData, _isLogin, (bool _datas, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                    {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().isNewGiftItem = _datas;
				
				setRequest ("IsNewGiftItem", false);
				
			}, 15);
		}
		else
		{
			// No-host mode always reports no new gift.
			Singleton<UserStatus>.GetInstance().isNewGiftItem = false;
			setRequest ("IsNewGiftItem", false);
		}
	}
	
	//デッキリスト取得 - Request DeckList
	//-------------------------------
	public void RequestGetDeckList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The deck list is cached: an unforced call returns as soon as playerDecks is non-null.
		if (!_isForce && Singleton<UserStatus>.GetInstance().playerDecks != null) {
			return;
		}
		
		setRequest ("CardDeckList", true);
		Singleton<UserStatus>.GetInstance().playerDecks = null;
		
		Log.i ( this.name + ": Request CardDeckList");
		
		Hashtable _SendData = new Hashtable ();
		string             _strMethod;
		
		_strMethod   = "card_deck/get_deck_list";
		if (!isNoHost)
		{			
			connectStd<List<DeckData>>(_strMethod, _SendData, _isLogin, (List<DeckData> _dat, ErrorResponse _err, int _httpcode,Reconnector _recon) =>
			                                {
				if(GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
				{
					return;
				}
				
				Singleton<UserStatus>.GetInstance().playerDecks = _dat;
				
				setRequest ("CardDeckList", false);
			}, 15);
		}
		else
		{
			List<DeckData> _dum;
			_dum = new List<DeckData>();

			// Seven test decks are built from getTestData(0) through getTestData(6).
			for(int i=0; i <7; i++)
			{
				_dum.Add(DeckData.getTestData(i));
	
				// Deck index 3 is the one dummy deck marked MAIN.
				if(i==3)
				{
					_dum[i].mainFlg = DeckData.TYPE.MAIN;
				}
				
				// Every slot of deck index 4 has its cardDataId set to 0.
				if(i==4)
				{
					foreach(DeckData.DeckDetail _dat in _dum[i].cardList)
					{
						_dat.cardDataId = 0;
					}
				}
			}
			
			Singleton<UserStatus>.GetInstance().playerDecks = _dum;
			setRequest ("CardDeckList", false);
		}
	}
	

}
