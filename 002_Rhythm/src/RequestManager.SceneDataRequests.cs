/*
 * Applies paged scene data from the server to the shared UserStatus singleton, for the home scene
 * and the theatre scene. Each nested class holds the settings of one call, and its OnReceived
 * matches StdCallback<UserStatus>. On an error, the manager's GetErrorResponce takes over and
 * nothing is written. Otherwise every section whose flag is set in the response's connection
 * object replaces the matching UserStatus field. While the response is not the last page, the same
 * settings are reused to request the next index, so pages are applied in order until isApiFinish
 * clears the request flag.
 */
using System;
using UnityEngine;
using Ionic.Zlib;

public partial class RequestManager : MonoSingleton<RequestManager>
{
    /// <summary>
    /// Shape of a finished-request callback: parsed data, an error object, the HTTP status code and
    /// a Reconnector. The OnReceived methods below match it with DataType as UserStatus.
    /// </summary>
    public delegate void StdCallback<DataType>(DataType data, ErrorResponse err, int status_code, Reconnector recon);

    /// <summary>
    /// Both OnReceived methods hand this to GetErrorResponce together with the error and status
    /// code.
    /// </summary>
    public delegate void Reconnector();

    /// <summary>
    /// Holds the settings of one home-scene page request, so the callback can apply the response
    /// and, if more pages remain, request the next one with the same flags.
    /// </summary>
    private sealed class HomeSceneDataRequest
    {
        /// <summary>
        /// _isUseCw and strMethod go to GetErrorResponce; _isUseCw is also forwarded to the next
        /// page request.
        /// </summary>
        internal bool _isUseCw;
        internal string strMethod;
        /// <summary>
        /// Stamped into playerBasic.localTime whenever the response carries playerBasic.
        /// </summary>
        internal int sendTime;
        /// <summary>
        /// Page index of this request; it is incremented and then passed to RequestHomeSceneData
        /// for the following page.
        /// </summary>
        internal int _index;
        /// <summary>
        /// Forwarded unchanged, with _isUseCw and _isLogin, to the next page request.
        /// </summary>
        internal bool _isForce;
        internal bool _isLogin;
        internal RequestManager manager;

        internal void OnReceived(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
        {
            // A true result means the error was handled there, and no part of the response touches
            // UserStatus.
            if (manager.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;

            var status = Singleton<UserStatus>.GetInstance();
            // Flags saying which sections this page carries. A section whose flag is off leaves
            // the stored value as it was, even if _dat holds one.
            var connection = _dat.homeSceneConnection;

            if (connection.playerBasic)
            {
                // Stamps the request's send time onto the received block before storing it.
                _dat.playerBasic.localTime = sendTime;
                status.playerBasic = _dat.playerBasic;
            }
            if (connection.playerState)
            {
                status.playerState = _dat.playerState;
                // Each menu entry is passed to SetMenuSdInfo; a null list just skips this step.
                if (_dat.playerState.menuInfoList != null)
                {
                    foreach (var info in _dat.playerState.menuInfoList)
                    {
                        status.SetMenuSdInfo(info);
                    }
                }
            }
            if (connection.characterList)
            {
                // Runs after the playerState step, so when both flags are set the ranking goes
                // onto the newly stored state. playerDetail is reset to an empty Detail at the
                // same time.
                status.playerState.lovelyRanking = _dat.characterList;
                status.playerDetail = new PlayerData.Detail();
            }
            if (connection.sdCommercialDataList)
            {
                status.SetSdCommercialDataList(_dat.sdCommercialDataList);
            }
            if (connection.commercialStroryData)
            {
                // Cleared first, so a page with no story data, or with id 0, leaves none stored.
                status.commercialStroryData = null;
                if (_dat.commercialStroryData != null && _dat.commercialStroryData.id != 0)
                {
                    status.commercialStroryData = _dat.commercialStroryData;
                }
            }
            if (connection.playerAcceptFriends)
            {
                status.playerAcceptFriends = _dat.playerAcceptFriends;
            }
            // Unlike the other sections, this one has no connection flag; any non-null list
            // replaces the stored one.
            if (_dat.bingoCardInfoList != null)
            {
                status.bingoCardInfoList = _dat.bingoCardInfoList;
            }
            if (connection.rewardQuestData)
            {
                status.rewardQuestData = _dat.rewardQuestData;
            }
            if (connection.characterTalk)
            {
                // Takes the leader from this page if it carries playerState, otherwise the stored
                // one, else 0. The value is 1-based: leader 3 writes to characterList[2], and 0
                // skips the write.
                int leader = _dat.playerState != null
                    ? _dat.playerState.leaderCharacter
                    : (status.playerState != null ? status.playerState.leaderCharacter : 0);
                if (leader > 0)
                {
                    status.characterList[leader - 1].theatreTalk = _dat.characterTalk;
                }
            }
            if (connection.badgeInfo)
            {
                // The previous badge object is kept so the new one can merge it through update. On
                // the first receipt oldBadge stays null, and update is called with null.
                PlayerData.BadgeInfo oldBadge = null;
                if (status.badgeInfo != null)
                {
                    oldBadge = status.badgeInfo;
                    Debug.Log("hold order badge state : " + oldBadge.backstage + " : " + oldBadge.musical + " : " + oldBadge.story
                        + " : " + oldBadge.friend + " : " + oldBadge.avatar + " : " + oldBadge.collection_tree
                        + " : " + oldBadge.present + " : " + oldBadge.awake + " : " + oldBadge.force_news);
                }
                var badge = _dat.badgeInfo;
                Debug.Log("dat badge check : backstage " + badge.backstage);
                Debug.Log("dat badge check : musical " + badge.musical);
                Debug.Log("dat badge check : story " + badge.story);
                Debug.Log("dat badge check : friend " + badge.friend);
                Debug.Log("dat badge check : avatar " + badge.avatar);
                Debug.Log("dat badge check : collection_tree " + badge.collection_tree);
                Debug.Log("dat badge check : present " + badge.present);
                Debug.Log("dat badge check : awake " + badge.awake);
                Debug.Log("dat badge check : force_news " + badge.force_news);
                status.badgeInfo = badge;
                status.badgeInfo.update(oldBadge);
            }
            if (connection.loginBonus)
            {
                // Cleared first. A bonus is stored only when its bonusInfoList has at least one
                // entry; then player state and the present box list, count and log (offset 0, 300
                // entries) are requested again.
                status.loginBonus = null;
                if (_dat.loginBonus != null && _dat.loginBonus.bonusInfoList != null && _dat.loginBonus.bonusInfoList.Count > 0)
                {
                    status.loginBonus = _dat.loginBonus;
                    var request = MonoSingleton<RequestManager>.GetInstance();
                    request.RequestPlayerState(true, true, true, true);
                    request.RequestGetPresentBoxList(0, 300, true, true, true);
                    request.RequestGetPresentBoxListNum(true, true, true);
                    request.RequestGetPresentBoxLog(0, 300, true, true, true);
                }
            }

            // Paging: with _index 0 and isApiFinish false, RequestHomeSceneData is called with 1
            // and the same flags. The page with isApiFinish set clears the GetHomeData request
            // flag instead.
            if (_dat.isApiFinish)
            {
                manager.setRequest("GetHomeData", false);
            }
            else
            {
                manager.RequestHomeSceneData(++_index, _isForce, _isUseCw, _isLogin);
            }
        }
    }

    /// <summary>
    /// Same flow as HomeSceneDataRequest but for the theatre scene, with its own set of sections
    /// and the GetTheatreSceneData request flag.
    /// </summary>
    private sealed class TheatreSceneDataRequest
    {
        internal bool _isUseCw;
        internal string strMethod;
        internal int sendTime;
        internal int _index;
        internal bool _isForce;
        internal bool _isLogin;
        internal RequestManager manager;

        internal void OnReceived(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
        {
            if (manager.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) return;

            var status = Singleton<UserStatus>.GetInstance();
            // theatreSceneConnection, not homeSceneConnection, decides which sections this page
            // replaces.
            var connection = _dat.theatreSceneConnection;

            if (connection.playerBasic)
            {
                _dat.playerBasic.localTime = sendTime;
                status.playerBasic = _dat.playerBasic;
            }
            if (connection.playerState)
            {
                status.playerState = _dat.playerState;
                if (_dat.playerState.menuInfoList != null)
                {
                    foreach (var info in _dat.playerState.menuInfoList)
                    {
                        status.SetMenuSdInfo(info);
                    }
                }
            }
            if (connection.characterList)
            {
                status.playerState.lovelyRanking = _dat.characterList;
                status.playerDetail = new PlayerData.Detail();
            }
            if (connection.stageList)
            {
                status.stageList = _dat.stageList;
                // List.Reverse works in place, so the stored list holds the received items in
                // reverse order. TheatreDeckData's index properties return positions in this
                // reversed order.
                status.stageList.Reverse();
            }
            if (connection.floorList)
            {
                status.floorList = _dat.floorList;
                status.floorList.Reverse();
            }
            if (connection.wallList)
            {
                status.wallList = _dat.wallList;
                status.wallList.Reverse();
            }
            if (connection.chairList)
            {
                status.chairList = _dat.chairList;
                status.chairList.Reverse();
            }
            if (connection.interiorList)
            {
                status.interiorList = _dat.interiorList;
                status.interiorList.Reverse();
            }
            if (connection.theatreDeck)
            {
                status.theatreDeck = _dat.theatreDeck;
            }
            if (connection.visitorList)
            {
                status.visitorList = _dat.visitorList;
            }
            if (connection.characterTalk)
            {
                int leader = _dat.playerState != null
                    ? _dat.playerState.leaderCharacter
                    : (status.playerState != null ? status.playerState.leaderCharacter : 0);
                if (leader > 0)
                {
                    status.characterList[leader - 1].theatreTalk = _dat.characterTalk;
                }
            }
            if (connection.playerFriends)
            {
                status.playerFriends = _dat.playerFriends;
            }
            if (connection.isNewAvatar)
            {
                status.isNewAvatar = _dat.isNewAvatar;
            }
            if (connection.cheerStampList)
            {
                status.cheerStampList = _dat.cheerStampList;
            }
            if (connection.cheerStampAssetList)
            {
                status.cheerStampAssetList = _dat.cheerStampAssetList;
            }
            if (connection.giftCharList)
            {
                status.giftCharList = _dat.giftCharList;
            }
            if (connection.badgeInfo)
            {
                PlayerData.BadgeInfo oldBadge = null;
                if (status.badgeInfo != null)
                {
                    oldBadge = status.badgeInfo;
                    Debug.Log("hold order badge state : " + oldBadge.backstage + " : " + oldBadge.musical + " : " + oldBadge.story
                        + " : " + oldBadge.friend + " : " + oldBadge.avatar + " : " + oldBadge.collection_tree
                        + " : " + oldBadge.present + " : " + oldBadge.awake + " : " + oldBadge.force_news);
                }
                var badge = _dat.badgeInfo;
                Debug.Log("dat badge check : backstage " + badge.backstage);
                Debug.Log("dat badge check : musical " + badge.musical);
                Debug.Log("dat badge check : story " + badge.story);
                Debug.Log("dat badge check : friend " + badge.friend);
                Debug.Log("dat badge check : avatar " + badge.avatar);
                Debug.Log("dat badge check : collection_tree " + badge.collection_tree);
                Debug.Log("dat badge check : present " + badge.present);
                Debug.Log("dat badge check : awake " + badge.awake);
                Debug.Log("dat badge check : force_news " + badge.force_news);
                status.badgeInfo = badge;
                status.badgeInfo.update(oldBadge);
            }

            // Only the final page clears GetTheatreSceneData; otherwise the next page is requested.
            if (_dat.isApiFinish)
            {
                manager.setRequest("GetTheatreSceneData", false);
            }
            else
            {
                manager.RequestTheatreSceneData(++_index, _isForce, _isUseCw, _isLogin);
            }
        }
    }
}
