/*
 * Groups the result and request shapes that OrderData carries: Merg and Awake results, theatre
 * cheer rewards, drama start and finish counts, gacha draws and box gacha resets, a take-over id
 * and password, and bingo rewards. Every nested class is a field-only container except two.
 * GachaResultRequestParam's constructor sets defaults, and GetBox derives one flag from its card.
 * Merg and Awake both extend ResultDataBase, so code that handles either can read the after-card,
 * money and reward list through the base type.
 */
using System.Collections.Generic;

public class OrderData : Base
{
    public enum FRIEND_RESULT
    {
        NO,
        OVER_BY_SELF,
        OVER_BY_FRIEND,
        REQUESTED,
        ALREADY,
        SUCCESS,
        ERROR,
        DELETE_OVER
    }

    public enum TRAIN_RESULT
    {
        NO,
        SUCCESS,
        GREAT,
        PERFECT,
        MAX
    }

    /// <summary>
    /// Holds only private fields and no members that read them, so nothing outside the class can
    /// see their values.
    /// </summary>
    public class Try
    {
        private bool isSuccess;

        private string strError;
    }

    public class ResultRewardData
    {
        public string message;

        public List<AssetData.Asset> assetList;
    }

    public class ResultDataBase
    {
        public CardData afterCard;

        public int money;

        public bool isStoryOpen;

        public int storyMemberMstId;

        /// <summary>
        /// Each ResultRewardData pairs one message string with its own list of assets.
        /// </summary>
        public List<ResultRewardData> rewardList;
    }

    public class Merg : ResultDataBase
    {
        public int exp;

        public TRAIN_RESULT result;

        /// <summary>
        /// The new modifier hides the base fields of the same name. A Merg seen through a
        /// ResultDataBase reference reads the base isStoryOpen and storyMemberMstId, which are
        /// storage separate from these two.
        /// </summary>
        public new bool isStoryOpen;

        public new int storyMemberMstId;

        public bool isMissionClear;
    }

    public class Awake : ResultDataBase
    {
        public enum AWAKE_MODE
        {
            NONE,
            AWAKE,
            LIMIT
        }

        public bool isMissionClear;

        public AWAKE_MODE mode;
    }

    public class TheatreCheerRewardData
    {
        public List<AssetData.Asset> assets;

        public int friendlyLevel;

        public string talkText;

        public string voice;
    }

    public class DramaStartData
    {
        public int readNum;

        public bool isFirst;

        public AssetData.Asset asset;
    }

    public class DramaFinishData
    {
        public int readNum;
    }

    public class GachaResultRequestParam
    {
        public int gachaID;

        public int buttonID;

        public int isSale;

        public int selectCharaId;

        /// <summary>
        /// selectCharaId starts at -1 while the other three fields start at 0, so a request built
        /// without setting it carries -1.
        /// </summary>
        public GachaResultRequestParam()
        {
            gachaID = 0;
            buttonID = 0;
            isSale = 0;
            selectCharaId = -1;
        }
    }

    public class GachaResultData
    {
        public class GetBox
        {
            public int index;

            public CardData card;

            public bool isNew;

            /// <summary>
            /// True only when a card is present and its dataId is 0. A null card gives false
            /// instead of throwing.
            /// </summary>
            public bool isGotoPresentBox
            {
                get
                {
                    return card != null && card.dataId == 0;
                }
            }
        }

        public int type_v2;

        public int gacha_kind;

        public int buttonID;

        public string message;

        public List<GetBox> getBox;

        public List<AssetData.Asset> usedAssets;

        public int usedGachaPt;

        public int canPlayCount;

        /// <summary>
        /// beforeData and afterData hold two GachaData snapshots, from before and after this
        /// result, as separate references.
        /// </summary>
        public GachaData beforeData;

        public GachaData afterData;
    }

    public class BoxGachaResetData
    {
        public GachaData beforeData;

        public GachaData afterData;
    }

    public class TakeOverPassword
    {
        public string takeOverId;

        public string password;

        public ulong validTime;
    }

    public class BingoCardRewardData
    {
        public int manager_mst_id;

        public List<AssetData.Asset> complete_reward;

        public BingoCardData.BingoCardStatus content_reward;

        public List<BingoCardData.RewardBingoCardLine> line_reward_list;
    }
}
