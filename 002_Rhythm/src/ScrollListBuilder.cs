/*
 * Setting runs once, on first need, and caches the scroll view, the panel, the start position and
 * the clip offset; every Build and every scroll calculation measures from those start values.
 * Build destroys the previous cell holder, lays out copies of contents in a row or column under a
 * new holder, and arms the step machine. Update advances that machine only after the holder
 * reports Start. The scroll helpers turn a cell index into a clamped distance and then into a
 * panel position, and ConvScrollPanelOffset turns a position into the matching clip offset.
 */
using UnityEngine;
using System.Collections.Generic;

//====================================================================================
// スクロールリスト生成
//------------------------------------------------------------------------------------
// UIScrollView(UIPanel) のオブジェクトに付ける。Build( 数 ) で contents を複製したセルを
// listCellSize 間隔で並べ、セルのまとめ役（ScrollListBuilderTarget）が Start した後、
// 毎フレーム次の順にセル設定デリゲートを呼ぶ。
//   init   : 一度呼ぶ
//   update : true を返すまで毎フレーム呼ぶ
//   term   : 一度呼ぶ
// init と term は false を返すとその回限りで外れ、true を返すと次の Build でも呼ばれる。
// term の後に IsInit が true になり、表示範囲外のセルは非アクティブになる。
//====================================================================================
public class ScrollListBuilder : SystemCtrlBase
{
	public delegate bool CellSettingDelegate( List<ScrollListBuilderObject> cellList_ );

	/// <summary>
	/// NONE is idle and WAIT_TARGET lasts until the Start of the holder; INIT, UPDATE and TERM then
	/// each take at least one frame before the step returns to NONE.
	/// </summary>
	private enum STEP
	{
		NONE = 0,
		WAIT_TARGET,
		INIT,
		UPDATE,
		TERM,
	}

	/// <summary>
	/// Setting deactivates the template so it never shows itself; Build activates each copy.
	/// </summary>
	public SystemCtrlObject contents;							// セルの中身（複製元）
	public Vector2 listCellSize = new Vector2( 100.0f, 100.0f );	// セルの間隔
	public bool isFitting = false;								// 止まった時にセルの位置に合わせる

	private UIScrollView m_scrollView;
	private UIPanel m_panel;
	/// <summary>
	/// Captured on the first Setting only; Build moves the list back here, and every scroll
	/// position is an offset from this point.
	/// </summary>
	private Vector3 m_startPosition;
	private Vector2 m_startClipOffset;
	/// <summary>
	/// Non-null once Setting has run, which is what stops Setting from running a second time.
	/// </summary>
	private ScrollListBuilderUpdate m_update;
	private ScrollListBuilderTarget m_target;
	/// <summary>
	/// DestroyTargetObject puts in a new list instead of clearing this one, so a list taken from
	/// CellList before a rebuild keeps its old entries.
	/// </summary>
	private List<ScrollListBuilderObject> m_cellList = new List<ScrollListBuilderObject>();
	private STEP m_step = STEP.NONE;
	/// <summary>
	/// True from the TERM step until the next Build or DestroyTargetObject.
	/// </summary>
	private bool m_isInit = false;

	private CellSettingDelegate m_initDelegate;
	private CellSettingDelegate m_updateDelegate;
	private CellSettingDelegate m_termDelegate;

	public UIScrollView ScrollView { get { return m_scrollView; } }
	public UIPanel Panel { get { return m_panel; } }
	public UIScrollView.Movement movement { get { return m_scrollView.movement; } }
	/// <summary>
	/// NGUI's baseClipRegion holds the centre in x and y and the size in z and w, so this is the
	/// clip width and height.
	/// </summary>
	public Vector2 clipSize { get { return new Vector2( m_panel.baseClipRegion.z, m_panel.baseClipRegion.w ); } }
	public Vector3 StartPosition { get { return m_startPosition; } }
	/// <summary>
	/// Every cell, in order: cell i holds contents number i.
	/// </summary>
	public List<ScrollListBuilderObject> CellList { get { return m_cellList; } }
	public List<ScrollListBuilderObject> CellListFull { get { return m_cellList; } }
	public bool IsInit { get { return m_isInit; } }

	//====================================================================================
	// 初回だけの準備
	//====================================================================================
	private void Setting()
	{
		if ( m_update != null )
		{
			return;
		}

		m_scrollView = transform.GetSafeComponent<UIScrollView>();
		m_panel = transform.GetSafeComponent<UIPanel>();
		m_startPosition = transform.localPosition;
		m_startClipOffset = m_panel.clipOffset;
		if ( contents != null )
		{
			contents.gameObject.SetActive( false );
		}

		// Added only once; Build resets it and scrolling goes through it.
		m_update = gameObject.AddComponent<ScrollListBuilderUpdate>().Init( this );
	}

	//====================================================================================
	// リスト生成
	//====================================================================================
	public ScrollListBuilder Build( int listNum_ )
	{
		Setting();
		// Also returns the step to NONE, so no delegate runs on the old cells.
		DestroyTargetObject();

		// 先頭から
		transform.localPosition = m_startPosition;
		m_panel.clipOffset = m_startClipOffset;
		m_update.Reset();

		GameObject _target = new GameObject( "ScrollListBuilderTarget" );
		_target.transform.parent = transform;
		// The holder takes the position of the template, so cell 0 lands where contents was laid
		// out in the scene.
		_target.transform.localPosition = ( contents != null ) ? contents.transform.localPosition : Vector3.zero;
		_target.transform.localScale = Vector3.one;
		m_target = _target.AddComponent<ScrollListBuilderTarget>();
		// Update waits in WAIT_TARGET until this callback, so the delegates first see the cells
		// after the Start of the holder.
		m_target.OnStart = OnStartTarget;

		for ( int i = 0; i < listNum_; i++ )
		{
			GameObject _cell = new GameObject( "Cell_" + i );
			_cell.transform.parent = _target.transform;
			// Example with listCellSize (100, 80): cell 3 sits at x 300 in a horizontal list or at
			// y -240 in a vertical one, so vertical lists grow downward.
			_cell.transform.localPosition = CellPosition( i );
			_cell.transform.localScale = Vector3.one;

			GameObject _contents = (GameObject)Instantiate( contents.gameObject );
			_contents.transform.parent = _cell.transform;
			_contents.transform.localPosition = Vector3.zero;
			_contents.transform.localScale = Vector3.one;
			// Instantiate adds "(Clone)" to the name; setting the name back keeps every copy named
			// like the template.
			_contents.name = contents.transform.name;
			_contents.SetActive( true );
			SystemCtrlObject _ctrl = _contents.GetComponent<SystemCtrlObject>();
			_ctrl.Init();

			ScrollListBuilderObject _obj = _cell.AddComponent<ScrollListBuilderObject>();
			_obj.Init( i, i, _ctrl );
			m_cellList.Add( _obj );
		}

		m_step = STEP.WAIT_TARGET;
		return this;
	}

	private Vector3 CellPosition( int idx_ )
	{
		if ( m_scrollView.movement == UIScrollView.Movement.Horizontal )
		{
			return new Vector3( listCellSize.x * idx_, 0.0f, 0.0f );
		}
		return new Vector3( 0.0f, -listCellSize.y * idx_, 0.0f );
	}

	//====================================================================================
	// 生成したセルを全て破棄する
	//====================================================================================
	public void DestroyTargetObject()
	{
		if ( m_target != null )
		{
			// Unity destroys the object at the end of the frame, so the old holder still exists
			// until then, but nothing here refers to it any longer.
			Destroy( m_target.gameObject );
		}
		m_target = null;
		m_cellList = new List<ScrollListBuilderObject>();
		m_step = STEP.NONE;
		m_isInit = false;
	}

	//====================================================================================
	// セル設定デリゲート
	//====================================================================================
	public ScrollListBuilder SetCellSettingInitDelegate( CellSettingDelegate delegate_ )
	{
		m_initDelegate = delegate_;
		return this;
	}
	public ScrollListBuilder SetCellSettingUpdateDelegate( CellSettingDelegate delegate_ )
	{
		m_updateDelegate = delegate_;
		return this;
	}
	public ScrollListBuilder SetCellSettingTermDelegate( CellSettingDelegate delegate_ )
	{
		m_termDelegate = delegate_;
		return this;
	}

	private void OnStartTarget()
	{
		// Only a build that is waiting moves on; a callback that arrives in any other step is
		// ignored.
		if ( m_step == STEP.WAIT_TARGET )
		{
			m_step = STEP.INIT;
		}
	}

	private void Update()
	{
		// A delegate may Build again; the step it leaves then stands.
		switch ( m_step )
		{
			case STEP.INIT:
				// The step moves on before the call, so a Build made inside the delegate, which
				// sets WAIT_TARGET, is not overwritten.
				m_step = STEP.UPDATE;
				CellSettingDelegate _init = m_initDelegate;
				// The delegate is dropped only if it returned false and was not replaced while it
				// ran.
				if ( _init != null && _init( m_cellList ) == false && m_initDelegate == _init )
				{
					m_initDelegate = null;
				}
				break;
			case STEP.UPDATE:
				// With no update delegate, TERM comes on the next frame.
				if ( m_updateDelegate == null || m_updateDelegate( m_cellList ) == true )
				{
					// The step does not advance if the delegate rebuilt the list during the call.
					if ( m_step == STEP.UPDATE )
					{
						m_step = STEP.TERM;
					}
				}
				break;
			case STEP.TERM:
				m_step = STEP.NONE;
				// Set before the term delegate runs, so that delegate already sees IsInit as true.
				m_isInit = true;
				m_update.ClipObjectActive();
				CellSettingDelegate _term = m_termDelegate;
				if ( _term != null && _term( m_cellList ) == false && m_termDelegate == _term )
				{
					m_termDelegate = null;
				}
				break;
		}
	}

	//====================================================================================
	// 指定のセルが先頭に来るようにスクロールする（リストの端を越えない）
	//====================================================================================
	public void ToIndexScroll( int idx_ )
	{
		Setting();
		// Example: with a cell length of 100, idx 4 asks for 400; ClampScroll limits that value,
		// then it is turned into a list position and tweened to.
		m_update.SetTweenScrollPos( ScrollPosition( ClampScroll( CellLength * idx_ ) ) );
	}

	//====================================================================================
	// リストの向きのセルの間隔、スクロール量（リストの端を越えない）、その量のリストの位置
	//====================================================================================
	public float CellLength { get { return ( movement == UIScrollView.Movement.Horizontal ) ? listCellSize.x : listCellSize.y; } }

	public float ClampScroll( float move_ )
	{
		float _clip = ( movement == UIScrollView.Movement.Horizontal ) ? clipSize.x : clipSize.y;
		// Example: with 100 per cell, 10 cells and a clip of 350, the maximum is 650, so 800
		// becomes 650. With 3 cells (300, less than 350) the maximum is 0, so every request
		// becomes 0.
		return Mathf.Clamp( move_, 0.0f, Mathf.Max( 0.0f, CellLength * m_cellList.Count - _clip ) );
	}

	public Vector3 ScrollPosition( float move_ )
	{
		Vector3 _to = m_startPosition;
		if ( movement == UIScrollView.Movement.Horizontal )
		{
			// The list moves left in x, or up in y, to bring later cells into view, which matches
			// the layout of CellPosition.
			_to.x -= move_;
		}
		else
		{
			_to.y += move_;
		}
		return _to;
	}

	//====================================================================================
	// スクロール位置からパネルのクリップオフセットを求める
	//------------------------------------------------------------------------------------
	// パネルが動いた分だけクリップを逆に動かし、表示範囲を画面上で固定する。
	//====================================================================================
	public Vector2 ConvScrollPanelOffset( Vector3 position_ )
	{
		Vector3 _move = position_ - m_startPosition;
		// Example: a start clip offset of (0, 0) and a position 200 above the start give an offset
		// of (0, -200), which cancels the move so the visible area stays still.
		return new Vector2( m_startClipOffset.x - _move.x, m_startClipOffset.y - _move.y );
	}
}
