/*
 * Holds one theatre stamp's master data, builds a HashGeneric keyed by mstId from server asset
 * data, and derives asset names from assetName.
 */
using System.Collections.Generic;

public class TheatreStampParam
{
	public int mstId;
	public string name;
	public string assetName;
	public string seName;

	/// <summary>
	/// For assetName "stamp_heart" this gives "stamp_heart_prefab", and IconName gives
	/// "icon_stamp_heart".
	/// </summary>
	public string PrefabName
	{
		get{ return assetName + "_prefab"; }
	}

	public static HashGeneric CreateHash(
		List<CheerStampAssetData> list_ )
	{
		HashGeneric newHash = new HashGeneric();
		foreach( CheerStampAssetData data in list_ )
		{
			TheatreStampParam newParam = new TheatreStampParam();
			newParam.mstId = data.mst_id;
			newParam.name = data.name;
			newParam.assetName = data.asset_name;
			newParam.seName = data.se_name;
			newHash.Add( newParam.mstId, newParam );
		}

		return newHash;
	}

	public string IconName
	{
		get{ return "icon_"+assetName; }
	}

	/// <summary>
	/// Returns a fixed single entry with id 1; its name stays null.
	/// </summary>
	public static HashGeneric GetTestList()
	{
		HashGeneric hash = new HashGeneric();

		TheatreStampParam param0 = new TheatreStampParam();
		param0.mstId = 1;
		param0.assetName = "stamp_heart";
		param0.seName = "yt_01";
		hash.Add( param0.mstId, param0 );
		return hash;
	}
}
