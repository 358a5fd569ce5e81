/*
 * Holds one value of any type as object: it stays null until SetValue is called, and callers cast
 * what GetValue returns.
 */
using UnityEngine;

//====================================================================================
// システムから名前で検索されるオブジェクト
//------------------------------------------------------------------------------------
// ComponentCtrl.SearchBasicComponent で登録され、任意の値を一つ持つ。
//====================================================================================
public class SystemSearchObject : MonoBehaviour
{
	private object m_value;

	public void SetValue( object value_ )
	{
		m_value = value_;
	}
	public object GetValue()
	{
		return m_value;
	}
}
