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
		bool _isHorizontal = ( m_builder.movement == UIScrollView.Movement.Horizontal );
		float _cell = _isHorizontal ? m_builder.listCellSize.x : m_builder.listCellSize.y;
		float _clip = _isHorizontal ? m_builder.clipSize.x : m_builder.clipSize.y;
		Vector3 _pos = m_update.transform.localPosition;
		float _move = _isHorizontal ? ( m_builder.StartPosition.x - _pos.x ) : ( _pos.y - m_builder.StartPosition.y );

		float _max = Mathf.Max( 0.0f, _cell * m_builder.CellListFull.Count - _clip );
		float _fit = Mathf.Clamp( Mathf.Round( _move / _cell ) * _cell, 0.0f, _max );

		if ( Mathf.Abs( _fit - _move ) < 0.5f )
		{
			m_update.enabled = false;
			return;
		}

		Vector3 _to = m_builder.StartPosition;
		if ( _isHorizontal )
		{
			_to.x -= _fit;
		}
		else
		{
			_to.y += _fit;
		}
		m_update.SetTweenScrollPos( _to );
	}
}
