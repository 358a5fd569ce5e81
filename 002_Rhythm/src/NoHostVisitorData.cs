/*
 * Returns entries of a fixed thirty-entry visitor table, in table order. GetDataTableList works
 * out a count from the player's level in UserStatus when a player state exists. It clamps that
 * count to a range whose lower and upper bounds are both 30, so every call yields all thirty
 * entries. Entries differ only in their third constructor argument, which runs 1 to 30, and in
 * their drop rarity.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoHostVisitorData : Singleton<NoHostVisitorData>
{
	/// <summary>
	/// The entries are static, so every returned list holds these same objects. The entry with
	/// third argument 4 is RARE, the one with 8 is HIGH_RARE, and the rest are NORMAL. All of them
	/// have item type ITEM, null references, zero amounts and visitor type NONE.
	/// </summary>
	private static VisitorData[] DataTable = new VisitorData[]
	{
		new VisitorData(0, 0, 1, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 2, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 3, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 4, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.RARE, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 5, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 6, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 7, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 8, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.HIGH_RARE, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 9, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 10, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 11, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 12, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 13, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 14, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 15, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 16, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 17, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 18, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 19, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 20, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 21, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 22, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 23, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 24, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 25, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 26, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 27, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 28, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 29, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE),
		new VisitorData(0, 0, 30, 0, VisitorData.UNIT_STATUS.NONE, null, null, VisitorData.DROP_RARITY.NORMAL, AssetData.TYPE.ITEM, 0, 0, 0, 0, VisitorData.VISITOR_TYPE.NONE)
	};

	public List<VisitorData> GetDataTableList()
	{
		List<VisitorData> list = new List<VisitorData>();
		// This default count is kept when there is no player state, and it also serves as the
		// clamp's lower bound below.
		int num = 30;
		// The level is read only when a player state exists; otherwise the count stays at 30.
		if (Singleton<UserStatus>.GetInstance().playerState != null)
		{
			// The formula gives 8 + 2 per level above 1, but min and max are both 30, so the
			// result is always 30. For example, level 5 gives 8 + 4 * 2 = 16, which is raised to
			// 30, and level 20 gives 46, which is lowered to 30.
			num = Mathf.Clamp(8 + (Singleton<UserStatus>.GetInstance().playerState.level - 1) * 2, num, 30);
		}
		// The count is always 30, equal to the table length, so the index stays in range.
		for (int i = 0; i < num; i++)
		{
			list.Add(NoHostVisitorData.DataTable[i]);
		}
		return list;
	}
}
