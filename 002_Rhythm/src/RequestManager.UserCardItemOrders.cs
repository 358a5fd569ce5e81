/*
 * Sends player-profile, card, item, gift, theatre-avatar, spectator and friend-visit orders to the
 * server and writes the replies into the UserStatus singleton. Every method has the same shape.
 * Unless forced, it returns when a request under its own string key is already marked, then marks
 * that key, builds a Hashtable of parameters and, when a host is available, calls connectStd with
 * an endpoint path, the reply type, a callback and a trailing number (15, or 60 for the spectator
 * harvest). The callback returns early when GetErrorResponce reports an error; otherwise it stores
 * the reply, sometimes starts follow-up requests, and clears the key. With isNoHost set, local
 * placeholder data is written instead and the key is cleared before the method returns. Results go
 * into UserStatus fields such as playerBasic, orderMerg, orderAwake and giftResult rather than
 * being returned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Ionic.Zlib;

public partial class RequestManager : MonoSingleton<RequestManager>
{
    // メソッド別メソッド
    //====================================================================================================
    #region API:user_data

    #region メソッド:名前決定時ペアリクエスト
    /// <summary>メソッド:名前決定時ペアリクエスト</summary>
    public void RequestOrderEntryPlayerNameBoth(string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // A forced call skips the in-flight check, so it can start a second request while one
        // under the same key is still pending.
        if (!_isForce)
        {
            if (isRequest("OrderEntryPlayerNameBoth")) return;
        }
        // The key is marked before anything is sent. Only the success path of the callback and the
        // no-host branch clear it, and an error return in the callback exits before reaching the
        // clear.
        setRequest("OrderEntryPlayerNameBoth", true);
        Dorbetor.Log.i(name + ": Request OrderEntryPlayerNameBoth");
        Hashtable param = new Hashtable();
        param.Add("name", _name);
        string strMethod = "user_data/entry_player_name_both";
        // The send moment is captured in whole seconds, truncated by the cast (123.9 becomes 123).
        // The callback stores it as the reply's localTime, so that field records when the request
        // left, not when the reply arrived.
        int sendTime = (int)Time.realtimeSinceStartup;
        if (!isNoHost)
        {
            // The reply is deserialized as PlayerData.Basic. The lambda captures sendTime,
            // strMethod and _isUseCw from this call.
            connectStd<PlayerData.Basic>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    // This error check comes first, so none of the state updates or the analytics
                    // event below happen when the request fails.
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    _dat.localTime = sendTime;
                    // The whole playerBasic object is replaced rather than updated field by field,
                    // so code still holding the previous instance will not see the new name.
                    UserStatus.GetInstance().playerBasic = _dat;
                    // The server-time follow-up starts only after the new basic data is stored.
                    RequestPlayerBasicServerTime();
                    setRequest("OrderEntryPlayerNameBoth", false);

                    // AppsFlylyerパラメータ送信
                    const string eventKey = "ican_create";
                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                    // The event carries a single "value" entry holding the server id from the
                    // plugin manager.
                    eventValues.Add("value", TellarelPluginManager.GetInstance().GetServerId); // サーバID
                    // The analytics event fires only on a successful reply, after the key has been
                    // cleared.
                    AppsFlyer.trackRichEvent(eventKey, eventValues);
                }, 15
            );
        }
        else
        {
            // Offline there may be no basic data yet, so an empty object is created before any
            // field is written.
            if (UserStatus.GetInstance().playerBasic == null)
            {
                UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Both the real-name field and the display-name field get the same input here.
            UserStatus.GetInstance().playerBasic.nameReal = _name;
            UserStatus.GetInstance().playerBasic.name = _name;
            setRequest("OrderEntryPlayerNameBoth", false);
        }
    }
    #endregion

    #region メソッド:名前決定時連続リクエスト
    /// <summary>メソッド:名前決定時連続リクエスト</summary>
    public void RequestOrderEntryPlayerNameContinuous(string _name, string _real, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderEntryPlayerNameContinuous")) return;
        }
        setRequest("OrderEntryPlayerNameContinuous", true);
        Dorbetor.Log.i(name + ": Request OrderEntryPlayerNameContinuous");
        Hashtable param = new Hashtable();
        param.Add("name", _name);
        // Only _name is sent to this endpoint. _real is held by the lambda and passed to
        // RequestOrderEntryPlayerNameReal after success, so the two names are submitted one after
        // the other, and the second never starts if the first fails.
        string strMethod = "user_data/entry_player_name";
        if (!isNoHost)
        {
            connectStd<PlayerData.Basic>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The reply data is not used. The chained real-name request starts before this
                    // key is cleared, so a caller waiting only on this key may see it clear while
                    // the second request is still running.
                    RequestOrderEntryPlayerNameReal(_real);
                    setRequest("OrderEntryPlayerNameContinuous", false);
                }, 15
            );
        }
        else
        {
            if (UserStatus.GetInstance().playerBasic == null)
            {
                UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline, _real is ignored and both name fields get _name.
            UserStatus.GetInstance().playerBasic.nameReal = _name;
            UserStatus.GetInstance().playerBasic.name = _name;
            setRequest("OrderEntryPlayerNameContinuous", false);
        }
    }
    #endregion

    #region メソッド:自己コメント決定
    /// <summary>メソッド:自己コメント決定</summary>
    public void RequestOrderEntryPlayerMyselfComment(string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderEntryPlayerMyselfComment")) return;
        }
        setRequest("OrderEntryPlayerMyselfComment", true);
        Dorbetor.Log.i(name + ": Request OrderEntryPlayerMyselfComment");
        Hashtable param = new Hashtable();
        // All three comment methods post to user_data/entry_player_comment. Which comment changes
        // is chosen only by the parameter key: "myself" here, "thx" and "comment" in the two
        // methods below.
        param.Add("myself", _comment);
        string strMethod = "user_data/entry_player_comment";
        int sendTime = (int)Time.realtimeSinceStartup;
        if (!isNoHost)
        {
            connectStd<PlayerData.Basic>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    _dat.localTime = sendTime;
                    UserStatus.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime();
                    setRequest("OrderEntryPlayerMyselfComment", false);
                }, 15
            );
        }
        else
        {
            if (UserStatus.GetInstance().playerBasic == null)
            {
                UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline writes a fixed text instead of _comment.
            UserStatus.GetInstance().playerBasic.myselfComment = "請多指教。";
            setRequest("OrderEntryPlayerMyselfComment", false);
        }
    }
    #endregion

    #region メソッド:サンキューコメント決定
    /// <summary>メソッド:サンキューコメント決定</summary>
    public void RequestOrderEntryPlayerThxComment(string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderEntryPlayerThxComment")) return;
        }
        setRequest("OrderEntryPlayerThxComment", true);
        Dorbetor.Log.i(name + ": Request OrderEntryPlayerThxComment");
        Hashtable param = new Hashtable();
        // The "thx" key selects the thank-you comment on the shared endpoint.
        param.Add("thx", _comment);
        string strMethod = "user_data/entry_player_comment";
        int sendTime = (int)Time.realtimeSinceStartup;
        if (!isNoHost)
        {
            connectStd<PlayerData.Basic>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    _dat.localTime = sendTime;
                    UserStatus.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime();
                    setRequest("OrderEntryPlayerThxComment", false);
                }, 15
            );
        }
        else
        {
            if (UserStatus.GetInstance().playerBasic == null)
            {
                UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline writes a fixed text instead of _comment.
            UserStatus.GetInstance().playerBasic.thxComment = "謝謝你來！";
            setRequest("OrderEntryPlayerThxComment", false);
        }
    }
    #endregion

    #region メソッド:自己サンキューコメント決定
    /// <summary>メソッド:自己サンキューコメント決定 ※deprecated</summary>
    public void RequestOrderEntryPlayerComment(string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderEntryPlayerComment")) return;
        }
        setRequest("OrderEntryPlayerComment", true);
        Dorbetor.Log.i(name + ": Request OrderEntryPlayerComment");
        Hashtable param = new Hashtable();
        // The "comment" key selects the combined comment on the shared endpoint.
        param.Add("comment", _comment);
        string strMethod = "user_data/entry_player_comment";
        int sendTime = (int)Time.realtimeSinceStartup;
        if (!isNoHost)
        {
            connectStd<PlayerData.Basic>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    _dat.localTime = sendTime;
                    UserStatus.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime();
                    // Unlike the other two comment methods, a success here also refreshes the
                    // reward quests.
                    RequestGetRewardQuest();
                    setRequest("OrderEntryPlayerComment", false);
                }, 15
            );
        }
        else
        {
            if (UserStatus.GetInstance().playerBasic == null)
            {
                UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline writes a fixed text instead of _comment.
            UserStatus.GetInstance().playerBasic.comment = "我來玩囉！";
            setRequest("OrderEntryPlayerComment", false);
        }
    }
    #endregion

    #region メソッド:成人区分決定
    /// <summary>メソッド:成人区分決定</summary>
    public void RequestOrderSetAgree(int agreeId_, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderSetAgree")) return;
        }
        setRequest("OrderSetAgree", true);
        Dorbetor.Log.i(name + ": Request OrderSetAgree");
        Hashtable param = new Hashtable();
        // The parameter is named agreeId_, with a trailing underscore, unlike the other methods'
        // leading-underscore style.
        param.Add("agree_id", agreeId_);
        string strMethod = "user_data/set_agree";
        int sendTime = (int)Time.realtimeSinceStartup;
        if (!isNoHost)
        {
            connectStd<PlayerData.State>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The reply is not read. The value the caller passed is written into
                    // playerState, which must already exist or this line throws.
                    UserStatus.GetInstance().playerState.agreeId = agreeId_;
                    setRequest("OrderSetAgree", false);
                }, 15
            );
        }
        else
        {
            // Offline, agreeId is not recorded; only the key is cleared.
            setRequest("OrderSetAgree", false);
        }
    }
    #endregion

    #region メソッド:成人区分一覧取得
    /// <summary>メソッド:成人区分一覧取得</summary>
    public void RequestOrderGetUserAgreeList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderGetUserAgreeList")) return;
        }
        setRequest("OrderGetUserAgreeList", true);
        Dorbetor.Log.i(name + ": Request OrderGetUserAgreeList");
        Hashtable param = new Hashtable();
        // No parameters are sent; the Hashtable is left empty.
        string strMethod = "user_data/get_user_agree_list";
        int sendTime = (int)Time.realtimeSinceStartup;
        if (!isNoHost)
        {
            // The reply is parsed as a whole UserStatus object, but only its agreeDataList is
            // copied into the singleton.
            connectStd<UserStatus>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The list reference is assigned as it is, replacing any earlier list.
                    UserStatus.GetInstance().agreeDataList = _dat.agreeDataList;
                    setRequest("OrderGetUserAgreeList", false);
                }, 15
            );
        }
        else
        {
            setRequest("OrderGetUserAgreeList", false);
        }
    }
    #endregion

    #endregion

    #region API:card_data

    #region メソッド:カード合成
    /// <summary>メソッド:カード合成</summary>
    public void RequestOrderCardMerg(ulong _cardId, List<ulong> _matIds, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderCardMerg")) return;
        }
        setRequest("OrderCardMerg", true);
        // orderMerg is set to null before sending, so a reader sees null until a successful reply
        // fills it.
        UserStatus.GetInstance().orderMerg = null;
        Dorbetor.Log.i(name + ": Request OrderCardMerg");
        Hashtable param = new Hashtable();
        param.Add("base_id", _cardId);
        // "ids" holds the material card ids as a List inside the Hashtable. How the list is
        // encoded is left to connectStd.
        param.Add("ids", _matIds);
        string strMethod = "card_data/merg_card_list";
        if (!isNoHost)
        {
            connectStd<OrderData.Merg>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    UserStatus.GetInstance().orderMerg = _dat;
                    // When the merged card has reached its maximum parameters,
                    // castingMergBaseCardDataId is reset to 0.
                    if (_dat.afterCard.isMaxParameter)
                    {
                        UserStatus.GetInstance().castingMergBaseCardDataId = 0;
                    }
                    // The key is cleared before the rewards are applied. All of this runs inside
                    // the same callback.
                    setRequest("OrderCardMerg", false);

                    // rewardList may be null and is then skipped. Each reward's assetList is
                    // walked without a null check, and every asset in it is added one by one
                    // through AddPlayerAsset.
                    if(_dat.rewardList != null)
                    {
                        foreach(OrderData.ResultRewardData rewardData in _dat.rewardList)
                        {
                            foreach(var asset in rewardData.assetList)
                            {
                                UserStatus.GetInstance().AddPlayerAsset(asset);
                            }
                        }
                    }
                }, 15
            );
        }
        else
        {
            // The offline result is a fresh Merg whose afterCard is CardData.getTestData(0);
            // rewardList and the casting id stay untouched.
            UserStatus.GetInstance().orderMerg = new OrderData.Merg();
            UserStatus.GetInstance().orderMerg.afterCard = CardData.getTestData(0);
            setRequest("OrderCardMerg", false);
        }
    }
    #endregion

    #region メソッド:エボ
    /// <summary>メソッド:エボ</summary>
    public void RequestOrderCardAwake(ulong _baseCardId, ulong _fusionCardId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderCardAwake")) return;
        }
        setRequest("OrderCardAwake", true);
        // As in the merge request, orderAwake is cleared first so readers see null until success.
        UserStatus.GetInstance().orderAwake = null;
        // The log label "OrderEvo" differs from the key "OrderCardAwake".
        Dorbetor.Log.i(name + ": Request OrderEvo");
        Hashtable param = new Hashtable();
        param.Add("base_id", _baseCardId);
        param.Add("fusion_id", _fusionCardId);
        string strMethod = "card_data/awake_card_list";
        if (!isNoHost)
        {
            connectStd<OrderData.Awake>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;

                    UserStatus.GetInstance().orderAwake = _dat;
                    // castingMergBaseCardDataId is reset when either the base card or the fusion
                    // card matches it. For example, with a stored id of 42, awaking base 42 with
                    // fusion 7 resets it to 0, while base 5 with fusion 7 leaves it at 42.
                    ulong castingCardID = UserStatus.GetInstance().castingMergBaseCardDataId;
                    if (_baseCardId == castingCardID || _fusionCardId == castingCardID)
                    {
                        UserStatus.GetInstance().castingMergBaseCardDataId = 0;
                    }

                    // Rewards are applied as in the merge request: a null rewardList is skipped
                    // and each asset is added one by one.
                    if (_dat.rewardList != null)
                    {
                        foreach (OrderData.ResultRewardData rewardData in _dat.rewardList)
                        {
                            foreach (var asset in rewardData.assetList)
                            {
                                UserStatus.GetInstance().AddPlayerAsset(asset);
                            }
                        }
                    }

                    // The story list is re-requested with all three flags true only when the reply
                    // reports an opened story.
                    if (_dat.isStoryOpen)
                    {
                        RequestStoryDataList(true, true, true);
                    }

                    // Here the key is cleared last, after the rewards and the story request,
                    // unlike the merge request, which clears it before applying rewards.
                    setRequest("OrderCardAwake", false);
                }, 15
            );
        }
        else
        {
            UserStatus.GetInstance().orderAwake = new OrderData.Awake();
            UserStatus.GetInstance().orderAwake.afterCard = CardData.getTestData(0);
            setRequest("OrderCardAwake", false);
        }
    }
    #endregion

    #region メソッド:カード保護設定変更
    /// <summary>メソッド:カード保護設定変更</summary>
    public void RequestOrderCardChangeProtected(ulong _cardDataId, int _isProtected, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderCardChangeProtected")) return;
        }
        setRequest("OrderCardChangeProtected", true);
        Dorbetor.Log.i(name + ": Request OrderCardChangeProtected");
        Hashtable param = new Hashtable();
        param.Add("data_id", _cardDataId);
        // The int flag goes out under "flg". After success, the same value is stored as the card's
        // isLock.
        param.Add("flg", _isProtected);
        string strMethod = "card_data/change_protected";
        if (!isNoHost)
        {
            connectStd<bool>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // GetCardData's result is used without a null check, so _cardDataId must name
                    // a card held in UserStatus.
                    CardData _cardData = UserStatus.GetInstance().GetCardData(_cardDataId);
                    _cardData.isLock = _isProtected;
                    setRequest("OrderCardChangeProtected", false);
                }, 15
            );
        }
        else
        {
            // Offline applies the same local lock change that success would apply.
            CardData _cardData = UserStatus.GetInstance().GetCardData(_cardDataId);
            _cardData.isLock = _isProtected;
            setRequest("OrderCardChangeProtected", false);
        }
    }
    #endregion

    #region メソッド:カード表示状態設定変更
    /// <summary>
    /// メソッド:カード表示状態設定変更
    /// </summary>
    public void RequestOrderCardChangeShowType(ulong _cardDataId, int _isShowType, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderCardChangeShowType")) return;
        }
        setRequest("OrderCardChangeShowType", true);
        Dorbetor.Log.i(name + ": Request OrderCardChangeShowType");
        Hashtable param = new Hashtable();
        param.Add("data_id", _cardDataId);
        // The int show type goes out under "type" and is mirrored into the card's showType on
        // success.
        param.Add("type", _isShowType);
        string strMethod = "card_data/change_showtype";
        if (!isNoHost)
        {
            connectStd<bool>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // As with the lock change, the card must be present locally or this
                    // dereference throws.
                    CardData _cardData = UserStatus.GetInstance().GetCardData(_cardDataId);
                    _cardData.showType = _isShowType;
                    setRequest("OrderCardChangeShowType", false);
                }, 15
            );
        }
        else
        {
            // Offline applies the same local show-type change.
            CardData _cardData = UserStatus.GetInstance().GetCardData(_cardDataId);
            _cardData.showType = _isShowType;
            setRequest("OrderCardChangeShowType", false);
        }
    }
    #endregion

    #endregion

    #region API:item_data

    #region メソッド:アイテム使用
    /// <summary>アイテム使用</summary>
    public void RequestOrderUseItem(int _itemId, int _num = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderUseItem")) return;
        }
        // Here the log line comes before the key is marked; the order does not affect behaviour.
        Dorbetor.Log.i(name + ": Request OrderUseItem");
        setRequest("OrderUseItem", true);
        Hashtable param = new Hashtable();
        param.Add("item_id", _itemId);
        param.Add("num", _num);
        string strMethod = "item_data/use_item";
        if (!isNoHost)
        {
            connectStd<PlayerData.State>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The reply replaces playerState as a whole; the item's effects on the player
                    // are read from the server, not computed locally.
                    UserStatus.GetInstance().playerState = _dat;
                    setRequest("OrderUseItem", false);
                    // The server-time refresh starts after the key is cleared.
                    RequestPlayerBasicServerTime();
                }, 15
            );
        }
        else
        {
            setRequest("OrderUseItem", false);
        }
    }
    #endregion

    #region メソッド:プレゼント贈呈
    /// <summary>メソッド:プレゼント贈呈</summary>
    public void RequestOrderGiftItem(int _charaID, int _itemStdId, int _num = 0, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        // _isForce defaults to true for this method, so the duplicate check runs only when a
        // caller passes false.
        if (!_isForce)
        {
            if (isRequest("OrderGiftItem")) return;
        }
        Dorbetor.Log.i(name + ": Request OrderGiftItem");
        setRequest("OrderGiftItem", true);

        Hashtable param = new Hashtable();
        param.Add("char_id", _charaID);
        param.Add("present_id", _itemStdId);
        param.Add("num", _num);

        // This endpoint is under backstage rather than item_data.
        string strMethod = "backstage/send_present";
        if (!isNoHost)
        {
            connectStd<GiftData.GiftResult>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // giftResult holds the reply object itself, so the lovelyLvMax write below
                    // changes that same object.
                    UserStatus.GetInstance().giftResult = _dat;

                    CharacterData chara = UserStatus.GetInstance().GetCharaData(_charaID);
                    // presentNum goes up by one per successful request, no matter what _num is.
                    // GetCharaData's result is used without a null check.
                    chara.presentNum += 1;
                    // The affection fields are copied only when love_up is positive; otherwise the
                    // character keeps its current values.
                    if (_dat.love_up > 0)
                    {
                        chara.lovelyExp = _dat.lovelyExp;
                        chara.lovelyExpMax = _dat.lovelyExpMax;
                        chara.lovelyExpTotal = _dat.lovelyExpTotal;
                        chara.lovelyLvNum = _dat.lovelyLvNum;
                    }
                    // lovelyLvMax in giftResult is overwritten with the local character's value,
                    // whatever the reply held.
                    UserStatus.GetInstance().giftResult.lovelyLvMax = chara.lovelyLvMax;

                    // The updated character is written back through SetCharaData after its fields
                    // are changed.
                    UserStatus.GetInstance().SetCharaData(chara);

                    setRequest("OrderGiftItem", false);
                }, 15
            );
        }
        else
        {
            GiftData.GiftResult res = new GiftData.GiftResult();

            // Random.Range with ints excludes the upper bound, so resVal is 0 to 3 and is cast
            // directly to RESULT_TYPE.
            int resVal = UnityEngine.Random.Range(0, 4);
            res.result = (GiftData.GiftResult.RESULT_TYPE)resVal;

            // love_before is 0 to 9899. Range(0, 3) > 0 is true for 1 or 2, so about two calls in
            // three add a love_up of 50 to 99; otherwise love_up keeps its default.
            res.love_before = UnityEngine.Random.Range(0, 9900);
            res.love_after = res.love_before;
            if (UnityEngine.Random.Range(0, 3) > 0)
            {
                res.love_up = UnityEngine.Random.Range(50, 100);
                res.love_after += res.love_up;
            }
            res.love_storyList = new List<string>();
            // Integer division by 100 detects crossing a multiple of 100. For example, 1480 + 60 =
            // 1540 gives 15 > 14, so both story entries are added, while 1400 + 60 = 1460 adds
            // none.
            if (res.love_after / 100 > res.love_before / 100)
            {
                res.love_storyList.Add("心動的預感");
                res.love_storyList.Add("衝擊性的告白！？");
            }

            // tension_before is 0 to 99 and gains 10 to 19, then is capped at 100. For example, 95
            // + 15 = 110 becomes 100.
            res.tension_before = UnityEngine.Random.Range(0, 100);
            res.tension_after = res.tension_before + UnityEngine.Random.Range(10, 20);
            if (res.tension_after > 100)
            {
                res.tension_after = 100;
            }

            // The script id packs the character and the result. For example, _charaID 12 with
            // resVal 2 gives 12 * 1000 + 3 = 12003.
            res.result_script_id = _charaID * 1000 + (resVal + 1);

            // Offline, the character's presentNum and affection fields are not changed; only
            // giftResult is set.
            UserStatus.GetInstance().giftResult = res;
            setRequest("OrderGiftItem", false);
        }
    }
    #endregion

    #region メソッド:プレゼント贈呈のチュートリアル
    /// <summary>メソッド:プレゼント贈呈のチュートリアル</summary>
    public void RequestOrderGiftItemTutorial(int _charaID, int _itemStdId, int _num = 0, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        // As in the gift request, _isForce defaults to true, so this check is skipped unless a
        // caller passes false.
        if (!_isForce)
        {
            if (isRequest("OrderGiftItemTutorial")) return;
        }
        Dorbetor.Log.i(name + ": Request OrderGiftItemTutorial");
        setRequest("OrderGiftItemTutorial", true);

        Hashtable param = new Hashtable();
        param.Add("char_id", _charaID);
        param.Add("present_id", _itemStdId);
        param.Add("num", _num);

        // This is the same flow as the gift request, with its own key and the tutorial endpoint,
        // so a tutorial gift and a normal gift are tracked separately.
        string strMethod = "backstage/send_present_tutorial";
        if (!isNoHost)
        {
            connectStd<GiftData.GiftResult>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The reply is handled exactly as in the gift request: the character's
                    // presentNum goes up by one and the affection fields are copied only when
                    // love_up is positive.
                    UserStatus.GetInstance().giftResult = _dat;

                    CharacterData chara = UserStatus.GetInstance().GetCharaData(_charaID);
                    chara.presentNum += 1;
                    if (_dat.love_up > 0)
                    {
                        chara.lovelyExp = _dat.lovelyExp;
                        chara.lovelyExpMax = _dat.lovelyExpMax;
                        chara.lovelyExpTotal = _dat.lovelyExpTotal;
                        chara.lovelyLvNum = _dat.lovelyLvNum;
                    }
                    UserStatus.GetInstance().giftResult.lovelyLvMax = chara.lovelyLvMax;

                    UserStatus.GetInstance().SetCharaData(chara);

                    setRequest("OrderGiftItemTutorial", false);
                }, 15
            );
        }
        else
        {
            // The offline branch builds the same random placeholder result as the gift request,
            // using the same ranges and the same script-id formula.
            GiftData.GiftResult res = new GiftData.GiftResult();

            int resVal = UnityEngine.Random.Range(0, 4);
            res.result = (GiftData.GiftResult.RESULT_TYPE)resVal;

            res.love_before = UnityEngine.Random.Range(0, 9900);
            res.love_after = res.love_before;
            if (UnityEngine.Random.Range(0, 3) > 0)
            {
                res.love_up = UnityEngine.Random.Range(50, 100);
                res.love_after += res.love_up;
            }
            res.love_storyList = new List<string>();
            if (res.love_after / 100 > res.love_before / 100)
            {
                res.love_storyList.Add("心動的預感");
                res.love_storyList.Add("衝擊性的告白！？");
            }

            res.tension_before = UnityEngine.Random.Range(0, 100);
            res.tension_after = res.tension_before + UnityEngine.Random.Range(10, 20);
            if (res.tension_after > 100)
            {
                res.tension_after = 100;
            }

            res.result_script_id = _charaID * 1000 + (resVal + 1);

            UserStatus.GetInstance().giftResult = res;
            setRequest("OrderGiftItemTutorial", false);
        }
    }
    #endregion

    #region メソッド:カード売却
    /// <summary>メソッド:カード売却</summary>
    public void RequestOrderCardSell(List<ulong> _cards, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderCardSell")) return;
        }
        Dorbetor.Log.i(name + ": Request OrderCardSell");
        setRequest("OrderCardSell", true);
        Hashtable param = new Hashtable();
        // The card ids go under "ids" as a List.
        param.Add("ids", _cards);
        string strMethod = "card_data/buy_card_list";
        if (!isNoHost)
        {
            connectStd<PlayerData.State>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The reply replaces playerState as a whole. The sold cards are not removed
                    // from UserStatus here.
                    UserStatus.GetInstance().playerState = _dat;
                    setRequest("OrderCardSell", false);
                }, 15
            );
        }
        else
        {
            // Offline changes no local state.
            setRequest("OrderCardSell", false);
        }
    }
    #endregion

    #endregion

    #region API:theatre_avatar

    #region メソッド:アバター編成に行った事を通知
    /// <summary>メソッド:アバター編成に行った事を通知</summary>
    public void RequestOrderCloseTheatreAvatarNewbie(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        // _isForce defaults to true, so repeated calls each send a request unless a caller passes
        // false.
        if (!_isForce)
        {
            if (isRequest("OrderCloseTheatreAvatarNewbie")) return;
        }
        setRequest("OrderCloseTheatreAvatarNewbie", true);
        Dorbetor.Log.i(name + ": Request OrderCloseTheatreAvatarNewbie");
        // An empty parameter table is sent; the server is only told the event happened.
        Hashtable param = new Hashtable();
        string strMethod = "theatre_avatar/close_new_avatar";
        if (!isNoHost)
        {
            connectStd<bool>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    // The bool reply is not read beyond the error check.
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    setRequest("OrderCloseTheatreAvatarNewbie", false);
                }, 15
            );
        }
        else
        {
            setRequest("OrderCloseTheatreAvatarNewbie", false);
        }
    }
    #endregion

    #region メソッド:アバターの編成デッキ変更 : 新規バトル用
    /// <summary>メソッド:アバターの編成デッキ変更 : 新規バトル用</summary>
    public void RequestOrderChangeTheatreAvatar(int _stage, int _wall, int _floor, int _chair, List<int> _interiors,
        List<int> _buyList = null, int _deckIndex = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderChangeTheatreAvatar")) return;
        }
        setRequest("OrderChangeTheatreAvatar", true);
        Dorbetor.Log.i(name + ": Request OrderChangeTheatreAvatar");
        Hashtable param = new Hashtable();
        // _deckIndex defaults to 1 when the caller omits it.
        param.Add("deck_index", _deckIndex);
        param.Add("stage_id", _stage);
        param.Add("wall_id", _wall);
        param.Add("floor_id", _floor);
        param.Add("chair_id", _chair);
        param.Add("interior_list", _interiors);
        // buy_list is added only when it is non-empty, so a null list and an empty list both leave
        // the key out.
        if (_buyList != null && _buyList.Count > 0)
        {
            param.Add("buy_list", _buyList);
        }
        string strMethod = "theatre_avatar/change_avatar_deck";
        if (!isNoHost)
        {
            // The reply is parsed as a UserStatus object, and its five avatar part lists replace
            // the singleton's lists by reference.
            connectStd<UserStatus>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    UserStatus.GetInstance().stageList = _dat.stageList;
                    UserStatus.GetInstance().wallList = _dat.wallList;
                    UserStatus.GetInstance().floorList = _dat.floorList;
                    UserStatus.GetInstance().chairList = _dat.chairList;
                    UserStatus.GetInstance().interiorList = _dat.interiorList;
                    if (UserStatus.GetInstance().playerState == null)
                    {
                        // RequestPlayerStateを通っていないとplayerStateがnullの状態があるのでここで対応
                        UserStatus.GetInstance().playerState = _dat.playerState;
                    }
                    else
                    {
                        // アバター変更によって変更される可能性があるのは、所持パワー、好感ジュエル系なので、それのみ反映させる
                        UserStatus.GetInstance().playerState.emotional = _dat.playerState.emotional;
                        UserStatus.GetInstance().playerState.jewel = _dat.playerState.jewel;
                    }
                    // The server-time and reward-quest refreshes run only after the avatar data is
                    // stored.
                    RequestPlayerBasicServerTime();
                    RequestGetRewardQuest();
                    setRequest("OrderChangeTheatreAvatar", false);
                }, 15
            );
        }
        else
        {
            // Offline changes no avatar lists.
            setRequest("OrderChangeTheatreAvatar", false);
        }
    }
    #endregion

    #endregion

    #region API:theatre_facility

    #region メソッド:スペクテイター回収
    /// <summary>メソッド:スペクテイター回収</summary>
    public void RequestOrderHarvestSpectator(List<int> _indexs, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderHarvestSpectator")) return;
        }
        setRequest("OrderHarvestSpectator", true);
        Dorbetor.Log.i(name + ": Request OrderHarvestSpectator");
        Hashtable param = new Hashtable();
        // The chosen spectator indices go under "index_list" as a List.
        param.Add("index_list", _indexs);
        string strMethod = "theatre_visitor/harvest_spectator_list";
        if (!isNoHost)
        {
            // This request passes 60 as connectStd's trailing argument, where the other requests
            // pass 15.
            connectStd<UserStatus>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The reply body is ignored. Player state is re-fetched with a forced
                    // RequestPlayerState, and the reward quests are refreshed.
                    RequestPlayerState(true);
                    RequestGetRewardQuest();
                    setRequest("OrderHarvestSpectator", false);
                }, 60
            );
            // The badge request is started from the sending path rather than from the callback, so
            // it is issued even when the harvest reply is an error.
            RequestPlayerBadgeState();
        }
        else
        {
            setRequest("OrderHarvestSpectator", false);
        }
    }
    #endregion

    #endregion

    #region API:theatre_friend

    #region メソッド:フレンドシアター訪問
    /// <summary>メソッド:フレンドシアター訪問</summary>
    public void RequestOrderVisitFriendTheatre(int _friendUid, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce)
        {
            if (isRequest("OrderVisitFriendTheatre")) return;
        }
        setRequest("OrderVisitFriendTheatre", true);
        Dorbetor.Log.i(name + ": Request OrderVisitFriendTheatre");
        Hashtable param = new Hashtable();
        // The friend's uid is the only parameter.
        param.Add("friend_uid", _friendUid);
        string strMethod = "theatre_friend/visit_friend_theatre";
        if (!isNoHost)
        {
            connectStd<VisitorData.VisitFriend>(strMethod, param, _isLogin,
                (_dat, _err, _httpcode, _recon) =>
                {
                    if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;
                    // The visit data replaces UserStatus.visitFriend as it is.
                    UserStatus.GetInstance().visitFriend = _dat;
                    setRequest("OrderVisitFriendTheatre", false);
                }, 15
            );
        }
        else
        {
            // Offline leaves visitFriend unchanged, so any earlier visit data stays in place.
            setRequest("OrderVisitFriendTheatre", false);
        }
    }
    #endregion

    #endregion
}
