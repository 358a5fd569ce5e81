/*
 * Builds a scrollable list of snapshot rewards taken from every collection tree, shows the unlock
 * conditions of the selected entry, and fades a full snapshot image in and out. Awake gathers the
 * matching cells into m_assetDataList, builds one row per entry, and selects the first one.
 * OnClickCell turns a row's name back into its list index. SetShowInfo stores that index and hands
 * the entry to the controller, and SetShowRewardInfo then reads the controller's tree id. The show
 * and hide handlers share one TweenAlpha and turn a guard mask layer on at the start of each fade
 * and off in the tween's finished callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardSnapshotBasePanelMain : SystemCtrlBase {
	CastTreeRewardController m_controller;
	CastTreeUserData m_userData;
	/// <summary>
	/// One entry per tree cell whose reward has type 2. A row's position in this list is its
	/// GameObject name, the id passed to SetShowInfo and the value kept in m_currentId.
	/// </summary>
	List<CastTreeRewardController.ListInfo> m_assetDataList;
	List<CollectionTreeData> m_colliectionTreeData;
	UIPanel m_scrollPanel;
	UILabel m_infoLabel;
	/// <summary>
	/// Index in m_assetDataList of the entry shown in the info panel; OnClickShowSnapshot uses it
	/// to pick which snapshot to load.
	/// </summary>
	int m_currentId;
	/// <summary>
	/// Alpha tween on SnapshotBase, used for both fade in and fade out by rewriting its from and to
	/// values before each play.
	/// </summary>
	TweenAlpha m_showTween;

	public RewardSnapshotBasePanelMain() {
	}

	void Awake() {
		m_controller = Controller<CastTreeRewardController>();
		m_userData = SceneMainComponent<CastTreeRewardBaseMain>().UserData;
		m_scrollPanel = transform.SafeFind("ListBase/ListPanel").GetSafeComponent<UIPanel>();
		m_infoLabel = transform.SafeFind("InfoPanel/InfoBaseSpr/InfoLabel").GetSafeComponent<UILabel>();
		m_showTween = transform.SafeFind("SnapshotBase").GetSafeComponent<TweenAlpha>();
		CreateAssetDataList();
		// With no qualifying entries Awake stops here, because SetShowInfo(0) would index an empty
		// list. No rows are cloned and the list is not repositioned.
		if (m_assetDataList.Count <= 0) {
			return;
		}
		SetShowInfo(0);
		CreateList();
		// The panel moves by +170 and its clip offset by -170, and the two cancel. This shifts the
		// rows within the panel while the clipping window stays where it was.
		m_scrollPanel.transform.localPosition = new Vector3(0.0f, 170.0f, 0.0f);
		m_scrollPanel.clipOffset = new UnityEngine.Vector2(0.0f, -170.0f);
	}

	void CreateAssetDataList() {
		m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();
		m_assetDataList = new List<CastTreeRewardController.ListInfo>();
		// treeId is the position in the collection list, and null entries are skipped without
		// disturbing it. SetShowRewardInfo later casts treeId to TREE_INDEX, so it must match that
		// position.
		for (int index = 0; index < m_colliectionTreeData.Count; index++) {
			CollectionTreeData data = m_colliectionTreeData[index];
			if (data == null) {
				continue;
			}
			foreach (int hashKey in data.folderTreeCellStateGroupHash.Keys) {
				List<FolderTreeCellState> hash = data.folderTreeCellStateGroupHash[hashKey];
				foreach (FolderTreeCellState folderTreeCellState in hash) {
					// Cells without a reward are skipped before the type test, which would
					// otherwise dereference null.
					if (folderTreeCellState.reward == null) {
						continue;
					}
					if (folderTreeCellState.reward.type != 2) {
						continue;
					}
					CastTreeRewardController.ListInfo listData = new CastTreeRewardController.ListInfo();
					listData.treeId = index;
					listData.treeGroupHashKey = hashKey;
					listData.cellState = folderTreeCellState;
					m_assetDataList.Add(listData);
				}
			}
		}
	}

	void CreateList() {
		// FrameBase is a template: each entry gets a clone under the same parent, and the template
		// itself is never activated here.
		GameObject defaultObj = transform.SafeFind("ListBase/ListPanel/FrameBase").gameObject;
		int no = 0;
		foreach (CastTreeRewardController.ListInfo data in m_assetDataList) {
			GameObject obj = UnityEngine.Object.Instantiate(defaultObj) as GameObject;
			obj.transform.parent = defaultObj.transform.parent;
			// Rows stack downward 66 units apart, so row 0 sits at y 0 and row 2 at y -132.
			obj.transform.localPosition = new Vector3(0, no * -66.0f, 0);
			obj.transform.localScale = Vector3.one;
			// The row name is its list index as a string, which OnClickCell parses back to find
			// the entry.
			obj.name = no.ToString();
			// The visible number is one-based, so row 0 reads No.1.
			obj.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = "[000000]設定資料 No." + (no + 1);
			// HideSpr marks rows whose AssetData has no user_data. SetShowInfo uses the same test
			// to disable the show button.
			if (data.AssetData.user_data == null) {
				obj.transform.SafeFind("HideSpr").gameObject.SetActive(true);
			}
			obj.SetActive(true);
			no++;
		}
	}

	public void OnClickCell() {
		// The clicked button's GameObject name must be a row index set by CreateList; a
		// non-numeric name makes int.Parse throw.
		int id = int.Parse(UIButtonCustom.current.gameObject.name);
		SetShowInfo(id);
	}

	void SetShowInfo(int id_) {
		CastTreeRewardController.ListInfo listData = m_assetDataList[id_];
		m_infoLabel.text = listData.AssetData.title;
		// Entries with user_data get a blue, clickable show button with a white label and the
		// GetSpr mark. Other entries get a black button with a grey label, no collider and no
		// mark.
		if (listData.AssetData.user_data != null) {
			UISprite buttonSprite = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
			YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(buttonSprite, "cmn_win_button_blue");
			buttonSprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = YmCmnLib.GetInstance().Color(255, 255, 255, 255);
			transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = true;
			transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(true);
		} else {
			UISprite buttonSprite = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
			YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(buttonSprite, "layout_button_black");
			buttonSprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = YmCmnLib.GetInstance().Color(197, 197, 197, 255);
			transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = false;
			transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(false);
		}
		m_currentId = id_;
		// CurrentListInfo must be set before SetShowRewardInfo, because its cast-drama branch
		// reads the tree id from the controller rather than from its argument.
		m_controller.CurrentListInfo = listData;
		SetShowRewardInfo(listData.cellState);
	}

	/// <summary>
	/// Every condition widget is hidden first, so nothing from the previously selected entry
	/// remains. Only the parts that apply to this cell are then switched back on.
	/// </summary>
	void SetShowRewardInfo(FolderTreeCellState info_) {
		bool visible = false;
		Transform rewardInfoBase = transform.SafeFind("InfoPanel/RewardInfoBase");
		rewardInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(false);
		rewardInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(false);
		rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(false);
		for (int i = 0; i < 3; i++) {
			rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + i).gameObject.SetActive(false);
		}
		rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").gameObject.SetActive(false);
		rewardInfoBase.SafeFind("RewardTex").gameObject.SetActive(false);
		// LEVEL and LOVELY_LEVEL come from the single lock_type, so at most one of these two icons
		// shows. The drama condition below is independent and can appear alongside either.
		if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL) {
			rewardInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(true);
			rewardInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			visible = true;
		}
		if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL) {
			rewardInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(true);
			rewardInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			visible = true;
		}
		if (info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE) {
			rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(true);
			if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE) {
				rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "初次登台";
			} else if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST) {
				rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "演員";
				UISprite icon = rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").GetSafeComponent<UISprite>();
				// MAIN gets an empty sprite name, while CHARA_0 to CHARA_6 map to icon_favorite_1
				// to icon_favorite_7, one number higher than the enum name.
				switch ((CollectionTreeData.TREE_INDEX)m_controller.CurrentListInfo.treeId) {
					case CollectionTreeData.TREE_INDEX.MAIN:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, string.Empty);
						break;
					case CollectionTreeData.TREE_INDEX.CHARA_0:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, "icon_favorite_1");
						break;
					case CollectionTreeData.TREE_INDEX.CHARA_1:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, "icon_favorite_2");
						break;
					case CollectionTreeData.TREE_INDEX.CHARA_2:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, "icon_favorite_3");
						break;
					case CollectionTreeData.TREE_INDEX.CHARA_3:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, "icon_favorite_4");
						break;
					case CollectionTreeData.TREE_INDEX.CHARA_4:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, "icon_favorite_5");
						break;
					case CollectionTreeData.TREE_INDEX.CHARA_5:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, "icon_favorite_6");
						break;
					case CollectionTreeData.TREE_INDEX.CHARA_6:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(icon, "icon_favorite_7");
						break;
				}
				icon.gameObject.SetActive(true);
			}
			rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();
			visible = true;
		}
		// When there is no level, affection or drama condition, this returns early. Medal counts
		// and the reward icon stay hidden.
		if (!visible) {
			return;
		}
		if (info_.lock_key_asset != null && info_.lock_key_asset.Count > 0) {
			int keyAssetNum = 0;
			int colorIndex = 0;
			// Each required key asset fills the next medal slot in order. The reset loop above
			// covers only MedalBase_0 to MedalBase_2.
			foreach (AssetData.Asset asset in info_.lock_key_asset) {
				UISprite itemIcon = rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + keyAssetNum + "/MedalSpr_" + keyAssetNum).GetSafeComponent<UISprite>();
				bool over = true;
				// colorIndex selects the owned count in medalNum: CHARA_1 to CHARA_7 map to 0 to
				// 6, and COMMON_1 to COMMON_3 map to 7 to 9.
				switch ((ItemData.TREE_KEY_ID)asset.assetId) {
					case ItemData.TREE_KEY_ID.CHARA_1:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_chr0");
						colorIndex = 0;
						if (m_userData.medalNum[0] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.CHARA_2:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_chr1");
						colorIndex = 1;
						if (m_userData.medalNum[1] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.CHARA_3:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_chr2");
						colorIndex = 2;
						if (m_userData.medalNum[2] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.CHARA_4:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_chr3");
						colorIndex = 3;
						if (m_userData.medalNum[3] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.CHARA_5:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_chr4");
						colorIndex = 4;
						if (m_userData.medalNum[4] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.CHARA_6:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_chr5");
						colorIndex = 5;
						if (m_userData.medalNum[5] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.CHARA_7:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_chr6");
						colorIndex = 6;
						if (m_userData.medalNum[6] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.COMMON_1:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_meadl_copper");
						colorIndex = 7;
						if (m_userData.medalNum[7] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.COMMON_2:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_medal_silver");
						colorIndex = 8;
						if (m_userData.medalNum[8] < asset.assetNum) {
							over = false;
						}
						break;
					case ItemData.TREE_KEY_ID.COMMON_3:
						YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(itemIcon, "collectiontree_medal_gold");
						colorIndex = 9;
						if (m_userData.medalNum[9] < asset.assetNum) {
							over = false;
						}
						break;
				}
				rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + keyAssetNum).gameObject.SetActive(true);
				string color = "[000000]";
				// The owned count is red only when it is below the requirement. With 3 owned and 5
				// required the label becomes "[FF0000]3[000000]/5"; with 5 and 5 it stays black.
				if (asset.assetNum > m_userData.medalNum[colorIndex]) {
					color = "[FF0000]";
				}
				rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + keyAssetNum + "/MedalLabel_" + keyAssetNum).GetSafeComponent<UILabel>().text = color + m_userData.medalNum[colorIndex] + "[000000]/" + asset.assetNum;
				keyAssetNum++;
			}
		}
		// The reward icon texture is requested into RewardTex by the reward's IconAssetName, and
		// the texture object is shown.
		if (info_.reward != null) {
			UITexture tex = rewardInfoBase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex, info_.reward.IconAssetName, null);
			tex.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Loads the selected entry's asset_name texture into SnapshotTex, the image that
	/// OnClickShowSnapshot fades in.
	/// </summary>
	void SetShowSnapshot(int id_) {
		CastTreeRewardController.ListInfo listData = m_assetDataList[id_];
		UITexture tex = transform.SafeFind("SnapshotBase/SnapshotTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref tex, listData.AssetData.asset_name, null);
	}

	public void OnClickShowSnapshot() {
		// The guard mask goes up, with a near-zero alpha of 1/255, for the length of the fade.
		// OnFinishedFadeInShowTween takes it down again.
		DispGuardMaskLayer(true, 1.0f / 255.0f, null);
		SetShowSnapshot(m_currentId);
		// ResetToBeginning runs before from and to are rewritten, so the tween restarts from the
		// new start value. EventDelegate.Set replaces any earlier handler, so only the fade-in
		// callback fires.
		m_showTween.ResetToBeginning();
		m_showTween.from = 0.0f;
		m_showTween.to = 1.0f;
		EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeInShowTween);
		// The snapshot object is activated before PlayForward so the tween runs on a visible
		// object starting at alpha 0.
		m_showTween.gameObject.SetActive(true);
		m_showTween.PlayForward();
	}

	void OnFinishedFadeInShowTween() {
		// The handler is removed once it has run. Each show or hide click then installs only its
		// own callback.
		m_showTween.onFinished.Clear();
		DispGuardMaskLayer(false, 0.5f, null);
	}

	public void OnClickHideSnapshot() {
		DispGuardMaskLayer(true, 1.0f / 255.0f, null);
		// Hiding reuses the same tween with from and to swapped and still calls PlayForward. The
		// object is left active at alpha 0 rather than deactivated.
		m_showTween.ResetToBeginning();
		m_showTween.from = 1.0f;
		m_showTween.to = 0.0f;
		EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeOutShowTween);
		m_showTween.PlayForward();
	}

	void OnFinishedFadeOutShowTween() {
		// The guard mask set when the fade-out began is released here, the same way as at the end
		// of the fade in.
		m_showTween.onFinished.Clear();
		DispGuardMaskLayer(false, 0.5f, null);
	}
}
