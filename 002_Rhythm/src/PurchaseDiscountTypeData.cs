using System;
using System.Collections;

/// <summary>
/// An asset given with a purchase besides the item (an entry of discount_assets).
/// </summary>
public class PurchaseDiscountTypeData
{
	public int asset_type_id;
	public int asset_id;
	public int asset_count;

	public PurchaseDiscountTypeData(Hashtable data)
	{
		asset_type_id = Convert.ToInt32(data["asset_type_id"]);
		asset_id = Convert.ToInt32(data["asset_id"]);
		asset_count = Convert.ToInt32(data["asset_count"]);
	}

	/// <summary>
	/// The entries of a discount_assets list (null when there is no list).
	/// </summary>
	public static PurchaseDiscountTypeData[] CreateList(ArrayList list)
	{
		if (list == null)
		{
			return null;
		}
		PurchaseDiscountTypeData[] datas = new PurchaseDiscountTypeData[list.Count];
		for (int i = 0; i < list.Count; ++i)
		{
			datas[i] = new PurchaseDiscountTypeData((Hashtable)list[i]);
		}
		return datas;
	}
}
