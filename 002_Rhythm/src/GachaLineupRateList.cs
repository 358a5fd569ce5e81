/*
 * Builds the rate table for one step of a gacha tab. Init adds a rarity-rate header chosen by the
 * step's rate type. It lays out one GachaLineupRateCard per lineup entry, seven per row, below the
 * header, then adds a caution text below the cards and sizes the background to fit. offsetY
 * carries the height of everything that is not card rows. Each Add method returns its header's
 * height, which pushes the cards down. The caution height is added after the caution text is
 * placed, so the background grows to include it. Presses on cards come back through the thumbnail
 * interface and open a read-only detail window.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaLineupRateList : MonoBehaviour, CardThumbnailInterface
{
	private const float PANEL_DEFAULT_SIZE_W = 1000.0f;
	private const float PANEL_DEFAULT_SIZE_H = 80.0f;
	private const float THUMBNAIL_START_X = 60.0f;
	private const float THUMBNAIL_START_Y = -40.0f;
	private const float THUMBNAIL_BETWEEN_X = 140.0f;
	private const float THUMBNAIL_BETWEEN_Y = -160.0f;
	private const int THUMBNAIL_LINE_LENGTH = 7;

	//詳細ウィンドウ
	public GameObject cardDetailDispPrefab = null;
	
	
	//Prefab
	public GameObject gachaNormalRarityRatePrefab = null;
	
	public GameObject gachaBonusRarityRatePrefab = null;
	public GameObject gachaSelectRarityRatePrefab = null;
	public GameObject gachaBoxRarityRatePrefab = null;
	public GameObject gachaStepupRarityRatePrefab = null;
	public GameObject gachaStepBonusRarityRatePrefab = null;


	//注意書き Prefab
	public GameObject gachaCautionTextPrefab = null;
	//確率表示 Prefab
	public GameObject gachaLineupRateCardPrefab = null;

	//背景
	public UISprite sprBackground = null;
	
	//見出し
	public UISprite sprTitle = null;
	
	//カード配置Rootオブジェクト
	public GameObject listRoot = null;

	//余白
	public GameObject marginObject = null;


	//表示Rootオブジェクト
	public GameObject normalRareInfoRoot = null;
	public GameObject specialRareInfoRoot = null;
	public GameObject cautionTextRoot = null;

	//画像リスト
	private List<UISprite> mSpriteList;
	
	private int kIndex = 0;
	
	//表示対象データ
	private GachaRateData.TabInfoData tabInfoData = null;

	//縦オフセット
	private float offsetY = 0.0f;

	//ガチャの段
	private int dispGachaStep = 0;

	//カードオブジェクトリスト
	private List<GameObject> mThumbnailList = new List<GameObject>();

	public int Index { get { return this.kIndex; } }

	//ガチャの実際の段数
	private int DispGachaIndex { get { return this.dispGachaStep - 1; } }


	//-------------------------------------------------------------------------------
	
	//-------------------------------------------------------------------------------
	/// <summary>
	/// イニシャライズ
	/// </summary>
	void Awake()
	{
	}
	
	//-------------------------------------------------------------------------------
	/// <summary>
	/// 開始時に呼ばれます
	/// </summary>
	void Start()
	{
	}
	
	//-------------------------------------------------------------------------------
	/// <summary>
	/// フレーム毎に呼ばれます
	/// </summary>
	void Update()
	{
	}
	
	/// <summary>
	/// 初期化
	/// _tabInfoData:表示情報格納クラス
	/// _dispGachaStep:ガチャの段数
	/// </summary>
	public void Init( GachaRateData.TabInfoData _tabInfoData, int _dispGachaStep )
	{
		tabInfoData = _tabInfoData;
		// Steps are 1-based. DispGachaIndex, used by the Add methods and the data lookup below, is
		// one less, so step 1 reads index 0.
		dispGachaStep = _dispGachaStep;

		//タイトルは現在使用しない
		this.sprTitle.enabled = false;

		// The rate type is read for the 0-based step; None and any unlisted type fall through to
		// the normal rarity header.
		switch( _tabInfoData.GetRateType( _dispGachaStep - 1 ) )
		{
			//排出率
		case GachaRateData.RateType.None:

		default:
			// offsetY is only ever added to. On a fresh component it equals the header height
			// after this switch, or 0 if no header was created.
			offsetY += AddNormalRarityRatePrefab( this.normalRareInfoRoot, _tabInfoData );
			break;

		    case GachaRateData.RateType.Bonus:
			offsetY += AddBonusRarityRatePrefab( this.normalRareInfoRoot, _tabInfoData );
			break;

		    case GachaRateData.RateType.Box:
			offsetY += AddBoxRarityRatePrefab( this.normalRareInfoRoot, _tabInfoData );
			break;

		    case GachaRateData.RateType.Stepup:
			offsetY += AddStepupRarityRatePrefab( this.normalRareInfoRoot, _tabInfoData );
			break;

		    case GachaRateData.RateType.StepupBonus:
			offsetY += AddStepupBonusRarityRatePrefab( this.normalRareInfoRoot, _tabInfoData );
			break;

		    case GachaRateData.RateType.StepupSelect:
			offsetY += AddStepupSelectRarityRatePrefab( this.normalRareInfoRoot, _tabInfoData );
			break;
		}


		GameObject clone;
		List<GameObject> cloneList = new List<GameObject>();

		// The card row pitch starts at 160, the magnitude of THUMBNAIL_BETWEEN_Y.
		float baseThumbnailY = Mathf.Abs( THUMBNAIL_BETWEEN_Y );

		//増減対象の頭３つ　確率ピコピコ対応
		switch( _tabInfoData.GetRateType( _dispGachaStep - 1 ) )
		{
		case GachaRateData.RateType.Bonus:
		case GachaRateData.RateType.StepupBonus:
		case GachaRateData.RateType.StepupSelect:
			// For these three rate types each card row takes 190 instead of 160.
			baseThumbnailY += 30.0f;
			break;
		default:
			break;
		}


		// Requires rateDataAllList to hold at least dispGachaStep entries.
		GachaRateData.RateDataAll rateDataAll = tabInfoData.rateDataAllList[ DispGachaIndex ];

		int cardLineupListCount = ( ( rateDataAll.cardLineupDataList != null ) ?
		                           rateDataAll.cardLineupDataList.Count : 0 );
		for( int i = 0; i < cardLineupListCount; i++ )
		{
			GachaRateData.CardLineupData data = rateDataAll.cardLineupDataList[ i ];
			CardData cardData = (CardData)UserStatus.GetInstance().cardPictorialTable[data.id];


            // NGUITools.AddChild instantiates the prefab as a child of listRoot, so the local
            // positions set below are relative to that root.
            clone = NGUITools.AddChild(listRoot, gachaLineupRateCardPrefab);
			GachaLineupRateCard lineupCard = clone.GetComponent<GachaLineupRateCard>();
			
			// Each card receives its index in the lineup and this list.
			lineupCard.Init( i, data, this );
			
			int createNo = this.mThumbnailList.Count;
			int xIndex = createNo % THUMBNAIL_LINE_LENGTH;
			int yIndex = createNo / THUMBNAIL_LINE_LENGTH;

			//変数を活用するよ
			float xPos = THUMBNAIL_START_X + ( xIndex * THUMBNAIL_BETWEEN_X );
			// Example: with a 200-high header, pitch 190 and createNo 8, the card lands at x 60 +
			// 140 = 200 and y −40 − 190 − 200 = −430.
			float yPos = THUMBNAIL_START_Y - ( yIndex * baseThumbnailY ) - this.offsetY;
			
			clone.transform.localPosition = new Vector3( xPos, yPos );
			
			this.mThumbnailList.Add( clone );
		}


		//注意書き表示
		if( this.normalRareInfoRoot != null && this.gachaCautionTextPrefab != null )
		{
            clone = NGUITools.AddChild(cautionTextRoot, gachaCautionTextPrefab);
			GachaCautionText cautionText = clone.GetComponent<GachaCautionText>();
			// The caution text is given the same 0-based step index as the header.
			cautionText.InitParam( _tabInfoData, (_dispGachaStep - 1) );

			//変数を活用するよ
			int listLine = 0;
			if ( this.mThumbnailList.Count > 0 )
			{
				// Rows are rounded up as in the background sizing below; with no cards listLine
				// stays 0.
				listLine = ( ( this.mThumbnailList.Count - 1 ) / THUMBNAIL_LINE_LENGTH ) + 1;
			}
			// The caution text is placed directly below the card grid. Its position uses offsetY
			// before the caution's own height is added.
			float panelSizeH = PANEL_DEFAULT_SIZE_H + ( listLine * baseThumbnailY ) + offsetY ;
		
			// After placement, the caution prefab's height is added to offsetY so the background
			// computed next extends past it.
			this.cautionTextRoot.transform.localPosition = new Vector3( 0, -panelSizeH );

			//プレハブの縦幅分加算
			this.offsetY += cautionText.prefabSize.y;
		}

		if ( this.mThumbnailList.Count > 0 )
		{
			//下地サイズ変更
			int listLine = ( ( this.mThumbnailList.Count - 1 ) / THUMBNAIL_LINE_LENGTH ) + 1;
			// Example: 8 cards at pitch 160, a 200-high header and a 100-high caution give 80 +
			// 2×160 + 300 = 700.
			float panelSizeH = PANEL_DEFAULT_SIZE_H + ( listLine * baseThumbnailY ) + offsetY ;
			// The width stays fixed at 1000; only the height varies.
			this.sprBackground.SetDimensions( (int)PANEL_DEFAULT_SIZE_W, (int)( panelSizeH ) );
			
			//下地のサイズ変更に合わせて列の下部に余白を作る
			this.marginObject.transform.localPosition =
				new Vector3( marginObject.transform.localPosition.x, -panelSizeH, marginObject.transform.localPosition.z );
		}else{
			//注意書きのみ対応
			float panelSizeH = PANEL_DEFAULT_SIZE_H + offsetY;
			// With no cards the panel is the base height plus the header and caution heights.
			this.sprBackground.SetDimensions( (int)PANEL_DEFAULT_SIZE_W, (int)( panelSizeH ) );
			
			//下地のサイズ変更に合わせて列の下部に余白を作る
			this.marginObject.transform.localPosition =
				new Vector3( marginObject.transform.localPosition.x, -panelSizeH, marginObject.transform.localPosition.z );
		}
	}

	/// <summary>
	/// 通常レアリティ情報の追加
	/// </summary>
	/// <returns>縦幅の増減値</returns>
	private float AddNormalRarityRatePrefab( GameObject rootObj, GachaRateData.TabInfoData _tabInfoData )
	{
		// Zero is returned, reserving no height, when the root, the prefab or the component on the
		// clone is missing. The other Add methods follow the same pattern.
		float offset = 0.0f;
		
		if( rootObj != null && this.gachaNormalRarityRatePrefab != null )
		{
            GameObject clone = NGUITools.AddChild(rootObj, gachaNormalRarityRatePrefab);
			GachaNormalRarityRate normalRarity = clone.GetComponent<GachaNormalRarityRate>();

			if( normalRarity != null )
			{
				// The header reads the tab data at the current 0-based step.
				normalRarity.InitParam( _tabInfoData, DispGachaIndex );

				//プレハブの縦幅分加算
				offset = normalRarity.prefabSize.y;
			}
		}
		
		return offset;
	}
	
	/// <summary>
	/// ボーナスレアリティ情報の追加
	/// </summary>
	/// <returns>縦幅の増減値</returns>
	private float AddBonusRarityRatePrefab( GameObject rootObj, GachaRateData.TabInfoData _tabInfoData )
	{
		float offset = 0.0f;
		
		if( rootObj != null && this.gachaBonusRarityRatePrefab != null )
		{
            GameObject clone = NGUITools.AddChild(rootObj, gachaBonusRarityRatePrefab);
			GachaBonusRarityRate normalRarity = clone.GetComponent<GachaBonusRarityRate>();
			
			if( normalRarity != null )
			{
				normalRarity.InitParam( _tabInfoData, DispGachaIndex );
				
				//プレハブの縦幅分加算
				offset = normalRarity.prefabSize.y;
			}
		}
		
		return offset;
	}
	
	/// <summary>
	/// ステップアップセレクトレアリティ情報の追加
	/// </summary>
	/// <returns>縦幅の増減値</returns>
	private float AddStepupSelectRarityRatePrefab( GameObject rootObj, GachaRateData.TabInfoData _tabInfoData )
	{
		float offset = 0.0f;
		
		if( rootObj != null && this.gachaSelectRarityRatePrefab != null )
		{
            GameObject clone = NGUITools.AddChild(rootObj, gachaSelectRarityRatePrefab);
			GachaSelectRarityRate normalRarity = clone.GetComponent<GachaSelectRarityRate>();
			
			if( normalRarity != null )
			{
				normalRarity.InitParam( _tabInfoData, DispGachaIndex );
				
				//プレハブの縦幅分加算
				offset = normalRarity.prefabSize.y;
			}
		}
		
		return offset;
	}
	
	/// <summary>
	/// 箱ガチャ系レアリティ情報の追加
	/// </summary>
	/// <returns>縦幅の増減値</returns>
	private float AddBoxRarityRatePrefab( GameObject rootObj, GachaRateData.TabInfoData _tabInfoData )
	{
		float offset = 0.0f;
		
		if( rootObj != null && this.gachaBoxRarityRatePrefab != null )
		{
            GameObject clone = NGUITools.AddChild(rootObj, gachaBoxRarityRatePrefab);
			GachaBoxRarityRate normalRarity = clone.GetComponent<GachaBoxRarityRate>();
			
			if( normalRarity != null )
			{
				normalRarity.InitParam( _tabInfoData, DispGachaIndex );
				
				//プレハブの縦幅分加算
				offset = normalRarity.prefabSize.y;
			}
		}
		
		return offset;
	}
	
	/// <summary>
	/// STEPUPレアリティ情報の追加
	/// </summary>
	/// <returns>縦幅の増減値</returns>
	private float AddStepupRarityRatePrefab( GameObject rootObj, GachaRateData.TabInfoData _tabInfoData )
	{
		float offset = 0.0f;
		
		if( rootObj != null && this.gachaStepupRarityRatePrefab != null )
		{
            GameObject clone = NGUITools.AddChild(rootObj, gachaStepupRarityRatePrefab);
			GachaStepupRarityRate normalRarity = clone.GetComponent<GachaStepupRarityRate>();
			
			// Unity's bool conversion of a component is its null check, matching the != null tests
			// in the sibling methods.
			if (normalRarity)
			{
				normalRarity.InitParam( _tabInfoData, DispGachaIndex );
				
				//プレハブの縦幅分加算
				offset = normalRarity.prefabSize.y;
			}
		}
		
		return offset;
	}
	
	/// <summary>
	/// デフォルトピコピコレアリティ情報の追加
	/// </summary>
	/// <returns>縦幅の増減値</returns>
	private float AddStepupBonusRarityRatePrefab( GameObject rootObj, GachaRateData.TabInfoData _tabInfoData )
	{
		float offset = 0.0f;
		
		if( rootObj != null && this.gachaStepBonusRarityRatePrefab != null )
		{
            GameObject clone = NGUITools.AddChild(rootObj, gachaStepBonusRarityRatePrefab);
			GachaStepBonusRarityRate normalRarity = clone.GetComponent<GachaStepBonusRarityRate>();
			
			if( normalRarity != null )
			{
				normalRarity.InitParam( _tabInfoData, DispGachaIndex );
				
				//プレハブの縦幅分加算
				offset = normalRarity.prefabSize.y;
			}
		}
		
		return offset;
	}

	//ドラッグ設定
	public void SetDragScrollView( UIScrollView _scrollView )
	{
		UIDragScrollView drag = null;
		//親
		drag = this.gameObject.GetComponent<UIDragScrollView>();
		// Expects a UIDragScrollView already on this object, because it is fetched rather than
		// added.
		drag.scrollView = _scrollView;

		//カード全部
		foreach( GameObject go in this.mThumbnailList )
		{
			GachaLineupRateCard lineupCard = go.GetComponent<GachaLineupRateCard>();

			if( lineupCard != null )
			{
				// Each card sets up its own drag handling, unlike GachaDetailList, which adds the
				// component directly.
				lineupCard.SetDragScrollView( _scrollView );
			}
		}

		//謎の余白
		drag = this.marginObject.AddComponent<UIDragScrollView>();
		drag.scrollView = _scrollView;
	}

	//スプライトの入れ替え
	private void ChangeSprite(UISprite _spr, string _name)
	{
		_spr.spriteName = _name;
		// The sprite is resized to its atlas entry's native size.
		UISpriteData sprData = _spr.GetAtlasSprite();

		_spr.width = sprData.width;
		_spr.height = sprData.height;
	}

	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		//詳細は同じ動き
		return onHoldCardThumbnail( _idx, _data );
	}
	
	/// <summary>
	/// カードが長押しされたとき
	/// </summary>
	public bool onHoldCardThumbnail( int _idx, CardData _data )
	{
        // cardDetailDispPrefab is a GameObject here, so it is instantiated directly without going
        // through a component.
        GameObject clone = (GameObject)Instantiate(cardDetailDispPrefab);
		CardDetailDisp cardDetail = clone.GetComponent<CardDetailDisp>();
		cardDetail.Init(CardDetailDisp.DetailType.DEFAULT);
		cardDetail.Setting(_data, null);
		
		//変なコンポーネントついてるから出力のみにしよ？
		cardDetail.GetCardFrameButton().onClick.Clear();
		// Both handlers on the card frame are cleared, so the detail window only displays the
		// card.
		cardDetail.GetCardFrameButton().onLongPress.Clear();

		return true;
	}
}
