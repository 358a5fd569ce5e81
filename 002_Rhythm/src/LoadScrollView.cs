/*
 * Scrolls a long list using only cellMax clones of baseFrame. The cells shift by the scroll
 * distance left over within one cell, and whenever the top item's index changes the renew callback
 * runs so the caller can refill the cells from GetTopIdx and GetCellList. SetInitCallback and
 * SetRenewCallback must be called before Setting, which builds the cells and sets up scrollBar.
 * Drags inside the panel's clip region that hit a collider move the list directly, or through the
 * bar's onChange and OnScroll when a bar is set. After release, the motion carries on and decays.
 */
using UnityEngine;
using System.Collections;

//
// ローリストスクロールスクリプト
//
public class LoadScrollView : MonoBehaviour {

	//_/_/_/_/_/_/_/_/_/_/_/_/_/
	// 列挙型定義宣言
	//_/_/_/_/_/_/_/_/_/_/_/_/_/

	// スクロールタイプ
	public enum SCROLL_TYPE
	{
		HORIZONTAL = 0,
		VERTICAL
	};


	//_/_/_/_/_/_/_/_/_/_/_/_/_/
	// 変数宣言
	//_/_/_/_/_/_/_/_/_/_/_/_/_/

	// 各リストの情報を表すクラス
	public class CellInfo {
		public GameObject		obj;				// ゲームオブジェクト
		/// <summary>
		/// Slot position with no scroll; MoveList places the cell at this position plus or minus
		/// m_offsetPos.
		/// </summary>
		public Vector3			orgPos;				// 元の座標
		/// <summary>
		/// Every UILabel under the clone, collected once when the cell is made.
		/// </summary>
		public UILabel[]		label;				// UILabel リスト
	};

	public new Camera	camera;							// UIカメラ

	public GameObject	baseFrame;						// 基本フレーム
	public SCROLL_TYPE	scrollType = 0;					// スクロール方向
	public Vector3		topPosition;					// トップ座標
	public float		cellWidth;						// 横幅
	public float		cellHeight;						// 縦幅
	public int			cellMax;						// 最大表示個数
	/// <summary>
	/// The drag step is the newest point minus the oldest of the last checkTpNum taps, so with 3 it
	/// spans two frames of motion.
	/// </summary>
	public int			checkTpNum = 3;					// tapしてる座標を保持する数

	public UIScrollBar	scrollBar; 						// UIScrollBarへのリンク
	private UIPanel		m_panel;						// 制御するUIPanel

	/// <summary>
	/// One more than the count given to Setting; ClearList sets it to 0, which makes Update do
	/// nothing.
	/// </summary>
	private int			m_listNum;						// リストの数
	private Vector3		m_prevTapPoint;					// ドラッグ座標
	/// <summary>
	/// Scroll distance within the current cell, from 0 up to the cell size.
	/// </summary>
	private Vector3		m_offsetPos;					// スクロール調整値
	/// <summary>
	/// Total scroll distance along the scroll axis, kept within 0..m_maxSize.
	/// </summary>
	private Vector3		m_scrollPos;					// スクロール現在座標
	private int			m_topIdx;						// 一番上にいる要素のインデックス数
	private Vector3		m_force;						// 慣性

	private EventDelegate m_initCallback = null;		// 初期化コールバック関数ポインタ
	private EventDelegate m_renewCallback = null;		// リストの要素更新時のコールバック関数ポインタ

	/// <summary>
	/// Screen-pixel bounds stored as left, top, right, bottom, with y growing upward.
	/// </summary>
	private Vector4		m_clip;							// クリップ座標

	private float		m_maxSize;						// 最大スクロールサイズ
	
	private System.Collections.Generic.List<Vector3>  m_tpList;	//指定足分タップした座標を格納しておくリスト
	
	private System.Collections.ArrayList	m_cellList;			// セルリスト

	// -------------------------------------------------
	// セッティングメソッド
	// -------------------------------------------------
	public void Setting( int listNum_ )
	{
		// コールバック関数が登録されていなかったらエラー
		if( null == m_initCallback )
		{
			Singleton<LogCatcher>.GetInstance().LogError("please .SetInitCallback before Setting");
			Destroy(this);
			return;
		}

		// コールバック関数が登録されていなかったらエラー
		if( null == m_renewCallback )
		{
			Singleton<LogCatcher>.GetInstance().LogError("please .SetRenewCallback before Setting");
			Destroy(this);
			return;
		}

		// リストの数保持
		m_listNum = listNum_ + 1;

		// baseFrameがなかったらエラー
		if (null == baseFrame) {
			Singleton<LogCatcher>.GetInstance().LogError("LoadScrollView : baseFrame not found");
			Destroy(this);
			return;
		}

		// UIPanelの取得
		if (null == m_panel) {
			m_panel = this.transform.GetSafeComponent<UIPanel>();
			if (null == m_panel) {
				Singleton<LogCatcher>.GetInstance().LogError("LoadScrollView : UIPanel not found");
				Destroy(this);
				return;
			}
		}

		// クリップ座標
		var rect=m_panel.baseClipRegion;
		// Local units are treated as screen pixels: on a 1136x640 screen with localPosition at
		// zero and a clip region of (0,0,800,400), m_clip comes out as (168, 520, 968, 120).
		m_clip = new Vector4(
			Screen.width / 2 + transform.localPosition.x + rect.x - (rect.z / 2.0f),
			Screen.height / 2 + transform.localPosition.y + rect.y + (rect.w / 2.0f),
			Screen.width / 2 + transform.localPosition.x + rect.x + (rect.z / 2.0f),
			Screen.height / 2 + transform.localPosition.y + rect.y - (rect.w / 2.0f));

		// スクロールサイズ
		if (SCROLL_TYPE.HORIZONTAL == scrollType) {
			// With m_listNum 10, cellMax 5 and cells 100 in size, horizontal travel is 500 while
			// vertical travel is (10-4)*100 = 600, one cell more.
			m_maxSize = (m_listNum - cellMax) * cellWidth;
		}
		else if (SCROLL_TYPE.VERTICAL == scrollType) {
			m_maxSize = (m_listNum - (cellMax-1)) * cellHeight;
		}

		// 補正座標の初期化
		m_offsetPos = Vector3.zero;

		// 上にいるセルインデックス初期化
		m_topIdx = 0;

		m_force = Vector3.zero;

		// 各リストの情報の初期化
		InitCellInfo();

		// 初期化コールバックを呼ぶ
		if( null != m_initCallback )
		{
			// This runs after InitCellInfo, so the callback can fill the new cells.
			m_initCallback.Execute();
		}

		// Scroll Barへの設定
		if (null != scrollBar) {
			EventDelegate.Set( scrollBar.onChange, OnScroll );

			scrollBar.value = 0.0f;
			if (SCROLL_TYPE.HORIZONTAL == scrollType) {
				// Visible length over full content length, e.g. 800 / (10*100) = 0.8.
				scrollBar.barSize = m_panel.baseClipRegion.z / (m_listNum * cellWidth);
			}
			else if (SCROLL_TYPE.VERTICAL == scrollType) {
				scrollBar.barSize = m_panel.baseClipRegion.w / (m_listNum * cellHeight);
			}
			if (0.0f != scrollBar.value) {
				MoveScrollBar(Vector3.zero - m_scrollPos);
			}
		}
		m_scrollPos = Vector3.zero;


		// タップした数分配列をクリアしておく
		m_tpList = new System.Collections.Generic.List<Vector3>();
		
		//リストが最大項目表示数未満の時はスクロールバーを非表示にする
		if (null != scrollBar) {
			// The bar is hidden when m_listNum is below cellMax.
			scrollBar.gameObject.SetActive(m_listNum >= cellMax);
		}
	}
	
	/// <summary>
	/// セル配置情報をクリア
	/// </summary>
	public void ClearList()
	{
		// 配置されていたセルを削除
		foreach (CellInfo info in m_cellList) {
			Destroy(info.obj);
		}
		m_cellList.Clear();
		
		//全部クリアしておく
		m_listNum = 0;
		m_offsetPos = Vector3.zero;
		m_topIdx = 0;
		m_force = Vector3.zero;
		m_scrollPos = Vector3.zero;

		// Scroll Barへの設定
		if (null != scrollBar) {
			EventDelegate.Set( scrollBar.onChange, OnScroll );
			
			if (SCROLL_TYPE.HORIZONTAL == scrollType) {
				scrollBar.barSize = m_panel.baseClipRegion.z / (m_listNum * cellWidth);
			}
			else if (SCROLL_TYPE.VERTICAL == scrollType) {
				scrollBar.barSize = m_panel.baseClipRegion.w / (m_listNum * cellHeight);
			}
			if (0.0f != scrollBar.value) {
				MoveScrollBar(Vector3.zero - m_scrollPos);
			}
		}	
	}


	// -------------------------------------------------
	// ゲッター/セッター
	// -------------------------------------------------
	// ScrollBar取得
	public UIScrollBar GetScrollBar() { return scrollBar; }

	// セルリスト取得
	public System.Collections.ArrayList GetCellList() { return m_cellList; }

	// 一つのリストの情報をRect変数で返す
	public Rect GetInfoRect() { return new Rect(topPosition.x, topPosition.y, cellWidth, cellHeight); }

	// 上にいるセルのインデックスを返す
	public int GetTopIdx() { return m_topIdx; }

	// -------------------------------------------------
	// 各コールバック関数ポインタ設定
	// -------------------------------------------------
	public void SetInitCallback( EventDelegate.Callback cb_ )
	{
		if( null != cb_ )
		{
			m_initCallback = new EventDelegate();
			// The delegate is stored by target and method name, so the callback's target must be a
			// MonoBehaviour or the cast throws.
			m_initCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
		else
		{
			m_initCallback = null;
		}
	}

	public void SetRenewCallback( EventDelegate.Callback cb_ )
	{
		if( null != cb_ )
		{
			m_renewCallback = new EventDelegate();
			m_renewCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
		else
		{
			m_renewCallback = null;
		}
	}
	
	public void OnScroll()
	{
		Vector3 pos = Vector3.zero;
		if (SCROLL_TYPE.HORIZONTAL == scrollType) {
			// Turns the bar's 0..1 value into an absolute position, e.g. 0.5 * 600 = 300, then
			// moves by the difference from m_scrollPos.
			pos.x = m_maxSize * scrollBar.value;
		}
		else if (SCROLL_TYPE.VERTICAL == scrollType) {
			pos.y = m_maxSize * scrollBar.value;
		}
		MoveList(pos - m_scrollPos);
	}

	// -------------------------------------------------
	// 内部用
	// -------------------------------------------------
	// 各リストの情報初期化
	private void InitCellInfo()
	{
		// リスト初期化
		if (m_cellList != null) {
			for (int i = 0; i < m_cellList.Count; ++i) {
				// Old clones are destroyed first so that repeated Setting calls don't pile up
				// cells.
				Destroy((m_cellList[i] as CellInfo).obj);
			}
			m_cellList.Clear();
		}
		m_cellList = new System.Collections.ArrayList();
		for (int i = 0; i < cellMax; ++i) {
			// A list shorter than cellMax gets only m_listNum cells.
			if (i >= m_listNum) break;
			CellInfo info = new CellInfo();
			info.obj = (GameObject)Instantiate(baseFrame);
			info.obj.transform.parent = transform;
			info.obj.transform.localScale = Vector3.one;
			// Each slot steps right by cellWidth and down by cellHeight, so a straight column
			// needs cellWidth 0 and a straight row needs cellHeight 0.
			info.orgPos = m_offsetPos + topPosition + new Vector3(i * cellWidth, i * cellHeight * -1.0f, 0.0f);
			info.obj.transform.localPosition = info.orgPos;
			info.obj.name = i.ToString();
			info.obj.SetActive( true );

			info.label = info.obj.GetComponentsInChildren<UILabel>();

			m_cellList.Add( info );
		}
	}

	// リストを移動させる関数
	private void MoveList( Vector3 movePos_ )
	{
		if (SCROLL_TYPE.HORIZONTAL == scrollType) {
			// スクロール位置計算
			m_scrollPos.x = Mathf.Clamp(m_scrollPos.x + movePos_.x, 0.0f, m_maxSize);
			// Example: a scroll of 250 with cells 100 wide gives an offset of 50 and a top index
			// of 2.
			m_offsetPos.x = m_scrollPos.x % cellWidth;
		}
		else if (SCROLL_TYPE.VERTICAL == scrollType) {
			// スクロール位置計算
			m_scrollPos.y = Mathf.Clamp(m_scrollPos.y + movePos_.y, 0.0f, m_maxSize);
			m_offsetPos.y = m_scrollPos.y % cellHeight;
		}
	
		int idx = 0;
		if (SCROLL_TYPE.HORIZONTAL == scrollType) {
			idx = (int)(m_scrollPos.x / cellWidth);
		}
		else if (SCROLL_TYPE.VERTICAL == scrollType) {
			idx = (int)(m_scrollPos.y / cellHeight);
		}
		// The renew callback fires only when the scroll crosses a cell boundary, not on every
		// move.
		if( idx != m_topIdx )
		{
			m_topIdx = idx;
			// マイナスになるときもあるので
			if( m_topIdx < 0 ) m_topIdx = 0;
			// インデックスに変化があったらコールバック呼び出し
			if( null != m_renewCallback )
			{
				m_renewCallback.Execute();
			}
		}
	
		// リスト座標調整
		foreach( CellInfo info in m_cellList )
		{
			if (SCROLL_TYPE.HORIZONTAL == scrollType) {
				// Horizontal cells slide left as the scroll grows; vertical cells slide up because
				// local y grows upward.
				info.obj.transform.localPosition = info.orgPos - m_offsetPos;
			}
			else if (SCROLL_TYPE.VERTICAL == scrollType) {
				info.obj.transform.localPosition = info.orgPos + m_offsetPos;
			}
		}
	}
	
	// ScrollBarを動かすメソッド
	private void MoveScrollBar( Vector3 movePos_ )
	{
		if (SCROLL_TYPE.HORIZONTAL == scrollType) {
			// Converts a distance into a bar fraction; the bar's onChange, wired to OnScroll, then
			// moves the list.
			scrollBar.value = Mathf.Clamp( scrollBar.value + (movePos_.x / m_maxSize), 0.0f, 1.0f );
		}
		else if (SCROLL_TYPE.VERTICAL == scrollType) {
			scrollBar.value = Mathf.Clamp( scrollBar.value + (movePos_.y / m_maxSize), 0.0f, 1.0f );
		}
	}

	
	void Update()
	{
		if( 0 == m_listNum )
		{
			return;
		}

		// 触れてないなら処理しない
		if( false == Singleton<YmCmnLib>.GetInstance().IsTap())
		{
			// 指定足分クリア
			m_tpList.Clear();

			// 慣性
			if( m_force != Vector3.zero )
			{
				// Inertia: with no tap, m_force is applied each frame and then scaled by 0.96, so
				// a force of 10 falls below the 0.01 cutoff after about 170 frames.
				if( null == scrollBar ) {
					MoveList( m_force );
				}
				else {
					MoveScrollBar( m_force );
				}
				m_force *= 0.96f;
				if (SCROLL_TYPE.HORIZONTAL == scrollType) {
					if (Mathf.Abs(m_force.x) < 0.01f) {
						m_force = Vector3.zero;
					}
				}
				else if (SCROLL_TYPE.VERTICAL == scrollType) {
					if (Mathf.Abs(m_force.y) < 0.01f) {
						m_force = Vector3.zero;
					}
				}
			}
		
			return;
		}
		
		Vector3 tp = Singleton<YmCmnLib>.GetInstance().GetTapPoint();
		
		// クリップ範囲外なら処理しない
		if( tp.x < m_clip.x || m_clip.z <= tp.x || m_clip.y < tp.y || tp.y <= m_clip.w)
		{
			// Taps outside m_clip are ignored; because y grows upward, m_clip.y is the upper bound
			// and m_clip.w the lower one.
			return;
		}
		
		// 一旦初期化
		if( Singleton<YmCmnLib>.GetInstance().IsTapTrigger() )
		{
			// A new touch stops any remaining inertia.
			m_force = Vector3.zero;
		}

		Ray tr = camera.ScreenPointToRay( tp );
		RaycastHit hit = new RaycastHit();
		// Only taps whose ray hits a collider within 100 units move the list.
		if( Physics.Raycast( tr, out hit, 100.0f ) )
		{
			//指定足分貯まるまで格納する
			if(m_tpList.Count < checkTpNum)
			{
				// Keeps a sliding window of at most checkTpNum recent points.
				m_tpList.Add(tp);
			}
			else
			{
				//貯まったら一個削除して新しいのを格納する
				m_tpList.RemoveAt(0);
				m_tpList.Add(tp);
			}
			
			
			//指定足分たまってるなら
			if( checkTpNum <= m_tpList.Count )
			{
				
				//一番最後にタップしてる座標一番最初のタップしてる座標の差分を取る
				Vector3 moveDis = m_tpList[checkTpNum-1] - m_tpList[0];
				if (SCROLL_TYPE.HORIZONTAL == scrollType) {
					// Negated so that dragging left scrolls forward; vertical needs no flip,
					// because dragging up raises both screen y and the scroll.
					moveDis.x = moveDis.x * -1;
				}
				//端末サイズが違うから差分も同じにしてやる
				moveDis.x = moveDis.x * 1 * (1136.0f/Screen.width);
				moveDis.y = moveDis.y * 1 * (640.0f/Screen.height);
				//リストを動かす
				m_prevTapPoint = tp;
				if (SCROLL_TYPE.HORIZONTAL == scrollType) {
					moveDis.y = 0.0f;
				}
				else if (SCROLL_TYPE.VERTICAL == scrollType) {
					moveDis.x = 0.0f;
				}
				// Keeps 80% of this step as inertia for after release.
				m_force = moveDis * 0.8f;
				
				if( null == scrollBar ) {
					MoveList( moveDis );	
				}else {
					MoveScrollBar( moveDis );
				}
			}
		}
	}
}
