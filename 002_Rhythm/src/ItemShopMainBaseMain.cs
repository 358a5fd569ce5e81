/*
 * Builds and runs an item shop screen. Awake calls Setting, which looks up the UI nodes once and
 * fills the item and limited-ad lists, either from UserStatus shop data or from built-in sample
 * arrays. It then clones one list frame per item and one carousel page per ad, and puts the index
 * and an underscore in front of each clone's name so the tap handlers can read the index back. A
 * purchase goes from OnClickChangeItem to the confirm dialog, then to RequestCtrl, which calls
 * OnRequestBuyItemShopItem to send the request and set m_mode to CHANGE_REQUEST_WAIT. Update then
 * polls RequestManager, refreshes the counts and buttons, returns to SELECT, and also advances the
 * ad carousel on its own while the screen is idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemShopMainBaseMain : MonoBehaviour {

    /// <summary>
    /// アイテム情報
    /// </summary>
    private class ITEM_INFO {
        /// <summary>
        /// Master id of the shop entry, passed to RequestOrderBuyItemShopItem when the item is
        /// bought.
        /// </summary>
        public int mstId;
        /// <summary>
        /// Chooses which balance GetJewelNum checks: PREMIERE uses only purchased jewels
        /// (jewelBuy), any other type uses the total jewel count.
        /// </summary>
        public ItemShopData.BUY_TYPE buyType;
        public string name;
        public string detailText;
        public string assetName;
        public int price;
        /// <summary>
        /// restType 0 means no trade limit: the remaining count shows dashes and is never
        /// decremented. Any other value turns restNum into stock that disables the buy button once
        /// it reaches zero or below.
        /// </summary>
        public ItemShopData.TRADE_TYPE restType;
        public int restNum;
        /// <summary>
        /// Raw end date-time string from shop data; Setting shortens it for the time-limit label,
        /// and null leaves that label as the template has it.
        /// </summary>
        public string endDate;
        public bool isSale;
        /// <summary>
        /// Number of this item's assets whose assetType is 2, compared with the vacant present box
        /// slots before a purchase may start.
        /// </summary>
        public int presentBoxAssetNum;

        public ITEM_INFO() { }

        /// <summary>
        /// Used only by the sample array. It sets name, icon asset, price and remaining count;
        /// every other field keeps its default, so restType is 0 and sample items count as
        /// unlimited.
        /// </summary>
        public ITEM_INFO(int mstId_, string name_, AssetData.TYPE type_, string assetName_, int price_, int restNum_) {
            name = name_;
            assetName = assetName_;
            price = price_;
            restNum = restNum_;
        }
    }

    /// <summary>
    /// リミテッド広告アイテム情報
    /// </summary>
    private class RIMITED_AD_ITEM_INFO {
        /// <summary>
        /// Period strings joined by a line break into the carousel info label while this ad's page
        /// is shown.
        /// </summary>
        public string startTime;
        public string endTime;
        public string assetName;
        /// <summary>
        /// A non-null card turns on the page's detail button and is what OnClickCardDetail
        /// displays; null means the page has no card detail.
        /// </summary>
        public CardData cardData;

        public RIMITED_AD_ITEM_INFO() { }

        public RIMITED_AD_ITEM_INFO(string startTime_, string endTime_, string assetName_, CardData cardData_) {
            startTime = startTime_;
            endTime = endTime_;
            assetName = assetName_;
            cardData = cardData_;
        }
    }

    /// <summary>
    /// リミテッド広告情報
    /// </summary>
    private class RIMITED_AD_INFO {
        /// <summary>
        /// One entry per real carousel page. Its count drives the page indicator, the arrow
        /// buttons, flicking, the auto-scroll and the modulo used to map duplicate pages.
        /// </summary>
        public List<RIMITED_AD_ITEM_INFO> adList;

        public RIMITED_AD_INFO(List<RIMITED_AD_ITEM_INFO> adList_) {
            adList = adList_;
        }
    }

    /// <summary>
    /// SELECT lets OnClickChangeItem proceed; CHANGE_REQUEST_WAIT is set once a buy request is
    /// sent, and Update polls in that mode until the request ends.
    /// </summary>
    private enum MODE {
        SELECT			= 0,
        CHANGE_REQUEST_WAIT,
        FINISH
    }

    private MenuCommonDisp                  m_menuCommonDisp;
    private UILabel                         m_jewelNumLabel;
    private UILabel                         m_premiereNumLabel;
    private UILabel                         m_infoLabel;
    private Transform                       m_listPanel;
    private GameObject                      m_listFrame;
    private Transform                       m_rimitedPanel;
    private GameObject                      m_rimitedFrame;
    private PagePositionFrameCtrl           m_pagePosition;
    private ScrollViewLoopCtrl              m_scrollView;
    private List<UILabel>                   m_restNumTextList;
    private List<UIButtonCustom>            m_itemBtnList;
    /// <summary>
    /// Seconds the carousel has been idle; Update compares it with m_scrollTime and resets it
    /// whenever the scroll view is moving.
    /// </summary>
    private float                           m_scrollCount;
    public float                            m_scrollTime = 5.0f;

    private CommonDialogCtrl                m_changeCheckDialog;
    private CommonDialogCtrl                m_changeDecideDialog;
    private CommonDialogCtrl                m_jewelBuyCheckDialog;
    private CommonDialogCtrl                m_presentBoxMaxDialog;
    private CardDetailDisp                  m_cardDetail;
    private TweenAlpha                      m_cardDetailAlpha;
    /// <summary>
    /// True while a card detail clone is shown; it blocks a second detail from opening and pauses
    /// the carousel auto-scroll.
    /// </summary>
    private bool                            m_isDetailDisp;

    private RequestCtrl                     m_requestCtrl;
    /// <summary>
    /// Index shared by m_itemList, m_itemBtnList and m_restNumTextList, which line up because
    /// Setting appends to all three in the same loop.
    /// </summary>
    private int                             m_targetItemListIdx;
    private MODE                            m_mode;

    private List<ITEM_INFO>                 m_itemList;
    private RIMITED_AD_INFO                 m_rimitedAdInfo;
    /// <summary>
    /// Sample items used only when UserStatus has no item shop list.
    /// </summary>
    private ITEM_INFO[] dummyItemList       = new ITEM_INFO[]
    { 
        new ITEM_INFO(0, "雨宮仁的海報",                     AssetData.TYPE.AVATAR,  "icon_dummy_a_5004",  1, 4),

        new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(M)",        AssetData.TYPE.CARD,    "card_s_19001",  3, 10),
        new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(D)",        AssetData.TYPE.CARD,    "card_s_19002",  3, 10),
        new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(S)",        AssetData.TYPE.CARD,    "card_s_19003",  3, 10),
        new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(M)",        AssetData.TYPE.CARD,    "card_s_29001",  10, 5),
        new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(D)",        AssetData.TYPE.CARD,    "card_s_29002",  10, 5),
        new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(S)",        AssetData.TYPE.CARD,    "card_s_29003",  10, 5),

        new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(M)",       AssetData.TYPE.CARD,    "card_s_39001",  30, 3),
        new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(D)",       AssetData.TYPE.CARD,    "card_s_39002",  30, 3),
        new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(S)",       AssetData.TYPE.CARD,    "card_s_39003",  30, 3)
    };


    /// <summary>
    /// Sample ads for the same case; DataSetting swaps the CardData entries for test cards, and the
    /// null entries get no detail button.
    /// </summary>
    private RIMITED_AD_ITEM_INFO[] dummyAdList = new RIMITED_AD_ITEM_INFO[]{
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve1", new CardData()),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve2", new CardData()),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve3", new CardData()),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve4", new CardData()),

        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_stage1", null),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_wall_a1", null),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_floor1", null),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_chair1", null),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_a1", null),
        new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_b1", null)
    };

    /// <summary>
    /// Builds the whole screen before the first Update, which reads m_rimitedAdInfo.
    /// </summary>
    void Awake() {
        Setting();
    }

    /// <summary>
    /// Rebuilds m_itemList and m_rimitedAdInfo on each call, choosing sample or live data by
    /// whether UserStatus holds an item shop list.
    /// </summary>
    private void DataSetting() {
        m_itemList = new List<ITEM_INFO>();
        List<RIMITED_AD_ITEM_INFO> adList = new List<RIMITED_AD_ITEM_INFO>();
        // Only the item list is tested here; the CM list in the live branch is read directly.
        if (Singleton<UserStatus>.GetInstance().itemShopItemList == null) {
            for (int i = 0; i < dummyItemList.Length; i++) {
                m_itemList.Add(dummyItemList[i]);
            }

            for (int i = 0; i < dummyAdList.Length; i++) {
                if (dummyAdList[i].cardData != null) {
                    // Overwrites the placeholder card in the shared array element with test data,
                    // so a later call finds it non-null and replaces it again.
                    dummyAdList[i].cardData = CardData.getTestData(0);
                }
                adList.Add(dummyAdList[i]);
            }
            m_rimitedAdInfo = new RIMITED_AD_INFO(adList);
        }
        else {
            for (int i = 0; i < Singleton<UserStatus>.GetInstance().itemShopItemList.Count; i++) {
                ITEM_INFO itemInfo = new ITEM_INFO();
                ItemShopData base_ = Singleton<UserStatus>.GetInstance().itemShopItemList[i];


                // A single-asset item takes its name from the local master by asset type and id,
                // and its icon from the asset's small icon file. A bundle with several assets uses
                // its lineup text and image instead. Every other field is copied the same way in
                // both branches.
                bool isMultiType = (base_.asset.Count > 1);
                if (!isMultiType) {
                    // This branch needs at least one asset, since it reads element 0.
                    AssetData.Asset asset = base_.asset[0];

                    itemInfo.mstId = base_.id;
                    itemInfo.buyType = (ItemShopData.BUY_TYPE)base_.buy_type;
                    itemInfo.name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId, false);
                    itemInfo.detailText = base_.detail_text;
                    itemInfo.assetName = asset.fileIconS;
                    itemInfo.price = base_.price;
                    itemInfo.restType = (ItemShopData.TRADE_TYPE)base_.trade_type;
                    itemInfo.restNum = base_.tradeNum;
                    itemInfo.endDate = base_.endDate;
                    // Only sale_type 1 shows the sale sprite; every other value hides it.
                    itemInfo.isSale = base_.sale_type == 1 ? true : false;
                }
                else {
                    itemInfo.mstId = base_.id;
                    itemInfo.buyType = (ItemShopData.BUY_TYPE)base_.buy_type;
                    itemInfo.name = base_.lineup_text;
                    itemInfo.detailText = base_.detail_text;
                    itemInfo.assetName = base_.img;
                    itemInfo.price = base_.price;
                    itemInfo.restType = (ItemShopData.TRADE_TYPE)base_.trade_type;
                    itemInfo.restNum = base_.tradeNum;
                    itemInfo.endDate = base_.endDate;
                    itemInfo.isSale = base_.sale_type == 1 ? true : false;
                }

                // Counts type 2 assets across the whole bundle: three assets of which two are type
                // 2 give 2 slots needed in the present box.
                itemInfo.presentBoxAssetNum = 0;
                foreach (AssetData.Asset asset in base_.asset) {
                    if (asset.assetType == 2) {
                        ++itemInfo.presentBoxAssetNum;
                    }
                }

                m_itemList.Add(itemInfo);
            }

            // Each CM entry becomes a carousel page. When its first asset is type 2, the card
            // comes from cardPictorialTable keyed by assetId; otherwise the page has no card.
            for (int i = 0; i < Singleton<UserStatus>.GetInstance().itemShopCMList.Count; i++) {
                RIMITED_AD_ITEM_INFO adInfo = new RIMITED_AD_ITEM_INFO();
                ItemShopData base_ = Singleton<UserStatus>.GetInstance().itemShopCMList[i];
                AssetData.Asset asset = base_.asset[0];

                adInfo.startTime    = base_.startDate;
                adInfo.endTime      = base_.endDate;
                adInfo.assetName    = base_.img;

                if (asset.assetType == 2) {
                    adInfo.cardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[asset.assetId];
                }
                else {
                    adInfo.cardData = null;
                }

                adList.Add(adInfo);
            }
            m_rimitedAdInfo = new RIMITED_AD_INFO(adList);
        }
    }

    /// <summary>
    /// The node lookups run only while m_jewelNumLabel is still null, so they happen once. Labels,
    /// data and frames are then built on every call.
    /// </summary>
    public void Setting() {
        if (m_jewelNumLabel == null) {
            // Dialogs, the shared menu and the card detail template sit outside this object's
            // subtree, so they are found through the parent and the grandparent.
            m_menuCommonDisp            = transform.parent.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
            Transform baseListFrame     = transform.SafeFind("ListBase/BaseFrame");
            m_jewelNumLabel             = baseListFrame.SafeFind("JewelNumBase/NumLabel").GetSafeComponent<UILabel>();
            m_premiereNumLabel          = baseListFrame.SafeFind("JewelNumBase/PremiereLabel").GetSafeComponent<UILabel>();
            m_listPanel                 = baseListFrame.SafeFind("ClipPanel");
            m_listFrame                 = m_listPanel.SafeFind("ItemFrameBase").gameObject;

            Transform baseRimitedFrame  = transform.SafeFind("RimitedBase/BaseFrame");
            m_rimitedPanel              = baseRimitedFrame.SafeFind("ItemBase/BgBase/ClipPanel");
            m_scrollView                = m_rimitedPanel.GetSafeComponent<ScrollViewLoopCtrl>();
            // The scroll view calls OnMoveScrollView whenever the carousel moves, which keeps the
            // page indicator and the info label in sync.
            m_scrollView.SetMoveCallback(OnMoveScrollView);
            m_rimitedFrame              = m_rimitedPanel.SafeFind("ContainsBase").gameObject;
            m_pagePosition              = baseRimitedFrame.SafeFind("PagePositionFrame2").GetSafeComponent<PagePositionFrameCtrl>();
            m_infoLabel                 = baseRimitedFrame.SafeFind("TitleBase/Bg/InfoLabel").GetSafeComponent<UILabel>();

            m_changeCheckDialog         = transform.parent.SafeFind("ChangeCheckDialog").GetSafeComponent<CommonDialogCtrl>();
            m_changeDecideDialog        = transform.parent.SafeFind("ChangeDecideDialog").GetSafeComponent<CommonDialogCtrl>();
            m_jewelBuyCheckDialog       = transform.parent.SafeFind("JewelBuyCheckDialog").GetSafeComponent<CommonDialogCtrl>();
            m_presentBoxMaxDialog       = transform.parent.SafeFind("PresentMaxDialog").GetSafeComponent<CommonDialogCtrl>();
            m_cardDetail                = transform.parent.parent.SafeFind("CardDetailDisp").GetSafeComponent<CardDetailDisp>();

            m_requestCtrl               = transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
        }

        // The first label shows free jewels and the second purchased jewels;
        // OnFinishedJewelShopDialog and Update refresh them the same way.
        m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
        m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();

        DataSetting();

        m_itemBtnList = new List<UIButtonCustom>();
        m_restNumTextList = new List<UILabel>();
        // Each item gets a clone of the template frame, stacked 150 units apart downward from y
        // 168: item 0 sits at 168 and item 2 at -132.
        for (int i = 0; i < m_itemList.Count; ++i) {
            GameObject frameObj                 = (GameObject)Instantiate(m_listFrame);
            ITEM_INFO info                      = m_itemList[i];
            frameObj.transform.parent           = m_listPanel;
            frameObj.transform.localScale       = Vector3.one;
            frameObj.transform.localPosition    = new Vector3(2.0f, 168.0f - (i * 150.0f), 0.0f);

            UITexture texture = frameObj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
            // OnFinishedLoadTex is passed along; it hides the LoadingIcon under the frame's
            // texture.
            new TextureAssetCallBack(ref texture, info.assetName, OnFinishedLoadTex);
            frameObj.transform.SafeFind("ItemLabel").GetSafeComponent<UILabel>().text                  = info.name;
            frameObj.transform.SafeFind("ChangeIcon/ChangeBase/ChangeLabel").GetSafeComponent<UILabel>().text = info.price.ToString();
            // Only PREMIERE items switch on the premiere title next to the price; other items keep
            // the template's state.
            if (info.buyType == ItemShopData.BUY_TYPE.PREMIERE) {
                frameObj.transform.SafeFind("ChangeIcon/ChangeBase/PremiereTitleLabel").gameObject.SetActive(true);
            }

            UILabel restNumLabel = frameObj.transform.SafeFind("RestNumBase/RestNumLabel").GetSafeComponent<UILabel>();
            // Unlimited items show dashes instead of a count.
            if (info.restType == 0) {
                restNumLabel.text = "－－";
            }
            else {
                restNumLabel.text = m_itemList[i].restNum.ToString();
            }

            //2014-07-15 17:41:04
            if (info.endDate != null) {
                string[] dateArray1 = info.endDate.Split('-');
                string date1 = dateArray1[1] + "-" + dateArray1[2];
                string[] dateArray2 = date1.Split(':');
                string date2 = dateArray2[0] + ":" + dateArray2[1];
                frameObj.transform.SafeFind("TimeLimitBase/TimeLimitLabel").GetSafeComponent<UILabel>().text = date2;
            }
            // This label holds the detail text, measured at natural size to decide whether it must
            // scroll.
            UILabel dateLabel = frameObj.transform.SafeFind("InfoPanel/InfoLabel").GetSafeComponent<UILabel>();
            dateLabel.text = info.detailText;
            dateLabel.AssumeNaturalSize();

            // Text 340 or more units wide becomes a ticker. The text is doubled with full-width
            // spaces, and the tween moves it left by half the doubled width, that is one copy plus
            // its spacing. Example: a doubled width of 1020 gives a target x of -510 and a
            // duration of 1020 / 340 * 2 = 6 seconds.
            if (dateLabel.width >= 340) {
                dateLabel.text = dateLabel.text + "　　" + dateLabel.text + "　　";
                dateLabel.AssumeNaturalSize();

                TweenPosition tweenP = (TweenPosition)dateLabel.transform.GetSafeComponent<TweenPosition>();
                tweenP.to = new Vector3(-(dateLabel.width / 2), 0.0f, 0.0f);
                tweenP.duration = ((float)dateLabel.width / 340.0f) * 2.0f;
                tweenP.PlayForward();
            }
            
            frameObj.transform.SafeFind("SaleSpr").gameObject.SetActive(info.isSale);

            UIButtonCustom btn = frameObj.transform.SafeFind("BuyBtn").GetComponent<UIButtonCustom>();
            // A limited item with no stock left gets a black button, a grey label and a disabled
            // collider so taps no longer reach it. CheckAllBtnEnable and OnRequestBuyItemShopItem
            // apply the same look.
            if (info.restType != 0 && info.restNum <= 0) {
                UISprite btnSprite = btn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
                Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(btnSprite, "layout_button_black");
                btnSprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<YmCmnLib>.GetInstance().Color(197, 197, 197, 255);
                btn.collider.enabled = false;
            }

            
            // The clone becomes, for example, "3_ItemFrameBase(Clone)"; OnClickChangeItem reads
            // the part before the first underscore to find the item.
            frameObj.name           = ((i).ToString() + "_") + frameObj.name;
            frameObj.SetActive(true);

            // Appended in the same order as m_itemList, which the purchase code relies on when it
            // indexes by m_targetItemListIdx.
            m_restNumTextList.Add(restNumLabel);
            m_itemBtnList.Add(btn);
        }

        // Ad pages sit 546 units apart horizontally, so ad 1 is at x 546, and carry the same index
        // prefix used by OnClickCardDetail.
        for (int i = 0; i < m_rimitedAdInfo.adList.Count; ++i) {
            GameObject frameObj             = (GameObject)Instantiate(m_rimitedFrame);
            frameObj.transform.parent       = m_rimitedPanel;
            frameObj.transform.localScale   = Vector3.one;
            frameObj.transform.localPosition    = new Vector3(0.0f + (546.0f * i), 0.0f, 0.0f);
            frameObj.name                   = (i.ToString() + "_") + frameObj.name;

            UITexture texture = frameObj.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
            // A null callback is passed, so nothing here hides the ad page's loading icon.
            new TextureAssetCallBack(ref texture, m_rimitedAdInfo.adList[i].assetName, null);

            if (m_rimitedAdInfo.adList[i].cardData != null) {
                frameObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
            }
            else {
                frameObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(false);
            }
            
            frameObj.SetActive(true);
        }

        // With exactly two ads, two extra pages at positions 2 and 3 repeat ads 0 and 1 (i % 2),
        // giving the scroll view four pages. Their names also carry the real ad index.
        if (m_rimitedAdInfo.adList.Count == 2) {
            for (int i = 2; i < 4; i++) {
                GameObject frameObj = (GameObject)Instantiate(m_rimitedFrame);
                frameObj.transform.parent = m_rimitedPanel;
                frameObj.transform.localScale = Vector3.one;
                frameObj.transform.localPosition = new Vector3(0.0f + (546.0f * i), 0.0f, 0.0f);
                frameObj.name = ((i % 2).ToString() + "_") + frameObj.name;

                UITexture texture = frameObj.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref texture, m_rimitedAdInfo.adList[i % 2].assetName, null);

                // The duplicates only switch the detail button on; when the ad has no card, the
                // template's state stays.
                if (m_rimitedAdInfo.adList[i % 2].cardData != null) {
                    frameObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
                }
                frameObj.SetActive(true);
            }
        }

        // The indicator gets the real ad count, not the duplicated page count.
        m_pagePosition.Setting(m_rimitedAdInfo.adList.Count);
        // With zero or one ad, the arrows are hidden and flicking is turned off; Update's
        // auto-scroll also needs at least two ads.
        if (m_rimitedAdInfo.adList.Count < 2) {
            Transform baseFrame = transform.SafeFind("RimitedBase/BaseFrame/ItemBase/BgBase");
            baseFrame.SafeFind("AllowBtnL").gameObject.SetActive(false);
            baseFrame.SafeFind("AllowBtnR").gameObject.SetActive(false);
            m_scrollView.SetFlickFlag(false);
        }

        // Shows the first ad's period at start; with no ads the label keeps its template text.
        if (m_rimitedAdInfo.adList.Count > 0) {
            m_infoLabel.text = m_rimitedAdInfo.adList[0].startTime + "\n～ " + m_rimitedAdInfo.adList[0].endTime + "為止";
        }

        // From here on taps on buy buttons are handled.
        m_mode = MODE.SELECT;
    }

    /// <summary>
    /// テクスチャがロードされたら呼ばれる
    /// </summary>
    public void OnFinishedLoadTex(UITexture tex_) {
        // Hides the spinner placed under the texture once the image has arrived.
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    /// <summary>
    /// ボタンの無効のチェック
    /// </summary>
    private void CheckAllBtnEnable() {
        // Applies the sold-out look to every limited item that has run out. It never re-enables a
        // button, so stock that rises again on the server is not reflected here.
        for (int i = 0; i < m_itemList.Count; ++i) {
            ITEM_INFO info = m_itemList[i];

            if (info.restType != 0 && info.restNum <= 0) {
                UISprite btnSprite = m_itemBtnList[i].transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
                Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(btnSprite, "layout_button_black");
                btnSprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<YmCmnLib>.GetInstance().Color(197, 197, 197, 255);
                m_itemBtnList[i].collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// スクロールビューが移動したら呼ばれる
    /// </summary>
    public void OnMoveScrollView() {
        // Maps scroll pages back to real ads: with two ads shown as four pages, page 3 gives 3 % 2
        // = 1, so the second ad's dot and period are shown.
        int viewPos = m_scrollView.GetPageNo() % m_rimitedAdInfo.adList.Count;
        m_pagePosition.SetActivePoint(viewPos);

        if (m_rimitedAdInfo.adList.Count > 0) {
            m_infoLabel.text = m_rimitedAdInfo.adList[viewPos].startTime + "\n～ " + m_rimitedAdInfo.adList[viewPos].endTime + "為止";
        }
    }

    /// <summary>
    /// 宝石数を取得
    /// </summary>
    private int GetJewelNum(ITEM_INFO info_) {
        // Non-premiere items are priced against the total jewel count, and premiere items against
        // purchased jewels only.
        int jewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
        if (info_.buyType == ItemShopData.BUY_TYPE.PREMIERE) {
            jewel = Singleton<UserStatus>.GetInstance().playerState.jewelBuy;
        }
        return jewel;
    }

    /// <summary>
    /// アイテムのチェンジのボタンが押されたら
    /// </summary>
    public void OnClickChangeItem() {
        // Taps are ignored while a buy request is pending.
        if (m_mode != MODE.SELECT) {
            return;
        }

        // The tapped button's grandparent is the item frame, whose name prefix from Setting is the
        // item index.
        string parentName = UITweener.current.transform.parent.parent.name;
        int btnIdx = int.Parse(parentName.Split('_')[0]);
        m_targetItemListIdx = btnIdx;

        ITEM_INFO itemInfo = m_itemList[m_targetItemListIdx];


        // Checked only for items holding type 2 assets: if two slots are needed and one is vacant,
        // the full-box dialog opens and the purchase stops.
        int restBoxNum = Singleton<UserStatus>.GetInstance().GetVacantPresentBox();
        if (itemInfo.presentBoxAssetNum > 0 && restBoxNum < itemInfo.presentBoxAssetNum) {
            m_presentBoxMaxDialog.Open(null);
            return;
        }

        int jewel = GetJewelNum(itemInfo);
        // When the balance covers the price, the confirm dialog shows the balance before and
        // after. A balance of 50 and a price of 30 reads 50→20.
        if(itemInfo.price <= jewel) {
            Transform baseFrame         = m_changeCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
            string jewelNum             = jewel.ToString();
            string resultJewelNum       = (jewel - itemInfo.price).ToString();

            UITexture texture = baseFrame.SafeFind("ItemInfoBase/IconFrame/IconTex").GetSafeComponent<UITexture>();
            new TextureAssetCallBack(ref texture, itemInfo.assetName, null);
            baseFrame.SafeFind("ItemInfoBase/LabelBase/NameLabel").GetSafeComponent<UILabel>().text        = itemInfo.name;
            baseFrame.SafeFind("ItemInfoBase/LabelBase/PriceNumLabel").GetSafeComponent<UILabel>().text    = itemInfo.price.ToString() + "個";

            if (itemInfo.buyType == ItemShopData.BUY_TYPE.PREMIERE) {
                baseFrame.SafeFind("ChangeLabel").GetSafeComponent<UILabel>().text = "付費夢石：";
            }
            else {
                baseFrame.SafeFind("ChangeLabel").GetSafeComponent<UILabel>().text = "持有夢石：";
            }
            // The bracketed hex codes are NGUI color tags: the old balance is grey, the new one is
            // blue, and [-] ends the color.
            baseFrame.SafeFind("ResultLabel").GetSafeComponent<UILabel>().text = "[575757]" + jewelNum + "→[009cff]" + resultJewelNum + "[-]";

            // OnCloseCallbackDecideChange reads which button closed this dialog.
            m_changeCheckDialog.Open(OnCloseCallbackDecideChange);
        }
        else {
            // buyType 0 shows a plain shortage title; any other type says the item needs purchased
            // jewels. The message and the balance breakdown are the same in both cases.
            if (itemInfo.buyType == 0) {
                m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>().text     = "夢石不足";
                m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text       = "購買所需夢石不足。\n要購買夢石嗎？\n\n持有夢石：付費" + Singleton<UserStatus>.GetInstance().playerState.jewelBuy + "個　免費" + Singleton<UserStatus>.GetInstance().playerState.jewelFree + "個";
            }
            else {
                m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>().text     = "本道具需用付費夢石購買";
                m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text       = "購買所需夢石不足。\n要購買夢石嗎？\n\n持有夢石：付費" + Singleton<UserStatus>.GetInstance().playerState.jewelBuy + "個　免費" + Singleton<UserStatus>.GetInstance().playerState.jewelFree + "個";
            }
            // Whatever the player picks, nothing is bought from here; the jewel shop is opened at
            // most.
            m_jewelBuyCheckDialog.Open(OnCloseCallbackJewelBuyCheck);
        }
    }

    /// <summary>
    /// 宝石購入ダイアログが閉じたら呼ばれる
    /// </summary>
    private void OnCloseCallbackJewelBuyCheck() {
        // Only DecideBtn opens the jewel shop; cancel, close and any other name do nothing.
        string btnName = m_jewelBuyCheckDialog.GetClickBtnName();
        switch (btnName) {
            case "DecideBtn":
                m_menuCommonDisp.OpenJewelShopDialog();
                break;
            case "CancelBtn":
            case "CloseBtn":
                break;
        }
    }

    /// <summary>
    /// 宝石ショップのダイアログが閉じられたら
    /// </summary>
    public void OnFinishedJewelShopDialog() {
        // Called from outside once the jewel shop closes, so new jewel counts show without
        // rebuilding the screen.
        m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
        m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();
    }

    /// <summary>
    /// カード拡大ボタンが押されたら
    /// </summary>
    public void OnClickCardDetail() {
        // Only one card detail may be open at a time.
        if (m_isDetailDisp) {
            return;
        }
        string parentName       = UITweener.current.transform.parent.parent.name;
        int btnIdx              = int.Parse(parentName.Split('_')[0]);
        // Wraps an index beyond the ad count back into range: page 5 with four ads maps to ad 1.
        if (btnIdx >= m_rimitedAdInfo.adList.Count) {
            btnIdx %= m_rimitedAdInfo.adList.Count;
        }

        // Clones the CardDetailDisp template into the same parent, position and scale, and keeps
        // the clone's TweenAlpha for the fade out.
        GameObject detailObj    = (GameObject)Instantiate(m_cardDetail.gameObject);
        m_cardDetailAlpha       = detailObj.transform.GetSafeComponent<TweenAlpha>();
        detailObj.transform.parent          = m_cardDetail.transform.parent;
        detailObj.transform.localPosition   = m_cardDetail.transform.localPosition;
        detailObj.transform.localScale      = m_cardDetail.transform.localScale;
        detailObj.SetActive(true);
        
        var script = detailObj.transform.GetSafeComponent<CardDetailDisp>();
        script.Init(CardDetailDisp.DetailType.DEFAULT);
        // The detail button shows only for ads with a card, so the card passed here comes from
        // such a page.
        script.Setting(m_rimitedAdInfo.adList[btnIdx].cardData, null);

        // Fades the clone in; the flag set next pauses auto-scroll and blocks repeat taps.
        m_cardDetailAlpha.PlayForward();
        m_isDetailDisp = true;
    }

    /// <summary>
    /// カード拡大のタップ時のコールバック
    /// </summary>
    public void OnClickDecideCardDetail() {
        // Fades out; OnFinishedTweenCardDetail then sees alpha 0 and clears the flag.
        m_cardDetailAlpha.PlayReverse();
    }

    /// <summary>
    /// Tween終了時に呼ばれる
    /// </summary>
    public void OnFinishedTweenCardDetail() {
        // An alpha of 0 means the reverse fade has ended. The end of the fade in leaves alpha
        // above zero and the flag set.
        if (m_cardDetailAlpha.value == 0.0f) {
            m_cardDetail.gameObject.SetActive(false);
            m_isDetailDisp = false;
        }
    }


    /// <summary>
    /// アイテムの交換確認ダイアログが閉じられた際に呼ばれるもの
    /// </summary>
	public void OnCloseCallbackDecideChange() {
        // Only DecideBtn starts the purchase. RequestCtrl gets the send callback and the finish
        // callback; other buttons just close.
        string btnName = m_changeCheckDialog.GetClickBtnName();
        switch (btnName) {
            case "DecideBtn":
                m_requestCtrl.OrderRequest(OnRequestBuyItemShopItem, OnFinishedRequestBuyItemShopItem, true);
                break;
        }
    }

    /// <summary>
    /// アイテムの購入の交換リクエストを送る
    /// </summary>
    public void OnRequestBuyItemShopItem() {
        // Works on the item chosen in OnClickChangeItem. For limited items the stock is
        // decremented and shown before the request is sent: a stock of 1 becomes 0 and the button
        // is disabled at once.
        ITEM_INFO itemInfo = m_itemList[m_targetItemListIdx];

        if (itemInfo.restType != 0) {
            --itemInfo.restNum;
            m_restNumTextList[m_targetItemListIdx].text = itemInfo.restNum.ToString();
        }

        if (itemInfo.restType != 0 && itemInfo.restNum <= 0) {
            var btn = m_itemBtnList[m_targetItemListIdx];
            UISprite btnSprite = btn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(btnSprite, "layout_button_black");
            btnSprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<YmCmnLib>.GetInstance().Color(197, 197, 197, 255);
            btn.collider.enabled = false;
        }

        // The flag is cleared before sending; once the request ends, Update opens the completion
        // dialog only if the flag is true again.
        Singleton<UserStatus>.GetInstance().itemShopRequest = false;
        MonoSingleton<RequestManager>.GetInstance().RequestOrderBuyItemShopItem(itemInfo.mstId, 1, false, true, true);
        // Update now polls RequestManager and blocks further purchases until the request ends.
        m_mode = MODE.CHANGE_REQUEST_WAIT;
    }

    /// <summary>
    /// アイテムの交換リクエストの終了を待つ
    /// </summary>
    public void OnFinishedRequestBuyItemShopItem() {
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update() {
        // Runs the purchase state first; the carousel code below runs only when this switch does
        // not return.
        switch (m_mode) {
            case MODE.SELECT:
                break;

            case MODE.CHANGE_REQUEST_WAIT:
                // While the request runs, the whole Update returns early, so the carousel pauses
                // as well.
                if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
                    return;
                }
                // Reloads both balances and the button states from UserStatus after the server
                // reply.
                m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
                m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();
                CheckAllBtnEnable();
                if (Singleton<UserStatus>.GetInstance().itemShopRequest) {
                    m_changeDecideDialog.Open(null);
                }
                m_mode = MODE.SELECT;
                break;
        }

        // An open card detail pauses the carousel without resetting the idle timer.
        if (m_isDetailDisp) {
            return;
        }

        // Auto-advance needs two or more ads. Any scroll movement resets the timer; with
        // m_scrollTime 5, the next page comes after 5 idle seconds.
        if (m_rimitedAdInfo.adList.Count >= 2) {
            if (m_scrollView.IsWorking()) {
                m_scrollCount = 0.0f;
                return;
            }

            m_scrollCount += Time.deltaTime;
            if (m_scrollCount >= m_scrollTime) {
                m_scrollView.PageScrollNext();
                m_scrollCount = 0.0f;
            }
        }
    }
}
