using UnityEngine;
using System.Collections.Generic;

//====================================================================================
// アニメーション順序管理
//------------------------------------------------------------------------------------
// orderList のトゥイーンを groupId の小さい順にグループごとに再生する。
// 同じグループは同時に再生し、全て終わると次のグループへ進む。
// isThrough のオーダーは再生しない。最後のグループが終わるとコールバックを呼ぶ。
//====================================================================================
public class AnimateMngr : MonoBehaviour
{
	[System.Serializable]
	public class Order
	{
		public int groupId;
		public UITweener tweener;
		public bool isThrough;
	}

	public Order[] orderList;

	private List<int> m_groupList;
	private int m_groupIdx;
	private bool m_isPlay = false;
	private EventDelegate.Callback m_callback;

	//====================================================================================
	// 初期化（全てのトゥイーンを止めて最初の状態にする）
	//====================================================================================
	public void Init()
	{
		m_isPlay = false;
		m_callback = null;
		foreach ( Order _order in orderList )
		{
			if ( _order.tweener == null )
			{
				continue;
			}
			_order.tweener.enabled = false;
			_order.tweener.tweenFactor = 0.0f;
			_order.tweener.Sample( 0.0f, false );
		}
	}

	//====================================================================================
	// 再生開始
	//====================================================================================
	public void Begin( EventDelegate.Callback callback_ )
	{
		m_callback = callback_;
		m_groupList = new List<int>();
		foreach ( Order _order in orderList )
		{
			if ( m_groupList.Contains( _order.groupId ) == false )
			{
				m_groupList.Add( _order.groupId );
			}
		}
		m_groupList.Sort();

		m_groupIdx = 0;
		m_isPlay = true;
		if ( m_groupList.Count > 0 )
		{
			PlayGroup();
		}
	}

	//====================================================================================
	// 停止して最初の状態に戻す
	//====================================================================================
	public void Clear()
	{
		Init();
	}

	private void PlayGroup()
	{
		foreach ( Order _order in orderList )
		{
			if ( _order.groupId != m_groupList[m_groupIdx] || _order.isThrough || _order.tweener == null )
			{
				continue;
			}
			_order.tweener.tweenFactor = 0.0f;
			_order.tweener.PlayForward();
		}
	}

	private bool IsPlayGroup()
	{
		foreach ( Order _order in orderList )
		{
			if ( _order.groupId != m_groupList[m_groupIdx] || _order.isThrough || _order.tweener == null )
			{
				continue;
			}
			if ( _order.tweener.enabled )
			{
				return true;
			}
		}
		return false;
	}

	private void Update()
	{
		if ( m_isPlay == false )
		{
			return;
		}
		if ( m_groupIdx < m_groupList.Count )
		{
			if ( IsPlayGroup() )
			{
				return;
			}
			m_groupIdx++;
		}
		if ( m_groupIdx < m_groupList.Count )
		{
			PlayGroup();
			return;
		}

		m_isPlay = false;
		if ( m_callback != null )
		{
			EventDelegate.Callback _callback = m_callback;
			m_callback = null;
			_callback();
		}
	}
}
