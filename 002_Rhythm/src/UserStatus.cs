/*
 * Holds the client's copy of the signed-in player's data from the server (profile, items, cards,
 * decks, gifts, gacha, theatre avatars, musicals, bingo cards) as one shared instance reached
 * through the Singleton base. Helpers look up, count, upsert or patch these collections in place,
 * so the UI can reflect a grant or a spend without a full reload. When a change can't be rebuilt
 * locally, AddPlayerAsset asks RequestManager to fetch the list again instead. Many helpers index
 * their collection without a null check, so the matching field must be assigned before they run.
 * Item changes raise a read-once flag that ItemListHasChanged hands to one reader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Ralnezo.CmnAccount;
using static Tellarel.TellarelAccount;

/// <summary>
/// Callers reach this through Singleton&lt;UserStatus&gt;.GetInstance(), as GetVacantPresentBox
/// does itself, so every screen reads and mutates the same fields.
/// </summary>
public class UserStatus : Singleton<UserStatus>
{
	public string tellarelSession = string.Empty;

    public Account tellarelAccount;
    public LoginKey lKey;
    public SessionKey sKey;
    public bool isApiFinish;
    public PlayerData.State playerState;
    public PlayerData.BadgeInfo badgeInfo;
    public PlayerData.Basic playerBasic;
    public PlayerData.LoginBonusData loginBonus;
    public PlayerData.Avatar playerAvatar;
    public List<PlayerData.Friend> playerFriends;
    public List<PlayerData.Friend> playerGhosts;
    public List<PlayerData.Friend> findFriends;
    public List<PlayerData.Friend> playerRequestFriends;
    public List<PlayerData.Friend> playerAcceptFriends;
    public PlayerData.Detail playerDetail;
    public List<PlayerData.BannerInfo> bannerList;
    public OrderData.TakeOverPassword playerTakeOver;
    public List<int> agreeDataList;

    public HomeSceneConnection homeSceneConnection;
    /// <summary>
    /// Plain set of bool fields named after data sets held on UserStatus; each starts false when an
    /// instance is constructed, and nothing in this class sets them.
    /// </summary>
    public class HomeSceneConnection
    {
        public bool playerBasic;
        public bool playerState;
        public bool characterList;
        public bool sdCommercialDataList;
        public bool commercialStroryData;
        public bool playerAcceptFriends;
        public bool bingoCardInfoList;
        public bool rewardQuestData;
        public bool characterTalk;
        public bool badgeInfo;
        public bool loginBonus;
    }

    public TheatreSceneConnection theatreSceneConnection;
    /// <summary>
    /// Same kind of flag bag as HomeSceneConnection, with one bool per theatre data set; all start
    /// false.
    /// </summary>
    public class TheatreSceneConnection
    {
        public bool playerBasic;
        public bool playerState;
        public bool characterList;
        public bool badgeInfo;
        public bool stageList;
        public bool floorList;
        public bool wallList;
        public bool chairList;
        public bool interiorList;
        public bool theatreDeck;
        public bool visitorList;
        public bool characterTalk;
        public bool playerFriends;
        public bool isNewAvatar;
        public bool cheerStampAssetList;
        public bool cheerStampList;
        public bool giftCharList;
    }
    public List<PlayerData.Friend> playerTheatreVisitor;
    public List<PlayerData.Friend> otherTheatreVisitor;
    public List<CheerStampData> cheerStampList;
    public List<CheerStampAssetData> cheerStampAssetList;

    // schedule list (the official notices; none until the server sends some)
    public List<ScheduleData> scheduleList = new List<ScheduleData>();

    // saved card, which has been summoned
    public List<CardData> cardStock;

    // purchase list
    public ArrayList purchaseCommercialList;

    /// <summary>
    /// Item holdings. UpdateItemList and RemoveItem match entries on mstId, and the count helpers
    /// sum every entry with that mstId or type.
    /// </summary>
    public List<ItemData> itemStock;
    /// <summary>
    /// Each deck holds slots whose cardDataId points at a card in cardStock; the deck helpers below
    /// treat an id of 0 as an empty slot.
    /// </summary>
    public List<DeckData> playerDecks;

    public List<CardData> cardPictorialList;
    /// <summary>
    /// Keyed by the card's int mstId, with a CardData whose totalNum counts how many times that
    /// card has been obtained (see AddCardPictorial).
    /// </summary>
    public Hashtable cardPictorialTable;

    // present box list
    public List<GiftData.GiftChar> giftCharList;
    public List<GiftData.GiftItem> giftItemList;
    public GiftData.GiftResult giftResult;
    /// <summary>
    /// Count used by GetVacantPresentBox; it is kept apart from presentBoxList, and
    /// RemovePresentBox does not change it.
    /// </summary>
    public int presentBoxListNum;
    public List<PresentBoxData> presentBoxList;
    public List<PresentBoxData> presentBoxLog;

    // bingo card list
    public List<BingoCardData> bingoCardDataList = new List<BingoCardData>();

    #region savedata

    /// <summary>
    /// Returns 0 rather than throwing while cardStock is not yet loaded.
    /// </summary>
    public int CardStockNum
    {
        get
        {
            return (cardStock != null ? cardStock.Count : 0);
        }
    }

    /// <summary>
    /// Adds num over all matching entries, e.g. entries of mstId 5 with num 3 and 2 give 5; returns
    /// 0 when no stock is loaded or nothing matches.
    /// </summary>
    public int GetItemStockNumByMstId( int mstId )
    {
        if (itemStock == null)
        {
            return 0;
        }

        int totalNum = 0;

        foreach( ItemData itemData in itemStock )
        {
            if (itemData.mstId == mstId)
            {
                totalNum += itemData.num;
            }
        }

        return totalNum;
    }

    /// <summary>
    /// Same summing as GetItemStockNumByMstId, grouped by item type instead of master id.
    /// </summary>
    public int GetItemStockNumByType(ItemData.TYPE type)
    {
        if (itemStock == null)
        {
            return 0;
        }

        int totalNum = 0;

        foreach(ItemData itemData in itemStock)
        {
            if (itemData.type == type)
            {
                totalNum += itemData.num;
            }
        }
        return totalNum;
    }

    /// <summary>
    /// カードリスト削除：デッキから削除
    /// </summary>
    /// <param name="_cardIdList"></param>
    public void RemoveDeckDetailCards(List<ulong> _cardIdList)
    {
        // With no decks or no id list there is nothing to clear.
        if (playerDecks == null || _cardIdList == null) {
            return;
        }

        // Each deck and each slot is checked against every id, so the cost is decks × slots × ids;
        // a card sitting in several decks is cleared from all of them.
        for (int deckIndex = 0; deckIndex < playerDecks.Count; deckIndex++) {
            DeckData deckData = playerDecks[ deckIndex ];
            if (null == deckData || null == deckData.cardList) {
                continue;
            } // if

            for (int cardIndex = 0; cardIndex < deckData.cardList.Count; cardIndex++) {
                ulong cardId = deckData.cardList[ cardIndex ].cardDataId;
                // Empty slots are skipped, so passing 0 in the id list never matters.
                if (0 == cardId) continue;

                for (int cardIdIndex = 0; cardIdIndex < _cardIdList.Count; cardIdIndex++) {
                    if (cardId == _cardIdList[ cardIdIndex ]) {
                        // The slot is zeroed rather than removed, so deck length and slot
                        // positions stay put; e.g. slots [5, 7, 0] with ids [7] become [5, 0, 0].
                        playerDecks[ deckIndex ].cardList[ cardIndex ].cardDataId = 0;
                    }
                } // for

            } // for

        } // for

    }

    /// <summary>
    /// デッキに入れられているものだけ
    /// </summary>
    /// <returns></returns>
    public Hashtable GetCardDataIdListByDeckIn()
    {
        // Hashtable used as a set: keys are the boxed ulong cardDataIds and every value is 0.
        // Lookups must pass a ulong, since a boxed int 5 does not equal a boxed ulong 5.
        Hashtable table = new Hashtable();
        if (playerDecks == null) {
            return table;
        }
        for (int vi = 0; vi < playerDecks.Count; vi++) {
            DeckData deckData = playerDecks[vi];
            // Unlike the other deck helpers, this loop does not skip null decks or null cardLists,
            // so every deck must have a cardList. Empty slots are added too, under key 0.
            for (int ci = 0; ci < deckData.cardList.Count; ci++) {
                DeckData.DeckDetail deckDetail = deckData.cardList[ci];
                // Hashtable.Add throws on an existing key, so the check keeps a card used in two
                // decks, or several empty slots, from breaking the loop.
                if( table.ContainsKey( deckDetail.cardDataId ) ) continue;
                table.Add( deckDetail.cardDataId, 0 );
            } // for

        } // for
        return table;
    }

    public void ChangeDeckDetailCard(ulong _beforeCardId, ulong _afterCardId)
    {
        if (playerDecks == null) return;
        // Refusing 0 on either side means this method can only swap one real card for another; it
        // never fills or empties a slot.
        if (_beforeCardId == 0 || _afterCardId == 0) return;

        for (int deckIndex = 0; deckIndex < playerDecks.Count; deckIndex++) {
            DeckData deckData = playerDecks[ deckIndex ];
            if (null == deckData || null == deckData.cardList) {
                continue;
            } // if

            for (int cardIndex = 0; cardIndex < deckData.cardList.Count; cardIndex++) {
                ulong cardId = deckData.cardList[ cardIndex ].cardDataId;
                if (0 == cardId) continue;

                // Only the first matching slot in each deck is changed before the break, but the
                // outer loop still moves on to every other deck.
                if (cardId == _beforeCardId ) {
                    playerDecks[ deckIndex].cardList[ cardIndex ].cardDataId = _afterCardId;
                    break;
                }
            } // for

        } // for

    }

    public bool IsAlreadyObtainedCard( int _cardMstId )
    {
        // Needs cardPictorialTable to be assigned; the int key must match the int mstId used by
        // AddCardPictorial.
        if (!cardPictorialTable.ContainsKey(_cardMstId)) {
            return false;
        }

        CardData cardData = (CardData)cardPictorialTable[_cardMstId];
        // A card counts as obtained only if its stored totalNum is above zero.
        return cardData.totalNum > 0;
    }

    public CardData GetCardPictorial(int _cardMstId)
    {
        if (!cardPictorialTable.ContainsKey(_cardMstId)) {
            // Returns null for a card never added; otherwise it returns the stored object itself,
            // so changes to it change the table.
            return null;
        }

        CardData cardData = (CardData)cardPictorialTable[_cardMstId];
        return cardData;
    }

    public void AddCardPictorial(CardData _data)
    {
        // Unlike IsAlreadyObtainedCard and GetCardPictorial, this method logs and returns instead
        // of throwing when the table is not loaded.
        if (cardPictorialTable == null) {
            Debug.LogError("Error:cardPictorialTable is null @ AddCardPictorial");
            return;
        }

        int id = _data.mstId;

        // For a known mstId, only the stored entry's totalNum goes up. The entry that goes back
        // into the table is the stored one, so fields of the later _data are not kept. Adding
        // mstId 12 twice leaves the first object with totalNum 2.
        if (cardPictorialTable.ContainsKey(id)) {
            CardData cardData = (CardData)cardPictorialTable[id];
            cardPictorialTable.Remove(id);   // replace with new card
            cardData.totalNum++;
            cardPictorialTable.Add(id, cardData);
        }
        else {
            // A first sighting stores the caller's own object and sets its totalNum to 1,
            // overwriting whatever count it carried.
            _data.totalNum = 1;
            cardPictorialTable.Add(_data.mstId, _data);
        }
    }

    public void UpdateGiftItemList(GiftData.GiftItem _giftData, int quantity)
    {
        // Zero or negative quantities are ignored, so this never lowers a gift count.
        if (_giftData == null || quantity <= 0) {
            return;
        }

        Debug.Log("UpdateGiftItemList "+ _giftData.stdId + " quantity(" + quantity + ")");

        // Matches on stdId. An existing entry has quantity added, e.g. num 2 plus 3 gives 5, and
        // the shared change flag is raised. Needs giftItemList to be assigned.
        for (int i = 0, size = giftItemList.Count; i < size; i++) {
            if (_giftData.stdId == giftItemList[i].stdId) {
                Debug.Log("already in the list, do nothing");
                giftItemList[i].num += quantity;
                mItemListHasChanged = true;
                return;
            }
        }

        Debug.Log( _giftData.name + " added to the list, iniNum is " + _giftData.num);
        // A new gift is appended with its own num; quantity is not applied to it, and the change
        // flag is not raised on this path.
        giftItemList.Add(_giftData);
        Debug.Log("item List count: " + giftItemList.Count);
    }

    public int GetVacantCardStock()
    {
        if (cardStock == null) {
            return 0;
        }
        // Free card slots are the player's card cap minus cards held, e.g. 200 − 195 = 5. The
        // result goes negative if the stock is over the cap, and it is 0 while no stock is loaded.
        return playerState.getCardMax() - cardStock.Count;
    }

    public CardData GetCardData(ulong _card_data_id)
    {
        if (cardStock == null)
        {
            return null;
        }

        // Linear scan on dataId; the first match wins, and null comes back when the id is absent
        // or the stock is not loaded.
        for (int i = 0, count = cardStock.Count; i < count; i++)
        {
            if (cardStock[i].dataId == _card_data_id)
            {
                return cardStock[i];
            }
        }

        return null;
    }

    public void RemoveCards(List<CardData> cardDatas)
    {
        if (cardStock == null ||
            cardDatas == null)
        {
            return;
        }

        // Cards are matched on uid, and at most one stock entry is removed per requested card.
        for (int i = 0, iCount = cardDatas.Count; i < iCount; i++)
        {
            for (int j = 0, jCount = cardStock.Count; j < jCount; j++)
            {
                if(cardDatas[i].uid == cardStock[j].uid)
                {
                    cardStock.RemoveAt(j);
                    // The break is needed: RemoveAt shifts later items down while jCount was
                    // captured before the removal, so carrying on could index past the end.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same removal as the uid overload, matching on dataId instead; ids not in stock are skipped.
    /// </summary>
    public void RemoveCards(List<ulong> cardDataIds)
    {
        if (cardStock == null ||
            cardDataIds == null)
        {
            return;
        }

        for (int i = 0, iCount = cardDataIds.Count; i < iCount; i++)
        {
            for (int j = 0, jCount = cardStock.Count; j < jCount; j++)
            {
                if (cardDataIds[i] == cardStock[j].dataId)
                {
                    cardStock.RemoveAt(j);
                    break;
                }
            }
        }
    }

    public void AddCardData(CardData _newCardData)
    {
        // The stock is created on first use, so this is the one card helper that works before the
        // card list is loaded.
        if (cardStock == null)
        {
            cardStock = new List<CardData>();
        }

        MasterData.CardMst cardMast = Singleton<MasterStatus>.GetInstance().GetCardMst(_newCardData.mstId);

        // Cards whose mstId has no master row are logged and dropped instead of being stored
        // half-built.
        if (cardMast == null)
        {
            Dorbetor.Log.e("Error:RequestCardListOffset:有不存在的卡片靜態表:id:" + _newCardData.mstId);
            return;
        }

        // The stored object is this new CardData built from the master row and the incoming data,
        // not _newCardData itself.
        CardData cardData = new CardData(cardMast, null, _newCardData);
        for (int i = 0, count = cardStock.Count; i < count; i++)
        {
            // A card with the same dataId is replaced in place, keeping its position; otherwise
            // the card goes to the end of the list.
            if (cardStock[i].dataId == cardData.dataId)
            {
                cardStock[i] = cardData;
                return;
            }
        }

        cardStock.Add(cardData);
    }

    public void RemovePresentBox(List<ulong> _presentIds)
    {
        if (presentBoxList == null ||
            _presentIds == null)
        {
            return;
        }

        // Present ids are matched on id and removed at most once each; the break guards the
        // captured jCount after RemoveAt, as in RemoveCards.
        for (int i = 0, iCount = _presentIds.Count; i < iCount; i++)
        {
            for (int j = 0, jCount = presentBoxList.Count; j < jCount; j++)
            {
                if (_presentIds[i] == presentBoxList[j].id )
                {
                    presentBoxList.RemoveAt(j);
                    break;
                }
            }
        }
    }

    public int GetVacantPresentBox()
    {
        // Needs playerBasic, playerState and a matching master row: the time from playerBasic and
        // the system id from playerState pick the UserDataSystem row in force now.
        int now = playerBasic.now();
        int userDataSystemID = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
        MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, userDataSystemID);
        // Free present slots are the row's limit minus presentBoxListNum, e.g. 100 − 93 = 7.
        return userDataSystem.present_limit - presentBoxListNum;
    }

    /// <summary>
    /// Set by UpdateItemList, RemoveItem and UpdateGiftItemList when an existing entry changes, and
    /// cleared only by the ItemListHasChanged getter.
    /// </summary>
    private bool mItemListHasChanged;

    public bool ItemListHasChanged
    {
        get
        {
            // Reading clears the flag, so two reads in a row after a change give true and then
            // false; only one reader sees each change.
            bool temp = mItemListHasChanged;
            mItemListHasChanged = false;
            return temp;
        }
    }

    public void UpdateItemList(ItemData itemData, int quantity)
    {
        // Only positive quantities are added; RemoveItem is the path that lowers counts.
        if (itemData == null || quantity <= 0) {
            return;
        }

        Debug.Log("UpdateItemList "+itemData.mstId + " quantity(" + quantity + ")");

        // Merges into the first entry with the same mstId, e.g. num 4 plus 6 gives 10, and raises
        // the change flag. Needs itemStock to be assigned.
        for (int i = 0, size = itemStock.Count; i < size; i++) {
            if (itemData.mstId == itemStock[i].mstId) {
                Debug.Log("already in the list, do nothing");
                itemStock[i].num += quantity;
                mItemListHasChanged = true;
                return;
            }
        }

        Debug.Log( itemData.name + " added to the list, iniNum is " + itemData.num);

        // A new item is appended with its own num; quantity is not applied to it, and the flag is
        // not raised on this path.
        itemStock.Add(itemData);
        Debug.Log("item List count: " + itemStock.Count);
    }

    public void RemoveItem(int quantity, ItemData itemData)
    {
        // Takes the quantity first and the item second, the reverse of UpdateItemList; quantities
        // below 1 are ignored.
        if (quantity < 1 || itemData == null)
        {
            return;
        }

        Debug.Log("item List count: " + itemStock.Count);

        for (int i = 0, size = itemStock.Count; i < size; i++)
        {
            if (itemData.mstId == itemStock[i].mstId)
            {
                mItemListHasChanged = true;
                Debug.Log("removing " + quantity + " off from " + itemData.mstId + " which now has " + itemData.num);
                // The stored entry is lowered, not the passed itemData, unless the two are the
                // same object.
                itemStock[i].num -= quantity;

                // The entry is dropped once it reaches zero or below, e.g. num 3 minus 5 gives −2
                // and the item leaves the list.
                if (itemStock[i].num <= 0)
                {
                    Debug.Log("less than 0, remove " + itemData.mstId + " from list");
                    itemStock.RemoveAt(i);
                }

                // Returning right after RemoveAt keeps the captured size from indexing past the
                // shrunken list; only the first entry with that mstId is touched.
                return;
            }
        }
    }

    public bool HaveItemType(ItemData.TYPE _type)
    {
        for( int i=0; i<itemStock.Count; i++ )
        {
            ItemData item = itemStock[i];
            // An entry of the type with num 0 or less does not count as held.
            if (item.type == _type && item.num > 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns a new list, so adding to or removing from it leaves itemStock alone; entries with
    /// zero num are included, unlike in HaveItemType.
    /// </summary>
    public List<ItemData> GetItemType(ItemData.TYPE _type)
    {
        List<ItemData> list = new List<ItemData>();
        for( int i=0; i<itemStock.Count; i++ )
        {
            ItemData item = itemStock[i];
            if (item.type == _type)
            {
                list.Add(item);
            }
        }
        return list;
    }

    #endregion

    public List<MusicalGameData> musicalGameDataList;
    /// <summary>
    /// Linear scan on mm_mstID; the first match wins, and null comes back when nothing matches or
    /// no data is loaded.
    /// </summary>
    public MusicalGameData GetMusicalGameData(int _musical_id)
    {
        if( musicalGameDataList == null ) {
            return null;
        }

        for( int i=0, count = musicalGameDataList.Count; i<count; i++ ) {
            if( musicalGameDataList[ i ].mm_mstID == _musical_id ) {
                return musicalGameDataList[ i ];
            }
        } // for

        return null;
    }

    public List<MusicalRankingData> musicalRankingDataList;
    public List<MusicalRankingData> friendRankingDataList;
    public MusicalRankingClassData rankingData;

    public List<PlayerData.Friend> musicalFriendActorList;

    public MusicalFinishResult musicalFinishResult;
    /// <summary>
    /// Only isMissionClear has an explicit initializer; every other field starts at its type's
    /// default (0, null or false) until assigned.
    /// </summary>
    public class MusicalFinishResult
    {
        public List<string> loveStoryList;
        public List<string> memberStoryList;
        public bool isGotoPresentBox;

        public int battleOrder;
        public int addEventTicket;
        public int addEventTicketBonus;
        public int addEventPoint;
        public float addRankBonusRatio;
        public int addRankBonusPoint;
        public decimal addItemBonusRatio;
        public int addItemBonusPoint;
        public decimal addCardBonusRatio;
        public int addCardBonusPoint;
        public int addEventBoostStartTime;
        public float addEventBoostStartPoint;
        public float addEventBoostStartTicket;
        public decimal addEventBoostActiveRatio;
        public int addEventBoostActivePoint;
        public float addEventBoostActiveTicket;
        public int addBaseEventPoint;
        public decimal addRankBreakBonusRatio;
        public int addRankBreakBonusPoint;
        public int addScoreOrderBonusPoint;
        public int addDramaMusicalBonusPoint;

        public bool isMissionClear = false;
    }

    public List<PlayerData.MainQuestInfo> mainQuestClearInfoList;

    public int musicalMatchingMusicalMstId;
    public List<Rhythm.RhythmEventMatchingUserInfo> musicalMatchingUserInfoList;

	public ulong castingMergBaseCardDataId;
    public OrderData.Merg orderMerg;
    public OrderData.Awake orderAwake;

    public List<GachaData> gachaDataList;
    public OrderData.GachaResultData orderGachaResult;
    public OrderData.BoxGachaResetData orderBoxGachaReset;
    public List<ulong> gachaResultMergList;
    public List<ulong> gachaResultBuyList; 

    public List<GachaTabName> gachaTabNameList;
    /// <summary>
    /// A reference type, so SetGachaTabName can rename an entry by changing the object found in the
    /// list.
    /// </summary>
    public class GachaTabName
    {
        public GachaData.TabType tabType;
        public string name;
    }
    public GachaRateData gachaRateData;

    // frinead
    public List<OrderData.FRIEND_RESULT> orderFriendReq;    //  you send friend request
    public List<OrderData.FRIEND_RESULT> orderFriendCancel; //  you cancel friend request
    public List<OrderData.FRIEND_RESULT> orderFriendDel;    //  you delete a friend
    public List<OrderData.FRIEND_RESULT> orderFriendAdmit;  //  you accept friend request
    public List<OrderData.FRIEND_RESULT> orderFriendReject; //  you reject friend request

    public List<CharacterData.TheatreTalkInfo> characterTalk;
    public List<CharacterData> characterList;
    public Hashtable characterTable;
    public List<AvatarData> stageList, floorList, wallList, chairList, interiorList;
    /// <summary>
    /// Builds a fresh list on every read, in the order stage, floor, wall, chair, interior, and
    /// skips unloaded lists; each access allocates, so keep the result when it is used more than
    /// once.
    /// </summary>
    public List<AvatarData> allAvatarList
    {
        get
        {
            List<AvatarData> list = new List<AvatarData>();
            if (this.stageList != null)
                list.AddRange(this.stageList);
            if (this.floorList != null)
                list.AddRange(this.floorList);
            if (this.wallList != null)
                list.AddRange(this.wallList);
            if (this.chairList != null)
                list.AddRange(this.chairList);
            if (this.interiorList != null)
                list.AddRange(this.interiorList);
            return list;
        }
    }
    public List<AvatarSeriesData> seriesDataList;
    public bool isNewAvatar;
    public bool isNewGiftItem;
    public OrderData.TheatreCheerRewardData orderCheer;
    public List<AvatarData> friendStageList, friendFloorList, friendWallList, friendChairList, friendInteriorList;
    public List<AvatarSeriesData> friendSeriesDataList;
    public TheatreDeckData theatreDeck;

    // I visited other
    public List<VisitorData> visitorList;
    public VisitorData.VisitFriend visitFriend;
    public List<TestFriendData.FriendData> friendList;
    public List<TestFriendData.FriendData> otherList;
    public List<TestTheaterData.Data> friendTheatreList;

    public DramaData dramaList;
    public OrderData.DramaStartData orderDramaStart;
    public OrderData.DramaFinishData orderDramaFinish;
    public DramaData.CommercialStory commercialStroryData;

    public RewardQuestData rewardQuestData;

    public List<GoodsShopData> goodsShopItemList;
    public List<GoodsShopData> goodsShopCMList;

	public GoodsShopData GetGoodsShopItem(int _mstId)
	{
		// Id 0 is never looked up; any other id needs goodsShopItemList to be assigned.
		if (_mstId == 0) return null;
		for (int i = 0; i < goodsShopItemList.Count; i++)
		{
			if (_mstId == goodsShopItemList[i].id)
			{
				return goodsShopItemList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Lowers the local tradeNum by _num, e.g. 5 − 2 = 3, and returns the entry. The value is not
	/// clamped, and nothing is sent to the server here.
	/// </summary>
	public GoodsShopData BuyGoodsShopItem(int _mstId, int _num)
	{
		if (_mstId == 0) return null;
		for (int i = 0; i < goodsShopItemList.Count; i++)
		{
			if (_mstId == goodsShopItemList[i].id)
			{
				goodsShopItemList[i].tradeNum -= _num;
				return goodsShopItemList[i];
			}
		}
		return null;
	}

    private bool goodsShopRequestFlag = false;
    /// <summary>
    /// Plain get/set over goodsShopRequestFlag, which starts false; no other logic runs on access.
    /// </summary>
    public bool GoodsShopRequest
    {
        get
        {
            return goodsShopRequestFlag;
        }
        set
        {
            goodsShopRequestFlag = value;
        }
    }

    public PlayerData.TutorialMainID GetNowTutorialMain()
    {
        if (playerBasic == null) return PlayerData.TutorialMainID.NONE;
        // The stored counter is cast straight to the enum, so its value is the id of the furthest
        // main tutorial step reached.
        return (PlayerData.TutorialMainID)playerBasic.tutorialMainCounter;
    }

    public bool IsCompleteTutorialMain(PlayerData.TutorialMainID id)
    {
        if (playerBasic == null) return false;
        // Every step up to and including the counter counts as done, e.g. counter 4 makes ids 1–4
        // complete and 5 not.
        return (int)id <= playerBasic.tutorialMainCounter;
    }

    public bool IsCompleteTutorialMini(PlayerData.TutorialMiniID id)
    {
        // Mini tutorials are one bit each: id 3 tests mask 8, so flags 0b1010 give true. With no
        // player data they count as complete, whereas IsCompleteTutorialMain returns false.
        if (playerBasic == null) return true;
        return (((1 << (int)id) & playerBasic.tutorialMiniFlag) != 0);
    }

	/**
	 * 今のu192イベントの場合は使わないでください
	 * @date 2015/04/16
	 */
	public DramaData.EventStory eventStoryContents;

	/**
	 * 今のu192イベントの場合は使わないでください
	 * @date 2015/04/16
	 */
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> eventRankingUserUserList;

	/**
	 * 今のu192イベントの場合は使わないでください
	 * @date 2015/04/16
	 */
	private Hashtable eventRankingCharUserList;

	/**
	 * キャラごとのユーザ情報を保存する
	 */
	public void SetEventRankingCharUserList(CharacterData.ID _charId, List<EventAllRankingBase.SCORE_PT_RANKING_DATA> _list)
	{
		// The table is created on first use and keyed by the character id cast to int; any earlier
		// list is removed first, because Hashtable.Add throws on an existing key.
		if(eventRankingCharUserList == null)
		{
			eventRankingCharUserList = new Hashtable();
		}
		if(eventRankingCharUserList.ContainsKey((int)_charId))
		{
			eventRankingCharUserList.Remove((int)_charId);
		}
		eventRankingCharUserList.Add((int)_charId, _list);
	}

	/**
	 * キャラごとのユーザ情報を取得する
	 */
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> GetEventRankingCharUserList(CharacterData.ID _charId)
	{
		if(eventRankingCharUserList == null)
		{
			return null;
		}
		// Returns null both before any list is stored and for a character with no list; the int
		// key has to match the one used by the setter.
		if(eventRankingCharUserList.ContainsKey((int)_charId) == false)
		{
			return null;
		}
		return (List<EventAllRankingBase.SCORE_PT_RANKING_DATA>)eventRankingCharUserList[(int)_charId];
	}

	/**
	 * 今のu192イベントの場合は使わないでください
	 * @date 2015/04/16
	 */
	public List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> eventRankingCharCharList;

    public List<SdCommercialData> sdCommercialDataList;
    /// <summary>
    /// Plain getter and setter over the public field, with no copy made.
    /// </summary>
    public List<SdCommercialData> GetSdCommercialDataList()
    {
        return sdCommercialDataList;
    }

    public void SetSdCommercialDataList(List<SdCommercialData> _data)
    {
        sdCommercialDataList = _data;
    }

    private List<TouringTheaterUserData> touringTheaterUserDataList;
    public List<TouringTheaterUserData> GetTouringTheaterUserDataList()
    {
        // Builds a new list with a new TouringTheaterUserData constructed from each stored entry.
        // Needs SetTouringTheaterUserDataList to have run first.
        List<TouringTheaterUserData> retList = new List<TouringTheaterUserData>();

        for( int i = 0; i < touringTheaterUserDataList.Count; ++i ) {
            TouringTheaterUserData data = new TouringTheaterUserData( touringTheaterUserDataList[i] );
            retList.Add( data );
        }

        return retList;
    }

    public void SetTouringTheaterUserDataList(List<TouringTheaterUserData> _data)
    {
        touringTheaterUserDataList = _data;
    }

    public void UpdateTouringTheaterUserDataList( TouringTheaterUserData _data )
    {
        if( touringTheaterUserDataList == null ) {
            Debug.LogError( "沒有遠征結束資料！" );
        }

        // Matches are collected first and removed afterwards, so the index loop never scans a list
        // that is shrinking. Every entry sharing both terms_id and deck_index goes.
        List<TouringTheaterUserData> list = new List<TouringTheaterUserData>();

        for( int i = 0; i < touringTheaterUserDataList.Count; ++i ) {
            if( touringTheaterUserDataList[i].terms_id == _data.terms_id && touringTheaterUserDataList[i].deck_index == _data.deck_index ) {
                list.Add( touringTheaterUserDataList[i] );
            }
        }

        foreach( TouringTheaterUserData addTheaterInfo in list ) {
            touringTheaterUserDataList.Remove( addTheaterInfo );
        }
    }

    // api.serverからコレクションツリーのユーザーデータを取得する
    // date:2015/07/11
    private List<CollectionTreeAssetUserData> collectionTreeAssetUserDataList;
    public void SetCollectionTreeAssetUserDataList( List<CollectionTreeAssetUserData> _list )
    {
        collectionTreeAssetUserDataList = _list;
    }
    public Dictionary<long, CollectionTreeAssetUserData> GetCollectionTreeAssetUserDataList()
    {
        // Returns null until the list is set and a new dictionary on each call; Dictionary.Add
        // throws if two entries share a collection_asset_mst_id.
        if( collectionTreeAssetUserDataList == null ) return null;
        Dictionary<long, CollectionTreeAssetUserData> retTable = new Dictionary<long, CollectionTreeAssetUserData>();
        foreach( CollectionTreeAssetUserData data in collectionTreeAssetUserDataList ) {
            retTable.Add( data.collection_asset_mst_id, data );
        } // foreach
        return retTable;
    }

    // bingo card info
    // logined,login bonus, logged in menu
    public List<BingoCardInfo> bingoCardInfoList;

    public OrderData.BingoCardRewardData bingoCardRewardData;

    /// <summary>
    /// IDによる現在のビンゴカード情報を取得するための処理
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_bingoCardData"></param>
    /// <returns></returns>
    public bool GetBingoCardData( int _id, ref BingoCardData _bingoCardData )
    {
        bool result = false;

        // The ref argument is always overwritten: with the first card whose manager_mst_id
        // matches, or with null, and the bool says which.
        _bingoCardData = bingoCardDataList.Find(
            delegate ( BingoCardData data )
        {
            return data.manager_mst_id == _id;
        }
        );

        if( _bingoCardData != null )
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// ビンゴカードデータを追加
    /// </summary>
    /// <param name="_bingoCardData"></param>
    /// <returns></returns>
    public bool AddBingoCardData( BingoCardData _bingoCardData )
    {
        bool result = false;

        // A card whose manager_mst_id is already present is not added, and false is returned; the
        // list never holds two cards with the same manager id.
        BingoCardData findData = bingoCardDataList.Find(
            delegate( BingoCardData data )
            {
                return data.manager_mst_id == _bingoCardData.manager_mst_id;
            }
        );

        if( findData == null )
        {
            bingoCardDataList.Add( _bingoCardData );
            result = true;
        }

        return result;
    }

    /// <summary>
    /// ビンゴカードデータを更新
    /// </summary>
    /// <param name="_bingoCardData"></param>
    /// <returns></returns>
    public bool UpdateBingoCardData( BingoCardData _bingoCardData )
    {
        // Entries with the same manager id are tried in order, and the first one whose
        // UpdateAllData returns true stops the scan; false means none accepted the update.
        for( int i = bingoCardDataList.Count, j = 0; j < i; j++ )
        {
            BingoCardData data = bingoCardDataList[j];
            if( data.manager_mst_id == _bingoCardData.manager_mst_id && data.UpdateAllData( _bingoCardData ) )
            {
                bingoCardDataList[j] = data;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ガチャデータを更新
    /// </summary>
    /// <param name="_gachaId"></param>
    /// <param name="_gachaData"></param>
    /// <returns></returns>
    public bool UpdateGachaData( int _gachaId, GachaData _gachaData )
    {
        bool result = false;
        if( gachaDataList != null )
        {
            for( int i = gachaDataList.Count, j = 0; j < i; j++ )
            {
                GachaData data = gachaDataList[j];
                if( data.gachaID == _gachaId )
                {
                    // A non-null _gachaData gives the entry a new list holding the same button
                    // objects, so later edits to the source list don't reach this one. A null
                    // _gachaData deletes the entry.
                    if( _gachaData != null )
                    {
                        data.buttonList = new List<GachaData.GachaButtonData>( _gachaData.buttonList );
                        gachaDataList[j] = data;
                    }
                    else
                    {
                        gachaDataList.Remove( gachaDataList[j] );
                    }
                    result = true;
                    // The break also keeps the loop bound, captured before Remove, from running
                    // past the shortened list.
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 現在のガチャボタンデータを取得
    /// </summary>
    /// <param name="_gachaId"></param>
    /// <param name="_buttonID"></param>
    /// <returns></returns>
    public GachaData.GachaButtonData GetGachaButtonData( int _gachaId, int _buttonID )
    {
        GachaData.GachaButtonData result = null;

        // Needs gachaDataList to be assigned. The search stops at the first gacha with the id, so
        // a missing button returns null even if a later entry shares that id.
        foreach( GachaData data in gachaDataList )
        {
            if( data.gachaID == _gachaId )
            {
                foreach( GachaData.GachaButtonData buttonData in data.buttonList )
                {
                    if( buttonData.buttonID == _buttonID )
                    {
                        return buttonData;
                    }
                }
                return result;
            }
        }

        return result;
    }

    public int CalcGachaPlayNumByFree( GachaData data )
    {
        int playNum = 0;
        if( data == null )
        {
            return 0;
        }
        // Only Friend-type gachas can be played with points; every other type yields 0 here.
        switch( data.GachaV2Type )
        {
        case GachaData.V2Type.Friend:
            if( data.buttonList != null &&
                data.buttonList.Count > 0 &&
                data.buttonList[0] != null &&
                data.buttonList[0].cost > 0 )
            {
                // Plays are points divided by the first button's cost, with integer division; the
                // cost > 0 check guards against dividing by zero.
                playNum = playerState.gacha / data.buttonList[0].cost;
            }
            break;
        default:
            return 0;
        }
        // The result is capped by free card slots and then at 10, e.g. 950 points at cost 200
        // gives 4, only 3 slots give 3, and the cap of 10 leaves 3.
        playNum = Mathf.Min( GetVacantCardStock(), playNum );
        playNum = Mathf.Min( 10, playNum );
        return playNum;
    }

    /// <summary>
    /// ローカルで保持データをクリアにする
    /// </summary>
    public void ClearGachaTabName()
    {
        // Empties the list but keeps the instance, and does nothing if no names were ever set.
        if( gachaTabNameList != null )
        {
            gachaTabNameList.Clear();
        }
    }

    /// <summary>
    /// ローカルで保持
    /// </summary>
    public void SetGachaTabName( GachaData.TabType _tabType, string _name )
    {
        if( gachaTabNameList == null )
        {
            gachaTabNameList = new List<GachaTabName>();
        }
        // Upsert keyed on tab type: an existing entry is renamed in place, otherwise a new one is
        // appended, so each tab type appears at most once. string.Copy throws on a null name.
        int idx = gachaTabNameList.Count;
        bool isReplace = false;
        for( int i = 0; i < idx; i++ )
        {
            GachaTabName n = gachaTabNameList[ i ];
            if( n.tabType == _tabType )
            {
                n.name = string.Copy( _name );
                gachaTabNameList[ i ] = n;
                isReplace = true;
                break;
            }
        }
        if( !isReplace )
        {
            GachaTabName n = new GachaTabName();
            n.tabType = _tabType;
            n.name = string.Copy( _name );
            gachaTabNameList.Add( n );
        }
    }

    public bool GetGachaTabName( GachaData.TabType _tabType, ref string _tabName )
    {
        if( gachaTabNameList != null )
        {
            foreach( GachaTabName n in gachaTabNameList )
            {
                if( n.tabType == _tabType )
                {
                    _tabName = string.Copy( n.name );
                    return true;
                }
            }
        }
        // On a miss, the ref string is set to a visible placeholder and false is returned, so
        // callers can show text either way.
        _tabName = "???";

        return false;
    }

    public GachaRateData GetGachaRateData()
    {
        return gachaRateData;
    }

    public CharacterData GetCharaData( int _idx )
    {
        // Characters are keyed by the decimal text of their id, e.g. 7 becomes "7", matching how
        // SetCharaData stores them; an int key would never match.
        string idx = string.Empty + _idx;
        if( characterTable != null && characterTable.ContainsKey( idx ) )
        {
            CharacterData data = ( CharacterData )characterTable[idx];
            return data;
        }
        return null;
    }

    public void SetCharaData( CharacterData _data )
    {
        if( _data == null )
        {
            return;
        }
        int _id = _data.characterId;

        if( characterList == null )
        {
            characterList = new List<CharacterData>();
        }
        // find the target and remove it
        CharacterData minusData = characterList.Find(
            delegate ( CharacterData item )
            {
                return item.characterId == _id;
            }
        );
        if( minusData != null )
        {
            characterList.Remove( minusData );
        }
        characterList.Add( _data );
        // Re-sorting after each insert keeps characterList in ascending characterId order; the
        // subtraction comparer is exact as long as the difference between two ids fits in an int.
        characterList.Sort( ( CharacterData mca1, CharacterData mca2 ) =>
        {
            return mca1.characterId - mca2.characterId;
        } );

        if( characterTable == null )
        {
            characterTable = new Hashtable();
        }
        string idx = string.Empty + _id;
        // Hashtable.Add throws on an existing key, so the old entry is removed first; the table
        // and the list end up holding the same object.
        if( characterTable.ContainsKey( idx ) )
        {
            characterTable.Remove( idx );
        }
        characterTable.Add( idx, _data );
    }

    /// <summary>
    /// A _type of 0 means every type. Each group is kept once, groups in the exclusion list or
    /// without a master row are dropped, and ids come back sorted by index_priority. Returns null
    /// when no musical data is loaded.
    /// </summary>
    public List<int> GetMusicalGroupIdList(MusicalData.Type _type = 0, List<int> _exclusionGroupIdList = null)
    {

        List<int> groupIdList = new List<int>();

        List<MasterData.PerformMusicalGroup> perforGroupList = new List<MasterData.PerformMusicalGroup>();
        if( musicalGameDataList == null ) {
            return null;
        }

        int i, l;
        for( i = 0, l = musicalGameDataList.Count; i < l; i++ )
        {
            if (_type == 0 || musicalGameDataList[i].mm_type == _type)
            {
                // The already-added check looks at groups that have a master row, so a group
                // without one is looked up in master data again for each of its musicals.
                if (perforGroupList.Find(
					item => item.group_mst_id == musicalGameDataList[i].mm_groupID) == null)
                {
                    if (_exclusionGroupIdList == null || _exclusionGroupIdList.IndexOf(musicalGameDataList[i].mm_groupID) == -1)
                    {
                        MasterData.PerformMusicalGroup performMusicalGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(musicalGameDataList[i].mm_groupID);
                        if (performMusicalGroup != null)
                        {
                            perforGroupList.Add(performMusicalGroup);
                        }
                    }
                }
            }
        }

        // OrderBy is stable, so groups with equal index_priority keep the order in which they
        // first appeared in musicalGameDataList.
        var orderedPerformMusicalGroupData = perforGroupList.OrderBy(data => data.index_priority);
        perforGroupList = orderedPerformMusicalGroupData.ToList<MasterData.PerformMusicalGroup>();


        for( i = 0; i < perforGroupList.Count; ++i )
        {
            groupIdList.Add( perforGroupList[i].group_mst_id );
        }

        return groupIdList;
    }

    public List<MusicalGameData> GetMusicalGameDataByGrpRank(int _group_id, MusicalData.Rank _rank)
    {
        List<MusicalGameData> retList = new List<MusicalGameData>();
        // Callers must tell null (data not loaded) apart from an empty list (loaded but no musical
        // of that group and rank).
        if( musicalGameDataList == null ) {
            return null;
        }

        int i, l;
        for( i = 0, l = musicalGameDataList.Count; i < l; i++ ) {
            if( musicalGameDataList[i].mm_groupID == _group_id && musicalGameDataList[i].mm_rank == _rank ) {
                retList.Add( musicalGameDataList[i] );
            }
        } // for

        return retList;
    }

    public List<MusicalGameData> GetMusicalGameDataByGroup( int _group_id )
    {
        List<MusicalGameData> retList = new List<MusicalGameData>();
        // Same null-versus-empty contract as GetMusicalGameDataByGrpRank, filtering on group only.
        if( musicalGameDataList == null )
        {
            return null;
        }

        int i, l;
        for( i = 0, l = musicalGameDataList.Count; i < l; i++ )
        {
            if( musicalGameDataList[i].mm_groupID == _group_id )
            {
                retList.Add( musicalGameDataList[i] );
            }
        } // for

        return retList;
    }

    public List<MusicalGameData> GetMusicalGameDataByMode( MusicalData.Type type )
    {
        List<MusicalGameData> retList = new List<MusicalGameData>();
        // Same contract again, filtering on mm_type; unlike GetMusicalGroupIdList, a type of 0
        // here only matches musicals whose type is 0.
        if( musicalGameDataList == null ) 
        {
            return null;
        }

        int i, l;
        for( i = 0, l = musicalGameDataList.Count; i < l; i++ ) 
        {
            if( musicalGameDataList[i].mm_type == type )
            {
                retList.Add( musicalGameDataList[i] );
            }
        } // for

        return retList;
    }

    public static MasterData.PerformMst GetMusicalMstByGroupID( int groupId )
    {
        // Static: scans perform master data, not player data, and returns the first perform whose
        // group id matches, or null.
        var musicDic = Singleton<MasterStatus>.GetInstance().GetPerformMstList();
        if( musicDic != null )
        {
            foreach( DictionaryEntry data in musicDic )
            {
                MasterData.PerformMst musicData = ( MasterData.PerformMst )data.Value;
                if( musicData.perform_publicly_musical_group_mst_id == groupId )
                {
                    return musicData;
                }
            }
        }
        return null;
    }

    public static string GroupID2CpkName( int _groupId )
    {
        MasterData.PerformMst performMst = GetMusicalMstByGroupID( _groupId );
        if( performMst != null)
        {
            // The name is "RhythmDL_" plus the first four characters of the asset name, e.g.
            // "m012_song" gives "RhythmDL_m012"; Substring throws if that name is shorter than
            // four characters.
            return "RhythmDL_" + performMst.unityasset.Substring( 0, 4 );
        }
        return string.Empty;
    }

    public BingoCardManager BingoCardManager = new BingoCardManager();
    public Dictionary<long, MenuSdInfoCtrl.MenuSdInfo> menuSdInfoList = new Dictionary<long, MenuSdInfoCtrl.MenuSdInfo>();

    public void SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo _info)
    {
        // The first info for an id is stored. Later ones replace it only while the stored entry's
        // endMessage is false, so once it is true, further updates for that id are ignored.
        if (!menuSdInfoList.ContainsKey(_info.id))
        {
            menuSdInfoList.Add(_info.id, _info);
        }
        else if(menuSdInfoList[_info.id].endMessage == false)
        {
            menuSdInfoList[_info.id] = _info;
        }
    }

    public void AddPlayerAsset(AssetData.Asset _usedData)
    {
        if (_usedData == null)
        {
            return;
        }
        // Applies a granted asset to local state by type. Anything that can't be built locally is
        // fetched again through RequestManager, and unknown types do nothing.
        switch (_usedData.assetType)
        {
            case (int)AssetData.TYPE.ITEM:
                if (itemStock == null)
                {
                    return;
                }

                ItemData itemData = itemStock.Find(
                                        delegate (ItemData item)
                                        {
                                            return item.mstId == _usedData.assetId;
                                        }
                                    );

                // A held item gets its count raised through UpdateItemList, which also raises the
                // item change flag.
                if (itemData != null)
                {
                    //Update Item & Jewel
                    UpdateItemList(itemData, _usedData.assetNum);
                }
                else
                {
                    // An item not yet held can't be built from the asset alone, so the item list
                    // and player state are requested again and the jewel totals below are skipped.
                    MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
                    return;
                }

                switch (itemData.type)
                {
                    case ItemData.TYPE.JEWEL:
                        // Jewel items also move playerState totals: mstId 1001 also adds to
                        // jewelBuy and 1002 to jewelFree, while any other jewel id changes only
                        // jewel.
                        if (playerState != null)
					{
							playerState.jewel += _usedData.assetNum;
							if (itemData.mstId == 1001)
							{
								playerState.jewelBuy += _usedData.assetNum;
							}
							else if (itemData.mstId == 1002)
							{
								playerState.jewelFree += _usedData.assetNum;
							}
						}
                        break;
                    default:
                        //Only Item
                        break;
                }

                break;
            case (int)AssetData.TYPE.GACHA:
                // Gacha points live only on playerState, which must be loaded.
                playerState.gacha += _usedData.assetNum;
                break;
            case (int)AssetData.TYPE.CARD:
                // Cards are always fetched again instead of being added locally.
                MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
                break;
            case (int)AssetData.TYPE.BACKSTAGE:
                if (giftItemList == null)
                {
                    return;
                }

                GiftData.GiftItem giftData = giftItemList.Find(
                                        delegate (GiftData.GiftItem item)
                                        {
                                            return item.stdId == _usedData.assetId;
                                        }
                                    );

                // A known backstage gift is merged through UpdateGiftItemList; an unknown one
                // makes the gift item list be requested again.
                if (giftData != null)
                {
                    UpdateGiftItemList(giftData, _usedData.assetNum);
                }
                else
                {
                    MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
                }
                break;
            case (int)AssetData.TYPE.AVATAR:
                // Avatar data is fetched again only if some avatar list is already loaded; when
                // none is, the grant is left for a later full load.
                if (allAvatarList.Count == 0)
                {
                    return;
                }

                MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
                break;
            default:
                break;
        }
    }

    public void UsedPlayerAsset(AssetData.Asset _usedData)
    {
        if (_usedData == null)
        {
            return;
        }
        // Mirrors AddPlayerAsset for spending, but only ITEM and GACHA are handled and nothing is
        // requested again; an item not held is ignored. Needs itemStock to be assigned.
        switch (_usedData.assetType)
        {
            case (int)AssetData.TYPE.ITEM:
                ItemData itemData = itemStock.Find(
                                        delegate (ItemData item)
                                        {
                                            return item.mstId == _usedData.assetId;
                                        }
                                    );

                if (itemData == null)
                {
                    return;
                }
                //Update Item & Jewel
                RemoveItem(_usedData.assetNum, itemData);

                switch (itemData.type)
                {
                    case ItemData.TYPE.JEWEL:
                        // Jewel totals drop by the same amount, with mstId 1001 also lowering
                        // jewelBuy and 1002 lowering jewelFree; nothing keeps the totals from
                        // going negative.
                        if (playerState != null)
					{
							playerState.jewel -= _usedData.assetNum;
							if (itemData.mstId == 1001)
							{
								playerState.jewelBuy -= _usedData.assetNum;
							}
							else if (itemData.mstId == 1002)
							{
								playerState.jewelFree -= _usedData.assetNum;
							}
						}
                        break;
                    default:
                        //Only Item
                        break;
                }

                break;
            case (int)AssetData.TYPE.GACHA:
                // Gacha points are lowered directly, and playerState must be loaded.
                playerState.gacha -= _usedData.assetNum;
                break;
            default:
                break;
        }
    }

    public GachaData GetGachaDataByMstId(int _gachaMstId)
    {
        // Linear scan on gachaID; the first match wins, and null comes back when nothing matches
        // or no list is loaded.
        if (gachaDataList != null)
        {
            foreach (GachaData data in gachaDataList)
            {
                if (data.gachaID == _gachaMstId)
                {
                    return data;
                }
            }
        }
        return null;
    }

    public List<ItemShopData> itemShopItemList;
    public List<ItemShopData> itemShopCMList;

    public ItemShopData GetItemShopItem(int _mstId)
    {
        // Same lookup as GetGoodsShopItem over the item shop list; id 0 always gives null, and
        // itemShopItemList must be assigned.
        if (_mstId == 0) return null;
        for (int i = 0; i < itemShopItemList.Count; i++)
        {
            if (_mstId == itemShopItemList[i].id)
            {
                return itemShopItemList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Lowers the item shop tradeNum locally by _num, unclamped, in the same way as
    /// BuyGoodsShopItem.
    /// </summary>
    public ItemShopData BuyItemShopItem(int _mstId, int _num)
    {
        if (_mstId == 0) return null;
        for (int i = 0; i < itemShopItemList.Count; i++)
        {
            if (_mstId == itemShopItemList[i].id)
            {
                itemShopItemList[i].tradeNum -= _num;
                return itemShopItemList[i];
            }
        }
        return null;
    }

    private bool itemShopRequestFlag = false;
    /// <summary>
    /// Plain get/set over itemShopRequestFlag, which starts false, like GoodsShopRequest.
    /// </summary>
    public bool itemShopRequest
    {
        get
        {
            return itemShopRequestFlag;
        }
        set
        {
            itemShopRequestFlag = value;
        }
    }
}
