/*
 * Defines the player-side data shapes: the basic profile and server clock, the State counters,
 * avatar, friend and detail views, login bonuses, menu badges, banners, system master ids and
 * tutorial step ids. Basic turns a server timestamp plus Unity's realtimeSinceStartup into a
 * running server clock. State's tensionLimit uses that clock through the UserStatus singleton to
 * pick a UserDataSystem master row. BadgeInfo is the stateful part: it merges incoming badge
 * flags, mirrors them into PlayerPrefs under keys prefixed with the player id from
 * UserStatus.playerBasic, and reloads them, so playerBasic should be set before save or load for
 * the keys to be per player. Most other members are field containers with small derived getters.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    public enum FRIEND_REQ_STAT
    {
        NONE,
        SEARCH,
        MUSICAL,
        CODE
    }

    public enum FRIEND_STAT
    {
        NO,
        REQUEST,
        ACCEPT,
        FRIEND,
        DELETE,
        MAX
    }

    public enum LOGIN_BONUS_TYPE
    {
        NODATA,
        CONTINUOUS,
        BEGINER,
        BIRTHDAY,
        COMMON
    }

    public class Basic
    {
        public long id;

        public string name;

        public string nameReal;

        public bool canChangeName;

        public int serverTimeNow;

        public int serverTimeDiff;

        /// <summary>
        /// localTime must be on the same scale as realtimeSinceStartup, because now() and
        /// localNow() subtract it from that clock to get elapsed seconds.
        /// </summary>
        public int localTime;

        public string myselfComment;

        public string thxComment;

        public string comment;

        public int tutorialMainCounter;

        public int tutorialMiniFlag;

        public string publicId;

        public bool inviteFlg;

        public int assetVersion;

        public int cardSlotLimit;

        public int delayTime;

        public InformWarning warnData;

        /// <summary>
        /// Advances the server time by the seconds elapsed on the local clock since localTime.
        /// Example: serverTimeNow 1000000, localTime 50 and realtimeSinceStartup 80.7 give 1000000
        /// + 80 - 50 = 1000030, since the cast truncates the fractional second before the sum.
        /// </summary>
        public int now()
        {
            return serverTimeNow + (int)Time.realtimeSinceStartup - localTime;
        }

        /// <summary>
        /// Converts the same value that now() returns with Utility.UnixTime2LocalDateTime, and
        /// recomputes it on every read.
        /// </summary>
        public System.DateTime Now
        {
            get
            {
                return Utility.UnixTime2LocalDateTime(now());
            }
        }

        /// <summary>
        /// Gives the seconds elapsed locally since localTime, without the server offset. With the
        /// numbers above it returns 30.
        /// </summary>
        public int localNow()
        {
            return (int)Time.realtimeSinceStartup - localTime;
        }
    }

    public class State
    {
        public int level;

        public int exp;

        public int expMax;

        public int Sp;

        public int SpMax;

        public int SpTime;

        public int SpHealSec;

        public int jewel;

        public int jewelFree;

        public int jewelBuy;

        public int money;

        public int gacha;

        public int emotional;

        public int tension;

        public int tensionUsed;

        public int ticket;

        public ulong leaderCardDataId;

        public int leaderCharacter;

        public int friendNum;

        public int friendMax;

        public int cardMax;

        public int cardAdd;

        public int giftSendNum;

        public int spectatorMax;

        public int spectatorAdd;

        public int emotionalMax;

        public int emotionalAdd;

        public int harvestEPNormal;

        public int harvestEPRare;

        public List<CharacterData> lovelyRanking;

        public int eventMangerMstId;

        public bool eventEnableFlag;

        public int eventPoint;

        public int eventTicketNum;

        public int eventTicketTotal;

        public int eventRankingRank;

        public int eventRankingPrevRank;

        public List<CharacterData> eventCharacterList;

        public int eventRankingShowIndex;

        public int eventPointBoostId;

        public ulong eventPointBoostSec;

        public List<MenuSdInfoCtrl.MenuSdInfo> menuInfoList;

        public int agreeId;

        public SystemMst systemMst;

        public int localSp;

        public int remainSec;

        /// <summary>
        /// Recomputed on every read. It uses the UserStatus singleton's playerBasic and
        /// playerState, not this instance's fields, to get the current server time and the
        /// USER_DATA_SYSTEM id. It then looks up the matching MasterStatus row and returns its
        /// tension_limit.
        /// </summary>
        public int tensionLimit
        {
            get
            {
                int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
                int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
                MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, systemMstId);
                return userDataSystem.tension_limit;
            }
        }

        /// <summary>
        /// A stored leaderCharacter in 1..7 is returned as is. Otherwise the id comes from
        /// DORVELIOCmnLib.GetLeaderCharacterId, and if that is also outside 1..7,
        /// GetRandomReaderCharacterId picks one. For example, a stored 0 and a library value of 9
        /// fall through to the random pick. The text passed by ref is not read afterwards.
        /// </summary>
        public int LeaderCharacter
        {
            get
            {
                if (leaderCharacter >= 1 && leaderCharacter <= 7)
                {
                    return leaderCharacter;
                }
                string text = string.Empty;
                int num = Singleton<DORVELIOCmnLib>.GetInstance().GetLeaderCharacterId(ref text);
                if (num < 1 || num > 7)
                {
                    num = Singleton<DORVELIOCmnLib>.GetInstance().GetRandomReaderCharacterId();
                }
                return num;
            }
        }

        /// <summary>
        /// CardMax and getCardMax return the same sum of cardMax and cardAdd, so a change to one
        /// formula has to be made in the other as well.
        /// </summary>
        public int CardMax
        {
            get
            {
                return cardMax + cardAdd;
            }
        }

        /// <summary>
        /// Falls back to id 1 when no SystemMst is assigned, the same default that SystemMst's own
        /// fields and switch use.
        /// </summary>
        public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
        {
            int result = ((systemMst == null) ? 1 : systemMst.GetSystemMstId(_type));
            return result;
        }

        public int getCardMax()
        {
            return cardMax + cardAdd;
        }

        /// <summary>
        /// Like getCardMax and getEmotionalMax, this adds the Add field to the base maximum.
        /// </summary>
        public int getSpectatorMax()
        {
            return spectatorMax + spectatorAdd;
        }

        public int getEmotionalMax()
        {
            return emotionalMax + emotionalAdd;
        }

        /// <summary>
        /// Counts whole stocks of tension. Integer division truncates, so tension 25 with
        /// tensionUsed 10 gives 2. A tensionUsed of 0 returns 0 instead of dividing by zero.
        /// </summary>
        public int getTensionStockNum()
        {
            if (tensionUsed == 0)
            {
                return 0;
            }
            return tension / tensionUsed;
        }
    }

    public class Avatar
    {
        public int hairStyle;

        public int hairColor;

        public int faceStyle;

        public int skinColor;

        public int UpperBodyStyle;

        public int LowerBodyStyle;

        public int headStyle;

        public int handStyle;
    }

    public class MainQuestInfo
    {
        public enum RewardType
        {
            NONE,
            UNLOCK_PERFORM_PUBLICLY,
            UNLOCK_DORAMA,
            PRESENT_ASSET_ITEM
        }

        public string termsText;

        public string rewardText;

        public RewardType rewardType;

        public int rewardItemID;

        public AssetData.Asset asset;
    }

    public class Friend
    {
        public ulong id;

        public string name;

        public int level;

        public string comment;

        public string message;

        public string thxComment;

        public FRIEND_STAT stat;

        public int time;

        public int statUpdateTime;

        public CardData leaderCardData;

        public int leaderCharacter;

        public List<CharacterData> lovelyRanking;

        public int agreeId;

        public bool visit;

        public bool cheer;

        public bool friend;

        public int gachaPoint;

        public bool isNew;

        /// <summary>
        /// Uses the leader card's small icon file name, or a fixed default name when no leader card
        /// is set.
        /// </summary>
        public string iconS
        {
            get
            {
                if (leaderCardData != null)
                {
                    return leaderCardData.fileIconS;
                }
                return "card_s_10001";
            }
        }

        /// <summary>
        /// Unlike State.LeaderCharacter, an id outside 1..7 falls back to 1, with no library lookup
        /// and no random choice.
        /// </summary>
        public int LeaderCharacter
        {
            get
            {
                if (leaderCharacter >= 1 && leaderCharacter <= 7)
                {
                    return leaderCharacter;
                }
                return 1;
            }
        }

        /// <summary>
        /// Without a leader card this returns CardData.getTestData(0) instead of the stored field.
        /// </summary>
        public CardData leaderCardDataForDebug
        {
            get
            {
                if (leaderCardData != null)
                {
                    return leaderCardData;
                }
                return CardData.getTestData(0);
            }
        }
    }

    public class Detail
    {
        public long id;

        public string name;

        public int level;

        public string message;

        public string idStr;

        public int lastLoginTime;

        public FRIEND_STAT stat;

        /// <summary>
        /// All three icon properties derive their file names from this one id and differ only in
        /// CARD_IMAGE_TYPE L, M or S.
        /// </summary>
        private int iconStdId;

        public string actorIconL
        {
            get
            {
                return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.L, iconStdId);
            }
        }

        public string actorIconM
        {
            get
            {
                return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.M, iconStdId);
            }
        }

        public string actorIconS
        {
            get
            {
                return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, iconStdId);
            }
        }
    }

    public class LoginBonusInfo
    {
        public LOGIN_BONUS_TYPE bonusType;

        public int charaId;

        public string text;

        public int getIdx;

        public List<AssetData.Asset> itemList;

        public AssetData.Asset completeBonus;
    }

    public class LoginBonusData
    {
        public List<LoginBonusInfo> bonusInfoList;

        public int musicalHelpNum;

        public int musicalHelpPoint;
    }

    /// <summary>
    /// Keeps one bool per menu badge, mirrored into PlayerPrefs as 1 or 0. ID.MAX has no field and
    /// no key.
    /// </summary>
    public class BadgeInfo
    {
        public enum ID
        {
            BACKSTAGE,
            MUSICAL,
            STORY,
            FRIEND,
            AVATAR,
            COLLECTION_TREE,
            PRESENT,
            AWAKE,
            FORCE_NEWS,
            MAX
        }

        /// <summary>
        /// MakePrefsKey writes these same literals inline instead of using the constants, so both
        /// must stay equal for keys to match stored data.
        /// </summary>
        private const string saveKeyBackstage = "badge_key_backstage";

        private const string saveKeyMusical = "badge_key_musical";

        private const string saveKeyStory = "badge_key_story";

        private const string saveKeyFriend = "badge_key_friend";

        private const string saveKeyAvatar = "badge_key_avatar";

        private const string saveKeyCollectionTree = "badge_key_collection_tree";

        private const string saveKeyPresent = "badge_key_present";

        private const string saveKeyAwake = "badge_key_awake";

        private const string saveKeyForceNews = "badge_key_force_news";

        public bool backstage;

        public bool musical;

        public bool story;

        public bool friend;

        public bool avatar;

        public bool collection_tree;

        public bool present;

        public bool awake;

        public bool force_news;

        /// <summary>
        /// Merges another badge set into this one as a logical OR: a flag that is already true
        /// stays true, and only false flags take the incoming value, so update never clears a
        /// badge. The friend and present menu notices come from this instance's flags before the
        /// merge, so a flag turned on only by _badge posts nothing in this call. A null _badge only
        /// logs and returns without saving; otherwise the merged flags are written with save().
        /// </summary>
        public void update(BadgeInfo _badge)
        {
            if (friend && Singleton<UserStatus>.GetInstance() != null)
            {
                Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateFriendInfo(CharacterData.ID.MAX, null));
            }
            if (present && Singleton<UserStatus>.GetInstance() != null)
            {
                Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreatePresentInfo(CharacterData.ID.MAX, null));
            }
            if (_badge == null)
            {
                UnityEngine.Debug.Log((object)("badge stay result : " + backstage + " : " + musical + " : " + story + " : " + friend + " : " + avatar + " : " + collection_tree + " : " + present + " : " + awake + " : " + force_news));
                return;
            }
            UnityEngine.Debug.Log((object)("hold order badge state : " + _badge.backstage + " : " + _badge.musical + " : " + _badge.story + " : " + _badge.friend + " : " + _badge.avatar + " : " + _badge.collection_tree + " : " + _badge.present + " : " + _badge.awake + " : " + _badge.force_news));
            if (!backstage)
            {
                backstage = _badge.backstage;
            }
            if (!musical)
            {
                musical = _badge.musical;
            }
            if (!story)
            {
                story = _badge.story;
            }
            if (!friend)
            {
                friend = _badge.friend;
            }
            if (!avatar)
            {
                avatar = _badge.avatar;
            }
            if (!collection_tree)
            {
                collection_tree = _badge.collection_tree;
            }
            if (!present)
            {
                present = _badge.present;
            }
            if (!awake)
            {
                awake = _badge.awake;
            }
            if (!force_news)
            {
                force_news = _badge.force_news;
            }
            save();
            UnityEngine.Debug.Log((object)("badge update result : " + backstage + " : " + musical + " : " + story + " : " + friend + " : " + avatar + " : " + collection_tree + " : " + present + " : " + awake + " : " + force_news));
        }

        /// <summary>
        /// Prefixes the player id and an underscore when playerBasic is set, so player 12345 stores
        /// FRIEND under 12345_badge_key_friend. Before playerBasic exists the key has no prefix, so
        /// it is a different key from the per-player one. ID.MAX returns null.
        /// </summary>
        private string MakePrefsKey(ID id_)
        {
            string text = string.Empty;
            if (Singleton<UserStatus>.GetInstance().playerBasic != null)
            {
                text = Singleton<UserStatus>.GetInstance().playerBasic.id + "_";
            }
            switch (id_)
            {
                case ID.BACKSTAGE:
                    return text + "badge_key_backstage";
                case ID.MUSICAL:
                    return text + "badge_key_musical";
                case ID.STORY:
                    return text + "badge_key_story";
                case ID.FRIEND:
                    return text + "badge_key_friend";
                case ID.AVATAR:
                    return text + "badge_key_avatar";
                case ID.COLLECTION_TREE:
                    return text + "badge_key_collection_tree";
                case ID.PRESENT:
                    return text + "badge_key_present";
                case ID.AWAKE:
                    return text + "badge_key_awake";
                case ID.FORCE_NEWS:
                    return text + "badge_key_force_news";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets a single flag and writes only its key, while save() rewrites all nine. Unlike
        /// update, it can turn a flag off. ID.MAX matches no case and changes nothing.
        /// </summary>
        public void saveSet(ID id_, bool flag_)
        {
            switch (id_)
            {
                case ID.BACKSTAGE:
                    backstage = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.BACKSTAGE), flag_ ? 1 : 0);
                    break;
                case ID.MUSICAL:
                    musical = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.MUSICAL), flag_ ? 1 : 0);
                    break;
                case ID.STORY:
                    story = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.STORY), flag_ ? 1 : 0);
                    break;
                case ID.FRIEND:
                    friend = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.FRIEND), flag_ ? 1 : 0);
                    break;
                case ID.AVATAR:
                    avatar = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.AVATAR), flag_ ? 1 : 0);
                    break;
                case ID.COLLECTION_TREE:
                    collection_tree = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.COLLECTION_TREE), flag_ ? 1 : 0);
                    break;
                case ID.PRESENT:
                    present = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.PRESENT), flag_ ? 1 : 0);
                    break;
                case ID.AWAKE:
                    awake = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.AWAKE), flag_ ? 1 : 0);
                    break;
                case ID.FORCE_NEWS:
                    force_news = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.FORCE_NEWS), flag_ ? 1 : 0);
                    break;
            }
        }

        /// <summary>
        /// Writes every flag, true as 1 and false as 0, under keys built from whatever playerBasic
        /// holds at call time.
        /// </summary>
        public void save()
        {
            PlayerPrefs.SetInt(MakePrefsKey(ID.BACKSTAGE), backstage ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.MUSICAL), musical ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.STORY), story ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.FRIEND), friend ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.AVATAR), avatar ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.COLLECTION_TREE), collection_tree ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.PRESENT), present ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.AWAKE), awake ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.FORCE_NEWS), force_news ? 1 : 0);
        }

        /// <summary>
        /// Can only turn flags on. A stored nonzero value sets the flag true, while a stored 0 or a
        /// missing key leaves the in-memory value as it is. A flag that is already true before load
        /// therefore stays true even if 0 was saved.
        /// </summary>
        public void load()
        {
            string text = string.Empty;
            text = MakePrefsKey(ID.BACKSTAGE);
            if (PlayerPrefs.HasKey(text))
            {
                backstage = ((PlayerPrefs.GetInt(text) != 0) ? true : backstage);
            }
            text = MakePrefsKey(ID.MUSICAL);
            if (PlayerPrefs.HasKey(text))
            {
                musical = ((PlayerPrefs.GetInt(text) != 0) ? true : musical);
            }
            text = MakePrefsKey(ID.STORY);
            if (PlayerPrefs.HasKey(text))
            {
                story = ((PlayerPrefs.GetInt(text) != 0) ? true : story);
            }
            text = MakePrefsKey(ID.FRIEND);
            if (PlayerPrefs.HasKey(text))
            {
                friend = ((PlayerPrefs.GetInt(text) != 0) ? true : friend);
            }
            text = MakePrefsKey(ID.AVATAR);
            if (PlayerPrefs.HasKey(text))
            {
                avatar = ((PlayerPrefs.GetInt(text) != 0) ? true : avatar);
            }
            text = MakePrefsKey(ID.COLLECTION_TREE);
            if (PlayerPrefs.HasKey(text))
            {
                collection_tree = ((PlayerPrefs.GetInt(text) != 0) ? true : collection_tree);
            }
            text = MakePrefsKey(ID.PRESENT);
            if (PlayerPrefs.HasKey(text))
            {
                present = ((PlayerPrefs.GetInt(text) != 0) ? true : present);
            }
            text = MakePrefsKey(ID.AWAKE);
            if (PlayerPrefs.HasKey(text))
            {
                awake = ((PlayerPrefs.GetInt(text) != 0) ? true : awake);
            }
            text = MakePrefsKey(ID.FORCE_NEWS);
            if (PlayerPrefs.HasKey(text))
            {
                force_news = ((PlayerPrefs.GetInt(text) != 0) ? true : force_news);
            }
            UnityEngine.Debug.Log((object)("badge prefs load : " + backstage + " : " + musical + " : " + story + " : " + friend + " : " + avatar + " : " + collection_tree + " : " + present + " : " + awake + " : " + force_news));
        }
    }

    public class BannerInfo
    {
        public enum SCENE_ID
        {
            NONE,
            REWARD_QUEST,
            EVENT_TOP,
            GACHA,
            NEWS,
            EVENT_NOTIFICATION,
            BROWSER,
            TRESURE,
            EVENT_BEFORE,
            EVENT_AFTER,
            MAX
        }

        /// <summary>
        /// Starts as an empty string rather than null. Both constructors leave it empty and leave
        /// info_mst_id at 0.
        /// </summary>
        public string weburl = string.Empty;

        public string assetName;

        /// <summary>
        /// Held as a plain int rather than SCENE_ID, so its value is not limited to the enum's
        /// members.
        /// </summary>
        public int scene_id;

        public int info_mst_id;

        public BannerInfo()
        {
        }

        public BannerInfo(string assetName_, int scene_id_)
        {
            assetName = assetName_;
            scene_id = scene_id_;
        }
    }

    /// <summary>
    /// Every id defaults to 1, which matches the fallback State.GetSystemMstId uses when no
    /// SystemMst is set.
    /// </summary>
    public class SystemMst
    {
        public int UserDataSystemMst = 1;

        public int TheatreHarvestSystemMst = 1;

        public int StorySystemMst = 1;

        public int PerformPubliclySystemMst = 1;

        public int GachaSystemMst = 1;

        public int EventSystemMst = 1;

        public int CharacterSystemMst = 1;

        public int CardFusionSystemMst = 1;

        public int BackstageSystemMst = 1;

        /// <summary>
        /// Seven master types map to fields here. The switch does not read EventSystemMst or
        /// CharacterSystemMst, and every type without a case returns 1.
        /// </summary>
        public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
        {
            switch (_type)
            {
                case MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM:
                    return CardFusionSystemMst;
                case MasterManager.MASTER_TYPE.GACHA_SYSTEM:
                    return GachaSystemMst;
                case MasterManager.MASTER_TYPE.THEATRE_HARVEST_SYSTEM:
                    return TheatreHarvestSystemMst;
                case MasterManager.MASTER_TYPE.BACKSTAGE_SYSTEM:
                    return BackstageSystemMst;
                case MasterManager.MASTER_TYPE.USER_DATA_SYSTEM:
                    return UserDataSystemMst;
                case MasterManager.MASTER_TYPE.PERFORM_SYSTEM:    
                    return PerformPubliclySystemMst;
                case MasterManager.MASTER_TYPE.STORY_SYSTEM:
                    return StorySystemMst;
            }
            return 1;
        }
    }

    public class InformWarning
    {
        public long id;

        public string titleh;

        public string message;
    }

    public enum TutorialMainID
    {
        NONE,
        MAIN001,
        MAIN002,
        MAIN003,
        MAIN004,
        MAIN005,
        MAIN006,
        MAIN007,
        MAIN008,
        MAIN009,
        /// <summary>
        /// MAIN_END has the value 9, the same as MAIN009, so the two names compare equal.
        /// </summary>
        MAIN_END = 9
    }

    public enum TutorialMiniID
    {
        NONE,
        MINI001,
        MINI002,
        MINI003,
        MINI004,
        MINI005,
        MINI006,
        MINI007,
        MINI008,
        MINI009,
        MINI010,
        MINI011,
        MINI012,
        MINI013,
        MINI014,
        MINI015,
        MINI016,
        MINI017,
        MINI018,
        MINI019,
        MINI020,
        MINI021,
        MINI022,
        MINI023
    }

    /// <summary>
    /// Values step by 100 per main step. NEW001_01 and NEW001_02, at 110 and 120, sit between
    /// NEW001 and NEW002, so ordering by value keeps the sub-steps inside their step.
    /// </summary>
    public enum TutorialNewMainID
    {
        NONE,
        NEW001 = 100,
        NEW001_01 = 110,
        NEW001_02 = 120,
        NEW002 = 200,
        NEW003 = 300,
        NEW004 = 400,
        NEW005 = 500,
        NEW006 = 600,
        NEW007 = 700,
        NEW008 = 800,
        NEW009 = 900,
        /// <summary>
        /// NEW_END equals NEW009 at 900, so reaching the last step and reaching the end are the
        /// same value.
        /// </summary>
        NEW_END = 900
    }
}
