using System;
using System.Collections;

/// <summary>
/// What a verified purchase gives: the item's asset and the assets given with it.
/// </summary>
public class PaymentVerifyTypeData
{
	public int asset_type_id;
	public int asset_id;
	public int asset_count;
	public PurchaseDiscountTypeData[] discount_assets;

	public PaymentVerifyTypeData(Hashtable data)
	{
		asset_type_id = Convert.ToInt32(data["asset_type_id"]);
		asset_id = Convert.ToInt32(data["asset_id"]);
		asset_count = Convert.ToInt32(data["asset_count"]);
		discount_assets = PurchaseDiscountTypeData.CreateList(data["discount_assets"] as ArrayList);
	}
}
