/*
 * Keeps a table of this object's direct children by name and switches them on or off by that name.
 * SettingTree must run first, or AccessNode and ActiveNodeObject only log an error. A node asks
 * for a switch through OrderActiveNode, which goes to the nearest ancestor tree, or to itself when
 * there is none. That tree's overridable ActiveNode decides which of its children change. Before a
 * child is switched, the child's own ActiveNodeSetting receives the flag and value.
 */
using UnityEngine;
using System.Collections.Generic;

//====================================================================================
// ツリー管理クラス
//------------------------------------------------------------------------------------
// 子オブジェクトをノードとして名前で登録し、表示の切り替えを行う。
// 子ノードからの切り替え要求（OrderActiveNode）は親ノードの ActiveNode に渡る。
//====================================================================================
public class SystemTreeCtrlBase : SystemCtrlBase
{
	private Dictionary<string, Transform> m_nodeTable;

	//====================================================================================
	// 親ノード（親オブジェクトをたどって最初の SystemTreeCtrlBase）
	//====================================================================================
	protected SystemTreeCtrlBase ParentNode
	{
		get
		{
			// The search starts at the parent, so this object never finds itself, and it climbs up
			// to the root.
			for ( Transform _parent = transform.parent; _parent != null; _parent = _parent.parent )
			{
				SystemTreeCtrlBase _tree = _parent.GetComponent<SystemTreeCtrlBase>();
				if ( _tree != null )
				{
					return _tree;
				}
			}
			return null;
		}
	}

	//====================================================================================
	// ノードの登録（子オブジェクトを名前で登録する）
	//====================================================================================
	protected void SettingTree()
	{
		// Each call rebuilds the table from scratch, so children added later can be reached only
		// after calling it again.
		m_nodeTable = new Dictionary<string, Transform>();
		foreach ( Transform _child in transform )
		{
			// Only direct children are registered. When names repeat, the first child in hierarchy
			// order is kept and the later ones can't be reached by name.
			if ( m_nodeTable.ContainsKey( _child.name ) == false )
			{
				m_nodeTable.Add( _child.name, _child );
			}
		}
	}

	//====================================================================================
	// ノードの取得
	//====================================================================================
	public SystemTreeCtrlBase AccessNode( string key_ )
	{
		if ( m_nodeTable == null || m_nodeTable.ContainsKey( key_ ) == false )
		{
			Debug.LogError( "AccessNode : unknown node name -> " + key_ );
			return null;
		}
		// A registered child that has no SystemTreeCtrlBase gives null here without any error.
		return m_nodeTable[key_].GetComponent<SystemTreeCtrlBase>();
	}

	//====================================================================================
	// ノードの表示切り替え
	//------------------------------------------------------------------------------------
	// ノードの ActiveNodeSetting を呼んでから表示を切り替えるので、
	// 初めて表示されるノードは Awake より先に値を受け取る。
	//====================================================================================
	protected void ActiveNodeObject( string key_, bool isActive_, object value_ = null )
	{
		if ( m_nodeTable == null || m_nodeTable.ContainsKey( key_ ) == false )
		{
			Debug.LogError( "ActiveNodeObject : unknown node name -> " + key_ );
			return;
		}

		Transform _node = m_nodeTable[key_];
		SystemTreeCtrlBase _ctrl = _node.GetComponent<SystemTreeCtrlBase>();
		if ( _ctrl != null )
		{
			_ctrl.ActiveNodeSetting( isActive_, value_ );
		}
		_node.gameObject.SetActive( isActive_ );
	}

	//====================================================================================
	// ノードの切り替え（派生クラスで組み合わせを決める）
	//====================================================================================
	public virtual SystemTreeCtrlBase ActiveNode( string key_, bool isActive_ = true, object value_ = null )
	{
		// The switch happens before the lookup. For an unknown key, both calls log an error and
		// null is returned.
		ActiveNodeObject( key_, isActive_, value_ );
		return AccessNode( key_ );
	}

	//====================================================================================
	// 表示切り替え時に呼ばれる
	//====================================================================================
	public virtual void ActiveNodeSetting( bool isActive_, object value_ )
	{
	}

	//====================================================================================
	// 親ノードへの切り替え要求
	//====================================================================================
	protected SystemTreeCtrlBase OrderActiveNode( string key_, bool isActive_ = true, object value_ = null )
	{
		SystemTreeCtrlBase _parent = ParentNode;
		if ( _parent == null )
		{
			// With no ancestor, this object's own ActiveNode handles the request, so the key must
			// name one of its own children.
			return ActiveNode( key_, isActive_, value_ );
		}
		return _parent.ActiveNode( key_, isActive_, value_ );
	}
}
