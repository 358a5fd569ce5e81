/*
 * Builds per-character collection trees from master data. GetCollectionTreeDataList builds the
 * reward table once, then asks GetCollectionTreeDataListByCharactorID for each character id. That
 * method feeds every master row to Converter, which keeps only that character's rows. Converter
 * groups the rows by group_id_index into three dictionaries that share keys: the cell list, the
 * master row by tree_index, and the cell by tree_index. A second pass then swaps each cell's
 * reward placeholder for the full reward entry. It also links cells to their children and parents
 * through the row's link columns. It can only run after every row has been converted, because
 * links are looked up by tree_index in listHash.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コレクションツリーデータ
/// </summary>
public class CollectionTreeData {

	//グループID
	public CharacterData.ID group_id;

	//FolderTreeCellStateのデータ
	public Dictionary<int, List<FolderTreeCellState>> folderTreeCellStateGroupHash = new Dictionary<int, List<FolderTreeCellState>>();
	
	/// <summary>
	/// group_id_index → tree_index → master row; Converter fills it alongside listHashList, so both
	/// stay in step.
	/// </summary>
	public Dictionary<int, Dictionary<int, MasterData.CollectionTreeMst>> mstHashList = new Dictionary<int, Dictionary<int, MasterData.CollectionTreeMst>>();
	/// <summary>
	/// group_id_index → tree_index → cell; the linking pass resolves link columns through it.
	/// </summary>
	public Dictionary<int, Dictionary<int, FolderTreeCellState>> listHashList = new Dictionary<int, Dictionary<int, FolderTreeCellState>>();

	/// <summary>
	/// ツリーデータ用の列挙
	/// </summary>
	public enum TREE_INDEX
	{
		MAIN,
		CHARA_0,
		CHARA_1,
		CHARA_2,
		CHARA_3,
		CHARA_4,
		CHARA_5,
		CHARA_6,
	}

	public CollectionTreeData() {}

	/// <summary>
	/// ツリーデータ取得
	/// </summary>
	/// <returns>ツリーデータのリスト</returns>
	public static List<CollectionTreeData> GetCollectionTreeDataList() {
		//ツリーデータ取得
		if(Singleton<MasterStatus>.GetInstance().CollectionTreeMstList == null) {
			// Returns null rather than an empty list when the tree master is not loaded.
			return null;
		}
		//報酬データ取得
		if(Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null) {
			return null;
		}
		//報酬データ所得(IDを付加)
		Dictionary<long, ColectionTreeAssetData> reward_data = GetRewardList();

		List<CollectionTreeData> returnList = new List<CollectionTreeData>();

		//キャラ毎のツリーデータを作る
		for(CharacterData.ID id = CharacterData.ID.NONE; (int)id < 8; id++) {
			// Passing the shared reward table avoids rebuilding it for every character.
			CollectionTreeData tmpData = CollectionTreeData.GetCollectionTreeDataListByCharactorID(id, reward_data);
			returnList.Add(tmpData);
		}
		return returnList;
	}

	//指定されたキャラのツリーデータを作る
	public static CollectionTreeData GetCollectionTreeDataListByCharactorID(CharacterData.ID _id, Dictionary<long, ColectionTreeAssetData> reward_data = null) {
		//ツリーデータ取得
		if(Singleton<MasterStatus>.GetInstance().CollectionTreeMstList == null) {
			return null;
		}
		//報酬データ取得
		if(Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null) {
			return null;
		}
		//報酬データ所得(IDを付加)
		if(reward_data == null) {
			// When called on its own, the method builds the reward table itself.
			reward_data = CollectionTreeData.GetRewardList();
		}


		CollectionTreeData tmpData = new CollectionTreeData();
		//MasterDataを指定されたキャラのデータにコンバートする
		foreach(MasterData.CollectionTreeMst mst in Singleton<MasterStatus>.GetInstance().CollectionTreeMstList) {
			// Rows for other characters are ignored inside Converter, so the full master list can
			// be passed for each character.
			tmpData.Converter(_id, mst);
		}

		foreach (int groupId in tmpData.folderTreeCellStateGroupHash.Keys) {
			List<FolderTreeCellState> folderTreeCellStateList = tmpData.folderTreeCellStateGroupHash[groupId];
			// Converter creates all three entries for a group together, so these lookups find the
			// key.
			Dictionary<int, MasterData.CollectionTreeMst> mstHash = tmpData.mstHashList[groupId];
			Dictionary<int, FolderTreeCellState> listHash = tmpData.listHashList[groupId];

			if (folderTreeCellStateList != null) {
				foreach (FolderTreeCellState tree in folderTreeCellStateList) {
					//報酬データを計算して入れる
					if(tree.reward != null && reward_data != null) {
						// The placeholder holds only an id. It is replaced by the table entry,
						// which carries the user's unlock data. If the id is missing from the
						// table, the placeholder stays.
						if(reward_data.ContainsKey(tree.reward.collection_asset_mst_id)) {
							tree.reward = reward_data[tree.reward.collection_asset_mst_id];
						}
					}

					//ls connect add
					if(mstHash.ContainsKey(tree.index)) {
						MasterData.CollectionTreeMst mst = mstHash[tree.index];

						// Each link column holds a tree_index in the same group, and 0 means no
						// link. Children come from the up/right/down columns. A target missing
						// from listHash is logged with this cell's index and skipped.
						if(mst.line_child_up != 0) {
							if(listHash.ContainsKey(mst.line_child_up)) {
								tree.childList.Add(listHash[mst.line_child_up]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}
						if(mst.line_child_right != 0) {
							if(listHash.ContainsKey(mst.line_child_right)) {
								tree.childList.Add(listHash[mst.line_child_right]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}
						if(mst.line_child_down != 0) {
							if(listHash.ContainsKey(mst.line_child_down)) {
								tree.childList.Add(listHash[mst.line_child_down]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}

						// line_parent_* columns fill parentList, the parents the cell is linked to
						// by lines.
						if(mst.line_parent_up != 0) {
							if(listHash.ContainsKey(mst.line_parent_up)) {
								tree.parentList.Add(listHash[mst.line_parent_up]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}
						if(mst.line_parent_left != 0) {
							if(listHash.ContainsKey(mst.line_parent_left)) {
								tree.parentList.Add(listHash[mst.line_parent_left]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}
						if(mst.line_parent_down != 0) {
							if(listHash.ContainsKey(mst.line_parent_down)) {
								tree.parentList.Add(listHash[mst.line_parent_down]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}

						// parent_* columns are separate from line_parent_* and fill parentDataList
						// instead.
						if(mst.parent_up != 0) {
							if(listHash.ContainsKey(mst.parent_up)) {
								tree.parentDataList.Add(listHash[mst.parent_up]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}
						if(mst.parent_left != 0) {
							if(listHash.ContainsKey(mst.parent_left)) {
								tree.parentDataList.Add(listHash[mst.parent_left]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}
						if(mst.parent_down != 0) {
							if(listHash.ContainsKey(mst.parent_down)) {
								tree.parentDataList.Add(listHash[mst.parent_down]);
							}
							else {
								Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
							}
						}

					}else{
						Debug.LogError(string.Format("CollectionTreeMst不存在:{0}", tree.index));
					}
				}
			}

		}
		//空だったら返さない
		if(tmpData.folderTreeCellStateGroupHash.Count == 0) {
			// A character with no rows yields null instead of an empty tree object.
			tmpData = null;
		}
		return tmpData;
	}

	/// <summary>
	/// 報酬データを取得
	/// </summary>
	/// <returns>報酬データTABLE</returns>
	public static Dictionary<long, ColectionTreeAssetData> GetRewardList() {
		if(Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst == null) {
			// Returns null when the asset master is not loaded.
			return null;
		}
		//ユーザーデータ取得
		Dictionary<long, CollectionTreeAssetUserData> user_data = Singleton<UserStatus>.GetInstance().GetCollectionTreeAssetUserDataList();
		Dictionary<long, ColectionTreeAssetData> rewardArray = new Dictionary<long, ColectionTreeAssetData>();
		foreach (MasterData.CollectionTreeAssetMst tmpReward in Singleton<MasterStatus>.GetInstance().CollectionTreeAssetMst) {
			ColectionTreeAssetData data = new ColectionTreeAssetData(tmpReward);
			if(user_data != null && user_data.ContainsKey(data.collection_asset_mst_id)) {
				//ユーザーの開放状態を適用する
				data.user_data = user_data[data.collection_asset_mst_id];
			}
			// Dictionary.Add throws if two master rows share a collection_asset_mst_id.
			rewardArray.Add(data.collection_asset_mst_id, data);
		}
		return rewardArray;
	}

	/// <summary>
	/// キャラ別に変換する
	/// </summary>
	/// <param name="_id">Identifier.</param>
	/// <param name="_mst">Mst.</param>
	public void Converter(CharacterData.ID _id, MasterData.CollectionTreeMst _mst) {
		//キャラが違う場合は何も置こらない
		if(_id != (CharacterData.ID)_mst.group_id) {
			return;
		}

		//グループのキャラ指定
		this.group_id = _id;

		//メインかサブかの判定用ハッシュにデータ生成
		List<FolderTreeCellState> list = null;
		// Get-or-create the list for this group_id_index; the two dictionaries below follow the
		// same pattern.
		if(!folderTreeCellStateGroupHash.ContainsKey(_mst.group_id_index)) {
			list = new List<FolderTreeCellState>();
			folderTreeCellStateGroupHash.Add(_mst.group_id_index, list);
		}else {
			list = folderTreeCellStateGroupHash[_mst.group_id_index];
		}

		Dictionary<int, MasterData.CollectionTreeMst> mstHash = null;
		if(!mstHashList.ContainsKey(_mst.group_id_index)) {
			mstHash = new Dictionary<int, MasterData.CollectionTreeMst>();
			mstHashList.Add(_mst.group_id_index, mstHash);
		}else{
			mstHash = mstHashList[_mst.group_id_index];
		}
		Dictionary<int, FolderTreeCellState> listHash = null;
		if(!listHashList.ContainsKey(_mst.group_id_index)) {
			listHash = new Dictionary<int, FolderTreeCellState>();
			listHashList.Add(_mst.group_id_index, listHash);
		}else{
			listHash = listHashList[_mst.group_id_index];
		}

		FolderTreeCellState data = this.ConvertMstToFolderTreeCellState(_mst);
		list.Add(data);
		// Add throws if a group has two rows with the same tree_index.
		mstHash.Add(data.index, _mst);
		listHash.Add(data.index, data);
	}

	/// <summary>
	/// MstデータをFolderTreeCellStateに変換
	/// </summary>
	/// <returns>変換データ</returns>
	public FolderTreeCellState ConvertMstToFolderTreeCellState(MasterData.CollectionTreeMst _mst) {
		FolderTreeCellState data = new FolderTreeCellState();

		data.index = _mst.tree_index;
		// For example, tree_index 12 gives the title "No.12".
		data.title = "No." + _mst.tree_index.ToString();
		//キャラによってはデータチャイルドリストの数でタイプ判定がされないため
		//クライアント側とサーバー側で足りないデータを補完
		//CONNECT表示になる個所がある
		if(_mst.disp_type == 0 || _mst.disp_type == 2) {
			data.type = FolderTreeCellState.TYPE.DATA;
		}else {
			data.type = FolderTreeCellState.TYPE.CONNECT;
		}

		//データタイプの時に指定する
		data.direction = FolderTreeCellState.DIRECTION.MAX;
		if(_mst.line_parent_down != 0) {
			data.direction = FolderTreeCellState.DIRECTION.UP;
		}else if(_mst.line_parent_left != 0) {
			data.direction = FolderTreeCellState.DIRECTION.RIGHT;
		}else if(_mst.line_parent_up != 0) {
			data.direction = FolderTreeCellState.DIRECTION.DOWN;
		}

		data.lock_type = (FolderTreeCellState.MAIN_LOCK_TYPE)_mst.main_lock_type;
		data.lock_value = _mst.main_lock_value;

		data.lock_drama_type = (FolderTreeCellState.DRAMA_LOCK_TYPE)_mst.drama_lock_type;
		data.lock_drama_charactor_id = _mst.drama_lock_charactor_id; 
		data.lock_drama_value = _mst.drama_lock_num;

		data.lock_key_asset = new List<AssetData.Asset>();
		// Up to three key requirements. A slot whose id is 0 is skipped, so the list holds zero to
		// three entries.
		if(_mst.key_lock_id_1 != 0) {
			AssetData.Asset tmpAsset = new AssetData.Asset();
			tmpAsset.assetType = _mst.key_lock_type_id_1;
			tmpAsset.assetId =  _mst.key_lock_id_1;
			tmpAsset.assetNum =  _mst.key_lock_num_1;
			data.lock_key_asset.Add(tmpAsset);
		}
		if(_mst.key_lock_id_2 != 0) {
			AssetData.Asset tmpAsset = new AssetData.Asset();
			tmpAsset.assetType  = _mst.key_lock_type_id_2;
			tmpAsset.assetId = _mst.key_lock_id_2;
			tmpAsset.assetNum = _mst.key_lock_num_2;
			data.lock_key_asset.Add(tmpAsset);
		}
		if(_mst.key_lock_id_3 != 0) {
			AssetData.Asset tmpAsset = new AssetData.Asset();
			tmpAsset.assetType = _mst.key_lock_type_id_3;
			tmpAsset.assetId = _mst.key_lock_id_3;
			tmpAsset.assetNum = _mst.key_lock_num_3;
			data.lock_key_asset.Add(tmpAsset);
		}

		//報酬はIDのみ設定し、後で報酬データに差し替える
		data.reward = null;
		// An id of 0 means no reward. Otherwise the placeholder is replaced later in
		// GetCollectionTreeDataListByCharactorID.
		if(_mst.collection_asset_mst_id != 0) {
			data.reward = new ColectionTreeAssetData();
			data.reward.collection_asset_mst_id = _mst.collection_asset_mst_id;
		}

		// These lists start empty and are filled by the linking pass.
		data.childList = new List<FolderTreeCellState>();
		data.parentList = new List<FolderTreeCellState>();
		data.parentDataList = new List<FolderTreeCellState>();
		return data;
	}
}
