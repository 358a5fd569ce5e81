/*
 * Fetches banner, story, character, series, avatar, spectator, deck and friend data and stores
 * each result on the shared UserStatus singleton, where other code reads it. Nearly every method
 * has the same shape. It may return early when the target field is already filled. It then calls
 * setRequest with its own request name and true. Next it either sends a call through connectStd
 * (method path, Hashtable of parameters, login flag, reply callback, timeout in seconds) or, when
 * isNoHost is set, fills the field from local NoHost tables and calls setRequest with false
 * straight away. In the server path the callback passes the error, HTTP code and Reconnector to
 * GetErrorResponce, and only when that reports no error does it store the data and call setRequest
 * with false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public partial class RequestManager : MonoSingleton<RequestManager>
{
    //================================================================
    // 外部呼び出し用メソッド
    //================================================================
    public void RequestPlayerBannerList (
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // 情報取得済みの場合は終了
        if ( ! _isForce && UserStatus.GetInstance().bannerList != null )
        {
            // The early return only happens for an unforced call when bannerList is non-null, so a
            // list left null by an earlier failed request is fetched again.
            return;
        }
        setRequest("PlayerBannerList", true);
        // The list is nulled before the call, so readers see null until the reply is stored; if
        // the reply is an error, nothing is stored and the list stays null.
        UserStatus.GetInstance().bannerList = null;

        Dorbetor.Log.i(name + ": Request PlayerBannerList");
        Hashtable _pm = new Hashtable();

        string strMethod = "news_info/banner_list";
        if( !isNoHost ){
            // The reply is deserialized straight into a list of BannerInfo, and 15 is the timeout
            // in seconds handed to connectStd.
            connectStd<List<PlayerData.BannerInfo>>(
                strMethod
                ,_pm
                ,_isLogin
                ,(List<PlayerData.BannerInfo> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    // When GetErrorResponce reports an error, this callback neither stores data
                    // nor calls setRequest with false, so "PlayerBannerList" stays marked true.
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().bannerList = _dat;

                        setRequest("PlayerBannerList", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{

            // In no-host mode the list comes from the NoHostBannerData singleton, and the request
            // is marked finished in the same call, so this path completes synchronously.
            UserStatus.GetInstance().bannerList = NoHostBannerData.GetInstance().GetDataTableList();
            setRequest("PlayerBannerList", false);
        }
    }

    public void RequestStoryDataList (
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
        )
    {
        // 情報取得済みの場合は終了
        if ( ! _isForce && UserStatus.GetInstance().dramaList != null )
        {
            return;
        }
        // Same cache rule and clearing as the banner request: dramaList is null from here until a
        // successful reply or the local tree below replaces it.
        setRequest("StoryDataList", true);
        UserStatus.GetInstance().dramaList = null;

        Dorbetor.Log.i(name + ": Request StoryDataList");
        Hashtable _pm = new Hashtable();
        string strMethod = "story_data/get_story_data_list";
        if( !isNoHost ){
            // The reply is deserialized as a whole UserStatus object, and only its dramaList is
            // copied into the singleton at the success step.
            connectStd<UserStatus>(
                strMethod
                ,_pm
                ,_isLogin
                ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().dramaList = _dat.dramaList;

                        setRequest("StoryDataList", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{

            // The no-host branch builds a full DramaData tree in code. It holds 4 main chapters of
            // 5 episodes and 10 event chapters of 10 episodes. It also holds 7 character entries,
            // each with 10 main, 10 sub and 5 extra episodes, and one support entry with 32 sub
            // and 32 extra episodes.
            DramaData _data = new DramaData();

            //メインストーリー
            _data.MainDrama = new List<DramaData.ChapterData> ();
            // Chapter numbers are one-based: loop index 0 becomes number 1.
            for (int charpter = 0; charpter < 4; charpter++) {
                DramaData.ChapterData _chapter = new DramaData.ChapterData ();
                _chapter.number = charpter + 1;
                _chapter.image = string.Empty;
                // In a C# literal "\\n" puts a backslash followed by n into the string, not a line
                // break, so the text holds those two characters.
                _chapter.text = "主要劇情。\\n" + _chapter.number.ToString () + "章\\n測試\\n測試\\n測試\\n測試";
                _chapter.Episode = new List<DramaData.EpisodeData> ();
                for (int episode = 0; episode < 5; episode++) {
                    DramaData.EpisodeData _episode = new DramaData.EpisodeData ();
                    // Random.Range with int arguments excludes its upper bound, so readCount falls
                    // between 0 and 19 and changes every time this branch runs.
                    _episode.readCount = UnityEngine.Random.Range (0, 20);
                    // Main episode ids combine chapter and episode. For example, chapter index 2
                    // and episode index 4 give 3 * 100 + 5 = 305. The ids stay distinct while a
                    // chapter has fewer than 100 episodes.
                    _episode.id = ( charpter + 1 ) * 100 + (episode + 1);
                    _episode.cardId = 0;
                    _episode.title = "EP." + ( episode + 1 ).ToString ();
                    _episode.subtitle = ( charpter + 1 ).ToString () + "章 " + ( episode + 1 ).ToString () + "話";
                    _episode.image = "backstage_bg";
                    _chapter.Episode.Add (_episode);
                }
                _data.MainDrama.Add (_chapter);
            }

            //イベントストーリー
            _data.EventDrama = new List<DramaData.ChapterData> ();
            // Event episodes all get id 0 and card id 0, so unlike main episodes they can only be
            // told apart by their position in the lists.
            for (int charpter = 0; charpter < 10; charpter++) {
                DramaData.ChapterData _chapter = new DramaData.ChapterData ();
                _chapter.number = charpter + 1;
                // charpter % 4 + 1 cycles the image suffix through 1 to 4. For example, chapter
                // index 5 gives 5 % 4 + 1 = 2, so its name ends in "_02". The modulo keeps the
                // suffix a single digit, which the fixed "0" before it relies on for a two-digit
                // ending.
                _chapter.image = "drama_image_eventselector_0" + ( charpter % 4 + 1 ).ToString ();
                _chapter.text = "2015." + _chapter.number.ToString () + ".15贈" + _chapter.number.ToString () + ".29\\n舉辦";

                _chapter.Episode = new List<DramaData.EpisodeData> ();
                for (int episode = 0; episode < 10; episode++) {
                    DramaData.EpisodeData _episode = new DramaData.EpisodeData ();
                    _episode.readCount = UnityEngine.Random.Range (0, 20);
                    _episode.id = 0;
                    _episode.cardId = 0;
                    _episode.title = "EP." + ( episode + 1 ).ToString ();
                    _episode.subtitle = "活動" + ( charpter + 1 ).ToString () + " 第" + ( episode + 1 ).ToString ();
                    _episode.image = "backstage_bg";
                    _chapter.Episode.Add (_episode);
                }
                _data.EventDrama.Add (_chapter);
            }

            //キャラストーリー 
            _data.MainCharaDrama = new List<DramaData.CharaList> ();
            // Seven CharaList entries are built with no character id set on them, so the list
            // position is the only thing that ties an entry to a character.
            for (int i = 0; i < 7; i++) {
                // キャラ数だけ生成
                DramaData.CharaList _list = new DramaData.CharaList ();
                _list.MainEpisode = new List<DramaData.EpisodeData> ();
                for (int episode = 0; episode < 10; episode++) {
                    DramaData.EpisodeData _episode = new DramaData.EpisodeData ();
                    _episode.readCount = UnityEngine.Random.Range (0, 20);
                    _episode.id = 0;
                    _episode.cardId = 0;
                    _episode.title = "EP." + ( episode + 1 ).ToString ();
                    _episode.subtitle = "戀愛章節，第" + ( episode + 1 ).ToString ();
                    _episode.image = "backstage_bg";
                    _list.MainEpisode.Add (_episode);
                }
                // Sub and main episode lists both hold 10 entries with id 0 and card id 0, and
                // differ only in their subtitle text.
                _list.SubEpisode = new List<DramaData.EpisodeData> ();
                for (int episode = 0; episode < 10; episode++) {
                    DramaData.EpisodeData _episode = new DramaData.EpisodeData ();
                    _episode.readCount = UnityEngine.Random.Range (0, 20);
                    _episode.id = 0;
                    _episode.cardId = 0;
                    _episode.title = "EP." + ( episode + 1 ).ToString ();
                    _episode.subtitle = "番外章節，第" + ( episode + 1 ).ToString ();
                    _episode.image = "backstage_bg";
                    _list.SubEpisode.Add (_episode);
                }
                // The extra list is shorter, with 5 entries instead of 10.
                _list.ExtEpisode = new List<DramaData.EpisodeData> ();
                for (int episode = 0; episode < 5; episode++) {
                    DramaData.EpisodeData _episode = new DramaData.EpisodeData ();
                    _episode.readCount = UnityEngine.Random.Range (0, 20);
                    _episode.id = 0;
                    _episode.cardId = 0;
                    _episode.title = "EP." + ( episode + 1 ).ToString ();
                    _episode.subtitle = "邂逅章節，第" + ( episode + 1 ).ToString ();
                    _episode.image = "backstage_bg";
                    _list.ExtEpisode.Add (_episode);
                }
                _data.MainCharaDrama.Add (_list);
            }

            //キャラストーリー サポートキャラ
            _data.OtherCharaDrama = new DramaData.CharaList ();
            // The support-character entry leaves MainEpisode null rather than empty, so code
            // reading OtherCharaDrama must handle a null MainEpisode while the other two lists are
            // filled.
            _data.OtherCharaDrama.MainEpisode = null;
            _data.OtherCharaDrama.SubEpisode = new List<DramaData.EpisodeData>();
            for (int episode = 0; episode < 32; episode++)
            {
                DramaData.EpisodeData _episode = new DramaData.EpisodeData ();
                _episode.readCount = UnityEngine.Random.Range (0, 20);
                _episode.id = 0;
                // Sub episodes get even card ids. For example, episode 0 gives 10000 + 0 + 2 =
                // 10002 and episode 31 gives 10000 + 62 + 2 = 10064. The title is that number
                // followed by fixed text.
                _episode.cardId = 10000 + episode * 2 + 2;
                _episode.title = _episode.cardId.ToString() + "太郎";
                _episode.subtitle = "不再讓人叫我飼料";
                _episode.image = "backstage_bg";
                _data.OtherCharaDrama.SubEpisode.Add (_episode);
            }
            _data.OtherCharaDrama.ExtEpisode = new List<DramaData.EpisodeData>();
            for (int episode = 0; episode < 32; episode++)
            {
                DramaData.EpisodeData _episode = new DramaData.EpisodeData ();
                _episode.readCount = UnityEngine.Random.Range (0, 20);
                _episode.id = 0;
                // Extra episodes take the odd ids in between. For example, episode 0 gives 10001
                // and episode 31 gives 10063, so no card id appears in both support lists.
                _episode.cardId = 10000 + episode * 2 + 1;
                _episode.title = _episode.cardId.ToString() + "太郎";
                _episode.subtitle = "別說我是飼料";
                _episode.image = "backstage_bg";
                _data.OtherCharaDrama.ExtEpisode.Add (_episode);
            }

            // dramaList is assigned only after the whole tree is built, and the request is marked
            // finished right after it.
            UserStatus.GetInstance().dramaList = _data;
            setRequest("StoryDataList", false);
        }
    }

    public void RequestCharacterDataList (
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // Unforced calls return early once characterList is filled; characterTable is not checked
        // here.
        if ( ! _isForce && UserStatus.GetInstance().characterList != null )
        {
            return;
        }
        setRequest("CharacterDataList", true);
        UserStatus.GetInstance().characterList = null;

        Dorbetor.Log.i(name + ": Request CharacterDataList");
        Hashtable _pm = new Hashtable();
        string strMethod = "character_data/get_character_data_list";
        if( !isNoHost ){
            connectStd<List<CharacterData>>(
                strMethod
                ,_pm
                ,_isLogin
                ,(List<CharacterData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().characterList = _dat;
                        // characterTable is rebuilt from scratch on each success, keyed by the
                        // characterId's string form. For example, id 3 is stored under "3", so
                        // lookups must use the string and not the int.
                        UserStatus.GetInstance().characterTable = new Hashtable();
                        foreach(CharacterData data in UserStatus.GetInstance().characterList)
                        {
                            // Hashtable.Add throws ArgumentException on a duplicate key, so two
                            // entries sharing a characterId stop the loop before setRequest is
                            // called with false.
                            UserStatus.GetInstance().characterTable.Add(data.characterId.ToString(),data);
                        }

                        setRequest("CharacterDataList", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{

            // The no-host path loads the list from NoHostCharacterData and builds the table the
            // same way, but also overwrites each entry's lovelyLvNum.
            UserStatus.GetInstance().characterList	= NoHostCharacterData.GetInstance().GetDataTableList();
            UserStatus.GetInstance().characterTable	= new Hashtable();
            int lovelylvTmp = 0;
            foreach(CharacterData data in UserStatus.GetInstance().characterList)
            {
                // lovelyLvNum grows by 8 per entry in list order. For example, the first character
                // gets 0, the second 8 and the third 16. The values are written onto the
                // CharacterData objects the list holds.
                data.lovelyLvNum = lovelylvTmp;
                lovelylvTmp += 8;
                UserStatus.GetInstance().characterTable.Add(data.characterId.ToString(),data);
            }
            setRequest("CharacterDataList", false);
        }
    }

    public void RequestWatchCharaProfile(
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true)
    {
        // Nothing is cached or cleared here: every call sends the request with an empty parameter
        // table, and the bool reply is never read, so only success or failure matters.
        setRequest("RequestWatchCharaProfile", true);
        Dorbetor.Log.i(name + ": Request RequestWatchCharaProfile");
        Hashtable _pm = new Hashtable();
        string strMethod = "character_data/watch_character_profile";
        if(!isNoHost)
        {
            connectStd<bool>(
                strMethod
                , _pm
                , _isLogin
                , (bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if(!isError)
                    {
                        setRequest("RequestWatchCharaProfile", false);
                    }
                }, 15
            );
        }else
        {
            // With no host nothing is sent and the request is simply marked finished.
            setRequest("RequestWatchCharaProfile", false);
        }
    }


    public void RequestCharacterDataTheatreTalk (
        int _character_id=1,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // There is no cache check, so every call refetches the talk list of the chosen character.
        setRequest("CharacterDataTheatreTalk", true);
        // In no-host mode characterList is reloaded from NoHostCharacterData before it is indexed,
        // so indexing works even if the character list was never requested. This reload does not
        // rebuild characterTable or reapply the lovelyLvNum values set by
        // RequestCharacterDataList.
        if(isNoHost) {
            UserStatus.GetInstance().characterList = NoHostCharacterData.GetInstance().GetDataTableList();
        }
        Debug.Log("talk character id = "+_character_id);
        // The entry at position _character_id - 1 is treated as this character's entry. For
        // example, id 1 maps to index 0 and id 5 to index 4. An id of 0, or one beyond the list's
        // count, makes the List indexer throw ArgumentOutOfRangeException.
        UserStatus.GetInstance().characterList[_character_id-1].theatreTalk = null;
        Dorbetor.Log.i(name + ": Request CharacterTheatreTalk");
        Hashtable _pm = new Hashtable();
        // The character is identified to the server as character_mst_id, with the same value used
        // for the list position.
        _pm.Add ("character_mst_id", _character_id);
        string strMethod = "character_data/get_character_data_theatre_talk";
        if( !isNoHost ){
            connectStd<List<CharacterData.TheatreTalkInfo>>(
                strMethod
                ,_pm
                ,_isLogin
                ,(List<CharacterData.TheatreTalkInfo> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        // The callback indexes whatever characterList holds when the reply
                        // arrives, writing the talk list to position _character_id - 1 of that
                        // list.
                        UserStatus.GetInstance().characterList[_character_id-1].theatreTalk = _dat;
                        setRequest("CharacterDataTheatreTalk", false);
                    }
                },15    // タイムアウト秒数
            );

        }else{
            // The no-host talk list comes from NoHostCharacterData.GetTalkList and takes no
            // character id, so every character gets the list that call returns.
            UserStatus.GetInstance().characterList[_character_id - 1].theatreTalk = NoHostCharacterData.GetInstance().GetTalkList();
            setRequest("CharacterDataTheatreTalk", false);
        }
    }

    public void RequestSeriesData (
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // 情報取得済みの場合は終了
        if ( ! _isForce && UserStatus.GetInstance().seriesDataList != null )
        {
            return;
        }

        setRequest("SeriesData", true);
        // seriesDataList is nulled before the call, so it reads null until a successful reply
        // stores the series list taken from the returned UserStatus.
        UserStatus.GetInstance().seriesDataList = null;

        Dorbetor.Log.i(name + ": Request SeriesData");
        Hashtable _pm = new Hashtable();
        string strMethod = "theatre_avatar/get_series_list";
        if( !isNoHost ){
            connectStd<UserStatus>(
                strMethod
                ,_pm
                ,_isLogin
                ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().seriesDataList = _dat.seriesDataList;
                        setRequest("SeriesData", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{
            // The no-host branch loads nothing, so seriesDataList stays null from the clear above,
            // and every later call repeats the request even without _isForce.
            setRequest("SeriesData", false);
        }
    }


    /// <summary>
    /// Here _isForce defaults to true and acts as an on/off switch: false returns before anything
    /// happens, and there is no check of already-loaded lists.
    /// </summary>
    public void RequestTheatreAvatar(
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        if ( ! _isForce )
        {
            return;
        }
        setRequest("TheatreAvatar", true);

        Dorbetor.Log.i(name + ": Request TheatreAvatar");
        Hashtable _pm = new Hashtable();
        string strMethod = "theatre_avatar/get_avatar_list";
        if( !isNoHost ){
            connectStd<UserStatus>(
                strMethod
                ,_pm
                ,_isLogin
                ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {

                        // The five lists are stored and then reversed in place, so UserStatus
                        // holds them in the reverse of the reply's order. The no-host branch
                        // stores its master tables without reversing them.
                        UserStatus.GetInstance().stageList = _dat.stageList;
                        UserStatus.GetInstance().floorList = _dat.floorList;
                        UserStatus.GetInstance().wallList = _dat.wallList;
                        UserStatus.GetInstance().chairList = _dat.chairList;
                        UserStatus.GetInstance().interiorList = _dat.interiorList;

                        // 表示順調整用
                        UserStatus.GetInstance().stageList.Reverse();
                        UserStatus.GetInstance().floorList.Reverse();
                        UserStatus.GetInstance().wallList.Reverse();
                        UserStatus.GetInstance().chairList.Reverse();
                        UserStatus.GetInstance().interiorList.Reverse();

                        // Avatar list requests use a 30-second timeout, twice the 15 used by most
                        // calls in this class.
                        setRequest("TheatreAvatar", false);
                    }
                },30    // タイムアウト秒数
            );
        }else{
            // Each no-host list comes from its own NoHostAvatarData master-table getter.
            UserStatus.GetInstance().stageList = NoHostAvatarData.GetInstance().GetMstTableStageList();
            UserStatus.GetInstance().floorList = NoHostAvatarData.GetInstance().GetMstTableFloorList();
            UserStatus.GetInstance().wallList = NoHostAvatarData.GetInstance().GetMstTableWallList();
            UserStatus.GetInstance().chairList = NoHostAvatarData.GetInstance().GetMstTableChairList();
            UserStatus.GetInstance().interiorList = NoHostAvatarData.GetInstance().GetMstTableInteriorList();
            setRequest("TheatreAvatar", false);
        }
    }

    /// <summary>
    /// This works like RequestTheatreAvatar but sends a friend id and fills the friend-prefixed
    /// lists, leaving the player's own avatar lists untouched.
    /// </summary>
    public void RequestTheatreFriendAvatar(
        int _uid,
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        if ( ! _isForce )
        {
            return;
        }
        setRequest("TheatreFriendAvatar", true);

        Dorbetor.Log.i(name + ": Request TheatreFriendAvatar");
        Hashtable _pm = new Hashtable();
        // The _uid argument goes to the server as friend_id.
        _pm.Add ("friend_id", _uid);
        string strMethod = "theatre_avatar/get_friend_avatar_list";
        if( !isNoHost ){
            connectStd<UserStatus>(
                strMethod
                ,_pm
                ,_isLogin
                ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {

                        // As with the player's own lists, the friend lists are stored and then
                        // reversed in place.
                        UserStatus.GetInstance().friendStageList = _dat.stageList;
                        UserStatus.GetInstance().friendFloorList = _dat.floorList;
                        UserStatus.GetInstance().friendWallList = _dat.wallList;
                        UserStatus.GetInstance().friendChairList = _dat.chairList;
                        UserStatus.GetInstance().friendInteriorList = _dat.interiorList;

                        // 表示順調整用
                        UserStatus.GetInstance().friendStageList.Reverse();
                        UserStatus.GetInstance().friendFloorList.Reverse();
                        UserStatus.GetInstance().friendWallList.Reverse();
                        UserStatus.GetInstance().friendChairList.Reverse();
                        UserStatus.GetInstance().friendInteriorList.Reverse();

                        setRequest("TheatreFriendAvatar", false);
                    }
                },30    // タイムアウト秒数
            );
        }else{
            // With no host, the friend lists get the same master tables the player's own lists get
            // in RequestTheatreAvatar.
            UserStatus.GetInstance().friendStageList = NoHostAvatarData.GetInstance().GetMstTableStageList();
            UserStatus.GetInstance().friendFloorList = NoHostAvatarData.GetInstance().GetMstTableFloorList();
            UserStatus.GetInstance().friendWallList = NoHostAvatarData.GetInstance().GetMstTableWallList();
            UserStatus.GetInstance().friendChairList = NoHostAvatarData.GetInstance().GetMstTableChairList();
            UserStatus.GetInstance().friendInteriorList = NoHostAvatarData.GetInstance().GetMstTableInteriorList();

            setRequest("TheatreFriendAvatar", false);

        }
    }

    public void RequestTheatreIsNewAvatar(
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        if ( ! _isForce )
        {
            return;
        }
        setRequest("TheatreIsNewAvatar", true);
        // isNewAvatar is reset to false before the call, so it reads false while the request is
        // pending and after a failure; only a successful reply can set it to true.
        UserStatus.GetInstance().isNewAvatar = false;

        Dorbetor.Log.i(name + ": Request TheatreIsNewAvatar");
        Hashtable _pm = new Hashtable();
        string strMethod = "theatre_avatar/is_new_avatar";
        if( !isNoHost ){
            connectStd<bool>(
                strMethod
                ,_pm
                ,_isLogin
                ,(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        // The bool reply is stored as is.
                        UserStatus.GetInstance().isNewAvatar = _dat;

                        setRequest("TheatreIsNewAvatar", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{
            // With no host the flag is always false.
            UserStatus.GetInstance().isNewAvatar = false;

            setRequest("TheatreIsNewAvatar", false);
        }
    }




    /// <summary>
    /// This method has no cache check and does not clear visitorList before the call, so the
    /// previous list stays readable until a successful reply replaces it.
    /// </summary>
    public void RequestGetTheatreSpectator(
        bool _isForce = false,        bool _isUseCw = true,        bool _isLogin = true    )
    {
        setRequest("GetTheatreSpectator", true);

        Dorbetor.Log.i(name + ": Request GetTheatreSpectator");
        Hashtable _pm = new Hashtable();

        string strMethod = "theatre_visitor/get_spectator_list";
        if( !isNoHost ){
            connectStd<UserStatus>(
                strMethod
                ,_pm
                ,_isLogin
                ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        // Only visitorList is taken from the returned UserStatus.
                        UserStatus.GetInstance().visitorList = _dat.visitorList;

                        setRequest("GetTheatreSpectator", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{

            UserStatus.GetInstance().visitorList = NoHostVisitorData.GetInstance().GetDataTableList();
            setRequest("GetTheatreSpectator", false);
        }
    }

	public void RequestUpdateTheatreSpectator(
	    bool _isForce = false,	    bool _isUseCw = true,	    bool _isLogin = true    )
	{
		setRequest("UpdateTheatreSpectator", true);
	    // Unlike the get request above, visitorList is cleared first, so it reads null until the
	    // update reply arrives and stays null if the reply is an error.
	    UserStatus.GetInstance().visitorList = null;

	    Dorbetor.Log.i(name + ": Request UpdateTheatreSpectator");
	    Hashtable _pm = new Hashtable();

	    string strMethod = "theatre_visitor/update_spectator_list";
	    if( !isNoHost ){
	        connectStd<UserStatus>(
	            strMethod
	            ,_pm
	            ,_isLogin
	            ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
	            {
	                bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
	                if (!isError)
	                {
	                    UserStatus.GetInstance().visitorList = _dat.visitorList;
	                    // A successful update also starts a forced RequestPlayerBasic with the
	                    // same _isUseCw and _isLogin values. It is started before this request is
	                    // marked finished.
	                    RequestPlayerBasic (true, _isUseCw, _isLogin);

	                    setRequest("UpdateTheatreSpectator", false);
	                }
	            },30    // タイムアウト秒数
	        );
	    }else{

	        // The no-host update returns the same NoHostVisitorData table as the get request.
	        UserStatus.GetInstance().visitorList = NoHostVisitorData.GetInstance().GetDataTableList();
	        setRequest("UpdateTheatreSpectator", false);
	    }
	}

    /// <summary>
    /// The friend's spectators are written into the same visitorList the player's own spectator
    /// requests use, so they replace the player's list until one of those requests runs again.
    /// </summary>
    public void RequestUpdateFriendTheatreSpectator(
        int uid_,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true    )
	{
        setRequest("UpdateFriendTheatreSpectator", true);
        // The list is cleared first, so it reads null until the friend's reply arrives.
        UserStatus.GetInstance().visitorList = null;

        Dorbetor.Log.i(name + ": Request UpdateFriendTheatreSpectator");
        Hashtable _pm = new Hashtable();
        // uid_ goes to the server as friend_id.
        _pm.Add("friend_id", uid_);

        string strMethod = "theatre_visitor/update_friend_spectator_list";
        if( !isNoHost ){
            connectStd<UserStatus>(
                strMethod
                ,_pm
                ,_isLogin
                ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().visitorList = _dat.visitorList;
                        // This loop only logs the index of each visitor whose type is not NONE; it
                        // changes no data.
                        foreach(VisitorData data in _dat.visitorList) {
                            if(data.visitorType != VisitorData.VISITOR_TYPE.NONE) {
                                Debug.Log("friend set index = "+data.index);
                            }
                        }
                        setRequest("UpdateFriendTheatreSpectator", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{

            UserStatus.GetInstance().visitorList = NoHostVisitorData.GetInstance().GetDataTableList();
            setRequest("UpdateFriendTheatreSpectator", false);
        }
	}
	/// <summary>
	/// The deck slot goes to the server as deck_index, 0 by default. There is no cache check, and
	/// theatreDeck is not cleared before the call.
	/// </summary>
	public void RequestTheatreAvatarDeckData (
        int _deckIndex = 0,
	    bool _isForce = false,	    bool _isUseCw = true,	    bool _isLogin = true    )
	{
		setRequest("TheatreAvatarDeckData", true);

	    Dorbetor.Log.i(name + ": Request TheatreAvatarDeckData");
	    Hashtable _pm = new Hashtable();
	    _pm.Add ("deck_index", _deckIndex);

	    string strMethod = "theatre_avatar/get_avatar_deck_data";
	    if( !isNoHost ){
	        connectStd<UserStatus>(
	            strMethod
	            ,_pm
	            ,_isLogin
	            ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
	            {
	                bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
	                if (!isError)
	                {
	                    // Only theatreDeck is taken from the returned UserStatus.
	                    UserStatus.GetInstance().theatreDeck = _dat.theatreDeck;
	                    setRequest("TheatreAvatarDeckData", false);
	                }
	            },15    // タイムアウト秒数
	        );
	    }else{

	        // With no host, the deck comes from NoHostTheatreDeckData.GetDeckData and deck_index
	        // plays no part.
	        UserStatus.GetInstance().theatreDeck = NoHostTheatreDeckData.GetInstance().GetDeckData();
	        setRequest("TheatreAvatarDeckData", false);
	    }
    }
        
        
	/// <summary>
	/// The friend's deck is stored in the same theatreDeck field the player's own deck request
	/// uses, replacing it. RequestTheatreFriendAvatar, by contrast, keeps friend lists in separate
	/// fields.
	/// </summary>
	public void RequestTheatreFriendAvatarDeckData (
        int _friendId,
        int _deckIndex = 0,
	    bool _isForce = false,
		bool _isUseCw = true,
		bool _isLogin = true    )
	{
		setRequest("TheatreFriendAvatarDeckData", true);

	    Dorbetor.Log.i(name + ": Request TheatreFriendAvatarDeckData");
	    Hashtable _pm = new Hashtable();
        _pm.Add ("deck_index", _deckIndex);
        // The parameters are deck_index and friend_id, one entry each in the Hashtable.
        _pm.Add ("friend_id", _friendId);

	    string strMethod = "theatre_avatar/get_friend_avatar_deck_data";
	    if( !isNoHost ){
	        connectStd<UserStatus>(
	            strMethod
	            ,_pm
	            ,_isLogin
	            ,(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
	            {
	                bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
	                if (!isError)
	                {
	                    UserStatus.GetInstance().theatreDeck = _dat.theatreDeck;
	                    setRequest("TheatreFriendAvatarDeckData", false);
                        // The log runs after the request is marked finished and reads chairId from
                        // the deck just stored.
                        Debug.Log("Request Set = "+UserStatus.GetInstance().theatreDeck.chairId);
	                }
	            },15    // タイムアウト秒数
	        );
	    }else{

	        // The no-host path ignores both ids and returns the same deck data as the player's own
	        // request.
	        UserStatus.GetInstance().theatreDeck = NoHostTheatreDeckData.GetInstance().GetDeckData();
	        setRequest("TheatreFriendAvatarDeckData", false);
	    }
	}

    // プレイヤー情報-友達
    /// <param name="_isDeleteNew">新規フラグを削除するかどうか  ※フラグを戻す時はfalse指定すること</param>
    public void RequestPlayerFriends (
        bool _isDeleteNew = false,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true )
    {
        // 情報取得済みの場合は終了
        if ( ! _isForce && UserStatus.GetInstance().playerFriends != null )
        {
            // Unforced calls return as soon as playerFriends is non-null.
            return;
        }
        setRequest("PlayerFriends", true);
        // Clearing first means playerFriends reads null until a successful reply; after an error
        // it stays null, so the next unforced call fetches again.
        UserStatus.GetInstance().playerFriends = null;

        Dorbetor.Log.i(name + ": Request PlayerFriends");
        Hashtable _pm = new Hashtable();
        // _isDeleteNew goes unchanged to the server as is_delete_new.
        _pm.Add("is_delete_new", _isDeleteNew);

        string strMethod = "friend_data/get_friend_data_list";
        if( !isNoHost ){
            connectStd<List<PlayerData.Friend>>(
                strMethod
                ,_pm
                ,_isLogin
                ,(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().playerFriends = _datas;
                        setRequest("PlayerFriends", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{
            List<PlayerData.Friend> _datas = new List<PlayerData.Friend>();
            // GetDummyFriend is called with 1 through 20 inclusive, so the no-host list holds 20
            // entries.
            for(int i = 1; i <= 20; i++) {
                PlayerData.Friend _data = GetDummyFriend(i);
                _datas.Add(_data);
            }
            UserStatus.GetInstance().playerFriends = _datas;
            setRequest("PlayerFriends", false);
        }
    }
    /// <summary>
    /// 友達承認待ちプレイヤー情報リクエスト
    /// </summary>
    /// <param name="_isDeleteNew">新規フラグを削除するかどうか  ※フラグを戻す時はfalse指定すること</param>
    /// <param name="_isForce"></param>
    /// <param name="_isUseCw"></param>
    /// <param name="_isLogin"></param>
    public void RequestPlayerAcceptFriends (
        bool _isDeleteNew = false,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true )
    {
        // 情報取得済みの場合は終了
        if ( ! _isForce && UserStatus.GetInstance().playerAcceptFriends != null )
        {
            return;
        }
        // This uses the same cache rule and clearing as RequestPlayerFriends, here for
        // playerAcceptFriends.
        setRequest("PlayerAcceptFriends", true);
        UserStatus.GetInstance().playerAcceptFriends = null;

        Dorbetor.Log.i(name + ": Request PlayerAcceptFriends");
        Hashtable _pm = new Hashtable();
        // _isDeleteNew is sent as is_delete_new, as in RequestPlayerFriends.
        _pm.Add("is_delete_new", _isDeleteNew);

        string strMethod = "friend_data/get_friend_accept_list";
        if( !isNoHost ){
            connectStd<List<PlayerData.Friend>>(
                strMethod
                ,_pm
                ,_isLogin
                ,(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().playerAcceptFriends = _datas;
                        setRequest("PlayerAcceptFriends", false);
                        // After storing the list and marking this request finished, a successful
                        // call also starts RequestPlayerBadgeState with the arguments false, true,
                        // false; the no-host branch does not.
                        RequestPlayerBadgeState(false, true, false);
                    }
                },15    // タイムアウト秒数
            );
        }else{
            List<PlayerData.Friend> _datas = new List<PlayerData.Friend>();
            // The no-host accept list holds 10 entries, built from GetDummyFriend with 1 through
            // 10.
            for(int i = 1; i <= 10; i++) {
                PlayerData.Friend _data = GetDummyFriend(i);
                _datas.Add(_data);
            }
            UserStatus.GetInstance().playerAcceptFriends = _datas;
            setRequest("PlayerAcceptFriends", false);
        }
    }
    /// <summary>
    /// レーダー友達申請フレンドリスト取得
    /// </summary>
    /// <param name="_isForce"></param>
    /// <param name="_isUseCw"></param>
    /// <param name="_isLogin"></param>
    public void RequestPlayerRequestFriends (
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true )
    {
        // 情報取得済みの場合は終了
        if ( ! _isForce && UserStatus.GetInstance().playerRequestFriends != null )
        {
            return;
        }
        // This uses the same cache rule and clearing for playerRequestFriends, but takes no
        // is_delete_new option and sends an empty parameter table.
        setRequest("PlayerRequestFriends", true);
        UserStatus.GetInstance().playerRequestFriends = null;

        Dorbetor.Log.i(name + ": Request PlayerRequestFriends");
        Hashtable _pm = new Hashtable();

        string strMethod = "friend_data/get_friend_request_list";
        if( !isNoHost ){
            connectStd<List<PlayerData.Friend>>(
                strMethod
                ,_pm
                ,_isLogin
                ,(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
                {
                    bool isError = GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod);
                    if (!isError)
                    {
                        UserStatus.GetInstance().playerRequestFriends = _datas;
                        setRequest("PlayerRequestFriends", false);
                    }
                },15    // タイムアウト秒数
            );
        }else{
            List<PlayerData.Friend> _datas = new List<PlayerData.Friend>();
            // The no-host request list holds 20 entries, built from GetDummyFriend with 1 through
            // 20.
            for(int i = 1; i <= 20; i++) {
                PlayerData.Friend _data = GetDummyFriend(i);
                _datas.Add(_data);
            }
            UserStatus.GetInstance().playerRequestFriends = _datas;
            setRequest("PlayerRequestFriends", false);
        }
    }
}
