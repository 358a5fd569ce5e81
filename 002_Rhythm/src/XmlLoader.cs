/*
 * Loads an XML TextAsset from Resources once and keeps, for each type element, a dictionary of its
 * children mapped to inner text. Object children are keyed by their name attribute and others by
 * element name; GetString looks up by type index and key.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class XmlLoader
{
	private bool						m_isLoaded = false;
	private string						m_path;
	private List<Dictionary<string,string>> m_types = new List<Dictionary<string,string>>(); 
	
	public string GetString( int _type, string _cat )
	{
		if ( ! m_isLoaded )
		{
			Debug.LogError("Xml is not loaded.");
		}
		string strRet;
		// A missing key gives null, and an index outside the loaded types throws; calls before
		// Load only log an error.
		m_types[_type].TryGetValue( _cat, out strRet );
		
		return strRet;
	}

	public int GetNbType()
	{
		if ( ! m_isLoaded )
		{
			Debug.LogError("Xml is not loaded.");
		}
		
		return m_types.Count;
	}
	
	public void Load( string _path )
	{
		if ( m_isLoaded )
		{
			Debug.LogError("Xml is already loaded." + m_path );
			return;
		}
		
		m_path = _path;
		
		TextAsset ta = Resources.Load( _path ) as TextAsset;
		
		Debug.Log( ta );
		
		XmlDocument xdoc = new XmlDocument();
		xdoc.XmlResolver = null;
		xdoc.LoadXml( ta.text );		// DLLを入れたせいか、警告が出るようになった・・・
		
		XmlNodeList nodelist = xdoc.GetElementsByTagName("type");
		
		foreach( XmlNode node in nodelist )
		{
			//bossデータが格納されたNNodeリストを取得する。
			XmlNodeList boss_nodelist = node.ChildNodes;
			
			Dictionary<string,string> tmp = new Dictionary<string,string>();
			
			foreach( XmlNode boss_node in boss_nodelist )
			{
				if(boss_node.Name == "object")
				{
					// A duplicate key within one type makes Add throw, ending the load with
					// m_isLoaded still false.
					tmp.Add( boss_node.Attributes["name"].Value, boss_node.InnerText );
				}
				else
				{
					tmp.Add( boss_node.Name, boss_node.InnerText );
				}
			}
			m_types.Add( tmp );
		}

		m_isLoaded = true;
	}
}
