/*
 * Builds and runs the goods exchange screen. Awake calls Setting, which caches UI references once,
 * shows the ticket count and has DataSetting fill m_itemList and m_rimitedAdInfo from UserStatus
 * or from the built-in arrays. Setting then clones one list frame per item and one scroll frame
 * per ad, naming each clone with an "index_" prefix so the click handlers can recover the index. A
 * purchase runs OnClickChangeItem, then the check dialog, then RequestCtrl calling
 * OnRequestBuyGoodsShopItem, which switches m_mode so Update polls RequestManager until the
 * request ends. Update also advances the ad carousel after m_scrollTime idle seconds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// グッズショップ画面メイン
/// </summary>
public class GoodsShopMainBaseMain : MonoBehaviour {
	// 広告データ
	class RIMITED_AD_GOODS_INFO
	{
		/// <summary>
		/// startTime and endTime are shown unchanged in m_infoLabel for the visible page.
		/// </summary>
		public string startTime;
		public string endTime;
		public string assetName;
		/// <summary>
		/// A non-null cardData shows the frame's DetailBtn and is the card that OnClickCardDetail
		/// displays. A null value hides the button.
		/// </summary>
		public CardData cardData;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RIMITED_AD_GOODS_INFO()
		{
			
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="startTime_"></param>
		/// <param name="endTime_"></param>
		/// <param name="assetName_"></param>
		/// <param name="cardData_"></param>
		public RIMITED_AD_GOODS_INFO(string startTime_, string endTime_, string assetName_, CardData cardData_)
		{
			startTime = startTime_;
			endTime = endTime_;
			assetName = assetName_;
			cardData = cardData_;
		}
	}

	// グッズデータ
	class GOODS_INFO
	{
		/// <summary>
		/// The values are cast straight from GoodsShopData.type. Setting picks the rest title from
		/// them, and any other value leaves the title empty.
		/// </summary>
		public enum SALE_TYPE
		{
			MONTH = 1,
			RIMITED = 2,
		}

		public int					mstId;
		public string				name;
		public string				assetName;
		public int					price;
		public int					restNum;
		public SALE_TYPE			saleType;
		/// <summary>
		/// Month/day text with no leading zeros, built in DataSetting from endDate and shown only
		/// for RIMITED items.
		/// </summary>
		public string				saleEnd;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GOODS_INFO()
		{

		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="mstId_"></param>
		/// <param name="name_"></param>
		/// <param name="type_"></param>
		/// <param name="assetName_"></param>
		/// <param name="price_"></param>
		/// <param name="restNum_"></param>
		public GOODS_INFO(int mstId_, string name_,AssetData.TYPE type_, string assetName_, int price_, int  restNum_)
		{
			name = name_;
			assetName = assetName_;
			price = price_;
			restNum = restNum_;
		}
	}

	// 広告リストデータ
	class RIMITED_AD_INFO
	{
		/// <summary>
		/// List order is page order: ad i goes to scroll frame i and page mark i.
		/// </summary>
		public List<RIMITED_AD_GOODS_INFO> adList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="adList_"></param>
		public RIMITED_AD_INFO(List<RIMITED_AD_GOODS_INFO> adList_)
		{
			adList = adList_;
		}
	}

	/// <summary>
	/// OnClickChangeItem acts only in SELECT. CHANGE_REQUEST_WAIT makes Update poll the request
	/// manager until the purchase request ends.
	/// </summary>
	enum MODE
	{
		SELECT = 0,				// 通常
		CHANGE_REQUEST_WAIT,	// 購入リクエスト中
		FINISH,					// 終了時演出中
	}

	//=============================
	// Inspector
	//=============================
	[SerializeField]
	public float							m_scrollTime = 5f;		// 自動スクロールまでの時間
	private UILabel							m_ticketNumLabel;		// 所持チケット表示
	private UILabel							m_infoLabel;			// 広告掲載時間表示
	private Transform						m_listPanel;			// アイテムリストのパネルだよ
	private GameObject						m_listFrame;			// 生成用のリストフレームだよ
	private Transform						m_rimitedPanel;			// 限定広告-スクロールアイテム用のパネルだよ
	private GameObject						m_rimitedFrame;			// 生成用の限定広告フレームだよ
	private PagePositionFrameCtrl			m_pagePosition;			// スクロール位置だよ
	private ScrollViewLoopCtrl				m_scrollView;			// スクロールビュー制御だよ
	private List<UILabel>					m_restNumTextList;		// 各商品の残表示だよ
	private List<UIButtonCustom>			m_itemBtnList;			// 交換ボタンだよ
	/// <summary>
	/// Seconds since the scroll view last moved. It returns to 0 while the user scrolls and after
	/// each automatic page turn.
	/// </summary>
	private float							m_scrollCount;			// スクロールのスパンだよ
	private CommonDialogCtrl				m_changeCheckDialog;	// 交換確認ダイアログだよ
	private CommonDialogCtrl				m_changeDecideDialog;	// 完了ダイアログだよ
	private CardDetailDisp					m_cardDetail;			// カードパレットだよ
	private TweenAlpha						m_cardDetailAlpha;		// パレットの切り替え時のアニメだよ
	/// <summary>
	/// True while a card palette is open. It blocks opening a second palette and pauses the
	/// automatic scroll in Update.
	/// </summary>
	private bool							m_isDetailDisp;			// パレット画面を表示してる
	private RequestCtrl						m_requestCtrl;			// グッズショップ購入リクエスト
	/// <summary>
	/// Written by OnClickChangeItem and read later by OnRequestBuyGoodsShopItem, so it selects the
	/// item that the purchase request applies to.
	/// </summary>
	private int								m_targetItemListIdx;	// 選択中のアイテムだよ
	private MODE							m_mode;					// Updateのモードだよ
	private List<GOODS_INFO> 				m_itemList;				// アイテムリスト
	private RIMITED_AD_INFO					m_rimitedAdInfo;		// 限定広告データ
	/// <summary>
	/// DataSetting uses this list when UserStatus has no goodsShopItemList.
	/// </summary>
	private GOODS_INFO[] dummyGoodsList =
	{
		new GOODS_INFO(0, "雨宮仁的海報", AssetData.TYPE.AVATAR, "icon_dummy_a_5004", 1, 4),
		new GOODS_INFO(0, "【強化専用】N鈴木喪歩夫(M)", AssetData.TYPE.CARD, "card_s_19001", 3, 10),
		new GOODS_INFO(0, "【強化専用】N鈴木喪歩夫(D)", AssetData.TYPE.CARD, "card_s_19002", 3, 10),
		new GOODS_INFO(0, "【強化専用】N鈴木喪歩夫(S)", AssetData.TYPE.CARD, "card_s_19003", 3, 10),
		new GOODS_INFO(0, "【強化専用】R鈴木喪歩夫(M)", AssetData.TYPE.CARD, "card_s_29001", 10, 5),
		new GOODS_INFO(0, "【強化専用】R鈴木喪歩夫(D)", AssetData.TYPE.CARD, "card_s_29002", 10, 5),
		new GOODS_INFO(0, "【強化専用】R鈴木喪歩夫(S)", AssetData.TYPE.CARD, "card_s_29003", 10, 5),
		new GOODS_INFO(0, "【強化専用】SR鈴木喪歩夫(M)", AssetData.TYPE.CARD, "card_s_39001", 30, 3),
		new GOODS_INFO(0, "【強化専用】SR鈴木喪歩夫(D)", AssetData.TYPE.CARD, "card_s_39002", 30, 3),
		new GOODS_INFO(0, "【強化専用】SR鈴木喪歩夫(S)", AssetData.TYPE.CARD, "card_s_39003", 30, 3)
	};
	/// <summary>
	/// Entries with a CardData get CardData.getTestData(0) when DataSetting uses them. Entries with
	/// null keep null, so their detail button stays hidden.
	/// </summary>
	private RIMITED_AD_GOODS_INFO[] dummyAdList =
	{
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve1", new CardData()),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve2", new CardData()),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve3", new CardData()),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve4", new CardData()),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_stage1", null),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_wall_a1", null),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_floor1", null),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_chair1", null),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_a1", null),
		new RIMITED_AD_GOODS_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_b1", null),
	};

	//=============================
	// Uniy関数
	//=============================
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// UI取得
		Setting();
	}

	/// <summary>
	/// データ作成
	/// </summary>
	void DataSetting()
	{
		// 送信用リストを作成
		m_itemList = new List<GOODS_INFO>();

		// 広告リストを作成
		List<RIMITED_AD_GOODS_INFO> adList = new List<RIMITED_AD_GOODS_INFO>();

		// グッズがデータ化されているかどうか
		if(Singleton<UserStatus>.GetInstance().goodsShopItemList == null)
		{
			// ダミーデータ
			for(int i = 0;i < dummyGoodsList.Length;i++)
			{
				// Items are added by reference, so the restNum decrements in
				// OnRequestBuyGoodsShopItem also change these array entries.
				m_itemList.Add(dummyGoodsList[i]);
			}

			// ダミーレアル表示
			for(int i = 0;i < dummyAdList.Length;i++)
			{
				// Only entries that already hold a CardData are given test data, so null entries
				// stay null.
				if(dummyAdList[i].cardData != null)
				{
					dummyAdList[i].cardData = CardData.getTestData(0);
				}
				adList.Add(dummyAdList[i]);
			}
			m_rimitedAdInfo = new RIMITED_AD_INFO(adList);
		}
		else
		{
			// アイテムリスト
			for(int i = 0;i < Singleton<UserStatus>.GetInstance().goodsShopItemList.Count;i++)
			{
				// Each server entry becomes a fresh GOODS_INFO.
				GOODS_INFO info = new GOODS_INFO();
				GoodsShopData data = Singleton<UserStatus>.GetInstance().goodsShopItemList[i];
				AssetData.Asset asset = data.asset;

				info.mstId		= data.id;
				// The display name comes from the local master, looked up by asset type and asset
				// id.
				info.name		= Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId, false);
				info.assetName	= asset.fileIconS;
				info.price		= data.price;
				info.restNum	= data.tradeNum;
				info.saleType	= (GOODS_INFO.SALE_TYPE)data.type;

				// endDate is cut at the first space, then split at '-', and the second and third
				// parts are taken as month and day. int.Parse drops leading zeros, so parts "03"
				// and "05" give "3/5". An endDate whose first word holds fewer than two '-' throws
				// IndexOutOfRangeException.
				string date = data.endDate.Split(' ')[0];
				string month = date.Split('-')[1];
				string day = date.Split('-')[2];
				info.saleEnd	= string.Empty + int.Parse(month) + "/" + int.Parse(day);

				m_itemList.Add(info);
			}

			// レアル表示
			for(int i = 0;i < Singleton<UserStatus>.GetInstance().goodsShopCMList.Count;i++)
			{
				RIMITED_AD_GOODS_INFO info = new RIMITED_AD_GOODS_INFO();
				GoodsShopData data = Singleton<UserStatus>.GetInstance().goodsShopCMList[i];
				AssetData.Asset asset = data.asset;

				info.startTime	= data.startDate;
				info.endTime	= data.endDate;
				info.assetName	= data.img;

				// Card ads look up their CardData in cardPictorialTable by assetId. Other asset
				// types get null, which hides the detail button.
				if(asset.assetType == (int)AssetData.TYPE.CARD)
				{
					info.cardData	= (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[asset.assetId];
				}
				else
				{
					info.cardData = null;
				}
				
				adList.Add(info);
			}
			m_rimitedAdInfo = new RIMITED_AD_INFO(adList);
		}
	}

	//=============================
	// 公開関数
	//=============================
	/// <summary>
	/// UIの参照を取得します
	/// </summary>
	public void Setting()
	{
		// ItemListBaseパネルか
		if(m_ticketNumLabel == null)
		{
			// グッズリスト
			Transform baseFrame			= transform.SafeFind("ListBase/BaseFrame");
			// The null check on m_ticketNumLabel above makes these lookups run only on the first
			// Setting call.
			m_ticketNumLabel			= baseFrame.SafeFind("TicketNumBase/NumLabel").GetSafeComponent<UILabel>();
			m_listPanel					= baseFrame.SafeFind("ClipPanel");
			m_listFrame					= m_listPanel.SafeFind("ItemFrameBase").gameObject;

			// PRスライド
			baseFrame					= transform.SafeFind("RimitedBase/BaseFrame");
			m_rimitedPanel				= baseFrame.SafeFind("ItemBase/BgBase/ClipPanel");
			m_scrollView				= m_rimitedPanel.transform.GetSafeComponent<ScrollViewLoopCtrl>();
			// OnMoveScrollView keeps the page marks and m_infoLabel in step with the carousel
			// page.
			m_scrollView.SetMoveCallback(OnMoveScrollView);
			m_rimitedFrame				= m_rimitedPanel.SafeFind("ContainsBase").gameObject;
			m_pagePosition				= baseFrame.SafeFind("PagePositionFrame2").GetSafeComponent<PagePositionFrameCtrl>();
			m_infoLabel					= baseFrame.SafeFind("TitleBase/Bg/InfoLabel").GetSafeComponent<UILabel>();

			// Both dialogs are siblings of this object. The card detail template sits one level
			// higher and is cloned by OnClickCardDetail.
			m_changeCheckDialog			= transform.parent.SafeFind("ChangeCheckDialog").GetSafeComponent<CommonDialogCtrl>();
			m_changeDecideDialog		= transform.parent.SafeFind("ChangeDecideDialog").GetSafeComponent<CommonDialogCtrl>();
			m_cardDetail				= transform.parent.parent.SafeFind("CardDetailDisp").GetSafeComponent<CardDetailDisp>();

			// グッズショップリクエスト
			m_requestCtrl				= transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
		}

		// 所持チケット表示
		m_ticketNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.ticket.ToString();

		// データ整理
		DataSetting();

		// リスト
		m_itemBtnList		= new List<UIButtonCustom>();
		// Both lists are filled in item order, so index i matches m_itemList[i] in
		// CheckAllBtnEnable and in the purchase handler.
		m_restNumTextList	= new List<UILabel>();
		for(int i = 0;i < m_itemList.Count;i++)
		{
			// フレーム
			GameObject frame	= (GameObject)Instantiate(m_listFrame);
			frame.transform.parent		= m_listPanel;
			frame.transform.localScale	= Vector3.one;
			// Rows go down 116 units each: row 0 at y 168, row 1 at 52, row 2 at -64.
			frame.transform.localPosition = new Vector3(-5,  168 - i * 116, 0f);

			// アイコン
			UITexture icon = frame.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
			// OnFinishedLoadTex hides the LoadingIcon under the icon once its texture is loaded.
			new TextureAssetCallBack(ref icon , m_itemList[i].assetName, OnFinishedLoadTex);
			//　アイテム名
			UILabel itemLabel = frame.transform.SafeFind("ItemLabel").GetSafeComponent<UILabel>();
			itemLabel.text = m_itemList[i].name;
			//　必要ポイント数
			UILabel changeLabel = frame.transform.SafeFind("ChangeLabel").GetSafeComponent<UILabel>();
			changeLabel.text = m_itemList[i].price.ToString();
			// 残
			UILabel restNumLabel = frame.transform.SafeFind("RestNumLabel").GetSafeComponent<UILabel>();
			restNumLabel.text = m_itemList[i].restNum.ToString();

			// 交換ボタン
			UIButtonCustom changeBtn = frame.transform.SafeFind("ChangeBtn").GetComponent<UIButtonCustom>();
			// The button is greyed out and its collider disabled when the player cannot afford the
			// item or none are left. For example, 5 tickets against a price of 10 disables it,
			// while a price equal to the ticket count keeps it active.
			if(m_itemList[i].price > Singleton<UserStatus>.GetInstance().playerState.ticket ||
				m_itemList[i].restNum <= 0)
			{
				// ボタンの色を変更&コリジョンオフ
				UISprite changeBtnImage = changeBtn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
				YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(changeBtnImage, "layout_button_black");
				changeBtnImage.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = YmCmnLib.GetInstance().Color(197, 197, 197, 255);
				changeBtn.GetComponent<Collider>().enabled = false;
			}

			// 残りタイトル
			string restTitle = string.Empty;
			// MONTH items get a fixed title. RIMITED items put saleEnd before their title. Any
			// other saleType leaves the title empty.
			switch(m_itemList[i].saleType)
			{
			case GOODS_INFO.SALE_TYPE.MONTH :
				restTitle = "本月還剩：";
				break;
			case GOODS_INFO.SALE_TYPE.RIMITED :
				restTitle = m_itemList[i].saleEnd + "為止　還剩：";
				break;
			}
			UILabel restTitleLabel = frame.transform.SafeFind("RestTitleLabel").GetSafeComponent<UILabel>();
			restTitleLabel.text = restTitle;

			// 初期設定
			frame.name = i + "_" + frame.name;
			// The frame is activated only after it is fully set up. The "i_" prefix given just
			// above is what OnClickChangeItem parses to find the item.
			frame.SetActive(true);

			m_restNumTextList.Add(restNumLabel);
			m_itemBtnList.Add(changeBtn);
		}

		// スクロールの広告を生成
		for(int i = 0;i < m_rimitedAdInfo.adList.Count;i++)
		{
			// フレーム
			GameObject frame = (GameObject)Instantiate(m_rimitedFrame);
			frame.transform.parent		= m_rimitedPanel;
			frame.transform.localScale	= Vector3.one;
			// Ad pages sit side by side 546 units apart: 0, 546, 1092 and so on.
			frame.transform.localPosition = new Vector3(0f + 546f * i, 0f, 0f);

			// 初期設定
			frame.transform.name = i + "_" + frame.name;
			// The "i_" prefix lets OnClickCardDetail map a clicked frame back to its ad.
			UITexture adTex = frame.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref adTex , m_rimitedAdInfo.adList[i].assetName, null);

			// 広告内容次第でボタンdisable
			if(m_rimitedAdInfo.adList[i].cardData != null)
			{
				// The detail button is shown only for ads that carry a card.
				frame.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
			}
			else
			{
				frame.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(false);
			}

			// アクティブ
			frame.SetActive(true);
		}

		// ２
		if(m_rimitedAdInfo.adList.Count == 2)
		{
			// With exactly two ads, two more frames are added at slots 2 and 3, showing ads 0 and
			// 1 again (i % 2), so the row reads A B A B. Their names get prefix 0_ or 1_, so
			// clicks still map to the right ad.
			for(int i = 2;i < 4;i++)
			{
				// フレーム
				GameObject frame = (GameObject)Instantiate(m_rimitedFrame);
				frame.transform.parent		= m_rimitedPanel;
				frame.transform.localScale	= Vector3.one;
				frame.transform.localPosition = new Vector3(0f + 546f * i, 0f, 0f);
				
				// 初期設定
				frame.transform.name = (i%2) + "_" + frame.name;
				UITexture adTex = frame.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref adTex , m_rimitedAdInfo.adList[i%2].assetName, null);
				
				// 広告内容次第でボタンdisable
				if(m_rimitedAdInfo.adList[i%2].cardData != null)
				{
					frame.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
				}
				
				// アクティブ
				frame.SetActive(true);
			}
		}

		// ページ位置を設定
		m_pagePosition.Setting(m_rimitedAdInfo.adList.Count);

		// ページ数が２未満なら
		if(m_rimitedAdInfo.adList.Count < 2)
		{
			// With zero or one ad, both arrows are hidden and flicking is turned off. Update also
			// skips the automatic scroll below two ads.
			Transform baseFrame	= transform.SafeFind("RimitedBase/BaseFrame/ItemBase/BgBase");
			baseFrame.SafeFind("AllowBtnL").gameObject.SetActive(false);
			baseFrame.SafeFind("AllowBtnR").gameObject.SetActive(false);
			m_scrollView.SetFlickFlag(false);
		}
		if(m_rimitedAdInfo.adList.Count > 0)
		{
			// Shows the first ad's period. With no ads, the label keeps its template text.
			m_infoLabel.text = m_rimitedAdInfo.adList[0].startTime + "\n～ " + m_rimitedAdInfo.adList[0].endTime + "為止";
		}

		// Lets exchange taps through from here on.
		m_mode = MODE.SELECT;
	}

	/// <summary>
	/// テクスチャ読み込み完了コールバック
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		// Called by TextureAssetCallBack for list icons. It hides the spinner that is a child of
		// the loaded texture.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// 全てのボタン状況を更新します
	/// </summary>
	void CheckAllBtnEnable()
	{
		// Uses the same rule as Setting, but it only ever disables buttons. A button already
		// disabled is never turned back on.
		for(int i = 0;i < m_itemList.Count;i++)
		{
			// 交換ボタン
			if(m_itemList[i].price > Singleton<UserStatus>.GetInstance().playerState.ticket ||
				m_itemList[i].restNum <= 0)
			{
				// ボタンの色を変更&コリジョンオフ
				UISprite changeBtnImage = m_itemBtnList[i].transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
				YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(changeBtnImage, "layout_button_black");
				changeBtnImage.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = YmCmnLib.GetInstance().Color(197, 197, 197, 255);
				m_itemBtnList[i].GetComponent<Collider>().enabled = false;
			}
		}
	}

	/// <summary>
	/// スクロールビューを動かしたときコールバック
	/// </summary>
	public void OnMoveScrollView()
	{
		// ページ
		int pageNum = m_scrollView.GetPageNo() % m_rimitedAdInfo.adList.Count;

		// The page number is wrapped by the ad count, so with two ads shown on four pages, page 3
		// maps to ad 1.
		m_pagePosition.SetActivePoint(pageNum);

		// 広告掲載時間表示
		if(m_rimitedAdInfo.adList.Count > 0)
		{
			m_infoLabel.text = m_rimitedAdInfo.adList[pageNum].startTime + "\n～ " + m_rimitedAdInfo.adList[pageNum].endTime + "為止";
		}
	}

	/// <summary>
	/// アイテム交換ボタン
	/// </summary>
	public void OnClickChangeItem()
	{
		// 取得モードではなければ何もしない
		if(m_mode != MODE.SELECT)
		{
			// Ignores taps while a purchase request is pending.
			return;
		}
		
		// アイテム情報
		string fullname = UITweener.current.transform.parent.parent.name;
		// Two levels above the current tweener is the list frame, whose clone name starts with the
		// item index. For example, "3_..." gives index 3.
		int index = int.Parse(fullname.Split('_')[0]);
		m_targetItemListIdx = index;
		GOODS_INFO itemInfo = m_itemList[m_targetItemListIdx];
		
		// ダイアログ
		Transform baseFrame = m_changeCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
		
		// アイテム情報
		string result1 = Singleton<UserStatus>.GetInstance().playerState.ticket.ToString();
		// Shows the ticket balance before and after the exchange inside NGUI colour tags. For
		// example, 12 tickets and a price of 10 give "12→2".
		string result2 = (Singleton<UserStatus>.GetInstance().playerState.ticket - itemInfo.price).ToString();
		
		UITexture itemTex = baseFrame.SafeFind("ItemInfoBase/IconFrame/IconTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref itemTex , itemInfo.assetName, null);
		baseFrame.SafeFind("ItemInfoBase/LabelBase/NameLabel").GetSafeComponent<UILabel>().text = itemInfo.name;
		baseFrame.SafeFind("ItemInfoBase/LabelBase/PriceNumLabel").GetSafeComponent<UILabel>().text = itemInfo.price.ToString() + "張";
		baseFrame.SafeFind("ResultLabel").GetSafeComponent<UILabel>().text = "[575757]" + result1 + "→[009cff]" + result2 + "[-]";
		
		// 交換ダイアログ表示
		m_changeCheckDialog.Open(OnCloseCallbackDecideChange);
	}

	/// <summary>
	/// カードパレットボタン
	/// </summary>
	public void OnClickCardDetail()
	{
		// 既に表示してるのなら
		if(m_isDetailDisp)
		{
			// Only one palette can be open at a time.
			return;
		}

		// アイテム情報
		string fullname = UITweener.current.transform.parent.parent.name;
		// Reads the ad index from the "i_" prefix of the clicked scroll frame, the same way as for
		// list items.
		int index = int.Parse(fullname.Split('_')[0]);
		// 広告ループIDを補正
		if(index >= m_rimitedAdInfo.adList.Count)
		{
			// Indexes past the ad count are wrapped, so index 5 with 4 ads becomes 1.
			index = index % m_rimitedAdInfo.adList.Count;
		}

		// パレットの生成
		GameObject paletteObj = (GameObject)Instantiate(m_cardDetail.gameObject);
		m_cardDetailAlpha = paletteObj.transform.GetSafeComponent<TweenAlpha>();
		paletteObj.transform.parent = m_cardDetail.transform.parent;
		paletteObj.transform.localPosition = m_cardDetail.transform.localPosition;
		paletteObj.transform.localScale = m_cardDetail.transform.localScale;
		paletteObj.SetActive(true);

		// 表示設定
		CardDetailDisp palette = paletteObj.transform.GetSafeComponent<CardDetailDisp>();
		// Init must come before Setting, which fills the palette with the ad's card and passes
		// null as its second argument.
		palette.Init(CardDetailDisp.DetailType.DEFAULT);
		palette.Setting(m_rimitedAdInfo.adList[index].cardData, null);

		// ボタン不可
		UIButtonCustom cardFrameBtn = palette.GetCardFrameButton();
		if(cardFrameBtn != null)
		{
			// Clearing both handlers makes taps and long presses on the palette's card frame do
			// nothing.
			cardFrameBtn.onClick.Clear();
			cardFrameBtn.onLongPress.Clear();
		}

		// パレット再生
		m_cardDetailAlpha.PlayForward();
		// Set right after the fade starts, so a second tap is refused at once.
		m_isDetailDisp = true;
	}

	/// <summary>
	/// カードパレットを閉じるボタン
	/// </summary>
	public void OnClickDecideCardDetail()
	{
		// Fades the palette out. OnFinishedTweenCardDetail reacts when the fade ends.
		m_cardDetailAlpha.PlayReverse();
	}

	/// <summary>
	/// パレットのアニメが再生終了したら
	/// </summary>
	public void OnFinishedTweenCardDetail()
	{
		// An alpha of 0 means the fade-out ended. A finished fade-in leaves m_isDetailDisp true.
		if(m_cardDetailAlpha.value == 0f)
		{
			m_cardDetail.gameObject.SetActive(false);
			m_isDetailDisp = false;
		}
	}

	/// <summary>
	/// 交換ダイアログ-OKを押したら
	/// </summary>
	public void OnCloseCallbackDecideChange()
	{
		// 「いいえ」じゃなければ
		if(m_changeCheckDialog.GetClickBtnName() == "DecideBtn")
		{
			// サーバーリクエスト
			m_requestCtrl.OrderRequest(OnRequestBuyGoodsShopItem, OnFinishedRequestBuyGoodsShopItem, true);
		}
	}

	/// <summary>
	/// グッズショップ購入リクエスト
	/// </summary>
	public void OnRequestBuyGoodsShopItem()
	{
		// 購入予想を使って樹形図を予測（マイナスになることもあるけど画面更新時に修正を入れる）
		GOODS_INFO info = m_itemList[m_targetItemListIdx];
		// The item and its rest label change before the server answers.
		info.restNum -= 1;
		m_restNumTextList[m_targetItemListIdx].text = info.restNum.ToString();
		
		// ボタン状況を切り替える
		if(info.restNum <= 0)
		{
			// ボタンの色を変更&コリジョンオフ
			UIButtonCustom btn = m_itemBtnList[m_targetItemListIdx];
			UISprite changeBtnImage = btn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
			YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(changeBtnImage, "layout_button_black");
			changeBtnImage.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = YmCmnLib.GetInstance().Color(197, 197, 197, 255);
			btn.GetComponent<Collider>().enabled = false;
		}
		
		// Cleared before sending, so Update opens the done dialog only if the flag is true again
		// once the request has ended.
		Singleton<UserStatus>.GetInstance().GoodsShopRequest = false;
		// Buys one unit of the item identified by its master id.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderBuyGoodsShopItem(info.mstId, 1, false, true, true);
		// リクエスト完了待ちへ
		m_mode = MODE.CHANGE_REQUEST_WAIT;
	}

	/// <summary>
	/// グッズショップ購入リクエストが終了
	/// </summary>
	public void OnFinishedRequestBuyGoodsShopItem()
	{
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update () {
		// Both branches that fall through continue to the carousel update below. The early return
		// while waiting for the request skips it.
		switch(m_mode)
		{
		case MODE.SELECT:
			break;

		// 交換リクエスト待ち状態
		case MODE.CHANGE_REQUEST_WAIT:
			// Waits, frame by frame, until RequestManager reports no request in progress.
			if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == true)
			{
				return;
			}

			// チケット表示を更新
			m_ticketNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.ticket.ToString();
			
			// 全ボタン交換可能状態を更新
			CheckAllBtnEnable();

			// サーバーリクエストが完了したら
			if(Singleton<UserStatus>.GetInstance().GoodsShopRequest == true)
			{
				// The done dialog appears only when the purchase flag was set during the request.
				// Either way, the tickets and buttons above are refreshed.
				m_changeDecideDialog.Open(null);
			}
			m_mode = MODE.SELECT;
			break;
		}

		// カードパレットを表示していたら
		if(m_isDetailDisp)
		{
			// The carousel stays still while a card palette is open.
			return;
		}

		// スクロールの更新
		if(m_rimitedAdInfo.adList.Count >= 2)
		{
			// Any scroll-view movement restarts the idle timer. With m_scrollTime at 5, the
			// carousel turns one page after 5 idle seconds and the timer starts over.
			if(m_scrollView.IsWorking() == true)
			{
				m_scrollCount = 0f;
			}
			else
			{
				m_scrollCount += Time.deltaTime;
				if(m_scrollCount >= m_scrollTime)
				{
					m_scrollView.PageScrollNext();
					m_scrollCount = 0;
				}
			}
		}
	}
}
