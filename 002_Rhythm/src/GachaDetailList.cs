/*
 * Builds the card lineup panel for one gacha. Init sets the notice text and frame sprite from the
 * gacha's kind and type. It then instantiates one CardThumbnail per lineup entry, laid out seven
 * per row. Finally it sizes the background to the number of rows and moves the margin object below
 * the last row. Call SetDragScrollView after Init so that every thumbnail created there can drag
 * the scroll view. As the thumbnail interface, this class opens a read-only card detail window on
 * both a press and a long press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaDetailList : MonoBehaviour, CardThumbnailInterface
{
	public int Index { get { return this.kIndex; } }

	//ガチャID
	public int GachaId { get { return this.mGachaId; } }

	private const float PANEL_DEFAULT_SIZE_W = 1000.0f;
	private const float PANEL_DEFAULT_SIZE_H = 80.0f;
	private const float THUMBNAIL_START_X = 60.0f;
	private const float THUMBNAIL_START_Y = -40.0f;
	private const float THUMBNAIL_BETWEEN_X = 140.0f;
	private const float THUMBNAIL_BETWEEN_Y = -150.0f;
	private const int THUMBNAIL_LINE_LENGTH = 7;

	//当たりサムネイル
	public CardThumbnail CardThumbnailPrefab = null;

    //詳細ウィンドウ
    public CardDetailDisp CardDetailDispPrefab = null;

	//背景
	public UISprite SprBackground = null;

	//見出し
	public UISprite SprTitle = null;

	//中身
	public Transform TransList = null;

	//注意書き
	public UILabel infoLabel = null;

	//あかわく擬き
	public UILabel akawakuLabel = null;

	//余白
	public GameObject marginObject = null;

	//画像リスト
	private List<UISprite> mSpriteList;

	private int kIndex = 0;
	/// <summary>
	/// Holds every thumbnail Init has created; its current count gives each new card its grid slot.
	/// </summary>
	private List<GameObject> mThumbnailList = new List<GameObject>();

	public int mGachaId = 0;
	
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
	
	public void Init( GachaData _gachaData, System.Collections.Generic.List<MasterData.GachaCommercial> _gachaCMList=null )
	{
		mGachaId = _gachaData.gachaID;

		// Only Box gachas get the equal-odds notice; other kinds keep whatever text the label
		// already has.
		if( _gachaData.GachaKind == GachaData.Kind.Box )
		{
			infoLabel.text = "※全部演員都是相同機率。";
		}

		//あかわくっぽく
		akawakuLabel.text = string.Empty;

		//上のタブ背景変更
		switch(_gachaData.GachaV2Type)
		{
		// V2 types not listed here keep the frame sprite set on the prefab.
		case GachaData.V2Type.Friend:
			ChangeSprite( SprBackground, "gacha_top_frame_blue1" );
			break;
		case GachaData.V2Type.Recommended:
		case GachaData.V2Type.Selection:
		case GachaData.V2Type.Ticket:
			ChangeSprite( SprBackground, "gacha_lineup_frame_pink" );
			break;
		}

		//タイトルは現在使用しない
		SprTitle.enabled = false;


		//CM対象カードの重複チェック用
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		if( _gachaCMList!=null )
		{
			foreach( MasterData.GachaCommercial cm in _gachaCMList )
			{
				int cardID = cm.card_mst_id;

				//重複してたら飛ばす
				if( ht.ContainsKey( cardID ) == true )
				{
					continue;
				}

				ht.Add( cardID, true );
			}
		}

		GameObject clone;
		List<GameObject> cloneList = new List<GameObject>();
        int cardLineupListCount = _gachaData.cardLineupList != null ? _gachaData.cardLineupList.Count : 0;
		for ( int i = 0; i < cardLineupListCount; i++ )
		{
			GachaData.CardLineupData data = _gachaData.cardLineupList[i];
			// The card is looked up in cardPictorialTable by the lineup entry's id and cast to
			// CardData.
			CardData cardData = (CardData)UserStatus.GetInstance().cardPictorialTable[data.id];

			CardThumbnail cardThumbnail = null;
				
			int createNo = mThumbnailList.Count;
            clone = (GameObject)Instantiate(CardThumbnailPrefab.gameObject);
			cardThumbnail = clone.GetComponent<CardThumbnail>();

			// createNo is the card's slot in mThumbnailList, which is also the index this
			// thumbnail reports back.
			cardThumbnail.Init( createNo, (CardData)cardData, true, false, CardThumbnail.DeckParameterType.LEVEL );

			//インターフェース
			cardThumbnail.SetInterface( this, null );

			//ドロップ率
			cardThumbnail.SetValueStatus( data.RateString, true );

			//カーソルいらない
			cardThumbnail.ShowCursor( false );
				
			clone.name = i.ToString();
			clone.transform.parent = TransList;
			clone.transform.localScale = new Vector3( 1, 1, 1 );
				
			// Example: the tenth card (createNo 9) gets xIndex 2 and yIndex 1, so it sits at x 60
			// + 2×140 = 340 and y −40 + 1×(−150) = −190.
			int xIndex = createNo % THUMBNAIL_LINE_LENGTH;
			int yIndex = createNo / THUMBNAIL_LINE_LENGTH;
				
			float xPos = THUMBNAIL_START_X + ( xIndex * THUMBNAIL_BETWEEN_X );
			float yPos = THUMBNAIL_START_Y + ( yIndex * THUMBNAIL_BETWEEN_Y );
				
			clone.transform.localPosition = new Vector3( xPos, yPos );
				
			mThumbnailList.Add( clone );
		}

		if ( mThumbnailList.Count > 0 )
		{
			//下地サイズ変更
			int listLine = ( ( mThumbnailList.Count - 1 ) / THUMBNAIL_LINE_LENGTH ) + 1;
			float panelSizeH = PANEL_DEFAULT_SIZE_H + ( listLine * Mathf.Abs( THUMBNAIL_BETWEEN_Y ) );
			// The width is fixed at 1000; only the height follows the number of rows.
			SprBackground.SetDimensions( (int)PANEL_DEFAULT_SIZE_W, (int)( panelSizeH ) );

			//下地のサイズ変更に合わせて列の下部に余白を作る
			this.marginObject.transform.localPosition =
				new Vector3( marginObject.transform.localPosition.x, -panelSizeH, marginObject.transform.localPosition.z );
		}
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
			// Each thumbnail gets its own drag component, so a drag that starts on a card still
			// scrolls the list.
			drag = go.AddComponent<UIDragScrollView>();
			drag.scrollView = _scrollView;
		}

		//謎の余白
		drag = this.marginObject.AddComponent<UIDragScrollView>();
		drag.scrollView = _scrollView;
	}

	//スプライトの入れ替え
	private void ChangeSprite(UISprite _spr, string _name)
	{
		_spr.spriteName = _name;
		// The sprite is resized to the atlas entry's native width and height, so the frame keeps
		// its designed size.
		UISpriteData sprData = _spr.GetAtlasSprite();

		_spr.width = sprData.width;
		_spr.height = sprData.height;
	}

	//カードがおされたとき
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
        GameObject clone = (GameObject)Instantiate(this.CardDetailDispPrefab.gameObject) ;
		CardDetailDisp cardDetail = clone.GetComponent<CardDetailDisp>();
		// A new detail window is instantiated on every press or hold, with no check for one
		// already open.
		cardDetail.Init(CardDetailDisp.DetailType.DEFAULT);
		cardDetail.Setting( _data, null );
		
		//変なコンポーネントついてるから出力のみにしよ？
		cardDetail.GetCardFrameButton().onClick.Clear();
		cardDetail.GetCardFrameButton().onLongPress.Clear();

		return true;
	}

}
