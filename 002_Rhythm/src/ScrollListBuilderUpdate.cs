/*
 * Tracks which cells of a ScrollListBuilder list fall inside the clipped view, and can tween the
 * list to a target position. Init counts the cells that fit in the clip, hooks the scroll view's
 * drag-start and stop events, and leaves the component disabled. Dragging or SetTweenScrollPos
 * enables Update. Update advances any tween and recomputes the top index from local position. When
 * that index changes, it toggles cell activity and fires the renew callback.
 */
using UnityEngine;

public class ScrollListBuilderUpdate : SystemCtrlBase
{
	private ScrollListBuilder m_builder;	
	private int m_clipActiveNum;
	private int m_topIdx;
	
	private EventDelegate m_onRenewIndex;

	private TweenBase m_scrollTween;
	private bool m_isScroll;
	private Vector3 m_from;
	private Vector3 m_move;
	private Vector3 m_to;
	private EventDelegate m_tweenScrollCb;

	private ScrollListBuilderFitting m_fitting;

	public int ClipActiveNum { get { return m_clipActiveNum; } }
	public int TopIdx { get { return m_topIdx; } }

	#region Init
	public ScrollListBuilderUpdate Init(ScrollListBuilder builder_)
	{
		m_builder = builder_;
		// One extra cell covers a partly visible one; e.g. a clip of 500 and a cell of 120 give
		// (int)(1 + 4.17) = 5. Any other movement leaves the count at 0.
		if (m_builder.movement == UIScrollView.Movement.Horizontal)
			m_clipActiveNum = (int)(1.0f + m_builder.clipSize.x/m_builder.listCellSize.x);
		else if (m_builder.movement == UIScrollView.Movement.Vertical)
			m_clipActiveNum = (int)(1.0f + m_builder.clipSize.y/m_builder.listCellSize.y);
		Debug.Log("clipActiveNum = " + m_clipActiveNum);

		m_builder.ScrollView.onDragStarted = OnScrollViewDragStarted;
		m_builder.ScrollView.onStoppedMoving = OnScrollViewStoppedMoving;
		

		m_topIdx = 0;
		m_scrollTween = this.gameObject.AddComponent<TweenBase>();
		m_scrollTween.duration = 0.3f;
		m_scrollTween.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

		if( m_builder.isFitting )
		{
			m_fitting = this.gameObject.AddComponent<ScrollListBuilderFitting>();
			m_fitting.Init(m_builder,this);
		}

		this.enabled = false;

		return this;
	}
	public ScrollListBuilderUpdate Reset()
	{
		m_topIdx = 0;
		return this;
	}

	public ScrollListBuilderUpdate SetOnRenewIndex(EventDelegate.Callback cb_)
	{
		m_onRenewIndex = new EventDelegate();
		m_onRenewIndex.Set(cb_.Target as MonoBehaviour,cb_.Method.Name);
		return this;
	}
	#endregion
	#region Initial Process
	public void ClipObjectActive()
	{
		foreach(ScrollListBuilderObject obj in m_builder.CellListFull)
		{
			// Indices from top through top + clipActiveNum inclusive stay active, so clipActiveNum
			// + 1 cells are on; e.g. top 3 and count 5 activate 3 to 8.
			if(obj.Index < m_topIdx || obj.Index > m_topIdx + m_clipActiveNum)
				obj.gameObject.SetActive(false);
			else
				obj.gameObject.SetActive(true);
		}
	}
	#endregion
	#region DragStart & End
	private void OnScrollViewDragStarted()
	{
		this.enabled = true;
	}
	private void OnScrollViewStoppedMoving()
	{
		// While a tween runs, CheckScroll decides when to stop, so this stop event is ignored.
		if( m_scrollTween.enabled == true )
			return;

		this.enabled = false;

		if( m_builder.isFitting )
			m_fitting.Begin();
	}
	#endregion
	#region Calc (Update)
	public bool RenewTopIdx()
	{
		int idx = CalcTopIdx(this.transform.localPosition);
		if(idx == m_topIdx)
			return false;

		m_topIdx = idx;
		Debug.Log("Renew Top : " + m_topIdx);
		return true;
	}
	public int CalcTopIdx(Vector3 virtualPos_)
	{
		float idx = 0.0f;
		if (m_builder.movement == UIScrollView.Movement.Horizontal)
		{
			// The distance from the start position is divided by the cell size and truncated; e.g.
			// an offset of 250 with cells of 120 gives index 2.
			idx = (Mathf.Abs(virtualPos_.x - m_builder.StartPosition.x) / m_builder.listCellSize.x);
		}
		else if (m_builder.movement == UIScrollView.Movement.Vertical)
		{
			idx = Mathf.Abs(virtualPos_.y - m_builder.StartPosition.y) / m_builder.listCellSize.y;
		}

		return (int)idx;
	}
	#endregion
	#region Tween
	public void SetTweenScrollPos(Vector3 to_,EventDelegate.Callback cb_ = null)
	{
		m_from = this.transform.localPosition;
		m_to = to_;
		m_move = m_to - m_from;
		
		m_scrollTween.ResetToBeginning();
		m_scrollTween.PlayForward();

		m_isScroll = true;

		if( cb_ != null )
		{
			m_tweenScrollCb = new EventDelegate();
			m_tweenScrollCb.Set(cb_.Target as MonoBehaviour,cb_.Method.Name);
		}

		this.enabled = true;
	}
	private void CheckScroll()
	{
		if( m_scrollTween.enabled == true )
		{
			this.transform.localPosition = m_from + (m_move * m_scrollTween.tweenFactor);
			m_builder.Panel.clipOffset = m_builder.ConvScrollPanelOffset(this.transform.localPosition);
		}
		else
		{
			// Once the tween has stopped, the position snaps to the exact target, so no remainder
			// from the last eased factor is left.
			this.transform.localPosition = m_to;
			m_builder.Panel.clipOffset = m_builder.ConvScrollPanelOffset(this.transform.localPosition);
			
			if( m_builder.isFitting )
				m_fitting.Begin();
			else
				this.enabled = false;
			
			m_isScroll = false;
			if(m_tweenScrollCb != null)
				m_tweenScrollCb.Execute();
			m_tweenScrollCb = null;
		}
	}
	#endregion
	#region Update
	private void Update()
	{
		if( m_builder == null )
			return;

		if (m_builder.IsInit == false)
			return;

		if (m_isScroll)
			CheckScroll();

		bool ret = RenewTopIdx();
		if( ret == true )
		{
			ClipObjectActive();
			if( m_onRenewIndex != null )
				m_onRenewIndex.Execute();
		}
	}
	#endregion
}
