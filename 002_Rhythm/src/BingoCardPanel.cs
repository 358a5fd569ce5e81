/*
 * Builds one bingo card page from its master info and the user's matching card data, and relays
 * the page's button presses to a parent object. CreatePanel must run first: it stores the info and
 * parent, looks up the user data by manager id, builds the card and sets the page counter. The
 * press handlers forward their argument to the parent by Unity SendMessage under a method name, so
 * the parent must define a receiver with that name.
 */
using UnityEngine;

public class BingoCardPanel : MonoBehaviour
{
    private const string END_TERM_FORMAT_STR = "舉辦期間：MM/dd HH:mm為止";
    private const string BANNER_ASSET_NAME = "bingocard_banner_";
    private const string DEFAULT_REWARD_MULTIPLE_SPRITE_NAME = "bingo_common_reward_multiple";
    private const string OPEN_REWARD_MULTIPLE_SPRITE_NAME = "bingo_common_reward_multiple_open";

    public GameObject parentObject;
    public UITexture bannerTexture;
    public UISprite infoBase;
    public UISprite completeBase;
    public Transform rewardMultiSprite;
    public Transform rewardTexture;
    public Transform detailBtn;
    public Transform rewardName;
    public Transform clearPlate;
    public GameObject pageInfoObject;
    public UISprite pageInfoBallon;
    public UILabel pageNowText;
    public UILabel pageMaxText;
    public UIButtonCustom bannerButtonCustom;

    // ビンゴカードの情報
    private BingoCardInfo bingoCardInfo = null;                 //!< バティナレベルデータ
    private BingoCardData bingoCardData = null;                 //!< ユーザーデータ

    public BingoCard bingoCard;

    /// <summary>
    /// Any type other than EVENT, including unknown values, gets the same string as NORMAL.
    /// </summary>
    public static string GetBingoTypeStr(int _type)
    {
        switch (_type)
        {
        case (int)(BingoCardInfo.BINGO_CARD_TYPE.NORMAL):
            return "nomal";

        case (int)(BingoCardInfo.BINGO_CARD_TYPE.EVENT):
            return "event";

        default:
            return "nomal";
        }
    }

    // カードパネルの作成
    public void CreatePanel(BingoCardInfo _bingoCardInfo, GameObject _parent)
    {
        this.bingoCardInfo = _bingoCardInfo;
        this.parentObject = _parent;

        // Find returns null when no user data has this manager id; the card is then not built and
        // the banner stays disabled.
        this.bingoCardData = UserStatus.GetInstance().BingoCardManager.bingoCardData.Find(data => data.manager_mst_id == bingoCardInfo.manager_mst_id);
        if (this.bingoCardData != null)
        {
            this.bingoCard.CreateCard(this.bingoCardInfo, this.bingoCardData, this.gameObject);
        }
        // The banner is pressable only when user data exists and carries a positive info id, which
        // matches the check in OnPressBannerButton.
        this.bannerButtonCustom.isEnabled = this.bingoCardData != null && this.bingoCardData.InfoId > 0;

        this.SetInfo();
        this.SetPageInfo();
    }

    private void SetInfo()
    {
        Color baseColor;

        // Unknown card types fall back to the NORMAL color.
        switch (bingoCardInfo.type)
        {
        case (int)(BingoCardInfo.BINGO_CARD_TYPE.NORMAL):
            baseColor = new Color(0.925f, 0.333f, 0.612f, 1.0f);//#EC559C
            break;

        case (int)(BingoCardInfo.BINGO_CARD_TYPE.EVENT):
            baseColor = new Color(0.341f, 0.671f, 0.0f, 1.0f);//#56AB00
            break;

        default:
            baseColor = new Color(0.925f, 0.333f, 0.612f, 1.0f);//#EC559C
            break;
        }

    }

    void SetPageInfo()
    {
        // The counter stays hidden unless user data exists and it has at least two pages.
        bool dispFlag = false;
        if (this.bingoCardData != null)
        {
            int pageNow = this.bingoCardData.PageNow;
            int pageMax = this.bingoCardData.PageMax;

            // The balloon and the current-page text change only for NORMAL and EVENT, with a
            // color-tag prefix per type; other types keep their previous balloon and text.
            switch (bingoCardInfo.type)
            {
            case (int)(BingoCardInfo.BINGO_CARD_TYPE.NORMAL):
                this.pageInfoBallon.spriteName = "bingo_nomal_numberbg";
                this.pageNowText.text = string.Format("[EC559C]{0}", pageNow);                
                break;

            case (int)(BingoCardInfo.BINGO_CARD_TYPE.EVENT):
                this.pageInfoBallon.spriteName = "bingo_event_numberbg";
                this.pageNowText.text = string.Format("[4FBA00]{0}", pageNow);
                break;
            default:
                break;
            }

            this.pageMaxText.text = string.Format("[6D6A6C]/{0}", pageMax);
                
            // For example, PageNow 1 and PageMax 3 shows the counter as 1 over 3, while PageMax 1
            // or 0 hides it.
            if(pageMax >= 2)
            {                
                dispFlag = true;
            }
            
        }

        this.pageInfoObject.SetActive(dispFlag);
    }
    /// <summary>
    /// カードボタン押下時イベント
    /// </summary>
    private void OnPressBingoCardButton(BingoCardData.BingoCardStatus _bingoCardStatus)
    {
        // Uses Unity SendMessage, so the parent is found by method name at run time rather than by
        // a compile-time reference.
        this.parentObject.SendMessage("OnPressBingoCardButton", _bingoCardStatus);
    }

    /// <summary>
    /// リワードボタン押下時イベント
    /// </summary>
    private void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward)
    {
        this.parentObject.SendMessage("OnPressLineRewardButton", _lineReward);

    }

    public void OnPressCompleteRewardButton()
    {
        // Sends the card component rather than a data object, so the parent's handler receives a
        // BingoCard.
        this.parentObject.SendMessage("OnPressCompleteRewardButton", this.bingoCard);
    }

    /// <summary>
    /// DLG遷移ボタン押下時イベント
    /// </summary>
    private void OnPressMoveSceneButton(BingoCardData.SCENE_ID _sceneId)
    {
        this.parentObject.SendMessage("OnPressMoveSceneButton", _sceneId);
    }

    /// <summary>
    /// バナーボタン押下時イベント
    /// </summary>
    public void OnPressBannerButton()
    {
        // Reads bingoCardData without a null check, so this relies on the button being enabled
        // only when user data exists, as CreatePanel arranges.
        if (this.bingoCardData.InfoId > 0)
        {
            this.parentObject.SendMessage("OnPressBanner", this.bingoCardData.InfoId);
        }
    }

}
