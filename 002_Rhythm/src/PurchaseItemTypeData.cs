/*
 * Builds one product record from a decoded JSON object. Numbers go through Convert, so a missing
 * key gives 0, and text fields use `as string`, so a missing or non-string value gives null.
 */
using System;
using System.Collections;

/// <summary>
/// A product of the purchase list (an entry of the purchase_list reply).
/// </summary>
public class PurchaseItemTypeData
{
	public int purchase_item_data_id;
	public string name;
	public float price;
	public string item_identifier;
	public int asset_type_id;
	public int asset_id;
	public int asset_count;
	public string effective_from;
	public string effective_to;
	public string unityasset;
	public int purchase_campain_sale_count;
	public int purchase_campain_user_sale_count;
	public PurchaseDiscountTypeData[] discount_assets;

	public PurchaseItemTypeData(Hashtable data)
	{
		purchase_item_data_id = Convert.ToInt32(data["purchase_item_data_id"]);
		name = data["name"] as string;
		// The invariant culture makes a string price such as "1.5" read the dot as the decimal
		// point whatever the device locale; a numeric value is converted directly.
		price = Convert.ToSingle(data["price"], System.Globalization.CultureInfo.InvariantCulture);
		item_identifier = data["item_identifier"] as string;
		asset_type_id = Convert.ToInt32(data["asset_type_id"]);
		asset_id = Convert.ToInt32(data["asset_id"]);
		asset_count = Convert.ToInt32(data["asset_count"]);
		effective_from = data["effective_from"] as string;
		effective_to = data["effective_to"] as string;
		unityasset = data["unityasset"] as string;
		purchase_campain_sale_count = Convert.ToInt32(data["purchase_campain_sale_count"]);
		purchase_campain_user_sale_count = Convert.ToInt32(data["purchase_campain_user_sale_count"]);
		// Null when the key is missing or is not a list; otherwise one entry per element, and each
		// element must be a Hashtable or the cast throws.
		discount_assets = PurchaseDiscountTypeData.CreateList(data["discount_assets"] as ArrayList);
	}
}
