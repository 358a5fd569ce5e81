using UnityEngine;
using System.Collections.Generic;

public class LocalSaveData : MonoSingleton<LocalSaveData> 
{
	public List<bool> pushList;
	
	//push通知タイプ
	public enum PUSH_TYPE
	{
		ALL = 0,
		COMP_FACTORY,
		BEGIN_DUNGEON,
		INVITATION,
		STAMINA_FULL,
		INFOMATION,

		/// <summary>
		/// Sentinel sizing the list and loops; new types must go before it.
		/// </summary>
		MAX,
	}

	void Awake()
	{
		base.Awake ();
		Load ();
	}

	void Load()
	{
		// A list that already holds entries, such as one set before Awake, is kept and not overwritten
		// from PlayerPrefs.
		if( pushList != null && pushList.Count > 0 )
		{
			return;
		}
		
		pushList = new List<bool>();
		for( int i = 0; i < (int)PUSH_TYPE.MAX; i++ )
		{
			// The key is "Push" plus the enum name, so renaming a member loses its saved value; a
			// missing key reads as 0, which means off.
			pushList.Add( ( PlayerPrefs.GetInt("Push"+((PUSH_TYPE)i)) > 0 ) );
		}
	}

	public void Save()
	{
		// pushList must hold at least MAX entries, or indexing throws.
		for( int i = 0; i < (int)PUSH_TYPE.MAX; i++ )
		{
			int pushInt = 0;
			if( pushList[i] )
			{
				pushInt = 1;
			}
			PlayerPrefs.SetInt("Push"+((PUSH_TYPE)i),pushInt);
		}
		PlayerPrefs.Save();
		Dorbetor.Log.i("LocalData Saved.");
	}
}
