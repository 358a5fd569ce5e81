#pragma warning disable 414
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

public class TestVisitorData : Singleton<TestVisitorData>
{
	//==========================================================================================
	// inner class
	//==========================================================================================
	public class Data {
		/// <summary>
		/// Fields are public and not validated; the full constructor copies its arguments into them
		/// as given.
		/// </summary>
		public int				index;
		public int				userId;
		public UNIT_STATUS		status;
		public string			name;
		public string			text;
		public DROP_RARITY		rarity;
		public AssetData.TYPE	assetType;
		public int				assetId;
		public int				assetNum;
		/// <summary>
		/// Harvest times are plain ints; no conversion to or from a date is done here.
		/// </summary>
		public int				lastHarvestDate;
		public int				nextHarvestDate;

		/// <summary>
		/// Leaves every field at its default: 0 for the ints, null for the strings, and the enums
		/// at their first member, NONE.
		/// </summary>
		public Data() {
		}

		public Data (int id_, int userId_, int index_, int spectatorUserId_,
					UNIT_STATUS status_, string name_, string text_, DROP_RARITY rarity_,
					AssetData.TYPE assetType_, int assetId_, int assetNum_, int lastHarvestDate_, int nextHarvestDate_) {
			userId = userId_;
			index = index_;
			status = status_;
			name = name_;
			text = text_;
			rarity = rarity_;
			assetType = assetType_;
			assetId = assetId_;
			assetNum = assetNum_;
			lastHarvestDate = lastHarvestDate_;
			nextHarvestDate = nextHarvestDate_;
		}
	}
	/// <summary>
	/// NONE is the first member and therefore the value 0, which a new Data() gets by default.
	/// </summary>
	public enum UNIT_STATUS
	{
		NONE,
		CANNOT,
		CAN_DO,
		COMPLETE,
	}
	/// <summary>
	/// NONE is likewise the default rarity; the other members follow in order.
	/// </summary>
	public enum DROP_RARITY
	{
		NONE,
		NORMAL,
		RARE,
		HIGH_RARE,
	}

	//==========================================================================================
	// member
	//==========================================================================================
	public ArrayList visitorList = null;
	
	//==========================================================================================
	// public method
	//==========================================================================================
	public	void	Load(){
		// visitorList is null until Load is called, and each call discards any earlier list.
		this.visitorList = new ArrayList();
	}
}
