/// <summary>
/// ユーザーデータ
/// </summary>
public class CollectionTreeAssetUserData {

	/// <summary>
	/// Lookup key that pairs this record with its master reward entry in GetRewardList.
	/// </summary>
	public long collection_asset_mst_id;
}
