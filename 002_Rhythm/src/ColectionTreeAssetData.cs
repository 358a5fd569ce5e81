/*
 * Wraps a collection-tree asset master row together with the player's record for it, and maps the
 * row's numeric type to an icon asset name. IconAssetName switches on that type. Most kinds get a
 * fixed icon name. ITEM looks up the image of an asset master entry. CARD builds a card icon name
 * from an id. In both of those cases the id comes from asset_name.
 */
using UnityEngine;

/// <summary>
/// ツリーの報酬ファイル
/// </summary>
public class ColectionTreeAssetData : MasterData.CollectionTreeAssetMst {

	public CollectionTreeAssetUserData user_data;

	private bool unlockd;
	public ColectionTreeAssetData() { }
	public ColectionTreeAssetData(MasterData.CollectionTreeAssetMst _base) : base(_base) {}

	private COLLECTION_TREE_ASSET_TYPE ASSET_TYPE {
		get {
			return (COLLECTION_TREE_ASSET_TYPE)this.type;
		}
	}

	public string IconAssetName {
		get {
			string iconName = string.Empty;
			switch(ASSET_TYPE) {
				case COLLECTION_TREE_ASSET_TYPE.TYPE_SE: 
				iconName = "item_voice";
				break;
				case COLLECTION_TREE_ASSET_TYPE.JACKET: 
					iconName = "item_poster";
				break;
				case COLLECTION_TREE_ASSET_TYPE.LITTLESTORY: 
					iconName = "item_tips";
				break;
				case COLLECTION_TREE_ASSET_TYPE.SNAPSHOT: 
				iconName = "item_materials";
				break;
				case COLLECTION_TREE_ASSET_TYPE.OTHER: 
				iconName = "item_others";
				break;
				case COLLECTION_TREE_ASSET_TYPE.ITEM: 
				// For ITEM and CARD rows, asset_name must hold a numeric id; int.Parse throws if
				// it does not.
				int tmp_item_mst_id = int.Parse(this.asset_name);
				MasterData.AssetMst mst_item  = Singleton<MasterStatus>.GetInstance().GetAssetMst(tmp_item_mst_id);
				iconName = mst_item.image;
				break;
				case COLLECTION_TREE_ASSET_TYPE.CARD: 
				int tmp_card_mst_id = int.Parse(this.asset_name);
				// Example: asset_name "1234" gives "card_s_1234".
				iconName = "card_s_" + tmp_card_mst_id;
				break;
				case COLLECTION_TREE_ASSET_TYPE.DRAMA: 
				iconName = "item_drama";
				break;
			}
			// NONE, or any value not listed in the switch, returns an empty string.
			return iconName;
		}
	}

	public enum COLLECTION_TREE_ASSET_TYPE {
		NONE,
		TYPE_SE,
		SNAPSHOT,	//スナップショット
		LITTLESTORY,	//リトルストーリー
		JACKET,	//ジャケット
		OTHER, //その他(スタジオ撮影 等)
		ITEM,
		CARD,
		DRAMA,
	}
}
