/*
 * Drives the cast-tree collection menu: a main screen of tree frames and a list screen showing the
 * reward groups of one chosen tree. Awake reads the collection data, works out badge flags with
 * CheckBadge, unlocks one frame per character tree present in the data, then fades in. Picking a
 * frame runs PressOpenTreeList, which records the tree in static fields, cross-fades main out and
 * list in, and builds the group icons in SettingList; clicking an icon changes only the group and
 * refreshes through SettingListInfo. The static tree and group indices outlive the instance and
 * are passed on when a tree is opened. A pair of static helpers keeps a PlayerPrefs badge flag
 * based on how many collection cells are obtained across all trees.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/*==========================================================================================

        C A S T   T R E E   メ イ ン

==========================================================================================*/
public class CastTreeMenuBaseMain : SystemCtrlBase
{
	//----------------------------------------------
	//	Public 定数
	//----------------------------------------------
	public const string DCT_BADGE_SET_KEY = "dct_badge_set_key";	// バッジ表示用キー
    /// <summary>
    /// The set key holds 1 while the badge should show and 0 once cleared; the num key holds the
    /// obtained-cell count last seen by CheckBadgeDCTCollection, and a change in that count turns
    /// the flag back on.
    /// </summary>
    public const string DCT_BADGE_NUM_KEY = "dct_badge_num_key";    // バッジ表示を確認済みの個数(個数が変わったたらチェック)

    //----------------------------------------------
	//	Private 変数
	//----------------------------------------------
    private CastTreeMenuController m_controller;


	/// <summary>
	/// Tweens on the main and list panels; each transition reuses them by resetting and setting new
	/// from/to values, so only one fade per panel runs at a time.
	/// </summary>
	private TweenAlpha m_dispMain;
	private TweenAlpha m_dispList;

	/// <summary>
	/// Guards PressOpenTreeList and ReturnMainDisp so a second press during or after a transition
	/// is ignored.
	/// </summary>
	private MODE m_mode;

	/// <summary>
	/// Indexed directly by the numeric value of TREE_INDEX, so entry 0 is the main tree and entries
	/// 1 to 7 the cast trees.
	/// </summary>
	private List<CollectionTreeData>	m_colliectionTreeData;
	/// <summary>
	/// Static so the selected tree and group survive past this instance; read through TreeIdx and
	/// TreeGroupIdx and passed on in OnClickDecide.
	/// </summary>
	private static TREE_INDEX			m_treeIdx;
	private static int					m_treeGroupIdx;

	/// <summary>
	/// Icon clones made by SettingList; each object's name is its group key as text, which
	/// SettingListInfo parses back to move the selection marker.
	/// </summary>
	private List<GameObject> m_thumbnailList;
		
	private CastTreeUserData m_userData;

	private MiniTutorialCtrl m_miniTutorial;

	//　バッジ表示用
	private TREE_REWARD	m_rewardState;
	private int m_treeNum;
	/// <summary>
	/// Keyed by tree group id, filled by CheckBadge before anything reads it; Awake and SettingList
	/// both index it without checking for the key.
	/// </summary>
	Dictionary<CharacterData.ID, TREE_BADGE_INFO> m_treeBadgeInfoDict;

    /// <summary>
    /// Obtained and total counts per reward type for the selected group only, rebuilt from zero on
    /// every SettingList or SettingListInfo call.
    /// </summary>
    private class TREE_REWARD
    {
        public int seNum, seMax;
        public int snapshotNum, snapshotMax;
        public int littlestoryNum, littlestoryMax;
        public int jacketNum, jacketMax;
        public int otherNum, otherMax;
        public int dramaNum, dramaMax;
    }

	/// <summary>
	/// Used on two levels: the outer entry per tree has isBadge set if any group holds an obtained
	/// cell and fills groupBadgeDict; the inner entries per group use only isBadge.
	/// </summary>
	private class TREE_BADGE_INFO
	{
		public bool isBadge;
		public Dictionary<int, TREE_BADGE_INFO> groupBadgeDict;
	}

	//----------------------------------------------
	//	Public 列挙体
	//----------------------------------------------
	public enum MODE {
		/// <summary>
		/// MAIN means the tree frames are showing; LIST means the group list of one tree is
		/// showing.
		/// </summary>
		MAIN = 0,
		LIST = 1,
	}

    /// <summary>
    /// Button ids passed to PressOpenTreeList; MAIN is 8 here but maps to TREE_INDEX.MAIN, which is
    /// 0, while each CAST value maps to the TREE_INDEX of the same number.
    /// </summary>
    public enum LIST_TYPE {
        CAST_1  = 1,
        CAST_2  = 2,
        CAST_3  = 3,
        CAST_4  = 4,
        CAST_5  = 5,
        CAST_6  = 6,
		CAST_7  = 7,
		MAIN    = 8,
    }

	/// <summary>
	/// The numeric value is used as the list index into the collection data and cast to
	/// CharacterData.ID and CollectionTreeData.TREE_INDEX, so the three must keep matching numbers.
	/// </summary>
	public enum TREE_INDEX {
		MAIN	= 0,
		CAST_1  = 1,
		CAST_2  = 2,
		CAST_3  = 3,
		CAST_4  = 4,
		CAST_5  = 5,
		CAST_6  = 6,
		CAST_7  = 7,

	}

	public MODE Mode {
		get { return m_mode; }
	}

	/// <summary>
	/// Keeps its last value until a tree is opened again, so it reflects the most recent selection
	/// even after this menu is gone.
	/// </summary>
	public static TREE_INDEX TreeIdx {
		get { return m_treeIdx; }
	}

	public static int TreeGroupIdx {
		get { return m_treeGroupIdx; }
	}

	//----------------------------------------------
	//	Private/Protected
	//----------------------------------------------
	private void	Awake()
	{
		// Controller取得
		m_controller = this.Controller<CastTreeMenuController>();

		// TweenAlpha取得
		m_dispMain 	 = transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase")		   .GetSafeComponent<TweenAlpha>();
		m_dispList	 = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain")			   .GetSafeComponent<TweenAlpha>();
		m_miniTutorial = transform.SafeFind("MiniTutorial")									   .GetSafeComponent<MiniTutorialCtrl>();
		// Loaded once here; every later method reads this list rather than reloading it.
		m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();

		// Starts the main panel fading from 0 to 1 at once, while the screen-wide guard fade
		// started at the end of Awake runs over it.
		m_dispMain.ResetToBeginning();
		m_dispMain.from = 0.0f;
		m_dispMain.to = 1.0f;
		m_dispMain.PlayForward();
		m_dispMain.gameObject.SetActive(true);

		m_mode = MODE.MAIN;

		// 一度通して開放状態とそれぞれのバッジの状態をチェック 
		CheckBadge();

		// CheckBadge must already have run, since every case reads m_treeBadgeInfoDict for the
		// entry's group id.
		foreach (CollectionTreeData csv_data in m_colliectionTreeData)
		{
			if (csv_data == null) { continue; }

			switch (csv_data.group_id)
			{
				// The main tree frame is not unlocked here, only badged; each cast case below also
				// enables the frame's collider and hides its mask, so a cast frame stays locked if
				// its tree has no entry in the data.
				case CharacterData.ID.NONE: //メイン
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrameMain/Badge").gameObject.SetActive(true);
					}
					break;
				// Group ids not listed in this switch are skipped without touching any frame.
				case CharacterData.ID.MAIN_0: //キャラ1　　響也
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame1").GetComponent<BoxCollider>().enabled = true;
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame1/Mask").gameObject.SetActive(false);
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame1/Badge").gameObject.SetActive(true);
					}
					break;
				case CharacterData.ID.MAIN_1: //キャラ2　　伊織
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame2").GetComponent<BoxCollider>().enabled = true;
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame2/Mask").gameObject.SetActive(false);
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame2/Badge").gameObject.SetActive(true);
					}
					break;
				case CharacterData.ID.MAIN_2: //キャラ3　　蒼星
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame3").GetComponent<BoxCollider>().enabled = true;
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame3/Mask").gameObject.SetActive(false);
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame3/Badge").gameObject.SetActive(true);
					}
					break;
				case CharacterData.ID.MAIN_3: //キャラ4　　陽向
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame4").GetComponent<BoxCollider>().enabled = true;
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame4/Mask").gameObject.SetActive(false);
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame4/Badge").gameObject.SetActive(true);
					}
					break;
				case CharacterData.ID.MAIN_4: //キャラ5　　海斗
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame5").GetComponent<BoxCollider>().enabled = true;
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame5/Mask").gameObject.SetActive(false);
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame5/Badge").gameObject.SetActive(true);
					}
					break;
				case CharacterData.ID.MAIN_5: //キャラ6　　仁
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame6").GetComponent<BoxCollider>().enabled = true;
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame6/Mask").gameObject.SetActive(false);
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame6/Badge").gameObject.SetActive(true);
					}
					break;
                case CharacterData.ID.MAIN_6: //キャラ7　　昴
                    transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame7").GetComponent<BoxCollider>().enabled = true;
					transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame7/Mask").gameObject.SetActive(false);
					if (m_treeBadgeInfoDict[csv_data.group_id].isBadge)
					{
						transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame7/Badge").gameObject.SetActive(true);
					}
					break;

			}
		}


        // The texture stays disabled until OnFinishedLoadTexStoryFrame enables it when the asset
        // has loaded.
        UITexture storyFrame = transform.SafeFind("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrameMain/StoryFrameTex").GetSafeComponent<UITexture>();
        storyFrame.enabled = false;
        new TextureAssetCallBack(ref storyFrame, "collectiontree_button_img_main", OnFinishedLoadTexStoryFrame);

		// OnFinishedFadeIn runs once this 0.5 second white fade finishes, which is when the common
		// menu display and the tutorial start.
		BeginGuardFadeIn(0.5f, Color.white, OnFinishedFadeIn);
	}

    /// <summary>
    /// Enables the texture only after the load callback, so the frame is never drawn half-set.
    /// </summary>
    private void OnFinishedLoadTexStoryFrame(UITexture tex_)
    {
        tex_.enabled = true;
    }

/*
+-----------------------------------------------------------------------+
| バッジ表示をチェックする
+-----------------------------------------------------------------------+
*/
	private void CheckBadge()
	{
		// Holds what the player has obtained; every IsGet call below reads it.
		CastTreeUserData userData = new CastTreeUserData();
		userData.SetUserData(0);

		// Rebuilt from empty on every call, so stale badge flags never carry over.
		m_treeBadgeInfoDict = new Dictionary<CharacterData.ID, TREE_BADGE_INFO>();

		foreach (CollectionTreeData csv_data in m_colliectionTreeData)
		{
			// The entry is made before the null check; for a null entry it is discarded and
			// nothing is added for it.
			TREE_BADGE_INFO groupBadgeInfo = new TREE_BADGE_INFO();
			groupBadgeInfo.groupBadgeDict = new Dictionary<int, TREE_BADGE_INFO>();
			if (csv_data == null) { continue; }

			int groupIndex = 0;
			// Converts the group id into the index IsGet expects, clamping to 0 for non-positive
			// ids; an id of 3 gives index 2.
			if ((int)csv_data.group_id > 0){ groupIndex = (int)csv_data.group_id - 1; }

			foreach(int index in csv_data.folderTreeCellStateGroupHash.Keys)
			{
				// Group key 0 never sets a badge and gets no entry in groupBadgeDict.
				if (index == 0) { continue; }
				TREE_BADGE_INFO info = new TREE_BADGE_INFO();

				List<FolderTreeCellState> folderTreeCellStateList = csv_data.folderTreeCellStateGroupHash[index];
				foreach(FolderTreeCellState state in folderTreeCellStateList)
				{
					// A cell the player has obtained marks both this group and the whole tree.
					bool isGet = userData.IsGet(state, groupIndex);
					if (isGet)
					{
						info.isBadge = true;
						groupBadgeInfo.isBadge = true;
						// One obtained cell is enough for the group flag, so the rest of the group
						// is not checked.
						break;
					}
				}
				groupBadgeInfo.groupBadgeDict.Add(index, info);
			}

			// Dictionary.Add throws if two data entries share a group id, so group ids are
			// expected to be unique.
			m_treeBadgeInfoDict.Add(csv_data.group_id, groupBadgeInfo);
		}
	}

    /// <summary>
    /// Returns whether the collection badge should show: it counts every obtained cell across all
    /// trees (group key 0 excluded) and compares with the stored count. Stored 4 and now 5 stores
    /// 5, sets the flag and returns true; the next call with 5 returns the stored flag, which stays
    /// 1 until BadgeOffDCTCollection clears it.
    /// </summary>
    public static bool CheckBadgeDCTCollection()
    {
		List<CollectionTreeData> colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();

		// No data means no badge, and PlayerPrefs is left untouched.
		if (colliectionTreeData == null || colliectionTreeData.Count <= 0) { return false; }

		CastTreeUserData userData = new CastTreeUserData();
		userData.SetUserData(0);

		// Unlike CheckBadge this counts every obtained cell rather than stopping at the first one
		// per group.
		int getNumDctCnt = 0; // 現在の数
		foreach (CollectionTreeData csv_data in colliectionTreeData)
		{
			if (csv_data == null) { continue; }

			int groupIndex = 0;
			if ((int)csv_data.group_id > 0) { groupIndex = (int)csv_data.group_id - 1; }

			foreach (int index in csv_data.folderTreeCellStateGroupHash.Keys)
			{
				if (index == 0) { continue; }
				TREE_BADGE_INFO info = new TREE_BADGE_INFO();

				List<FolderTreeCellState> folderTreeCellStateList = csv_data.folderTreeCellStateGroupHash[index];
				foreach (FolderTreeCellState state in folderTreeCellStateList)
				{
					bool isGet = userData.IsGet(state, groupIndex);
					if (isGet)
					{
						getNumDctCnt++;
					}
				}
			}
		}

		// With nothing obtained it returns before reading or writing PlayerPrefs, so the stored
		// count keeps its old value.
		if (getNumDctCnt == 0){ return false; }


		int oldNumDctCnt = PlayerPrefs.GetInt(DCT_BADGE_NUM_KEY, 0); // 保存しているもの

		// Any difference, including a lower count, is treated as new content and turns the badge
		// on.
		if (getNumDctCnt != oldNumDctCnt)
		{
			// 保存
			PlayerPrefs.SetInt(DCT_BADGE_NUM_KEY , getNumDctCnt);
			PlayerPrefs.SetInt(DCT_BADGE_SET_KEY, 1);
			return true;
		}
		else
		{
			// 追記した場合表示のままにしておく
			int isBadge = PlayerPrefs.GetInt(DCT_BADGE_SET_KEY, 0);
			// The count is unchanged, so the flag saved earlier decides; a badge stays visible
			// until it is switched off.
			if (isBadge != 0)
			{
				return true;
			}
		}

		return false;
    }


	/// <summary>
	/// Clears only the flag; the stored count is kept, so the badge returns only when the obtained
	/// count changes.
	/// </summary>
	public static void BadgeOffDCTCollection()
    {
		PlayerPrefs.SetInt(DCT_BADGE_SET_KEY, 0);
    }

	/**
	 * フェードイン完了
	 */
	private void	 OnFinishedFadeIn()
	{
		// Runs once the guard fade-in from Awake ends.
		m_controller.StartMenuCommonDisp(true);


		// for MINI TUTORIAL
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.CAST_TREE))
		{
			// The tutorial opens automatically only when MiniTutorialCtrl reports it should;
			// OnClickHelp opens it with no check.
			m_miniTutorial.gameObject.SetActive(true);
		}
	}


	public void		 OnClickHelp()
	{
		m_miniTutorial.gameObject.SetActive(true);
	} 


	/**
	 * 項目選択ボタン押下
	 */
	private void	 PressOpenTreeList(int id_)
	{
		// Ignores selection while the list is showing, so a second press cannot restart the
		// transition.
		if (m_mode == MODE.LIST) { return; }

		// The header is hidden before the bounds check, so it is hidden even when the method
		// returns early below.
		m_controller.DispHeader(false);

		// An id outside LIST_TYPE matches no case and leaves m_treeIdx at its previous value.
		switch ((LIST_TYPE)id_)
		{
			// Each case sets the tree index, starts the thumbnail load and starts the top image
			// load with that image disabled until OnFinishedLoadTexImageTex runs.
			case LIST_TYPE.MAIN://main
				m_treeIdx = TREE_INDEX.MAIN;
                UITexture thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_main", null);

                UITexture image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "collectiontree_top_main", OnFinishedLoadTexImageTex);
				break;
            case LIST_TYPE.CAST_1:// cast0
                m_treeIdx = TREE_INDEX.CAST_1;
                thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_chr0", null);

                image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "select_chara_00", OnFinishedLoadTexImageTex);
				break;
            case LIST_TYPE.CAST_2:// cast1
                m_treeIdx = TREE_INDEX.CAST_2;
                thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_chr1", null);

                image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "select_chara_01", OnFinishedLoadTexImageTex);
				break;
            case LIST_TYPE.CAST_3:// cast2
                m_treeIdx = TREE_INDEX.CAST_3;
                thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_chr2", null);

                image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "select_chara_02", OnFinishedLoadTexImageTex);
				break;
            case LIST_TYPE.CAST_4:// cast3
                m_treeIdx = TREE_INDEX.CAST_4;
                thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_chr3", null);

                image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "select_chara_03", OnFinishedLoadTexImageTex);
				break;
            case LIST_TYPE.CAST_5:// cast4
                m_treeIdx = TREE_INDEX.CAST_5;

                thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_chr4", null);


                image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "select_chara_04", OnFinishedLoadTexImageTex);
				break;
            case LIST_TYPE.CAST_6:// cast5
                m_treeIdx = TREE_INDEX.CAST_6;
                thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_chr5", null);

                image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "select_chara_05", OnFinishedLoadTexImageTex);
				break;
            case LIST_TYPE.CAST_7:// cast6
                m_treeIdx = TREE_INDEX.CAST_7;
                thumbnail = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/Snap").GetSafeComponent<UITexture>();
                new TextureAssetCallBack(ref thumbnail, "collectiontree_thumbnail_chr6", null);

                image = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/BackUI/ImageTex").GetSafeComponent<UITexture>();
                image.enabled = false;
                new TextureAssetCallBack(ref image, "select_chara_06", OnFinishedLoadTexImageTex);
                break;
		}

		// Each newly opened tree starts at group key 1, so SettingList looks up that key and marks
		// its icon as selected.
		m_treeGroupIdx = 1;

		// The guard rejects any index equal to or above Count, so SettingList never indexes past
		// the end; for example Count 3 with index 3.
		if (m_colliectionTreeData.Count <= (int)m_treeIdx)
		{
			return;
		}

		// Masks input for the cross-fade; OnFinishedFadeInList removes the mask when the list fade
		// ends.
		DispGuardMaskLayer(true, 0.003921569f, null);

		// 表示切り替え
		m_mode = MODE.LIST;

		// Main表示を終了
		m_dispMain.ResetToBeginning();
		// EventDelegate.Set replaces any earlier handler, so only OnFinishedFadeOutMain runs when
		// this fade ends and deactivates the main panel.
		m_dispMain.from = 1.0f;
		m_dispMain.to = 0.003921569f;
		EventDelegate.Set(m_dispMain.onFinished, OnFinishedFadeOutMain);
		m_dispMain.PlayForward();

		// The list is filled before its fade-in starts, so it appears with the new tree's
		// contents.
		SettingList();
		
		// List表示を開始
		m_dispList.ResetToBeginning();
		m_dispList.from = 0.003921569f;
		m_dispList.to = 1.0f;
		EventDelegate.Set(m_dispList.onFinished, OnFinishedFadeInList);
		m_dispList.PlayForward();
		m_dispList.gameObject.SetActive(true);
	}

    /// <summary>
    /// Same pattern as OnFinishedLoadTexStoryFrame: the image is shown only once its texture has
    /// loaded.
    /// </summary>
    private void OnFinishedLoadTexImageTex(UITexture tex_)
    {
        tex_.enabled = true;
    }

	/**
	 * 設定開始
	 */
	private void	 SettingList()
	{
		// Counts every group key of the tree, key 0 included.
		m_treeNum = m_colliectionTreeData[(int)m_treeIdx].folderTreeCellStateGroupHash.Count;

		CollectionTreeData	collectionTreeData = m_colliectionTreeData[(int)m_treeIdx];
		List<FolderTreeCellState> folderTreeCellStateList = collectionTreeData.folderTreeCellStateGroupHash[m_treeGroupIdx];
		m_rewardState = new TREE_REWARD();


		// Reward types 1, 2, 3, 4, 5 and 8 are tallied; cells with no reward or another type count
		// toward no total. A cell counts as obtained when its reward has user_data, so three
		// type-2 cells with one such reward give "1/3".
		foreach (FolderTreeCellState state_ in folderTreeCellStateList)
		{
			if (state_.reward == null) { continue; }
			switch (state_.reward.type)
			{
				case 1: 
					m_rewardState.seMax++;
					if (state_.reward.user_data != null) { m_rewardState.seNum++; }
					break;
				case 2:
					m_rewardState.snapshotMax++;
					if (state_.reward.user_data != null) { m_rewardState.snapshotNum++; }
					break;
				case 3:
					m_rewardState.littlestoryMax++;
					if (state_.reward.user_data != null) { m_rewardState.littlestoryNum++; }
					break;
				case 4:
					m_rewardState.jacketMax++;
					if (state_.reward.user_data != null) { m_rewardState.jacketNum++; }
					break;
				case 5:
					m_rewardState.otherMax++;
					if (state_.reward.user_data != null) { m_rewardState.otherNum++; }
					break;
				case 8:
					m_rewardState.dramaMax++;
					if (state_.reward.user_data != null) { m_rewardState.dramaNum++; }
					break;
			}
		}

		// Each sprite name is fixed to one reward type by the scene layout, not by the number in
		// its name.
		Transform CollectionBase = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/CollectionBase");
        CollectionBase.SafeFind("Reward2Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.seNum + "/" + m_rewardState.seMax;
        CollectionBase.SafeFind("Reward1Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.snapshotNum + "/" + m_rewardState.snapshotMax;
        CollectionBase.SafeFind("Reward3Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.littlestoryNum + "/" + m_rewardState.littlestoryMax;
        CollectionBase.SafeFind("Reward0Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.jacketNum + "/" + m_rewardState.jacketMax;
        CollectionBase.SafeFind("Reward5Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.dramaNum + "/" + m_rewardState.dramaMax;
        CollectionBase.SafeFind("Reward4Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.otherNum + "/" + m_rewardState.otherMax;

		string title = string.Empty;

		// Chooses the title by casting to CollectionTreeData.TREE_INDEX, which depends on both
		// enums sharing numeric values; an unmatched value leaves the title empty.
		switch ((CollectionTreeData.TREE_INDEX)m_treeIdx)
		{
			case CollectionTreeData.TREE_INDEX.MAIN: // メイン
				title = "主要Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_0: // キャラ1　響也
				title = "響也Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_1: // キャラ2　伊織
				title = "伊織Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_2: // キャラ3　蒼星
				title = "蒼星Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_3: // キャラ4　陽向
				title = "陽向Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_4: // キャラ5　海斗
				title = "海斗Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_5: // キャラ6　仁
				title = "仁Collection";
				break;

			case CollectionTreeData.TREE_INDEX.CHARA_6: // キャラ7　昴
				title = "昴Collection";
				break;
		}

		Transform EpInfoFrame = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame");
		EpInfoFrame.SafeFind("NoLabel").GetSafeComponent<UILabel>()   .text = "No." + m_treeGroupIdx;
		EpInfoFrame.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = title;

		Transform EpIconFrameList = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/IconListFrame/IconListBase/EpIconFrame");

		// Clones from the previous opening are destroyed before new ones are made, so icons never
		// pile up.
		if (m_thumbnailList != null)
		{
			foreach (GameObject item in m_thumbnailList)
			{
				Destroy(item);
			}
		}

		int listCount = 0;
		GameObject itemTemplate = EpIconFrameList.gameObject;
		m_thumbnailList = new List<GameObject>();

		// One icon per group key, in the dictionary's enumeration order, including key 0.
		foreach(int key in collectionTreeData.folderTreeCellStateGroupHash.Keys)
		{
			GameObject item = (GameObject)Instantiate(itemTemplate);
			item.transform.parent = itemTemplate.transform.parent;
			// Icons are laid out in a row 140 units apart on x: the third icon sits at 280.
			item.transform.localPosition = new Vector3(listCount * 140.0f, 0.0f, 0.0f);
			item.transform.localScale = itemTemplate.transform.localScale;
			// The label shows the icon's position in the row, not its group key.
			item.transform.SafeFind("Label").GetSafeComponent<UILabel>().text = "No." + (listCount + 1);
			// Storing the key as the name lets SettingListInfo map an icon back to its group
			// without another lookup table.
			item.name = ((int)key).ToString();
			// The button carries the group key, the same value OnClickTreeIconID takes as its
			// argument.
			item.transform.GetSafeComponent<BtnMessageOnClickID>().ID = (int)key;
			if (m_treeGroupIdx == (int)key)
			{
				item.transform.SafeFind("Select").gameObject.SetActive(true);
			}

            item.SetActive(true);

			// バッジを表示する
			if (m_treeBadgeInfoDict[(CharacterData.ID)m_treeIdx].groupBadgeDict[(int)key].isBadge)
			{
				// Reads the badge table by casting the tree index to CharacterData.ID, so the tree
				// index must equal the group id used when CheckBadge filled it.
				item.transform.SafeFind("Badge").gameObject.SetActive(true);
			}

			m_thumbnailList.Add(item);
			listCount++;
		}

		// Both are set together on each opening so the scroll panel shows the same region
		// regardless of where it was left.
		itemTemplate.transform.parent.localPosition = new Vector3(-303.0f, 15.0f, 0.0f);
		itemTemplate.transform.parent.GetSafeComponent<UIPanel>().clipOffset = new Vector2(303.0f, 0.0f);
	}

	/**
	 * 設定開始
	 */
	private void	 SettingListInfo()
	{
		// Repeats SettingList's tally and title for the newly chosen group but keeps the icons;
		// m_thumbnailList must already be built by SettingList.
		CollectionTreeData	collectionTreeData = m_colliectionTreeData[(int)m_treeIdx];
		List<FolderTreeCellState> folderTreeCellStateList = collectionTreeData.folderTreeCellStateGroupHash[m_treeGroupIdx];
		m_rewardState = new TREE_REWARD();


		foreach (FolderTreeCellState state_ in folderTreeCellStateList)
		{
			if (state_.reward == null) { continue; }
			switch (state_.reward.type)
			{
				case 1:
					m_rewardState.seMax++;
					if (state_.reward.user_data != null) { m_rewardState.seNum++; }
					break;
				case 2:
					m_rewardState.snapshotMax++;
					if (state_.reward.user_data != null) { m_rewardState.snapshotNum++; }
					break;
				case 3:
					m_rewardState.littlestoryMax++;
					if (state_.reward.user_data != null) { m_rewardState.littlestoryNum++; }
					break;
				case 4:
					m_rewardState.jacketMax++;
					if (state_.reward.user_data != null) { m_rewardState.jacketNum++; }
					break;
				case 5:
					m_rewardState.otherMax++;
					if (state_.reward.user_data != null) { m_rewardState.otherNum++; }
					break;
				case 8:
					m_rewardState.dramaMax++;
					if (state_.reward.user_data != null) { m_rewardState.dramaNum++; }
					break;
			}
		}

		Transform CollectionBase = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame/CollectionBase");
        CollectionBase.SafeFind("Reward2Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.seNum + "/" + m_rewardState.seMax;
        CollectionBase.SafeFind("Reward1Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.snapshotNum + "/" + m_rewardState.snapshotMax;
        CollectionBase.SafeFind("Reward3Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.littlestoryNum + "/" + m_rewardState.littlestoryMax;
        CollectionBase.SafeFind("Reward0Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.jacketNum + "/" + m_rewardState.jacketMax;
        CollectionBase.SafeFind("Reward5Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.dramaNum + "/" + m_rewardState.dramaMax;
        CollectionBase.SafeFind("Reward4Spr/NumLabel").GetSafeComponent<UILabel>().text = string.Empty + m_rewardState.otherNum + "/" + m_rewardState.otherMax;


		string title = string.Empty;
		switch ((CollectionTreeData.TREE_INDEX) m_treeIdx)
		{
			case CollectionTreeData.TREE_INDEX.MAIN://メイン
				title = "主要Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_0://キャラ1　　響也
				title = "響也Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_1://キャラ2　　伊織
				title = "伊織Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_2://キャラ3　　蒼星
				title = "蒼星Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_3://キャラ4　　陽向
				title = "陽向Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_4://キャラ5　　海斗
				title = "海斗Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_5: //キャラ6　　仁
				title = "仁Collection";
				break;
			case CollectionTreeData.TREE_INDEX.CHARA_6: // キャラ7　昴
				title = "昴Collection";
				break;
		}

		Transform EpInfoFrame = transform.SafeFind("StoryMainPanel/StoryMain/EpSelectMain/EpSelectBase/EpInfoFrame");
		EpInfoFrame.SafeFind("NoLabel").GetSafeComponent<UILabel>().text    = "No." + m_treeGroupIdx;
		EpInfoFrame.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = title;
		// Only the icon whose parsed name matches the chosen group keeps its marker; every other
		// marker is switched off.
		foreach (GameObject item in m_thumbnailList)
		{
			// int.Parse depends on the names written by SettingList, which are always the integer
			// keys.
			int i = int.Parse(item.name);
			if (m_treeGroupIdx == i)
			{
				item.transform.SafeFind("Select").gameObject.SetActive(true);
			}
			else
			{
				item.transform.SafeFind("Select").gameObject.SetActive(false);
			}
		}
	}

	/**
	 * メインフェードアウト完了
	 */
	private void	 OnFinishedFadeOutMain()
	{
		// The main panel is hidden only once it has faded out, and its handler is cleared so a
		// later fade does not run it again.
		m_dispMain.gameObject.SetActive(false);
		m_dispMain.onFinished.Clear();
	}

	/**
	 * リストフェードイン完了
	 */
	private void	 OnFinishedFadeInList()
	{
		// Clearing here stops this handler from firing when the list tween is reused to fade out.
		m_dispList.onFinished.Clear();
		DispGuardMaskLayer(false, 0.5f, null);
	}

	/**
	 * 一覧メインに戻る
	 */
	public void		ReturnMainDisp()
    {
        // Ignored on the main screen, so the mode and the fades cannot be replayed.
        if (m_mode == MODE.MAIN)
        {
            return;
        }
		// The mask stays up until OnFinishedFadeInMain, which turns it off once the main panel is
		// fully visible.
		DispGuardMaskLayer(true, 0.003921569f, null);
		m_controller.DispHeader(true);

		m_mode = MODE.MAIN;

		// Main表示を開始
		m_dispMain.ResetToBeginning();
		m_dispMain.from = 0.003921569f;
		m_dispMain.to = 1.0f;
		EventDelegate.Set(m_dispMain.onFinished, OnFinishedFadeInMain);
		m_dispMain.PlayForward();
		m_dispMain.gameObject.SetActive(true);

		// The list fades out while the main panel fades in, and is deactivated by
		// OnFinishedFadeOutList.
		m_dispList.ResetToBeginning();
		m_dispList.from = 1.0f;
		m_dispList.to = 0.003921569f;
		EventDelegate.Set(m_dispList.onFinished, OnFinishedFadeOutList);
		m_dispList.PlayForward();
	}

	/**
	 * メインフェードイン完了
	 */
	private void	 OnFinishedFadeInMain()
	{
		m_dispMain.onFinished.Clear();
		DispGuardMaskLayer(false, 0.5f, null);
	}

	/**
	 * リストフェードアウト完了
	 */
	private void	 OnFinishedFadeOutList()
	{
		// Mirrors OnFinishedFadeOutMain for the list panel.
		m_dispList.gameObject.SetActive(false);
		m_dispList.onFinished.Clear();
	}
	
	private void	 OnClickTreeIconID(int id_)
	{
		// Only the group changes; the tree index and the icon set remain as SettingList left them.
		m_treeGroupIdx = id_;
		SettingListInfo();
	}

	public void		 OnClickDecide()
	{
		// Hands the current tree and group on before the cast-tree level loads.
		CastTreeBaseMain.SetSettingTreeInfo((int)m_treeIdx, m_treeGroupIdx);
		m_controller.LoadLevelCastTree();
	}

	public void		 OnClickAlbum()
	{
		// Leaves for the album level without changing the stored tree or group.
		m_controller.LoadLevelAlbum();
	}
}
