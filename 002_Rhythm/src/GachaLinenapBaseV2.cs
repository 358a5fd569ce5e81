/*
 * Builds and runs a looping banner carousel for one gacha. Init turns the gacha's commercial
 * master entries into banner objects placed 546 units apart, gives them to a horizontal
 * ScrollViewLoopCtrl, and sets up the pager, rarity title and status icon. OnMoveScrollView keeps
 * the pager, title and icon on the current page. Update advances one page every ScrollTime seconds
 * while the view is idle, and pauses while a card detail panel opened from a banner's button
 * exists. Each banner object name starts with its index and an underscore, which OnClickCardDetail
 * reads back to find the banner.
 */
using UnityEngine;

public class GachaLinenapBaseV2 : GachaBase
{
	#region Members
	private const int DECK_FRAME_SIZE_WIDTH = 496;
	private const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	private const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;

	public GachaMainController controller;
	public GameObject CardDetailPanelPrefab;
	public GameObject GachaCardDetailPrefab;
	public GameObject PagerFramePrefab;

	public Transform CardDetailPanelParent;
    public UIScrollBar ScrollBar;
	public Transform PagePositionParent;
	public GameObject FrameRateDefault;
	public GameObject FrameRateSpecial;
	public GameObject frameArrows;
	public GameObject NewBieSprite;
	/// <summary>
	/// Parent of every banner object; the scroll view component is attached here.
	/// </summary>
	public Transform BannerListFrame;

	public int debugId;

    // ガチャタイトルラベル
    public UILabel labelTitle;

    // ガチャレアリティラベル
    public UILabel labelDefRateNormal;
    public UILabel labelSpeRateNormal;
    public UILabel labelSpeRateSpecial;

    // タップ情報ラベル
    public UILabel labelInfo;
	
	public GachaTabInfo gachaTabInfo;

	public Transform tabInfoTransform;

	public GameObject lineupButtonRoot;
	
	/// <summary>
	/// Local position of CardDetailPanelParent, captured on the first Init and restored on later
	/// ones; Vector3.zero means it hasn't been captured yet.
	/// </summary>
	private Vector3 mClipPanelPos;
	
	private bool bFlickMove = false;
	private float preValueX = 0;
	
	private int kThumbnailLength = 0;
	private int kIndex = 0;
	private int nextIndex = 0;
    private int kSelectCardIndex;
	
	private System.Collections.Generic.List<MasterData.GachaCommercial> mGachaBannerList = null ;
	private System.Collections.Generic.List<string> mGachaBannerTitleList;
	
	/// <summary>
	/// Seconds the carousel has sat idle; Update compares it with ScrollTime.
	/// </summary>
	private float fScrollCount = 0;

	/// <summary>
	/// True while a card detail panel opened by OnClickCardDetail is up.
	/// </summary>
	private bool bDetailDisp = false;
	
	private UISprite[] mPagePositionList;	// ページ数にした表示物
	private TweenParam mScrollTween;
	private PagerFrame mPagerFrame;    // 枚数
	
	private float fBetweenSize = 0.33f;
	
	private System.Collections.Generic.List<GameObject> mThumbnailFrameList;
	/// <summary>
	/// Idle time in seconds before Update scrolls to the next banner.
	/// </summary>
	public float ScrollTime = 5.0f;
	
	private ScrollViewLoopCtrl mScrollView;
	/// <summary>
	/// Banner roots and their AdFrameBase children, kept index-aligned and given to the scroll view
	/// together.
	/// </summary>
	private System.Collections.Generic.List<GameObject> mContainBaseList = new System.Collections.Generic.List<GameObject>();
	private System.Collections.Generic.List<GameObject> mContainMatList = new System.Collections.Generic.List<GameObject>();
	
	/// <summary>
	/// Raised at the end of Init so that the next Update refreshes the tab info display once.
	/// </summary>
	private bool bFirstLoadComplete = false;
	
	private CardDetailDisp mCardDetailDisp;
	//---------------------
	// what index is selecting in the last. (It use the check of in-place combine.)
	public int DeckSelectIndex {
		get {
			return kIndex;
		}
	}
    public int CardSelectIndex
    {
        get
        {
            return kSelectCardIndex;
        }
    }
	#endregion

	
	#region MonoBehaviour methods
	void Awake()
	{
		// Caches the tween component and the starting scrollbar value, places the tab info at a
		// fixed position and hides the lineup buttons.
		this.mScrollTween = this.transform.GetSafeComponent<TweenParam>();
		preValueX = ScrollBar.value;
		
		tabInfoTransform.localPosition = new Vector3(696,26,0);
		lineupButtonRoot.SetActive(false);
	}
	
	// Use this for initialization
	void Start()
	{}
	
	void OnEnable()
	{}
	#endregion
	
	
	#region private methods

	//　初期化処理本体 ※ガチャ一覧で最初にデッキを表示する時のみ
	public void Init( GachaData _gachaData )
	{
		mGachaData = _gachaData ;
		bFirstLoadComplete = false;
		// Banner objects from a previous Init are destroyed before new ones are built.
		if( mContainBaseList != null )
		{
			for(int i = 0; i < mContainBaseList.Count; i++ )
			{
				Destroy(mContainBaseList[i]);
			}
		}
		if (mClipPanelPos == Vector3.zero)
		{
			mClipPanelPos = new Vector3(CardDetailPanelParent.localPosition.x,
			                            CardDetailPanelParent.localPosition.y,
			                            CardDetailPanelParent.localPosition.z);
		}
		
		CardDetailPanelParent.localPosition = new Vector3(mClipPanelPos.x,
		                                                  mClipPanelPos.y,
		                                                  mClipPanelPos.z);
		
		if( gachaTabInfo != null )
			gachaTabInfo.Initialize( _gachaData , this.gameObject );
		
		FrameRateDefault.SetActive(false);
		FrameRateSpecial.SetActive(false);
		FrameRateDefault.transform.parent.gameObject.SetActive(false);
		
		// Each banner gets a title from its card's rarity: UR, SR and R map to full-width text,
		// and any other rarity maps to an empty title.
		mGachaBannerList = Singleton<MasterStatus>.GetInstance().GetGachaCommercial(mGachaData.gachaID);
		if( mGachaBannerList != null && mGachaBannerList.Count > 0 )
		{
			mGachaBannerTitleList = new System.Collections.Generic.List<string>();
			
			foreach( var banner in mGachaBannerList)
			{
				MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst( banner.card_mst_id );
				switch((CardData.RARITY)cardMst.rarity)
				{
				case CardData.RARITY.UR:
					mGachaBannerTitleList.Add ("ＵＲ");
					break;
				case CardData.RARITY.SR:
					mGachaBannerTitleList.Add ("ＳＲ");
					break;
				case CardData.RARITY.R:
					mGachaBannerTitleList.Add ("Ｒ");
					break;
				default:
					mGachaBannerTitleList.Add (string.Empty);
					break;
				}
			}
			
			mContainBaseList = new System.Collections.Generic.List<GameObject>();
			
			mContainMatList = new System.Collections.Generic.List<GameObject>();
			
			for( int i = 0; i < mGachaBannerList.Count; i++ )
			{
				GameObject pObj = (GameObject)Instantiate(GachaCardDetailPrefab);
				pObj.transform.parent = BannerListFrame;
				pObj.transform.localScale = Vector3.one;
				
				// With two banners, the first sits one cell to the right (546) and the second at
				// 0; otherwise banner i sits at 546 × i, for example 0, 546 and 1092 for three.
				if( mGachaBannerList.Count == 2 )
				{
					if( i == 0 )
					{
						pObj.transform.localPosition = new Vector3(0 + 546 * 1, 0,0);
					}
					else
					{
						pObj.transform.localPosition = new Vector3(0, 0,0);
					}
				}
				else
				{
					pObj.transform.localPosition = new Vector3(0 + 546 * i, 0,0);
				}
				
				
				//はみ出し対象(ハイライト処理をつけること)
				pObj.transform.name = i.ToString() + "_" + pObj.name;
				
				Transform base1 = pObj.transform.SafeFind("AdFrameBase");
				
				UITexture tex = pObj.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
				
				new TextureAssetCallBack(ref tex , mGachaBannerList[i].img);
				
				// The detail button is offered only for banners linked to a card ID above zero.
				if( mGachaBannerList[i].card_mst_id > 0 )
				{
					pObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
				}
				else
				{
					pObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(false);
				}
				
				pObj.SetActive(true);
				
				mContainBaseList.Add(pObj);
				
				mContainMatList.Add(base1.gameObject );
			}
			
			// Copies extend the row to the left, giving a two-item loop enough cells to scroll.
			if(mGachaBannerList.Count == 2)
			{
				// 2枚対象はもう一回追加しないとスクロールできない
				AddCanScrollDummy();
			}
			
			fScrollCount = 0;
			
			// ScrollViewLoopCtrlもっているのがいたら消しちゃうよ〜(!)68_weapon..__main_detail_01の転用
			UnityEngine.Object.Destroy( BannerListFrame.GetSafeComponent<ScrollViewLoopCtrl>() );
			mScrollView = BannerListFrame.gameObject.AddSafeComponent<ScrollViewLoopCtrl>();
			mScrollView.Init(0);
			mScrollView.movement = ScrollViewLoopCtrl.MOVEMENT.HORIZONTAL;
			mScrollView.startPosition = new Vector3(0 + 546 * 0, 0,0);
			mScrollView.cellWidth = 546;
			mScrollView.momentumCut = 2;
			mScrollView.isFlick = true;
			mScrollView.isDispObjectClip = false;
			
			mScrollView.SetMoveCallback(
				(EventDelegate.Callback)OnMoveScrollView
			);
			
			mScrollView.SetContains(mContainBaseList, mContainMatList);
			
			mScrollView.gameObject.SetActive(true);
			
			if( mPagerFrame != null )
			{
				mPagerFrame.Delete();
			}
			// The pager gets one mark per real banner, not per copy.
			mPagerFrame = PagerFramePrefab.GetComponent<PagerFrame>();
			mPagerFrame.Init(this.PagePositionParent, mGachaBannerList.Count);
			mPagerFrame.change( kIndex );
			
			labelTitle.text = mGachaBannerTitleList[kIndex];
			
			Debug.Log("labelTitle.text = "+mGachaBannerTitleList[kIndex]);
			
			// Status 0 hides the icon; any other value loads the icon named with that status
			// number.
			if(mGachaBannerList[kIndex].status_type == 0)
			{
				NewBieSprite.SetActive(false);
			}
			else
			{
				NewBieSprite.SetActive(true);
				var iconPath = "gacha_lineup_status_" + mGachaBannerList[kIndex].status_type;

				var tex = NewBieSprite.GetComponent<UITexture>();
				new TextureAssetCallBack(ref tex , iconPath);
			}
		
		}
		
		// With a single banner, the list can't be dragged and no arrows are shown.
		if(mGachaBannerList.ToArray().Length == 1)
		{
			this.BannerListFrame.transform.GetComponent<UIScrollView>().enabled = false;
			frameArrows.SetActive(false);
		}
		else
		{
			this.BannerListFrame.transform.GetComponent<UIScrollView>().enabled = true;
			frameArrows.SetActive(true);
		}
		
		bFirstLoadComplete = true;
	}
	
	private string GetRareLabel( System.Collections.Generic.List<GachaData.RateData> glist , bool isSpecial)
	{
		var arrayrate = new float[5];
		float sum = 0;
		
		// count rate
		foreach( GachaData.RateData rate in glist )
		{
			sum += rate.rate;
		}
		
		foreach( GachaData.RateData rate in glist )
		{
			arrayrate[(int)rate.rarity] += ( rate.rate / sum )*100;
		}
		
		var color = isSpecial ? Utility.ColorParameterUpStr : Utility.ColorDefaultTextStr;
		var strRates = string.Empty;
		strRates += color + "ＵＲ：" + Rate2String( arrayrate[4] , color ) + "%\n";
		strRates += color + "ＳＲ：" + Rate2String( arrayrate[3] , color ) + "%\n";
		strRates += color + "\u3000Ｒ：" + Rate2String( arrayrate[2] , color ) + "%";
		if( arrayrate[1] != 0.0f )
		{
			strRates += "\n";
			strRates += color + "\u3000Ｎ：" + Rate2String( arrayrate[1] , color ) + "%";
		}
		return strRates;
	}
	
	// ゼロパディング必須
	private string Rate2String( float rate , string baseColorStr )
	{
		var str = string.Empty;
		if( rate < 10.0f )
		{
			str += "[00000000]0";
		}
		if( rate < 100.0f )
		{
			str += "[00000000]0";
		}
		
		str = str + baseColorStr + rate.ToString("F1");
		
		return str;
	}

	// Update is called once per frame
	void Update()
	{
		// This runs once after each Init.
		if(bFirstLoadComplete == true)
		{
			bFirstLoadComplete = false;
			if(gachaTabInfo != null )
				gachaTabInfo.ChangeDisp(true);
		}
		
		// A destroyed detail panel compares equal to null under Unity's object rules, which clears
		// the flag; until then auto-scrolling is paused.
		if(bDetailDisp == true )
		{
			if(mCardDetailDisp == null)
			{
				bDetailDisp = false;
			}
			return;
		}
		
		// While IsWorking reports true, the idle timer restarts; with ScrollTime 5, an untouched
		// carousel advances every 5 seconds.
		if( mGachaBannerList.Count >= 2 )
		{
			if(mScrollView.IsWorking())
			{
				fScrollCount = 0;
			}
			else
			{
				fScrollCount += Time.deltaTime;
				
				// タイマー
				if( fScrollCount >= ScrollTime )
				{
					// 次へ行く
					mScrollView.PageScrollNext();
					fScrollCount = 0;
				}
			}
		}
	}
	
	// 3つ以下のときの横スクロール用
	void AddCanScrollDummy()
	{
		// Called only for two banners: the copies go to -546 and -1092 and are named 2_ and 3_,
		// which modulo 2 map back to banners 0 and 1.
		for( int i = 0; i < mGachaBannerList.Count; i++ )
		{
			GameObject pObj = (GameObject)Instantiate(GachaCardDetailPrefab);
			pObj.transform.parent = BannerListFrame;
			pObj.transform.localScale = Vector3.one;
			pObj.transform.localPosition = new Vector3(0 + 546 * ( -1 * (i +1) ), 0,0);
			
			//はみ出し対象(ハイライト処理をつけること)
			pObj.transform.name = (i + 2).ToString() + "_" + pObj.name;
			Transform base1 = pObj.transform.SafeFind("AdFrameBase");
			
			UITexture tex = pObj.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex , mGachaBannerList[i].img);
			
			if( mGachaBannerList[i].card_mst_id > 0 )
			{
				pObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
			}
			else
			{
				pObj.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(false);
			}
			
			pObj.SetActive(true);
			
			mContainBaseList.Add(pObj);
			mContainMatList.Add(base1.gameObject );
		}
	}
	
	/// <summary>
	/// メンバ一覧スクロールイベントをキャッチしたとき(カードの変更)
	/// </summary>
	public void OnValueChangeScrollBar()
	{
		if( kThumbnailLength > 1 )
		{
			var preindex = kIndex;
			// クリックした際のアンカーとなるindexを求める
			float halfSize = fBetweenSize / 2;
			kIndex = (int)Mathf.Clamp( ( ScrollBar.value + halfSize ) / fBetweenSize , 0 , kThumbnailLength - 1 );
			bFlickMove = false;
			
			if(preindex != kIndex)
			{
				mPagerFrame.change(kIndex);
				labelTitle.text = mGachaBannerTitleList[kIndex];
			}
		}
	}
	
	/// <summary>
	/// lerp移動経過後
	/// </summary>
	public void OnFinishedScrollTween()
	{
		ScrollBar.value = nextIndex * fBetweenSize;
		preValueX = ScrollBar.value;
		bFlickMove = false;
	}
	
	// カードデッキ変更左ボタン
	public void PressArrowLeft()
	{
		Debug.Log( "PressOpenDeckChangeLeft" );
		
		this.mScrollView.OnClickPageScrollBack();
	}
	
	// カードデッキ変更右ボタン
	public void PressArrowRight()
	{
		Debug.Log( "PressOpenDeckChangeRight" );
		
		this.mScrollView.OnClickPageScrollNext();
	}
	
	public void OnMoveScrollView()
	{
		// Page numbers count the copies too, so the modulo folds them onto real banners; with two
		// banners and four cells, page 3 shows banner 1.
		int index = this.mScrollView.GetPageNo() % mGachaBannerList.Count;
		
		mPagerFrame.change(index);
		labelTitle.text = mGachaBannerTitleList[index];
		
		if(mGachaBannerList[index].status_type == 0)
		{
			NewBieSprite.SetActive(false);
		}
		else
		{
			NewBieSprite.SetActive(true);
			var iconPath = "gacha_lineup_status_" + mGachaBannerList[index].status_type;
			var tex = NewBieSprite.GetComponent<UITexture>();
			new TextureAssetCallBack(ref tex , iconPath);
		}
	}
	
	public void OnClickCardDetail()
	{
		if(bDetailDisp == true)
			return;
		
		// The pressed button's grandparent is the banner root, whose name starts with its index;
		// for example, 3_ gives 3 % 2 = 1 with two banners.
		string pageNo =  UITweener.current.transform.parent.parent.name;
		
		int idx = int.Parse(pageNo.Split('_')[0]) % mGachaBannerList.Count;
		
		int cardMstId = mGachaBannerList[ idx ].card_mst_id;
		CardData cData = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMstId);
		
		// カード詳細表示
		GameObject questOevrePanel = (GameObject)Instantiate( CardDetailPanelPrefab );
		questOevrePanel.transform.parent = transform;
		mCardDetailDisp = questOevrePanel.GetComponent<CardDetailDisp>();
		mCardDetailDisp.Init(CardDetailDisp.DetailType.DEFAULT);
		mCardDetailDisp.Setting(cData);
		UIButtonCustom cardFrameButton = mCardDetailDisp.GetCardFrameButton();
		if( cardFrameButton != null )
		{
			cardFrameButton.onClick.Clear();
			cardFrameButton.onLongPress.Clear();
		}
		
		// Blocks repeat clicks and pauses Update until the panel is gone.
		bDetailDisp = true;
	}
	
	#endregion

	public void PressDetailList()
	{
		Debug.Log("PressDetailList");
		controller.Mode=GachaMainController.MODE.DETAIL_LIST;
	}

	private void OnPressGachaRateButton(GachaData _gachaData)
	{
		controller.gachaMainClass.OnPressGachaRateButton(_gachaData);
	}

	private void OnPressGachaButton(GachaData.GachaButtonData _gachaButtonData)
	{
		// The button carries only a gacha ID, so the full gacha data is looked up in the user
		// status list; the press is dropped if no entry matches.
		GachaData gachaData = Singleton<UserStatus>.GetInstance().gachaDataList.Find((GachaData item)=>
		{
			return ( item.gachaID == _gachaButtonData.gachaID );
		});

		if(gachaData != null)
		{
			controller.gachaMainClass.OnPressGachaSelect(gachaData, _gachaButtonData);
		}
	}
}
