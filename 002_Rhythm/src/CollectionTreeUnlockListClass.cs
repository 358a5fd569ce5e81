/*
 * Carries a list of collection asset master ids as its single field.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionTreeUnlockListClass {
	public List<long> collection_asset_mst_id;
}
