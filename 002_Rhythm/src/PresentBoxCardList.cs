/*
 * Shows the cards just received from the present box as a horizontally scrolling list, two cards
 * per column, with paging arrows and a page indicator. OnEnable reads the card list from the
 * PresentBoxListMain panel, builds one column object per pair of cards and works out the scroll
 * limit and page count. The arrow buttons queue a task (InitScroll, then UpdateScroll each frame,
 * then TermScroll) that moves the clip window while a tween runs. Arrows and the page dot are
 * refreshed after each button scroll and each drag. Long-pressing a thumbnail opens a detail view,
 * and the decide button destroys the columns and hands control back to the list panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentBoxCardList : SystemTreeCtrlBase
{
	/// <summary>
	/// Width of one card column; 6 units are added between columns, so each column starts 134 units
	/// after the previous one.
	/// </summary>
	private const float				CELL_W = 128.0f;
	/// <summary>
	/// Columns that fit on one page; lists of up to twice this many cards (14) need no scrolling.
	/// </summary>
	private const int				PAGE_CELL_NUM = 7;
	/// <summary>
	/// Extra room added to the right scroll limit m_maxX.
	/// </summary>
	private const float				AREA_MARGIN_X = 39.0f;
	/// <summary>
	/// Template object that is cloned on every long press of a thumbnail.
	/// </summary>
	public	CardDetailDisp			cardDetailDisp = null;
	private enum SCROLL_MODE : int {
		LEFT = 0,
		RIGHT,
		MAX,
	}
	/// <summary>
	/// List panel that owns the received cards and is told when this screen is closed.
	/// </summary>
	private PresentBoxListMain		m_presentBoxlistMain = null;
	private List< CardData >		m_receiveCardList = null;
	
	// メンバ変数.
	private List<GameObject>		m_containtsObjList = null;				// 生成したSystemCtrlObjectを格納.
	private CardDetailDisp			m_cardDetailDisp = null;				// カード詳細情報の表示.
	private TweenBase				m_tweenBase = null;						// TweenBase.
	private SCROLL_MODE				m_scrollMode = SCROLL_MODE.LEFT;		// スクロールモード.
	private float					m_scrollSize = 0.0f;					// スクロールサイズ.
	private float					m_scrollStartPos = 0.0f;				// スクロール開始位置.
	/// <summary>
	/// Left scroll limit; it is always reset to 0 in OnEnable.
	/// </summary>
	private float					m_minX = 0.0f;							// スクロールできる最小値.
	/// <summary>
	/// Right scroll limit, computed once per OnEnable from the column count.
	/// </summary>
	private float					m_maxX = 0.0f;							// スクロールできる最大値.
	private PagePositionFrameCtrl	m_pagePosFrmCtrl = null;				// ページ位置フレームコントロール.
	/// <summary>
	/// Page count, kept between 1 and 20; it bounds the active page index in CheckAllowDisp.
	/// </summary>
	private int						m_pageNum = 0;							// ページ数.

	//----------------------------------------------------.
	private void OnEnable()
	{	
		// コンポーネントの取得.
		if( m_tweenBase == null ) {
			// Component lookup runs only on the first enable, because m_tweenBase is non-null
			// after that.
			this.SearchBasicComponent( false );
			this.AppendComponent< UIButtonCustom >();
			this.AppendComponent< ScrollViewContainsBase >();
			m_tweenBase = this.transform.GetSafeComponent< TweenBase >();
			m_pagePosFrmCtrl = this.transform.SafeFind( "ListGUIPanel/PagePositionFrame" ).GetSafeComponent< PagePositionFrameCtrl >();
		}

		// リストメインオブジェクトからカードリストを取得.
		m_presentBoxlistMain = ParentNode.AccessNode( "PresentBoxListPanel" ).transform.GetComponent< PresentBoxListMain >();
		// The list is read again on every enable, so the column count always matches the current
		// cards.
		m_receiveCardList = m_presentBoxlistMain.ReceiveCardList;
		string description = "[000000]已獲得演員[F08c00]" + m_receiveCardList.Count.ToString() + "[000000]人。";
		this.ChangeLabel( "GetCardNumLabel", description );

		// 表示するコンテンツの行数を計算(1行につき最大2件ずつ表示なので、カード枚数 / 2 )
		int coluomNum = (m_receiveCardList.Count / 2 + m_receiveCardList.Count % 2);

		// コンテンツのプレハブを取得.
		GameObject containsBaseObj = this.AccessComponent< ScrollViewContainsBase >( "ContainsBase" ).gameObject;
		// The template is hidden; the columns below are copies made from it.
		containsBaseObj.SetActive( false );

		// コンテンツを行数分生成.
		m_containtsObjList = new List< GameObject >();

		// One column per two cards, rounded up: 5 cards give 5/2 + 1 = 3 columns, and the third
		// column holds only a top card.
		for( int i = 0; i < coluomNum; i++ ) {
			// SystemCtrlObjectを作成し、親オブジェクトに紐付け.
			SystemCtrlObject listContentObj = this.InstantiateSystemCtrlObject( containsBaseObj, this.AccessComponent< UIPanel >( "ListScrollPanel" ).transform, true, null, i );

			// 表示位置を調整.
			listContentObj.transform.localPosition = new Vector3( -410.0f + ( i * ( PresentBoxCardList.CELL_W + 6.0f ) ), 24.0f, 0.0f );

			// 行内のカード情報を設定.
			for( int j = 0; j < 2; j++ ) {
				// Cards are filled column by column: column 2 holds cards 4 (top) and 5 (bottom).
				int index = i * 2 + j;
				// 2件ずつ並んでいるので、表示するカード情報がなくなったら終了.
				if( index >= m_receiveCardList.Count ) {
					// 表示物を非表示にして終了.
					listContentObj.SetActiveObject< UITexture >( "BtmCardTex", false );
					listContentObj.SetActiveObject< UISprite >( "BtmParamSpr", false );
					// Only the bottom slot of the last column can be empty, so hiding its texture
					// and sprite ends the row.
					break;
				}

				CardData cardData = m_receiveCardList[ index ];
				// Even indices go to the top slot and odd indices go to the bottom slot.
				if( index % 2 == 0 ) {
					listContentObj.ChangeTexture( "TopCardTex", cardData.fileIconM );
					listContentObj.ChangeLabel( "TopParamLabel", cardData.performance.ToString() );

					// The card is stored under the thumbnail object's name, which is how
					// OnHoldThumnail finds it again.
					listContentObj.SetSearchObjectValue( "TumbnailTop", cardData );
				} else {
					listContentObj.ChangeTexture( "BtmCardTex", cardData.fileIconM );
					listContentObj.ChangeLabel( "BtmParamLabel", cardData.performance.ToString() );

					listContentObj.SetSearchObjectValue( "TumbnailBtm", cardData );
				}
			}
			// Kept so that OnClickDecide can destroy every generated column.
			m_containtsObjList.Add( listContentObj.transform.gameObject );
		}

		// スクロールコールバックを登録
		this.AccessComponent< UIScrollView >( "ListScrollPanel" ).onStoppedMoving = new UIScrollView.OnDragNotification( this.OnScrollPanelStoppedMoving );
		// The callbacks are assigned with "=", so enabling the screen again replaces them instead
		// of adding a second copy.
		this.AccessComponent< UIScrollView >( "ListScrollPanel" ).onDragStarted = new UIScrollView.OnDragNotification( this.OnScrollPanelDragStarted );

		// スクロール可能な範囲を取得.
		m_minX = 0.0f;
		// Scroll limit is total column width (134-unit spacing) minus one 896-unit view, floored at 0, plus the
		// margin. Example: 10 columns give 1340 - 896 = 444, so m_maxX = 483; up to 6 columns give
		// 0 + 39 = 39.
		m_maxX = Mathf.Clamp( ( ( ( float )CELL_W + 6.0f ) * (( float )coluomNum ) - 896.0f ), 0.0f, ( (float)CELL_W + 6.0f ) * (float)coluomNum ) + PresentBoxCardList.AREA_MARGIN_X;

		// ページ位置フレームの方の設定を行う.
		// ページ数を行数から算出.
		m_pageNum = (int)Mathf.Clamp( ( CELL_W * (float)( coluomNum ) / 896.0f ), 1, 20 );
		// Page count is CELL_W × columns / 896, truncated: 14 columns give 1792 / 896 = 2 pages,
		// 10 columns give 1.43, so 1 page.
		m_pagePosFrmCtrl.Setting( m_pageNum );
		m_pagePosFrmCtrl.SetActivePoint( 0 );

		// Sets the arrows and the page dot for the starting scroll position.
		this.CheckAllowDisp();
	}

	//----------------------------------------------------.
	/*!
	 * @brief	カードのサムネイルを長押しした時.
	 */
	public void OnHoldThumnail()
	{
		// The pressed button's parent is named "TumbnailTop" or "TumbnailBtm", the same key used
		// when the column was filled.
		string objName = UIButtonCustom.current.transform.parent.name;
		// Three levels above that parent sits the column's SystemCtrlObject, which holds the
		// stored CardData.
		CardData cardData = ( CardData )UIButtonCustom.current.transform.parent.parent.parent.GetSafeComponent< SystemCtrlObject >().GetSearchObjectValue( objName );
		// A new detail view is cloned from the public template on every hold.
		GameObject obj = ( GameObject )UnityEngine.Object.Instantiate( this.cardDetailDisp.transform.gameObject );
		CardDetailDisp cardDetailDisp = obj.GetSafeComponent< CardDetailDisp >();
		cardDetailDisp.Init( CardDetailDisp.DetailType.DEFAULT );
		cardDetailDisp.Setting( cardData );
		obj.SetActive( true );

		// サウンド.
		DORVELIOCmnLib.GetInstance().PlaySE( "yt_01" );
	}

	//----------------------------------------------------.
	/*!
	 * @brief	左スクロールクリック時.
	 */
	public void OnClickScrollLeft()
	{
		// A running tween means a button scroll is still in progress, so further clicks are
		// ignored until it ends.
		if( m_tweenBase.enabled ) {
			return;
		}

		// サウンド.
		DORVELIOCmnLib.GetInstance().PlaySE( "yt_08" );

		// ガード入れる.
		this.DispGuardMaskLayer( true, 0.01f );

		m_scrollMode = SCROLL_MODE.LEFT;
		// One page step is 7 columns of CELL_W (896 units); negative moves the view toward the
		// start.
		m_scrollSize = -PresentBoxCardList.CELL_W * 7.0f;
		// The start position is read at click time, so each step moves on from wherever a drag
		// left the panel.
		m_scrollStartPos = this.AccessComponent< UIPanel >( "ListScrollPanel" ).clipOffset.x;

		// The guard mask stays up until TermScroll removes it after the tween ends.
		this.AddTask( this.UpdateScroll, this.InitScroll, this.TermScroll );
	}

	//----------------------------------------------------.
	/*!
	 * @brief	右スクロールクリック時.
	 */
	public void OnClickScrollRight()
	{
		if( m_tweenBase.enabled ) {
			return;
		}

		// サウンド.
		DORVELIOCmnLib.GetInstance().PlaySE( "yt_08" );

		// ガード入れる.
		this.DispGuardMaskLayer( true, 0.01f );

		m_scrollMode = SCROLL_MODE.RIGHT;
		// Positive step moves the view toward m_maxX.
		m_scrollSize = PresentBoxCardList.CELL_W * 7.0f;
		m_scrollStartPos = this.AccessComponent< UIPanel >( "ListScrollPanel" ).clipOffset.x;

		this.AddTask( this.UpdateScroll, this.InitScroll, this.TermScroll );
	}

	//----------------------------------------------------.
	/*!
	 * @brief	スクロールの初期化関数.
	 */
	private bool InitScroll( object value_ )
	{
		// Restarts the tween from zero so tweenFactor runs from the beginning for each step.
		m_tweenBase.ResetToBeginning();
		m_tweenBase.PlayForward();
		return true;
	}

	//----------------------------------------------------.
	/*!
	 * @brief	スクロールのアップデート関数.
	 */
	private bool UpdateScroll( object value_ )
	{
		// 現在のスクロール位置を算出.
		float currentScrollPos = Mathf.Clamp( m_scrollStartPos + m_scrollSize * m_tweenBase.tweenFactor, m_minX, m_maxX );

		// 移動量の反映.
		this.AccessComponent< UIPanel >( "ListScrollPanel" ).clipOffset = new Vector2( currentScrollPos, this.AccessComponent< UIPanel >( "ListScrollPanel" ).clipOffset.y );
		// The panel is moved opposite to the clip offset, so the visible window stays in place
		// while the content slides; the position is clamped, so a step near an end stops at m_minX
		// or m_maxX.
		this.AccessComponent< UIPanel >( "ListScrollPanel" ).transform.localPosition = new Vector3( -currentScrollPos, this.AccessComponent< UIPanel >( "ListScrollPanel" ).transform.localPosition.y, 0.0f );

		// Tweenが終了していれば処理を終了.
		if( !m_tweenBase.enabled ) {
			// Finishing only when the tween is no longer enabled keeps this task in step with the
			// busy check in the click handlers.
			return true;
		}

		return false;
	}

	//----------------------------------------------------.
	/*!
	 * @brief	スクロールパネルがドラッグ開始した時.
	 */
	private void OnScrollPanelDragStarted()
	{
		// サウンド.
		DORVELIOCmnLib.GetInstance().PlaySE( "yt_08" );
	}

	//----------------------------------------------------.
	/*!
	 * @brief	スクロールパネルがスクロールを終了した時.
	 */
	private void OnScrollPanelStoppedMoving()
	{
		// Updates the arrows and page dot after a drag, just as TermScroll does after a button
		// scroll.
		this.CheckAllowDisp();
	}

	//----------------------------------------------------.
	/*!
	 * @brief	スクロールの終了関数.
	 */
	private bool TermScroll( object value_ )
	{
		// 画面のガード解除.
		this.DispGuardMaskLayer( false, 0.5f );

		// Refreshes the arrows and page dot at the position where the step stopped.
		this.CheckAllowDisp();

		return true;
	}

	//----------------------------------------------------.
	/*!
	 * @brief	スクロール許可ボタン類の表示チェック.
	 */
	private void CheckAllowDisp()
	{
		// With 14 cards or fewer, both arrows are hidden and dragging is turned off.
		if( m_receiveCardList.Count <= PresentBoxCardList.PAGE_CELL_NUM * 2 ) {
			// 非表示.
			this.SetActiveObject< UIButton >( "AllowBtnL", false );
			this.SetActiveObject< UIButton >( "AllowBtnR", false );
			this.AccessComponent< UIPanel >( "ListScrollPanel" ).transform.GetSafeComponent< UIScrollView >().enabled = false;
			return;
		}

		// 移動量を取得し、移動しきっていれば矢印は片方を消す.
		Vector2 clipOffset = this.AccessComponent< UIPanel >( "ListScrollPanel" ).clipOffset;

		// 表示はする.
		this.SetActiveObject< UIButton >( "AllowBtnL", true );
		this.SetActiveObject< UIButton >( "AllowBtnR", true );

		// 表示判定.
		if( clipOffset.x <= m_minX ) {
			// At or beyond a limit, the arrow pointing past it is hidden; both can show in
			// between.
			this.SetActiveObject< UIButton >( "AllowBtnL", false );
		}
		if( clipOffset.x >= m_maxX ) {
			this.SetActiveObject< UIButton >( "AllowBtnR", false );
		}

		// ページを変更.
		int currentPage = ( int )Mathf.Clamp( clipOffset.x / 896.0f, 0, (float)( m_pageNum - 1 ) );
		// Page index is clipOffset.x / 896, truncated and clamped: an offset of 900 gives page 1,
		// a negative offset gives page 0.
		m_pagePosFrmCtrl.SetActivePoint( currentPage );

		return;
	}
	//----------------------------------------------------.
	/*!
	 * @brief	決定ボタンクリック時.
	 */
	public void OnClickDecide() {
		// 生成したコンテンツを削除.
		foreach( GameObject obj in m_containtsObjList ) {
			// Columns are rebuilt on every enable, so the ones from this visit are destroyed
			// before handing back to the list panel.
			Object.Destroy( obj );
		}

		( this.OrderActiveNode( "PresentBoxListPanel", true, null ) as PresentBoxListMain ).OnFinishedReceiveCardList();
	}
}
