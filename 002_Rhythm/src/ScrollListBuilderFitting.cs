/*
 * Measures how far the list content has moved from its start position along the builder's scroll
 * axis. It rounds that distance to a whole number of cells and clamps it with the builder. If the
 * list is already within half a unit of that spot, it switches the update component off; otherwise
 * it hands the update component the position to tween to. Init must run before Begin.
 */
using UnityEngine;

//====================================================================================
// スクロールリストの位置合わせ
//------------------------------------------------------------------------------------
// スクロールが止まった時、一番近いセルが先頭に来る位置までトゥイーンで動かす。
// 合っていれば ScrollListBuilderUpdate の更新を止める。
//====================================================================================
public class ScrollListBuilderFitting : SystemCtrlBase
{
	private ScrollListBuilder m_builder;
	private ScrollListBuilderUpdate m_update;

	public void Init( ScrollListBuilder builder_, ScrollListBuilderUpdate update_ )
	{
		m_builder = builder_;
		m_update = update_;
	}

	public void Begin()
	{
		float _cell = m_builder.CellLength;
		Vector3 _pos = m_update.transform.localPosition;
		// The two axes subtract in opposite order: the horizontal distance is start minus current
		// x, and the vertical distance is current y minus start.
		float _move = ( m_builder.movement == UIScrollView.Movement.Horizontal ) ? ( m_builder.StartPosition.x - _pos.x ) : ( _pos.y - m_builder.StartPosition.y );
		// For example, with a cell length of 100 and a move of 240, 2.4 rounds to 2, so the target
		// is 200 before clamping.
		float _fit = m_builder.ClampScroll( Mathf.Round( _move / _cell ) * _cell );

		// A move of 240 against a target of 200 differs by 40, so a tween starts; a move of 200.3
		// stops the update instead.
		if ( Mathf.Abs( _fit - _move ) < 0.5f )
		{
			m_update.enabled = false;
			return;
		}

		m_update.SetTweenScrollPos( m_builder.ScrollPosition( _fit ) );
	}
}
