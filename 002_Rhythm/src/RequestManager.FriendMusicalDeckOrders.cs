/*
 * Sends game-server requests for theatre cheers, cheer stamps, friend requests, rhythm-game start,
 * retry and finish, deck edits and healing, and stores each result in the shared UserStatus
 * singleton. Most methods follow one pattern: they return early if their named request flag is
 * already set (unless forced), set that flag, often null out the target field, and build a
 * Hashtable of parameters. They then either call connectStd with an endpoint path and a callback,
 * or, when isNoHost is set, write local values at once. The flag is cleared only after the result
 * field has been written, so a cleared flag plus a non-null field means fresh data. Several
 * callbacks chain a follow-up refresh request after storing their result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class RequestManager : MonoSingleton<RequestManager>
{
    // 一緒にシアタールーム見るヤツ
    public void RequestOrderCheerFriendTheatre(int friendUid_, int stampMstId_, float stampPosX_, float stampPosY_, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderCheerFriendTheatre"))
        {
            // Returning here leaves the call already in flight and its result untouched; passing
            // _isForce true skips this check and starts a second request under the same flag name.
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderCheerFriendTheatre", true);

        // Nulled before sending so a non-null orderCheer can only come from this call; if the
        // server call fails, the field stays null.
        Singleton<UserStatus>.GetInstance().orderCheer = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderCheerFriendTheatre");

        // The keys below are the parameter names sent to the endpoint, so renaming one changes
        // what the server receives; Hashtable.Add would throw if a key were repeated.
        Hashtable param = new Hashtable();
        param.Add("friend_uid", friendUid_);
        param.Add("stamp_mst_id", stampMstId_);
        param.Add("stamp_pos_x", stampPosX_);
        param.Add("stamp_pos_y", stampPosY_);

        string method = "theatre_friend/cheer_friend_theatre";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The type argument is the type the response is read into, and the callback receives
            // data, error, HTTP code and a reconnect value. When GetErrorResponce reports an
            // error, the callback returns before storing anything or clearing the flag, so
            // isRequest keeps reporting this call as busy until a forced call runs.
            connectStd<OrderData.TheatreCheerRewardData>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                // Stored before the friend list is touched and before the flag is cleared, so code
                // waiting on the flag sees the reward data.
                Singleton<UserStatus>.GetInstance().orderCheer = _dat;

                // 応えられる人認定
                foreach (PlayerData.Friend friend in Singleton<UserStatus>.GetInstance().playerFriends)
                {
                    // friendUid_ is an int while friend ids are ulong, so it is cast before
                    // comparing; for example friendUid_ 42 matches the friend whose id is 42UL.
                    if (friend.id == (ulong)friendUid_)
                    {
                        friend.cheer = true;
                        // Only the first matching friend is marked; if the list held the same id
                        // twice, later entries would keep their old cheer value.
                        break;
                    }
                }

                //リクエスト状態を解除
                setRequest("OrderCheerFriendTheatre", false);
            }, 15);
        }
        else // No Host
        {
            // Without a server, an empty reward object with an empty asset list is stored, so
            // callers that loop over assets see zero entries instead of a null list.
            Singleton<UserStatus>.GetInstance().orderCheer       = new OrderData.TheatreCheerRewardData();
            Singleton<UserStatus>.GetInstance().orderCheer.assets = new List<AssetData.Asset>();

            //リクエスト状態を解除
            setRequest("OrderCheerFriendTheatre", false);
        }; // if ( !isNoHost )
    }

    // 応援スタンプ
    public void RequestGetCheerStampList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("GetCheerStampList"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("GetCheerStampList", true);

        // Cleared first so callers can tell a finished fetch (non-null list) from one still
        // pending or failed (null).
        Singleton<UserStatus>.GetInstance().cheerStampList = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request GetCheerStampList");

        // The stamp-list endpoint takes no parameters, but an empty Hashtable is still passed
        // because connectStd expects one.
        Hashtable param = new Hashtable();

        string method = "theatre_friend/get_cheer_stamp_list";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The response body is read straight into a list of CheerStampData and stored whole,
            // replacing any earlier list.
            connectStd<List<CheerStampData>>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }
                Singleton<UserStatus>.GetInstance().cheerStampList = _dat;

                //リクエスト状態を解除
                setRequest("GetCheerStampList", false);
            }, 15);
        }
        else // No Host
        {
            // In no-host mode the list is empty rather than null, so UI code can show no stamps
            // without a null check.
            Singleton<UserStatus>.GetInstance().cheerStampList = new List<CheerStampData>();

            //リクエスト状態を解除
            setRequest("GetCheerStampList", false);
        }; // if ( !isNoHost )
    }

    // 応援スタンプ画像のみ
    public void RequestGetCheerStampAssetList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("GetCheerStampAssetList"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("GetCheerStampAssetList", true);

        // Same clear-then-fill order as the full stamp list, but it writes to a separate field
        // under its own flag, so both fetches can be in flight together.
        Singleton<UserStatus>.GetInstance().cheerStampAssetList = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request GetCheerStampAssetList");

        Hashtable param = new Hashtable();

        string method = "theatre_friend/get_cheer_stamp_asset_list";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The response is read as a list of CheerStampAssetData and stored whole in
            // cheerStampAssetList when no error is reported.
            connectStd<List<CheerStampAssetData>>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                Singleton<UserStatus>.GetInstance().cheerStampAssetList = _dat;

                //リクエスト状態を解除
                setRequest("GetCheerStampAssetList", false);
            }, 15);
        }
        else // No Host
        {
            // No-host mode stores an empty list and clears the flag in the same call, with no
            // callback.
            Singleton<UserStatus>.GetInstance().cheerStampAssetList = new List<CheerStampAssetData>();

            //リクエスト状態を解除
            setRequest("GetCheerStampAssetList", false);
        } // if ( !isNoHost )
    }


    // フレンド申請
    public void RequestOrderFriendReq(List<ulong> _ids, PlayerData.FRIEND_REQ_STAT _status = PlayerData.FRIEND_REQ_STAT.MUSICAL, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderFriendReq"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderFriendReq", true);

        // Nulled so the per-id result list read after the flag clears always belongs to this
        // request.
        Singleton<UserStatus>.GetInstance().orderFriendReq = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderFriendReq");

        Hashtable param = new Hashtable();
        param.Add("ids", _ids);
        // _status defaults to MUSICAL; the enum value is sent as given under the status key.
        param.Add("status", _status);

        string method = "friend_data/request_friend";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The reply is read as a whole UserStatus object, but only its orderFriendReq field is
            // copied into the singleton; the rest of the reply is discarded.
            connectStd<UserStatus>(method, param, _isLogin, (_datas, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                Singleton<UserStatus>.GetInstance().orderFriendReq = _datas.orderFriendReq;

                // After a successful request, the pending-friend list is fetched again with true
                // as its first argument and the same cw and login options, so the request list
                // reflects the change.
                RequestPlayerRequestFriends(true, _isUseCw, _isLogin);

                //リクエスト状態を解除
                setRequest("OrderFriendReq", false);
            }, 15);
        }
        else // No Host
        {
            // Without a server, one SUCCESS is recorded per requested id: three ids give a
            // three-entry list, an empty list gives an empty result, and a null _ids throws at
            // _ids.Count.
            List<OrderData.FRIEND_RESULT> dummyResult = new List<OrderData.FRIEND_RESULT>();
            for( int i = 0; i < _ids.Count; i++ )
            {
                dummyResult.Add( OrderData.FRIEND_RESULT.SUCCESS );
            }

            Singleton<UserStatus>.GetInstance().orderFriendReq = dummyResult;
            
            //リクエスト状態を解除
            setRequest("OrderFriendReq", false);
        }; // if ( !isNoHost )
    }

    // フレンド申請キャンセル
    public void RequestOrderFriendCancel(List<ulong> _ids, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderFriendCancel"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderFriendCancel", true);

        // Uses its own flag and field, so a cancel can run alongside a pending friend request.
        Singleton<UserStatus>.GetInstance().orderFriendCancel = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderFriendCancel");

        Hashtable param = new Hashtable();
        param.Add("ids", _ids);

        string method = "friend_data/cancel_friend";

        // LPN対応 No Host
        if (!isNoHost)
        {
            connectStd<UserStatus>(method, param, _isLogin, (_datas, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                // Only orderFriendCancel is taken from the UserStatus-shaped reply before the
                // pending-request list is fetched again.
                Singleton<UserStatus>.GetInstance().orderFriendCancel = _datas.orderFriendCancel;

                RequestPlayerRequestFriends(true, _isUseCw, _isLogin);

                //リクエスト状態を解除
                setRequest("OrderFriendCancel", false);
            }, 15);
        }
        else // No Host
        {
            // One SUCCESS per id, matching the request-side no-host result, so callers can pair
            // results with ids by position.
            List<OrderData.FRIEND_RESULT> dummyResult = new List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
            {
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            }

            Singleton<UserStatus>.GetInstance().orderFriendCancel = dummyResult;

            //リクエスト状態を解除
            setRequest("OrderFriendCancel", false);
        }; // if ( !isNoHost )
    }

    // フレンド解除
    public void RequestOrderFriendDel(List<ulong> _ids, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderFriendDel"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderFriendDel", true);

        // Nulled so a failed removal leaves orderFriendDel null rather than a stale result.
        Singleton<UserStatus>.GetInstance().orderFriendDel = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderFriendDel");

        Hashtable param = new Hashtable();
        param.Add("ids", _ids);

        string method = "friend_data/remove_friend";

        // LPN対応 No Host
        if (!isNoHost)
        {
            connectStd<UserStatus>(method, param, _isLogin, (_datas, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                // Unlike the accept path, the friend list refresh is started before orderFriendDel
                // is stored; both happen in this callback before the flag is cleared.
                RequestPlayerFriends(true, true, _isUseCw, _isLogin);

                Singleton<UserStatus>.GetInstance().orderFriendDel = _datas.orderFriendDel;

                //リクエスト状態を解除
                setRequest("OrderFriendDel", false);
            }, 15);
        }
        else // No Host
        {
            // No-host removal only writes SUCCESS results; the local playerFriends list is not
            // changed.
            List<OrderData.FRIEND_RESULT> dummyResult = new List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
            {
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            }

            Singleton<UserStatus>.GetInstance().orderFriendDel = dummyResult;

            //リクエスト状態を解除
            setRequest("OrderFriendDel", false);
        }; // if ( !isNoHost )
    }

    // フレンド申請承認
    public void RequestOrderFriendAccept(List<ulong> _ids, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderFriendAccept"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderFriendAccept", true);

        // The result field is named orderFriendAdmit while the flag is OrderFriendAccept, so code
        // waiting on this call must check that pair.
        Singleton<UserStatus>.GetInstance().orderFriendAdmit = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderFriendAccept");

        Hashtable param = new Hashtable();
        param.Add("ids", _ids);

        string method = "friend_data/accept_friend";

        // LPN対応 No Host
        if (!isNoHost)
        {
            connectStd<UserStatus>(method, param, _isLogin, (_datas, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                Singleton<UserStatus>.GetInstance().orderFriendAdmit = _datas.orderFriendAdmit;

                // Acceptance stores its result first and then refreshes the full friend list,
                // since an accepted request adds a friend.
                RequestPlayerFriends(true, true, _isUseCw, _isLogin);

                //リクエスト状態を解除
                setRequest("OrderFriendAccept", false);
            }, 15);
        }
        else // No Host
        {
            List<OrderData.FRIEND_RESULT> dummyResult = new List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
            {
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            }

            Singleton<UserStatus>.GetInstance().orderFriendAdmit = dummyResult;

            //リクエスト状態を解除
            setRequest("OrderFriendAccept", false);
        }; // if ( !isNoHost )
    }

    // フレンド申請却下
    public void RequestOrderFriendReject(List<ulong> _ids, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderFriendReject"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderFriendReject", true);

        // Rejection clears orderFriendReject; no list refresh follows on success, unlike request,
        // cancel, removal and acceptance.
        Singleton<UserStatus>.GetInstance().orderFriendReject = null;

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderFriendReject");

        Hashtable param = new Hashtable();
        param.Add("ids", _ids);

        string method = "friend_data/reject_friend";

        // LPN対応 No Host
        if (!isNoHost)
        {
            connectStd<UserStatus>(method, param, _isLogin, (_datas, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                // After storing the result, the flag is cleared with no follow-up request.
                Singleton<UserStatus>.GetInstance().orderFriendReject = _datas.orderFriendReject;

                //リクエスト状態を解除
                setRequest("OrderFriendReject", false);
            }, 15);
        }
        else // No Host
        {
            // Without a server, one SUCCESS is produced per id, as in the other friend operations.
            List<OrderData.FRIEND_RESULT> dummyResult = new List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
            {
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            }

            Singleton<UserStatus>.GetInstance().orderFriendReject = dummyResult;

            //リクエスト状態を解除
            setRequest("OrderFriendReject", false);
        }; // if ( !isNoHost )
    }

    public void RequestFunc(string func_name)
    {
        // Unity's SendMessage calls the method named func_name on every MonoBehaviour on this
        // GameObject with a null argument; DontRequireReceiver keeps it from raising an error when
        // no component has that method.
        SendMessage(func_name, null, SendMessageOptions.DontRequireReceiver);
    }
    
    // リズムゲーム開始を宣言して10スタミナ消費
    public void RequestOrderSpendByMusical( int _musicalId, int _deckIndex = 0, ulong _friendId = 0, int _friend_leader_card_mst_id = 0, bool _is_use_tension = false, bool _is_user_event_item = false, PlayerData.TutorialMainID _main_tutorial_id = PlayerData.TutorialMainID.NONE, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        // 重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderSpendByMusical"))
        {
            // _isForce defaults to true here, so this guard only applies when a caller passes
            // false explicitly.
            return;
        }

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderSpendByMusical");

        //リクエスト状態をスタート
        setRequest("OrderSpendByMusical", true);

        // deck_index defaults to 0 and friend_id to 0, and both are sent as given.
        Hashtable param = new Hashtable();
        param.Add("musical_id", _musicalId);
        param.Add("deck_index", _deckIndex);
        param.Add("friend_id", _friendId);
        param.Add("friend_leader_card_mst_id", _friend_leader_card_mst_id);
        param.Add("is_use_tension", _is_use_tension);
        param.Add("is_use_event_item", _is_user_event_item);
        // The tutorial id enum defaults to NONE and is sent as its enum value.
        param.Add("main_tutorial_id", _main_tutorial_id);

        string method = "musical/spend_by_musical";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // 今のログをクリアする( 直す場所違う )
            MusicalGameData _musicalGameData = Singleton<UserStatus>.GetInstance().GetMusicalGameData(_musicalId);
            // The playing log id for this musical is cleared before sending, so a log id from an
            // earlier play cannot be used if this request fails; GetMusicalGameData must return
            // non-null for _musicalId or this line throws.
            _musicalGameData.md_playingLogId = null;

            // The reply is read as a UserStatus; its playerState replaces the local one before the
            // musical data is merged.
            connectStd<UserStatus>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }


                // ユーザーステータス取得
                Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;

                //エラー処置関係
                {
                    // 今回、配列で固定する意味ないと思う
                    MusicalGameData musicalGameData = Singleton<UserStatus>.GetInstance().GetMusicalGameData(_musicalId);
                    // Only element 0 of the returned musicalGameDataList is read, and it is copied
                    // into the local entry for _musicalId field by field, so other local fields of
                    // that entry are kept.
                    musicalGameData.mm_comboBorderList = _dat.musicalGameDataList[0].mm_comboBorderList;
                    musicalGameData.mm_comboRewardList = _dat.musicalGameDataList[0].mm_comboRewardList;
                    musicalGameData.mm_mcReward = _dat.musicalGameDataList[0].mm_mcReward;
                    // This log id comes from the server here and is what
                    // RequestOrderFinishByMusical takes as _playingLogId when the play ends.
                    musicalGameData.md_playingLogId = _dat.musicalGameDataList[0].md_playingLogId;
                    musicalGameData.md_tensionBonusResult = _dat.musicalGameDataList[0].md_tensionBonusResult;
                    
                }

                //リクエスト状態を解除
                setRequest("OrderSpendByMusical", false);

                // The flag is cleared before this follow-up call, so waiters resume while the
                // player info refresh is still starting.
                RequestPlayerBasicServerTime(false, true, false); // プレイヤー情報も更新する
            }, 15);
        }
        else // No Host
        {
            // No-host mode guards against a missing playerState, then lowers Sp directly.
            if (Singleton<UserStatus>.GetInstance().playerState != null)
            {
                // Sp is reduced by a fixed 10 regardless of musical, deck or options; for example
                // Sp 35 becomes 25.
                Singleton<UserStatus>.GetInstance().playerState.Sp -= 10;
            }

            //リクエスト状態を解除
            setRequest("OrderSpendByMusical", false);
        }; // if ( !isNoHost )
    }

    // リズムゲーム失敗時リトライ時の情報を表示
    public void RequestOrderRetryByMusical(int _musicalId, bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderSpendByMusical"))
        {
            // Retry shares the OrderSpendByMusical flag name with RequestOrderSpendByMusical, so
            // while one is in flight the other is skipped when called with _isForce false, and
            // each clears the other's flag.
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderSpendByMusical", true);

        Hashtable param = new Hashtable();
        param.Add("musical_id", _musicalId);

        string method = "musical/retry_by_musical";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // _isLogin defaults to false for retry, unlike the start request.
            connectStd<UserStatus>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                // The server's item stock and player state both replace the local copies.
                Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
                Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;

                //リクエスト状態を解除
                setRequest("OrderSpendByMusical", false);
            }, 15);
        }
        else // No Host
        {
            //リクエスト状態を解除
            setRequest("OrderSpendByMusical", false);
        }; // if ( !isNoHost )
    }

    // リズムゲームを終了
    public void RequestOrderFinishByMusical(
        int _musicalId
        , string _playingLogId
        , int _score
        , int _rank
        , int _combo
        , List<int> _note
        , int _retry
        , MusicalData.ComboStatus _comboStatu
        , bool _isMcClear
        , int _spFlag
        , ulong _friend_id
        , ulong _friend_card_data_id
        , long _criErrorCode
        , bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderFinishByMusical"))
        {
            // As with start and retry, _isForce defaults to true, so duplicate finish calls are
            // not blocked unless the caller asks.
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderFinishByMusical", true);

        Hashtable param = new Hashtable();
        param.Add("musical_id", _musicalId);
        // Expected to be the md_playingLogId that RequestOrderSpendByMusical stored for this
        // musical.
        param.Add("playing_log_id", _playingLogId);
        param.Add("score", _score);
        param.Add("rank", _rank);
        param.Add("combo", _combo);
        // The note list is sent as the List<int> object itself under note_list.
        param.Add("note_list", _note);
        param.Add("retry", _retry);
        param.Add("combo_status", _comboStatu);
        param.Add("is_mc_clear", _isMcClear);
        param.Add("special_flag", _spFlag);
        param.Add("friend_id", _friend_id);
        param.Add("friend_card_data_id", _friend_card_data_id);
        // The error code argument is sent as a long under cri_error_code, alongside the play
        // results.
        param.Add("cri_error_code", _criErrorCode);

        string method = "musical/finish_by_musical";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The reply is read as a UserStatus, and two of its fields are copied out:
            // musicalFinishResult and mainQuestClearInfoList.
            connectStd<UserStatus>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                //獲得報酬
                Singleton<UserStatus>.GetInstance().musicalFinishResult = _dat.musicalFinishResult;
                // Written before the flag is cleared, so both reward fields are in place when
                // waiters resume.
                Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = _dat.mainQuestClearInfoList;

                //リクエスト状態を解除
                setRequest("OrderFinishByMusical", false);

                // Logs the loveStoryList count as a warning only when both the result and its list
                // are non-null.
                if ( Singleton<UserStatus>.GetInstance().musicalFinishResult != null)
                {
                    if( Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList != null )
                        Debug.LogWarning("loveStoryList:" + Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count);
                }

                // Player info is refreshed after a finish, as after a start.
                RequestPlayerBasicServerTime(false, true, false); // プレイヤー情報も更新する
            }, 15);
        }
        else // No Host
        {
            // No-host mode gets the quest-clear list from MainQuestClearDialogController.GetDummy
            // rather than from a reply.
            Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = MainQuestClearDialogController.GetDummy();

            //獲得イベントポイント Ticket / Point / beforeStamina / afterStamina
            Singleton<UserStatus>.GetInstance().musicalFinishResult = new UserStatus.MusicalFinishResult();

            // Each story list is created with one fixed string, so screens that show stories find
            // one entry.
            Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList = new List<string>();
            Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList.Add("story dummy a i u");

            Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList = new List<string>();
            Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Add("story dummy a i u");

            // プレゼントBOXへ移動する通知
            Singleton<UserStatus>.GetInstance().musicalFinishResult.isGotoPresentBox = true;

            // In no-host mode the event point and bonus fields below are set to fixed numbers.
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventPoint = 1000;

            // 曲場EXランクボーナス
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusRatio = 1.5f;
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusPoint = 73;

            // 曲場EXランクブレイクボーナス
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusRatio = 1.5m;
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusPoint = 73;
            // Literals with an m suffix are decimal, so these ratio fields must be declared
            // decimal; other ratios use f and are float, and the two kinds cannot be swapped
            // without a cast.
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusRatio = 2.0m;
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusPoint = 200;
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusRatio = 1.3m;
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusPoint = 53;

            // 定型クリア時間
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTime = 10;
            // The boost start values are float and the time is an integer, each set to a fixed
            // number.
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartPoint = 1.5f;
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket = 1.5f;

            // 条件クリア
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActiveRatio = 1.5m;
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActivePoint = 100;
            // This ticket value is a float even though the active ratio beside it is decimal.
            Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActiveTicket = 1.5f;

            //リクエスト状態を解除
            setRequest("OrderFinishByMusical", false);
        }; // if ( !isNoHost )
    }
    
    // デッキ名変更
    public void RequestOrderChangeDeckName(int _index, string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderChangeDeckName"))
        {
            // Default _isForce false makes a second rename during a pending one a no-op.
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderChangeDeckName", true);

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderChangeDeckName");

        Hashtable param = new Hashtable();
        param.Add("index", _index);
        // _index is sent as given and is 1-based, as the callback's _index - 1 shows.
        param.Add("name", _name);

        string method = "card_deck/change_deck_name";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The server returns only the renamed deck, which replaces one slot of playerDecks.
            connectStd<DeckData>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                // Slot index is _index - 1: _index 1 writes playerDecks[0], and _index 0 would
                // index -1 and throw.
                int _deckIndex = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex] = _dat;

                //リクエスト状態を解除
                setRequest("OrderChangeDeckName", false);
            }, 15);
        }
        else // No Host
        {
            int _deckIndex = _index - 1;

            // No-host mode edits only the name of the existing deck object instead of replacing
            // it.
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].name = _name;

            //リクエスト状態を解除
            setRequest("OrderChangeDeckName", false);
        }; // if ( !isNoHost )
    }

    // デッキのカード変更
    public void RequestOrderChangeDeckCard(int _index, List<ulong> _cardIds, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderChangeDeckCard"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderChangeDeckCard", true);

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderChangeDeckCard");

        Hashtable param = new Hashtable();
        param.Add("index", _index);
        param.Add("ids", _cardIds);

        string method = "card_deck/change_deck_card";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // On success the returned deck replaces the slot at _index - 1, so cards the server
            // adjusted are what is kept locally.
            connectStd<DeckData>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                int _deckIndex = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex] = _dat;

                //リクエスト状態を解除
                setRequest("OrderChangeDeckCard", false);
            }, 15);
        }
        else // No Host
        {
            int _deckIndex = _index - 1;
            // No-host mode assumes seven cards: both _cardIds and the deck's cardList need at
            // least seven entries, or an index out of range is thrown.
            for (int i = 0; i < 7; i++)
            {
                // Only cardDataId changes; each slot's other fields keep their old values.
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].cardList[i].cardDataId = _cardIds[i];
            }

            //リクエスト状態を解除
            setRequest("OrderChangeDeckCard", false);
        }; // if ( !isNoHost )
    }

    // デッキをメインデッキに設定
    public void RequestOrderSetMainDeck(int _index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderSetMainDeck"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderSetMainDeck", true);

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderSetMainDeck");

        Hashtable param = new Hashtable();
        param.Add("index", _index);

        string method = "card_deck/set_main_deck";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // Setting the main deck returns the whole deck list, because every deck's main flag
            // can change; the entire playerDecks list is replaced.
            connectStd<List<DeckData>>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                Singleton<UserStatus>.GetInstance().playerDecks = _dat;

                //リクエスト状態を解除
                setRequest("OrderSetMainDeck", false);
            }, 15);
        }
        else // No Host
        {
            // No-host mode walks five slots and marks only slot _index - 1 as MAIN: _index 3 marks
            // i = 2 and sets the other four to NONE, while an _index outside 1 to 5 leaves every
            // deck NONE.
            int _deckIndex = _index - 1;
            for (int i = 0; i < 5; i++)
            {
                if (_deckIndex == i)
                {
                    Singleton<UserStatus>.GetInstance().playerDecks[i].mainFlg = DeckData.TYPE.MAIN;
                }
                else
                {
                    Singleton<UserStatus>.GetInstance().playerDecks[i].mainFlg = DeckData.TYPE.NONE;
                }
            }

            //リクエスト状態を解除
            setRequest("OrderSetMainDeck", false);
        }; // if ( !isNoHost )
    }

    // デッキをリセット
    public void RequestOrderResetDeck(int _index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderResetDeck"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderResetDeck", true);

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderResetDeck");

        Hashtable param = new Hashtable();
        param.Add("index", _index);

        string method = "card_deck/reset_deck";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The reset deck from the server replaces slot _index - 1.
            connectStd<DeckData>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                int _deckIndex = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex] = _dat;

                //リクエスト状態を解除
                setRequest("OrderResetDeck", false);
            }, 15);
        }
        else // No Host
        {
            int _deckIndex = _index - 1;
            // The local name uses the zero-based slot, so resetting _index 1 names it deck0.
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].name = "deck" + _deckIndex;
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].nickname = string.Empty;
            // Both ranks drop to 0 when the deck is emptied in no-host mode.
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].toughnessRank = 0;
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].performanceRank = 0;

            // Seven card slots are cleared by setting each cardDataId to 0; cardList must hold at
            // least seven entries.
            for (int i = 0; i < 7; i++)
            {
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].cardList[i].cardDataId = 0;
            }

            //リクエスト状態を解除
            setRequest("OrderResetDeck", false);
        }; // if ( !isNoHost )
    }

    // デッキを自動編成
    public void RequestOrderAutoDeck(int _index, DeckData.AUTO _auto, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderAutoDeck"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderAutoDeck", true);

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderAutoDeck");

        Hashtable param = new Hashtable();
        param.Add("index", _index);
        param.Add("type", _auto);

        string method = "card_deck/auto_deck";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // _auto is sent under type, and the server-built deck replaces slot _index - 1.
            connectStd<DeckData>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                int _deckIndex = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex] = _dat;

                //リクエスト状態を解除
                setRequest("OrderAutoDeck", false);
            }, 15);
        }
        else // No Host
        {
            int _deckIndex = _index - 1;
            // Without a server, the deck is named from its zero-based slot, as with reset.
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].name = "deck" + _deckIndex;
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].nickname = string.Empty;
            // Toughness and performance ranks are set to fixed values of 1 and 2 instead of being
            // computed from the cards.
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].toughnessRank = 1;
            Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].performanceRank = 2;

            for (int i = 0; i < 7; i++)
            {
                // The first seven entries of cardStock fill the deck in order, whatever the _auto
                // type; cardStock needs at least seven cards.
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].cardList[i].cardDataId = Singleton<UserStatus>.GetInstance().cardStock[i].dataId;
                // Slot indexes are stored 1-based, so cardList[0] gets index 1 and cardList[6]
                // gets index 7.
                Singleton<UserStatus>.GetInstance().playerDecks[_deckIndex].cardList[i].index = i + 1;
            }
            //リクエスト状態を解除
            setRequest("OrderAutoDeck", false);
        }; // if ( !isNoHost )
    }

    // 体力回復
    public void RequestOrderHealStamina(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //重複取得すると、アイテムを2重に受取ってしまうので
        if (!_isForce && isRequest("OrderHealStamina"))
        {
            return;
        }

        //リクエスト状態をスタート
        setRequest("OrderHealStamina", true);

        //リクエストログ表示
        Dorbetor.Log.i(name + ": Request OrderHealStamina");

        // The heal request sends no parameters.
        Hashtable param = new Hashtable();

        string method = "user_data/heal_stamina";

        // LPN対応 No Host
        if (!isNoHost)
        {
            // The reply is a PlayerData.State that replaces playerState whole.
            connectStd<PlayerData.State>(method, param, _isLogin, (_dat, _err, _httpcode, _recon) => // LPN対応 cw流す
            {
                // エラー処理があったら終了
                if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method))
                {
                    // 戻る前に切る
                    return;
                }

                Singleton<UserStatus>.GetInstance().playerState = _dat;

                //リクエスト状態を解除
                setRequest("OrderHealStamina", false);

                // After the flag is cleared, a full player info refresh follows, as after playing.
                RequestPlayerBasicServerTime( false, true, false ); // プレイヤーステータス も更新する

            }, 15);
        }
        else // No Host
        {
            // No-host healing copies SpMax into Sp and needs playerState to be non-null, since
            // this path has no null check.
            Singleton<UserStatus>.GetInstance().playerState.Sp = Singleton<UserStatus>.GetInstance().playerState.SpMax;

            //リクエスト状態を解除
            setRequest("OrderHealStamina", false);
        }; // if ( !isNoHost )
    }
}
