/// <summary>
/// A visitor of the theatre (an entry of visitorList): the seat it takes (index, 1-based), who it is, and
/// the fruit it bears.
/// </summary>
public class VisitorData
{
	public enum UNIT_STATUS
	{
		NONE,
		CANNOT,
		CAN_DO,
		COMPLETE,
	}

	public enum DROP_RARITY
	{
		NONE,
		NORMAL,
		RARE,
		HIGH_RARE,
		AP,
		EVENT,
	}

	public enum VISITOR_TYPE
	{
		NONE,
		FRIEND,
		OTHER,
	}

	/// <summary>
	/// Result of a visit to a friend's theatre.
	/// </summary>
	public class VisitFriend
	{
		public bool isMissionClear;
	}

	public int index;
	public int userId;
	public UNIT_STATUS status;
	public string name;
	public string text;
	public DROP_RARITY rarity;
	public AssetData.TYPE assetType;
	public int assetId;
	public int assetNum;
	public int lastHarvestDate;
	public int nextHarvestDate;
	public VISITOR_TYPE visitorType;
	public PlayerData.Friend friendData = new PlayerData.Friend();

	public VisitorData()
	{
	}

	/// <summary>
	/// As TestVisitorData.Data, id_ and spectatorUserId_ are not kept.
	/// </summary>
	public VisitorData(int id_, int userId_, int index_, int spectatorUserId_,
			UNIT_STATUS status_, string name_, string text_, DROP_RARITY rarity_,
			AssetData.TYPE assetType_, int assetId_, int assetNum_, int lastHarvestDate_, int nextHarvestDate_,
			VISITOR_TYPE visitorType_)
	{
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
		visitorType = visitorType_;
	}
}
