/*
 * Shows a scrollable list of mini-drama rewards taken from the collection trees, shows the
 * selected entry's title, unlock conditions and whether it can be played, and plays the chosen
 * drama inside a fade. Awake groups script lines by schedule id, collects the collection-tree
 * cells whose reward type is OTHER into m_assetDataList, selects row 0 and then clones one list
 * row per entry. Each row's object name is its list index, which OnClickCell parses back and
 * passes to SetShowInfo. SetShowInfo records the selection in m_currentId and in the controller
 * before SetShowRewardInfo reads treeId back from the controller. OnClickShowMiniDrama feeds the
 * selected script to the mini drama and fades it in, and the drama's finish callback fades it out
 * again; each fade turns the guard mask on and its finish handler turns it off.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DorviTra = YmCmnLib;

/// <summary>
/// RewardMiniDramaBasePanelMain.
/// </summary>
public class RewardMiniDramaBasePanelMain : SystemCtrlBase
{

	/// <summary>
	/// m_controller.
	/// </summary>
	private CastTreeRewardController m_controller = null;

	/// <summary>
	/// Script text per sd_commercial_schedule_id, with lines kept in master list order;
	/// SetShowMiniDrama looks entries up by the number parsed from an asset name.
	/// </summary>
	private Dictionary<long, List<string>> m_scriptDict;

	/// <summary>
	/// One entry per listed reward cell; an entry's position here equals the number in its row's
	/// object name and the value stored in m_currentId.
	/// </summary>
	private List<CastTreeRewardController.ListInfo> m_assetDataList;

	/// <summary>
	/// Supplies medalNum, the owned medal counts indexed 0 to 9, which SetShowRewardInfo compares
	/// against unlock requirements.
	/// </summary>
	private CastTreeUserData m_userData;

	private List<CollectionTreeData> m_colliectionTreeData;

	private UILabel m_infoLabel;

	/// <summary>
	/// Index into m_assetDataList of the selected row, set only by SetShowInfo and read when the
	/// play button is pressed.
	/// </summary>
	private int m_currentId = 0;

	private UIPanel m_scrollPanel;

	/// <summary>
	/// フェード演出用.
	/// </summary>
	private TweenAlpha m_showTween;

	/// <summary>
	/// Receives the script lines and the finish callback in SetShowMiniDrama.
	/// </summary>
	private MiniDramaBaseMain m_miniDramaBase;

	#region 初期化
	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake ()
	{
		m_controller = Controller<CastTreeRewardController>();

		m_userData = SceneMainComponent<CastTreeRewardBaseMain>().UserData;

		//タイトルラベル.
		m_infoLabel = transform.SafeFind("InfoPanel/InfoBaseSpr/InfoLabel").GetSafeComponent<UILabel>();

		m_scrollPanel = transform.SafeFind ("ListBase/ListPanel").GetSafeComponent<UIPanel> ();
		m_showTween = transform.SafeFind ("MiniDramaBase").GetSafeComponent<TweenAlpha> ();
		m_miniDramaBase = transform.SafeFind ("MiniDramaBase/MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();

		// Several master rows may share one schedule id; the loop below appends them to that id's
		// list instead of failing on a duplicate key.
		List<MasterData.CommonSdCommercialScriptMst> serif = Singleton<MasterStatus>.GetInstance().GetCommonSdCommercialScriptMstList();
		m_scriptDict = new Dictionary<long, List<string>>();

		foreach (MasterData.CommonSdCommercialScriptMst info in serif)
		{
			if (!m_scriptDict.ContainsKey(info.sd_commercial_schedule_id))
			{
				List<string> data = new List<string>();
				m_scriptDict.Add(info.sd_commercial_schedule_id, data);
			}
			m_scriptDict[info.sd_commercial_schedule_id].Add(info.text);
		}

		CreateAssetDataList ();

		// With no listed rewards Awake stops here, so no rows are cloned, nothing is selected and
		// the scroll panel keeps its position.
		if (m_assetDataList.Count <= 0) {
			return;
		}
		// Row 0 is selected before the rows exist; SetShowInfo touches only the info panel, so
		// this order works.
		SetShowInfo (0);

		CreateList ();

		// Moving the panel up by 170 while shifting clipOffset by -170 keeps the clipped window
		// where it was and moves only the contents inside it.
		this.m_scrollPanel.transform.localPosition = new Vector3 (0, 170, 0);
		this.m_scrollPanel.clipOffset = new Vector2 (0, -170);
	}

	/// <summary>
	/// Builds m_assetDataList from every collection tree, walking each tree's cell groups and
	/// keeping only cells that have an OTHER-type reward.
	/// </summary>
	private void CreateAssetDataList ()
	{
		//コレクションツリーデータリスト取得
		m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();

		m_assetDataList = new List<CastTreeRewardController.ListInfo>();

		// treeId keeps the loop index even when a null tree is skipped, so it still matches the
		// tree's position, which SetShowRewardInfo casts to TREE_INDEX.
		for (int i = 0; i < m_colliectionTreeData.Count; i++)
		{
			var data = m_colliectionTreeData[i];
			if (data == null)
				continue;

			foreach (int key in data.folderTreeCellStateGroupHash.Keys)
			{
				List<FolderTreeCellState> cellState = data.folderTreeCellStateGroupHash[key];

				foreach (FolderTreeCellState info in cellState) {
					if (info.reward == null)
						continue;

					// Only cells whose reward type is OTHER (mini drama) are listed. Cells with no reward
					// are skipped first, so reward is never null in m_assetDataList.
					if (info.reward.type != (int)ColectionTreeAssetData.COLLECTION_TREE_ASSET_TYPE.OTHER)
						continue;
				
					CastTreeRewardController.ListInfo add = new CastTreeRewardController.ListInfo ();
					add.treeId = i;
					add.treeGroupHashKey = key;
					add.cellState = info;
					m_assetDataList.Add (add);
				}
			}
		}
	}

	/// <summary>
	/// リスト作成.
	/// </summary>
	private void CreateList()
	{
		// The FrameBase template itself is never activated here; each clone is a sibling under the
		// same parent.
		GameObject baseObj = transform.SafeFind ("ListBase/ListPanel/FrameBase").gameObject;
		int cnt = 0;
		foreach (CastTreeRewardController.ListInfo info in m_assetDataList) {
			var obj = MonoBehaviour.Instantiate (baseObj) as GameObject;
		
			//--.親を設定
			obj.transform.parent = baseObj.transform.parent;

			//ローカル位置設定.
			obj.transform.localPosition = new Vector3 (0f, cnt * -66, 0f);

			//ローカルスケール設定.
			obj.transform.localScale = Vector3.one;

			// The index stored as the name is how OnClickCell finds the entry again, so renaming
			// rows would break selection.
			obj.name = cnt.ToString();

			obj.transform.SafeFind ("TitleLabel").GetSafeComponent<UILabel> ().text = "[000000]Q版演員劇場 No." + (cnt + 1);

			// user_data being null marks a reward not yet obtained; its row gets the HideSpr
			// cover.
			if (info.AssetData.user_data == null) {
				obj.transform.SafeFind ("HideSpr").gameObject.SetActive (true);
			}

			//--.表示
			obj.SetActive (true);

			cnt++;
		}
	}
	#endregion

	/// <summary>
	/// リストのセルがクリックされた.
	/// </summary>
	public void OnClickCell()
	{
		// Throws if the clicked object's name is not a number, so only the cloned rows should call
		// this handler.
		int id = Int32.Parse(UIButtonCustom.current.gameObject.name);
		SetShowInfo (id);
	}

	private void SetShowInfo(int id_)
	{
		// Indexes directly, so id_ must be within the list; an out-of-range id throws.
		CastTreeRewardController.ListInfo info = m_assetDataList[id_];
		m_infoLabel.text = info.AssetData.title;

		// An obtained reward gets a blue button with a white label, an enabled collider and the
		// GetSpr mark; otherwise the button is black with a grey label and cannot be clicked.
		if (info.AssetData.user_data != null) {
			//取得済みのものはボタンを有効にする.
			UISprite bsp = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(bsp, "cmn_win_button_blue");
			bsp.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<DorviTra>.GetInstance().Color(255, 255, 255, 255);
			transform.SafeFind ("InfoPanel/ShowButton").GetComponent<BoxCollider> ().enabled = true;
			this.transform.SafeFind ("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive (true);
		} else {
			UISprite bsp = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(bsp, "layout_button_black");
			bsp.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);
			transform.SafeFind ("InfoPanel/ShowButton").GetComponent<BoxCollider> ().enabled = false;
			this.transform.SafeFind ("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive (false);
		}

		m_currentId = id_;
		// Must be set before SetShowRewardInfo, which reads treeId from CurrentListInfo in the
		// CAST branch.
		m_controller.CurrentListInfo = info;
		SetShowRewardInfo(info.cellState);
	}

	private void SetShowRewardInfo(FolderTreeCellState info_)
	{
		bool showLocked = false;
		Transform tgtTrans = transform.SafeFind("InfoPanel/RewardInfoBase");

		// Every indicator is hidden first because the same widgets are reused for each selection;
		// the code below shows only those that apply.
		tgtTrans.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive (false);
		tgtTrans.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive (false);
		tgtTrans.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive (false);
		for (int i = 0; i < 3; i++) {
			tgtTrans.SafeFind("TgtMedalBaseSpr/MedalBase_" + i).gameObject.SetActive (false);
		}
		tgtTrans.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").gameObject.SetActive (false);
		tgtTrans.SafeFind("RewardTex").gameObject.SetActive (false);

		//ランクがロックされている.
		if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL) {
			tgtTrans.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(true);
			tgtTrans.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			showLocked = true;
		}
		//愛情レベルがロックされている
		if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL) {
			tgtTrans.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(true);
			tgtTrans.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			showLocked = true;
		}

		//ドラマ回数がロックされている.
		if (info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE) {
			tgtTrans.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(true);
			if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE) {
				tgtTrans.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "初次登台";
			} else if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST) {
				tgtTrans.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "演員";
				UISprite charaSpr = tgtTrans.SafeFind ("TgtRankBaseSpr/DramaIconSpr/CharaSpr").GetSafeComponent<UISprite> ();
				// The character icon follows the tree the cell came from: the main tree gets an
				// empty sprite name, and CHARA_0 to CHARA_6 get icon_favorite_1 to
				// icon_favorite_7.
				switch ((CollectionTreeData.TREE_INDEX)m_controller.CurrentListInfo.treeId) {
				case CollectionTreeData.TREE_INDEX.MAIN:
					Singleton<DorviTra>.GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "");
					break;
				case CollectionTreeData.TREE_INDEX.CHARA_0:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "icon_favorite_1");					
					break;
				case CollectionTreeData.TREE_INDEX.CHARA_1:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "icon_favorite_2");					
					break;
				case CollectionTreeData.TREE_INDEX.CHARA_2:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "icon_favorite_3");					
					break;
				case CollectionTreeData.TREE_INDEX.CHARA_3:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "icon_favorite_4");					
					break;
				case CollectionTreeData.TREE_INDEX.CHARA_4:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "icon_favorite_5");					
					break;
				case CollectionTreeData.TREE_INDEX.CHARA_5:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "icon_favorite_6");					
					break;
				case CollectionTreeData.TREE_INDEX.CHARA_6:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (charaSpr, "icon_favorite_7");					
					break;
				}
				charaSpr.gameObject.SetActive (true);
			}
			tgtTrans.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();
			showLocked = true;
		}

		// Medal requirements and the reward texture are shown only when at least one rank,
		// love-level or drama lock was shown above.
		if (showLocked == false) {
			return;
		}

		//メダルがロックされている.
		if ((info_.lock_key_asset != null) && (info_.lock_key_asset.Count > 0)) {
			// medalCnt picks the medal slot in order, and userMedalIndex maps each key id to its
			// medalNum entry, 0 to 6 for characters and 7 to 9 for copper, silver and gold.
			int medalCnt = 0;
			int userMedalIndex = 0;
			foreach (AssetData.Asset asset in info_.lock_key_asset) {
				UISprite medalSpr = tgtTrans.SafeFind ("TgtMedalBaseSpr/MedalBase_" + medalCnt + "/MedalSpr_" + medalCnt).GetSafeComponent<UISprite> ();
				bool useMedal = true;
				// A key id that matches no case leaves the sprite unchanged and reuses the
				// previous userMedalIndex, which is 0 for the first medal.
				switch ((ItemData.TREE_KEY_ID)asset.assetId) {
				case ItemData.TREE_KEY_ID.CHARA_1:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_chr0");
					userMedalIndex = 0;
					if (m_userData.medalNum [0] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_2:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_chr1");
					userMedalIndex = 1;
					if (m_userData.medalNum [1] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_3:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_chr2");
					userMedalIndex = 2;
					if (m_userData.medalNum [2] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_4:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_chr3");
					userMedalIndex = 3;
					if (m_userData.medalNum [3] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_5:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_chr4");
					userMedalIndex = 4;
					if (m_userData.medalNum [4] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_6:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_chr5");
					userMedalIndex = 5;
					if (m_userData.medalNum [5] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_7:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_chr6");
					userMedalIndex = 6;
					if (m_userData.medalNum [6] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_1:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_meadl_copper");
					userMedalIndex = 7;
					if (m_userData.medalNum [7] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_2:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_medal_silver");
					userMedalIndex = 8;
					if (m_userData.medalNum [8] < asset.assetNum) {
						useMedal = false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_3:
					Singleton<DorviTra> .GetInstance ().ChangeSpriteNGUINoFit (medalSpr, "collectiontree_medal_gold");
					userMedalIndex = 9;
					if (m_userData.medalNum [9] < asset.assetNum) {
						useMedal = false;
					}
					break;
				}

				tgtTrans.SafeFind ("TgtMedalBaseSpr/MedalBase_" + medalCnt).gameObject.SetActive (true);
				string col = "[000000]";
				// The owned count turns red when short; owning 2 of 5 required gives
				// "[FF0000]2[000000]/5".
				if (asset.assetNum > m_userData.medalNum[userMedalIndex]) {
					col = "[FF0000]";
				}
				tgtTrans.SafeFind ("TgtMedalBaseSpr/MedalBase_" + medalCnt + "/MedalLabel_" + medalCnt).GetSafeComponent<UILabel> ().text = col + m_userData.medalNum [userMedalIndex] + "[000000]/" + asset.assetNum; 

				medalCnt++;
			}
		}

		if (info_.reward != null) {
			UITexture tex = tgtTrans.SafeFind ("RewardTex").GetSafeComponent<UITexture>();
            // The texture and the reward's icon asset name are handed to TextureAssetCallBack, and
            // the texture is then made visible.
            new TextureAssetCallBack(ref tex, info_.reward.IconAssetName);
			tex.gameObject.SetActive (true);
		}
	}
		
	/// <summary>
	/// ミニドラマ設定.
	/// </summary>
	private void SetShowMiniDrama(int id_)
	{
		CastTreeRewardController.ListInfo info = m_assetDataList[id_];

		// The asset name must parse as an integer and be a key in m_scriptDict; otherwise this
		// throws.
		int co_id = Int32.Parse (info.AssetData.asset_name);

		m_miniDramaBase.Setting(0, m_scriptDict[co_id], OnFinishedMiniDrama);
	}

	/// <summary>
	/// ミニドラマ終了時
	/// </summary>
	private void OnFinishedMiniDrama()
	{
		//ミニドラマ終了後に非表示にする.
		HideMiniDrama();
	}

	/// <summary>
	/// 演出画像表示ボタン押下.
	/// </summary>
	public void OnClickShowMiniDrama()
	{
		// The guard mask covers the screen during the fade, and OnFinishedFadeInShowTween removes
		// it.
		DispGuardMaskLayer(true, 0.003921569f);
		// The drama is set up before the fade starts, so its content is in place as it becomes
		// visible.
		SetShowMiniDrama (m_currentId);

		//演出画像を表示するのでフェード演出を行う.
		m_showTween.ResetToBeginning();
		m_showTween.from = 0f;
		m_showTween.to = 1f;
		// EventDelegate.Set replaces any handler already on onFinished, so only the fade-in
		// handler runs for this tween.
		EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeInShowTween);
		m_showTween.gameObject.SetActive(true);
		m_showTween.PlayForward();

	}

	/// <summary>
	/// 演出画像フェードイン終了時.
	/// </summary>
	private void OnFinishedFadeInShowTween()
	{
		// Clearing the handler keeps a later run of the shared tween from calling this method
		// again.
		m_showTween.onFinished.Clear();
		DispGuardMaskLayer(false, 0.5f);
	}

	/// <summary>
	/// 演出画像非表示.
	/// </summary>
	public void HideMiniDrama ()
	{
		DispGuardMaskLayer(true, 0.003921569f);
		//演出画像を非表示にするのでフェード演出を行う.
		m_showTween.ResetToBeginning();
		// The same tween is reused by swapping from and to and playing forward; the object stays
		// active after fading to 0.
		m_showTween.from = 1f;
		m_showTween.to = 0f;
		EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeOutShowTween);
		m_showTween.PlayForward();
	}

	/// <summary>
	/// 演出画像フェードアウト終了時.
	/// </summary>
	private void OnFinishedFadeOutShowTween()
	{
		// Clears the fade-out handler and removes the guard mask, so the list can be used again.
		m_showTween.onFinished.Clear();
		DispGuardMaskLayer(false, 0.5f);
	}
}
