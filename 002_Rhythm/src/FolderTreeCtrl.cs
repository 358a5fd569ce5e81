using UnityEngine;
using System.Collections.Generic;

/* 概要	ツリーBaseのコントローラ 	*/
public class FolderTreeCtrl : SystemCtrlBase
{
	/// <summary>
	/// Root of the footer detail area; SetFooterInfo finds every label, icon and medal slot under
	/// it by fixed child paths and looks up DecideBtn in its parent.
	/// </summary>
	public Transform footerBase;
	/// <summary>
	/// Only its localScale.x is read, to convert world positions into UI units for the scroll area
	/// and the panel tween.
	/// </summary>
	public Transform UIRoot;
	/// <summary>
	/// Horizontal grid step: a data child opened to the right sits cellW from its base and a
	/// connect child cellW/4 (40 when cellW is 160). It is also the width of each cell's rectangle
	/// in the scroll bounds.
	/// </summary>
	public float cellW = 160.0f;
	/// <summary>
	/// Vertical grid step: UP and DOWN children sit cellH above or below their base. The start cell
	/// is placed at y = -cellH*(index-1), so with the default 196 an index of 3 gives y = -392.
	/// </summary>
	public float cellH = 196.0f;

	// コントローラ
	private CastTreeController			m_controller;
	/// <summary>
	/// Supplies the user data, answers IsLastGetRewardCell and receives LastGetRewardCellPos from
	/// SetCellInfo.
	/// </summary>
	private CastTreeBaseMain			m_baseMain;
	/// <summary>
	/// Player values (level, LoveLv, drama counts, medalNum) that every unlock threshold is
	/// compared against.
	/// </summary>
	private CastTreeUserData			m_userData;
	/// <summary>
	/// Callback passed to SettingAll. It is run once, from OnFinishedCreateCell, when no queued
	/// cell is left to expand, and is then set to null so it cannot fire twice.
	/// </summary>
	private EventDelegate.Callback		m_listMakeCallback;

	/// <summary>
	/// Panel whose clipOffset is moved opposite to the tweened position in UpdateMovePanelCamera.
	/// </summary>
	private UIPanel						m_panel;
	// オフセット位置
	private Transform					m_offsetBase;
	// 背面描画Cell
	private FolderTreeCellBaseMain		m_cellBase;
	// 背面描画コネクト
	private FolderTreeCellBaseMain		m_connectBase;
	// 背面レイヤー
	private	Transform					m_backLayer;
	// 始点セル
	private FolderTreeCellBaseMain		m_startCell;

	// 情報リスト
	private	List<FolderTreeCellState> 	m_list;

	// 作成対象リスト
	private	List<FolderTreeCellState> 	m_targetList;
	/// <summary>
	/// Index into m_targetList of the child currently being created. It is set to 0 whenever
	/// m_targetList is replaced and is advanced by one in each finish callback.
	/// </summary>
	private int							m_createIdx = 0;

	// セルメインHash
	private HashGeneric					m_cellMainHash		= new HashGeneric();

	/// <summary>
	/// Cell whose children are currently expanded. Tapping its open button again collapses that row
	/// instead of expanding it.
	/// </summary>
	private FolderTreeCellBaseMain		m_currentBase;
	/// <summary>
	/// Cells created under m_currentBase during the current expansion. A collapse destroys exactly
	/// these cells.
	/// </summary>
	private List<FolderTreeCellBaseMain>m_currentList		= new List<FolderTreeCellBaseMain>();


	// スクロールエリアテクスチャ
	private UITexture					m_scrollAreaTex;
	/// <summary>
	/// Bounds of all cells in OffsetBase-local UI units. RenewPosAreaCore only ever widens it, so
	/// the bounds are reset by assigning a new instance.
	/// </summary>
	private PosArea						m_posArea			= new PosArea();

	/// <summary>
	/// Transform the panel tween centres on. SettingCore and a collapse clear it, and
	/// OnFinishedCellOpenH sets it to the newest horizontally opened cell.
	/// </summary>
	private Transform					m_cameraTarget;

	// カメラ移動用Tween
	private TweenParam					m_cameraTween;

	/// <summary>
	/// Scale cached in SettingCore and used to divide world positions into UI units.
	/// </summary>
	private	float						m_uiRootScale;

	/// <summary>
	/// True only after SettingAll. Cell creators then queue data cells in m_checkHash and pass the
	/// flag to each cell's Init.
	/// </summary>
	private bool						m_isAllSetting		= false;
	/// <summary>
	/// Allocated only by SettingAll. Holds created cells keyed by object name that still have to be
	/// checked for children to expand.
	/// </summary>
	private	HashGeneric					m_checkHash;		// Open更新チェック用リスト

	/// <summary>
	/// Keyed by state title. CreateCell skips any title already present, so a state reachable from
	/// several parents is built only once.
	/// </summary>
	private HashGeneric					m_createCellHash	= new HashGeneric();

	/// <summary>
	/// Object name of the cell that currently shows the cursor, used to hide that cursor when
	/// another cell is tapped.
	/// </summary>
	private string						m_prevSelectName	= null;
	private List<GameObject>			m_disableLineList	= new List<GameObject>();

	//フッター表示中のセル情報
	[HideInInspector]
	public FolderTreeCellState footerDispCellState;	

	//=================================================================
	/**	ツリー初期設定を行う						*/
	//=================================================================
	public void SettingCore( List<FolderTreeCellState> stateList_ )
	{
		// The first element is treated as the tree root and is read without a check, so the list
		// must not be empty.
		m_list				= stateList_;

		m_controller		= Controller<CastTreeController>();
		m_baseMain			= SceneMainComponent<CastTreeBaseMain>();

		m_userData			= m_baseMain.m_userData;

		// These child paths are fixed in the prefab. CellBase and ConnectBase are templates that
		// are cloned for every data cell and connect cell.
		m_panel				= transform.GetSafeComponent<UIPanel>();
		m_offsetBase		= transform.SafeFind("OffsetBase");
		m_backLayer			= m_offsetBase.SafeFind("BackLayer");
		m_cellBase			= m_backLayer.SafeFind("CellBase").GetSafeComponent<FolderTreeCellBaseMain>();
		m_connectBase		= m_backLayer.SafeFind("ConnectBase").GetSafeComponent<FolderTreeCellBaseMain>();
		m_scrollAreaTex		= m_offsetBase.SafeFind( "ScrollAreaTex" ).GetSafeComponent<UITexture>();
		
		// Per-tree state is rebuilt here so that calling again starts a fresh tree. m_isAllSetting
		// and m_checkHash are not touched because Setting and SettingAll set them before calling.
		m_cellMainHash		= new HashGeneric();

		m_currentBase		= null;
		m_currentList		= new List<FolderTreeCellBaseMain>();

		m_posArea			= new PosArea();
		m_cameraTween		= transform.GetSafeComponent<TweenParam>();
		m_createCellHash	= new HashGeneric();

		m_prevSelectName	= null;
		m_disableLineList	= new List<GameObject>();

		// UIRootのlocalScaleを先に取得しておく
		m_uiRootScale		= UIRoot.transform.localScale.x;

		// 始点セルは最初に作っておく
		GameObject startObj	= Object.Instantiate( m_cellBase.gameObject ) as GameObject;
		startObj.transform.parent		= m_backLayer;
		// For example, with cellH 196 and a first-state index of 1 the start cell sits at y = 0,
		// and with index 2 it sits at y = -196.
		startObj.transform.localPosition= new Vector3(0.0f, (-cellH)*(m_list[0].index-1), 0.0f);
		startObj.transform.localScale	= Vector3.one;
		// Names take the form "<count>_<title>"; the hash was just emptied, so the start cell
		// becomes "0_<title>". These names are the keys of m_cellMainHash, and the tap handlers
		// find a cell by its button parent's name.
		startObj.name					= m_cellMainHash.Count.ToString() + "_" + m_list[0].title;

		startObj.SetActive(true);

		m_startCell								 = startObj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		// The clientData must exist before SetCellInfo runs, because SetCellInfo writes isOpen,
		// isClear and isRewardGet into it and calls its cellBaseMain.
		m_list[0].clientData					 = new FolderTreeCellState.ClientData( m_startCell );
		m_cellMainHash.Add(startObj.name, m_startCell);
		m_startCell.InitStartCell( m_list[0] );

		m_currentList.Add( m_startCell );

		// In all-setting mode the root is queued like any other cell. It is taken out again below
		// when it has children, because those children are expanded right away.
		if( m_isAllSetting )
		{
			m_checkHash.Add( startObj.name, m_startCell );
		}


		// 移動対象をリセット
		m_cameraTarget				= null;

		// セルの情報を更新
		SetCellInfo( startObj, m_list[0] );


		// フッター情報を更新
		SetFooterInfo( m_list[0] );

		// A root without children triggers no expansion, so no guard mask is shown and no finish
		// callback runs. The SettingAll callback therefore never fires on this path.
		if( stateList_[0].childList.Count > 0 )
		{
			if( m_checkHash != null )
			{
				m_checkHash.Remove( startObj.name );
			}
			// The mask blocks input while the creation chain runs. OnFinishedCreateCell hides it
			// once m_createIdx passes the end of the list and nothing more is queued.
			DispGuardMaskLayer( true, 0.003921569f , "OpenGuardMask");
			m_createIdx					= 0;
			m_targetList				= stateList_[0].childList;
			// The chain starts at index 0 of the root's children. Each created cell calls
			// OnFinishedCreateCell when it is done, and that call creates the next child.
			CreateCell( m_startCell.transform, m_startCell, stateList_[0].childList, true );
		}
	}
	public void SettingAll( List<FolderTreeCellState> stateList_, EventDelegate.Callback cb_ )
	{
		// The flag must be set before SettingCore so that every cell it creates is queued in
		// m_checkHash for later expansion.
		m_isAllSetting		= true;
		m_listMakeCallback	= cb_;
		m_checkHash			= new HashGeneric();

		// In this mode the callback fires from OnFinishedCreateCell only after CheckNextCreate
		// finds no queued cell left with children.
		SettingCore( stateList_ );

	}
	//--------------------------------------
	/**	通常設定 */
	//--------------------------------------
	public void Setting( List<FolderTreeCellState> stateList_ )
	{
		// Without the flag nothing is queued, so only the root's direct children are created.
		m_isAllSetting		= false;

		SettingCore( stateList_ );
	}

	//=================================================================
	/**	スクロールエリアを更新する							*/
	//=================================================================
	private void RenewPosArea( Vector3 targetPos_, Vector3 centerPos_ )
	{
		// The bounds are widened with the cell first. The scroll texture is then centred on
		// centerPos_, converted into OffsetBase-local units in the same way.
		RenewPosAreaCore( targetPos_ );

		// Dividing by the UI root scale turns a world position into UI units, and subtracting
		// OffsetBase's scaled position makes it relative to OffsetBase.
		centerPos_		/= m_uiRootScale;
		centerPos_		-= m_offsetBase.transform.position / m_uiRootScale;

		m_scrollAreaTex.transform.localPosition = centerPos_;
	}
	private void RenewPosAreaCore( Vector3 targetPos_ )
	{
		targetPos_		/= m_uiRootScale;
		targetPos_		-= m_offsetBase.transform.position / m_uiRootScale;

		// This is the cell's rectangle around its centre. A cell at (320, 0) with sizes 160 by 196
		// gives left 240, right 400, top 98 and bottom -98.
		float			left	= targetPos_.x - cellW/2.0f;
		float			right	= targetPos_.x + cellW/2.0f;
		float			top		= targetPos_.y + cellH/2.0f;
		float			bottom	= targetPos_.y - cellH/2.0f;
		// Each edge only moves outward. PosArea starts at zero on every side, so the area always
		// contains the OffsetBase origin.
		if( m_posArea.left > left )		m_posArea.left		= left;
		if( m_posArea.right < right )	m_posArea.right		= right;
		if( m_posArea.top < top )		m_posArea.top		= top;
		if( m_posArea.bottom > bottom )	m_posArea.bottom	= bottom;

		// For example, left -80 and right 400 give a width of 480, which becomes 800 after the
		// cellW*2 margin below. The int cast truncates any fraction.
		m_scrollAreaTex.width	= (int)Mathf.Abs(m_posArea.right - m_posArea.left);
		m_scrollAreaTex.height	= (int)Mathf.Abs(m_posArea.top - m_posArea.bottom);
		
		// 見切れ防止のため、周りをセルサイズ分拡張
		m_scrollAreaTex.width	+= (int)(cellW*2.0f);
		m_scrollAreaTex.height	+= (int)(cellH*2.0f);
	}

	//=================================================================
	/**	情報からCellの情報を設定する							*/
	//=================================================================
	private void SetCellInfo( GameObject obj_, FolderTreeCellState info_ )
	{
		// Every optional indicator is first reset so that a refreshed cell keeps nothing from an
		// earlier pass. Each condition flag starts true and is cleared only by a failed
		// comparison, so an absent condition counts as met.
		bool	isSetLockConditions = false;	// 解放条件情報が存在するかどうか
		bool	isSetAchievCond1	= true;		// 実績条件1はクリア状態か
		bool	isSetAchievCond2	= true;		// 実績条件2はクリア状態か
		bool	isSetAchievCond3	= true;		// 実績条件3はクリア状態か

		// RankTgtSprを非表示かつ値もリセット
		obj_.transform.SafeFind("CellBtnBase/CellBgSpr/RankTgtSpr").gameObject.SetActive( false );

		// 初次登台/演員条件表示
		obj_.transform.SafeFind("CellBtnBase/CellBgSpr/DramaTgtSpr").gameObject.SetActive( false );

		// 兵書鍵を表示していない、または、ロックアイコンを表示したままの場合がある為、その対応
		obj_.transform.SafeFind("CellBtnBase/CellBgSpr/LockIconSpr").gameObject.SetActive( true );
		// The sprite is re-enabled here because the branch further down that handles "conditions
		// met but no parent reward" disables it rather than deactivating the object.
		obj_.transform.SafeFind("CellBtnBase/CellBgSpr/LockIconSpr").GetSafeComponent<UISprite>().enabled    = true;

		// The three medal slots are hidden. The key loop below reactivates one slot per key, in
		// order.
		for( int i = 0; i < 3; i ++ )
		{
			obj_.transform.SafeFind("CellBtnBase/CellBgSpr/MedalBase/MedalSpr_"+i).gameObject.SetActive( false );
		}
		
		// セル演出を非表示
		obj_.transform.SafeFind("CellBtnBase/CellBgSpr/GetEffectSpr").gameObject.SetActive( false );

		// 報酬表示を非表示
		obj_.transform.SafeFind("CellBtnBase/CellBgSpr/RewardTex").gameObject.SetActive( false );

		// アニメ表示を非表示
		obj_.transform.SafeFind("CellBtnBase/CellBgSpr/CharaSpr").gameObject.SetActive( false );

		// ひとまず、解放条件の値をボタンに設定
		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL )
		{
			// RankTgtSprを表示
			obj_.transform.SafeFind("CellBtnBase/CellBgSpr/RankTgtSpr").gameObject.SetActive( true );

			// 必要レベルと同時に、今のレベルとの大小も検証
			obj_.transform.SafeFind("CellBtnBase/CellBgSpr/RankTgtSpr/RankTgtLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();

			// 今レベル未満の場合、失敗にしておく
			if( m_userData.level < info_.lock_value )
			{
				// For example, player level 12 against lock_value 15 clears the flag, so the cell
				// stays locked.
				isSetAchievCond1 = false;
			}

			isSetLockConditions = true;
		}
		// lock_type holds a single value, so at most one of the LEVEL and LOVELY_LEVEL blocks runs
		// even though both are plain ifs.
		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL )
		{
			// LoveLvTgtSprを表示
			obj_.transform.SafeFind("CellBtnBase/CellBgSpr/LoveLvTgtSpr").gameObject.SetActive( true );

			// 必要好感度と同時に、今の好感度との大小も検証
			obj_.transform.SafeFind("CellBtnBase/CellBgSpr/LoveLvTgtSpr/LoveLvTgtLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();

			// 今の好感度未満の場合、失敗にしておく
			if( m_userData.LoveLv < info_.lock_value )
			{
				isSetAchievCond2 = false;
			}

			isSetLockConditions = true;
		}

		// 初次登台/必要演員数の値をボタンに設定
		if( info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE )
		{
			// DramaTgtSprを表示
			obj_.transform.SafeFind("CellBtnBase/CellBgSpr/DramaTgtSpr").gameObject.SetActive( true );

			// The drama type decides which counter is compared: the newbie count for NEWBIE and
			// the cast count for CAST.
			if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE )
			{
				// 今の初次登台数との大小を検証
				if( m_userData.DramaNewbieNum < info_.lock_drama_value )
				{
					isSetAchievCond3 = false;
				}
			}
			else if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST )
			{
				// 今の演員数との大小を検証
				if( m_userData.DramaCharaCastNum < info_.lock_drama_value )
				{
					isSetAchievCond3 = false;
				}
			}

			isSetLockConditions = true;
		}

		// すでに報酬を獲得しているかどうか
		if( info_.reward.user_data != null )
		{
			// A non-null user_data on the reward is taken to mean the reward has already been
			// obtained.
			info_.clientData.isRewardGet = true;
		}

		// 条件がすべて/条件がなければ解放状態
		if( isSetAchievCond1 && isSetAchievCond2 && isSetAchievCond3 )
		{
			// すでに報酬を獲得しているか、先行報酬データがない、先行報酬データをすべて獲得済みたら解放
			bool isOpen		= false;
			// Meeting the thresholds is not enough to open a cell. It also needs no parents, or at
			// least one parent whose reward has been obtained, because the loop stops at the first
			// such parent.
			if( info_.parentDataList == null || info_.parentDataList.Count <= 0 )
			{
				isOpen		= true;
			}
			else
			{
				foreach( FolderTreeCellState parentData in info_.parentDataList )
				{
					if( parentData.reward.user_data != null )
					{
						isOpen		= true;
						break;
					}
				}
			}

			// Open cells lose the lock icon object and get isOpen set. Cells that meet the
			// thresholds but have no obtained parent keep the object active with only its sprite
			// disabled, so isOpen stays false.
			if( isOpen )
			{
				// ロックアイコンを非表示
				obj_.transform.SafeFind("CellBtnBase/CellBgSpr/LockIconSpr").gameObject.SetActive( false );
				info_.clientData.isOpen = true;
			}
			else
			{
				// ロックアイコンを非表示
				obj_.transform.SafeFind("CellBtnBase/CellBgSpr/LockIconSpr").GetSafeComponent<UISprite>().enabled    = false;
			}
		}

		// 未解放かつ親報酬データが存在していればラインを消す
		if( !info_.clientData.isOpen && info_.parentList != null && info_.parentList.Count > 0 )
		{
			// Locked cells that have parents get their connecting line drawn as disabled.
			// RenewAllCellInfo clears these lines before re-running this method.
			info_.clientData.cellBaseMain.SettingDisableLine(true, false, info_);
		}


		// 解放条件がない場合はここまで
		if( !isSetLockConditions )
		{
			// Cells with no level, love or drama condition stop here. They skip the medal slots,
			// the reward icon and the obtained-reward darkening, although isOpen was already
			// decided above.
			return;
		}

		// 兵書鍵
		if( info_.lock_key_asset != null && info_.lock_key_asset.Count > 0 )
		{
			// medalIdx picks the next free slot. isClear stays true only if the player holds
			// enough of every key.
			int  medalIdx	= 0;
			bool isClear	= true;
			foreach( AssetData.Asset data in info_.lock_key_asset )
			{
				UISprite medalSp	= obj_.transform.SafeFind("CellBtnBase/CellBgSpr/MedalBase/MedalSpr_"+medalIdx).GetSafeComponent<UISprite>();

				// メダル画像を設定
				switch( (ItemData.TREE_KEY_ID)data.assetId )
				{
				case ItemData.TREE_KEY_ID.CHARA_1:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr0" );
					if( m_userData.medalNum[0] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_2:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr1" );
					if( m_userData.medalNum[1] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_3:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr2" );
					if( m_userData.medalNum[2] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_4:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr3" );
					if( m_userData.medalNum[3] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_5:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr4" );
					if( m_userData.medalNum[4] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_6:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr5" );
					if( m_userData.medalNum[5] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_7:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr6" );
					if( m_userData.medalNum[6] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_1:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_copper" );
					if( m_userData.medalNum[7] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_2:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_medal_silver" );
					if( m_userData.medalNum[8] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_3:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_medal_gold" );
					if( m_userData.medalNum[9] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				}

				medalSp.gameObject.SetActive( true );
				medalIdx		+= 1;
			}

			// isClear is recomputed on every refresh. It becomes true when the cell is open,
			// unclaimed and fully keyed, which also shows the effect, and it also becomes true for
			// claimed cells.
			info_.clientData.isClear = false;
			// 報酬未獲得かつ開放済みならセル演出を表示
			if( info_.clientData.isOpen && info_.reward.user_data == null && isClear )
			{
				obj_.transform.SafeFind("CellBtnBase/CellBgSpr/GetEffectSpr").gameObject.SetActive( true );
				info_.clientData.isClear = true;
			}
			else if(info_.reward.user_data != null)
			{
				// 他該当を満たしていない場合は、暗い場合がある為、その対応
				info_.clientData.isClear		 = true;
				info_.clientData.isRewardGet	 = true;
			}
		}

		// 報酬設定
		if( info_.reward != null )
		{
			// The reward icon is loaded into RewardTex by TextureAssetCallBack from the reward's
			// IconAssetName.
			UITexture rewardTex		= obj_.transform.SafeFind("CellBtnBase/CellBgSpr/RewardTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref rewardTex, info_.reward.IconAssetName, null );
			rewardTex.gameObject.SetActive( true );
		}

		// 報酬を獲得済みならCell背景を暗くする
		if( info_.clientData.isRewardGet )
		{
			// Claimed cells are marked through their cell component. For the last claimed cell, a
			// character sprite is also shown and its position is recorded.
			info_.clientData.cellBaseMain.SettingRewardGet();

			// 最後にとった報酬なら演者表示
			if( m_baseMain.IsLastGetRewardCell( info_.index ) )
			{
				obj_.transform.SafeFind("CellBtnBase/CellBgSpr/CharaSpr").gameObject.SetActive( true );
				UISprite charaSpr	= obj_.transform.SafeFind("CellBtnBase/CellBgSpr/CharaSpr").GetSafeComponent<UISprite>();
				// TreeIndex values 1 to 7 each pick a sprite. Any other value leaves the sprite as
				// it was.
				switch( CastTreeBaseMain.TreeIndex )
				{
				case 1: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "collectiontree_chara_0" ); break;	// 佐藤金子
				case 2: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "collectiontree_chara_1" ); break;	// デリンハ
				case 3: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "collectiontree_chara_2" ); break;	// グレゴリウス
				case 4: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "collectiontree_chara_3" ); break;	// 万里
				case 5: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "collectiontree_chara_4" ); break;	// 藤堂三月
				case 6: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "collectiontree_chara_5" ); break;	// イザナ
				case 7: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "collectiontree_chara_6" ); break;	// 落合唯
				}

				// A temporary copy shifted cellW/2 to the right is used only to read that point's
				// world position into LastGetRewardCellPos. The copy is then destroyed.
				GameObject copyObj = Object.Instantiate( charaSpr.transform.gameObject ) as GameObject;
				copyObj.transform.parent		= charaSpr.transform.parent;
				copyObj.transform.localPosition	= charaSpr.transform.localPosition + new Vector3(cellW/2.0f, 0.0f, 0.0f);
				m_baseMain.LastGetRewardCellPos	= copyObj.transform.position;

				Object.Destroy( copyObj );
			}
		}
	}

	//=================================================================
	/**	全セル情報を更新する								*/
	//=================================================================
	public void RenewAllCellInfo()
	{
		// Every disable line is cleared first because SetCellInfo only turns lines on. A cell
		// unlocked since the last pass would otherwise keep its disabled line.
		ClearDisableLine();

		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain	main		= m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			FolderTreeCellState		info		= main.GetState();

			// Connect cells carry no lock or reward display, so only data cells are refreshed.
			if( info.type != FolderTreeCellState.TYPE.DATA )		continue;

			SetCellInfo( main.gameObject, info );
		}
	}

	//=================================================================
	/**	Disable状態のラインをすべて消す						*/
	//=================================================================
	public void ClearDisableLine()
	{
		// Each cell in m_cellMainHash turns off all of its own disable lines, including cells that
		// are currently hidden or disabled.
		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain cellMain		= m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			cellMain.AllOffDisableLine();
		}
	}



	//=================================================================
	/**	全セルのゲット演出チェックをする						*/
	//=================================================================
	public void CheckAllCellGetRewardEffect()
	{
		// This repeats SetCellInfo's medal check without touching any sprites. Only the get-effect
		// sprite and isClear are updated, for every non-connect cell.
		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain	main		= m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			FolderTreeCellState		info		= main.GetState();
			
			// Connect cells have no keys or reward to claim.
			if( info.type == FolderTreeCellState.TYPE.CONNECT )		continue;	// 接続ツリーはスルー

			bool isClear	= true;
			// A cell with an empty key list leaves isClear true. It then shows the effect if it is
			// open and unclaimed.
			foreach( AssetData.Asset data in info.lock_key_asset )
			{
				switch( (ItemData.TREE_KEY_ID)data.assetId )
				{
				case ItemData.TREE_KEY_ID.CHARA_1:
					if( m_userData.medalNum[0] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_2:
					if( m_userData.medalNum[1] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_3:
					if( m_userData.medalNum[2] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_4:
					if( m_userData.medalNum[3] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_5:
					if( m_userData.medalNum[4] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_6:
					if( m_userData.medalNum[5] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_7:
					if( m_userData.medalNum[6] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_1:
					if( m_userData.medalNum[7] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_2:
					if( m_userData.medalNum[8] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_3:
					if( m_userData.medalNum[9] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				}
			}

			// Unlike SetCellInfo, any cell that fails this test, including an already-claimed one,
			// gets isClear set to false and its effect hidden.
			if( info.clientData.isOpen && info.reward.user_data == null && isClear )
			{
				main.gameObject.transform.SafeFind("CellBtnBase/CellBgSpr/GetEffectSpr").gameObject.SetActive( true );
				info.clientData.isClear = true;
			}
			else
			{
				main.gameObject.transform.SafeFind("CellBtnBase/CellBgSpr/GetEffectSpr").gameObject.SetActive( false );
				info.clientData.isClear = false;
			}
		}
	}

	//=================================================================
	/**	セルの情報からフッターを更新する						*/
	//=================================================================
	public void SetFooterInfo( FolderTreeCellState info_ )
	{
		// The footer mirrors one cell's state: lock thresholds coloured by whether the player
		// meets them, medal counts, the reward icon and a decide button whose mode follows the
		// cell's isClear and isRewardGet.
		bool	isSetLockConditions = false;	// 解放条件情報が存在するかどうか

		// The displayed state is kept public so that other code can act on whatever the footer is
		// currently showing.
		footerDispCellState							= info_;

		// The title comes from the reward, which is read without a null check, so every shown
		// state needs a reward.
		footerBase.SafeFind( "CellTitleLabel" ).GetSafeComponent<UILabel>().text = info_.reward.title;

		// 解放条件表示ラベルは非表示かつ値もクリアしておく
		footerBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive( false );
		footerBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive( false );
		footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive( false );

		for( int i = 0; i < 3; i ++ )
		{
			footerBase.SafeFind("TgtMedalBaseSpr/MedalBase_"+i).gameObject.SetActive( false );
		}

		// 表示決定ボタンは使用可能かつ黒背景にしておく
		BoxCollider decideBtnCol	= footerBase.parent.SafeFind("DecideBtn").GetComponent<BoxCollider>();
		decideBtnCol.enabled		= true;
		UISprite decideBtnSp		= footerBase.parent.SafeFind("DecideBtn/ButtonImage").GetSafeComponent<UISprite>();
		YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( decideBtnSp, "cmn_win_button_blue" );
		UILabel	decideBtnDispLabel	= decideBtnSp.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();
		decideBtnDispLabel.text		= "獲得";
		decideBtnDispLabel.color	= Color.white;
		

		// 報酬獲得済みスプライトは非表示
		footerBase.SafeFind("GetRewardSpr").gameObject.SetActive( false );

		// キャラ画像は非表示
		footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").gameObject.SetActive( false );
		footerBase.SafeFind("RewardTex").gameObject.SetActive( false );

		// 解放条件の値をフッターに設定
		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL )
		{
			// リスト情報に必要ランク数を設定
			footerBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive( true );
			footerBase.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			if( m_userData.level < info_.lock_value )
			{
				footerBase.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().color = Color.red;
			}
			else
			{
				footerBase.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().color = Color.black;
			}

			isSetLockConditions = true;
		}
		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL )
		{
			// リスト情報に必要好感度数を設定
			footerBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive( true );
			footerBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
			if( m_userData.LoveLv < info_.lock_value )
			{
				footerBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().color = Color.red;
			}
			else
			{
				footerBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().color = Color.black;
			}

			isSetLockConditions = true;
		}

		// 初次登台/必要演員数の値をボタンに設定
		if( info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE )
		{
			// DramaIconSprを表示
			footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive( true );

			if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE )
			{
				// 必要初次登台数と同時に、今の初次登台数との大小も検証
				footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "初次登台";
				footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();

				if( m_userData.DramaNewbieNum < info_.lock_drama_value )
				{
					footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().color = Color.red;
				}
				else
				{
					footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().color = Color.black;
				}
			}
			else if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST )
			{
				// 必要演員数と同時に、今の演員数との大小も検証
				footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "演員";
				footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();

				// 今回は特別対応として指定キャラアイコン画像を設定する
				UISprite charaSpr	= footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").GetSafeComponent<UISprite>();
				// The icon follows the current tree. For the MAIN tree the sprite name is empty.
				switch( (CollectionTreeData.TREE_INDEX)CastTreeBaseMain.TreeIndex )
				{
				case CollectionTreeData.TREE_INDEX.MAIN: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "" ); break;					// メイン
				case CollectionTreeData.TREE_INDEX.CHARA_0: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "icon_favorite_1" ); break;	// 佐藤金子
				case CollectionTreeData.TREE_INDEX.CHARA_1: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "icon_favorite_2" ); break;	// デリンハ
				case CollectionTreeData.TREE_INDEX.CHARA_2: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "icon_favorite_3" ); break;	// グレゴリウス
				case CollectionTreeData.TREE_INDEX.CHARA_3: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "icon_favorite_4" ); break;	// 万里
				case CollectionTreeData.TREE_INDEX.CHARA_4: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "icon_favorite_5" ); break;	// 藤堂三月
				case CollectionTreeData.TREE_INDEX.CHARA_5: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "icon_favorite_6" ); break;	// イザナ
				case CollectionTreeData.TREE_INDEX.CHARA_6: YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( charaSpr, "icon_favorite_7" ); break;	// 落合唯
				}
				charaSpr.gameObject.SetActive( true );

				if( m_userData.DramaCharaCastNum < info_.lock_drama_value )
				{
					footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().color = Color.red;
				}
				else
				{
					footerBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().color = Color.black;
				}
			}

			isSetLockConditions = true;
		}

		// 解放条件がない場合はここまで
		if( !isSetLockConditions )
		{
			// Without level, love or drama conditions the footer keeps the default enabled button
			// and shows no medals, reward icon or claimed mark.
			return;
		}

		// 兵書鍵
		if( info_.lock_key_asset != null && info_.lock_key_asset.Count > 0 )
		{
			int  medalIdx	= 0;
			// num is the medalNum index for the current key. It is declared outside the loop, so
			// an unlisted key id reuses the index from the previous key, or 0 for the first key.
			int num			= 0;
			foreach( AssetData.Asset data in info_.lock_key_asset )
			{
				UISprite medalSp	= footerBase.SafeFind("TgtMedalBaseSpr/MedalBase_"+medalIdx+"/MedalSpr_"+medalIdx).GetSafeComponent<UISprite>();

				bool	isClear		= true;

				// メダル画像を設定
				switch( (ItemData.TREE_KEY_ID)data.assetId )
				{
				case ItemData.TREE_KEY_ID.CHARA_1:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr0" );
					num			= 0;
					if( m_userData.medalNum[0] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_2:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr1" );
					num			= 1;
					if( m_userData.medalNum[1] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_3:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr2" );
					num			= 2;
					if( m_userData.medalNum[2] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_4:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr3" );
					num			= 3;
					if( m_userData.medalNum[3] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_5:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr4" );
					num			= 4;
					if( m_userData.medalNum[4] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_6:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr5" );
					num			= 5;
					if( m_userData.medalNum[5] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.CHARA_7:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_chr6" );
					num			= 6;
					if( m_userData.medalNum[6] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_1:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_meadl_copper" );
					num			= 7;
					if( m_userData.medalNum[7] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_2:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_medal_silver" );
					num			= 8;
					if( m_userData.medalNum[8] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				case ItemData.TREE_KEY_ID.COMMON_3:
					YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( medalSp, "collectiontree_medal_gold" );
					num			= 9;
					if( m_userData.medalNum[9] < data.assetNum )
					{
						isClear		= false;
					}
					break;
				}

				footerBase.SafeFind("TgtMedalBaseSpr/MedalBase_"+medalIdx).gameObject.SetActive( true );

				string colorType		= "[000000]";
				// NGUI colour codes are used: the held count turns red when it is short of the
				// requirement. Holding 2 of a required 5 gives "[FF0000]2[000000]/5".
				if( data.assetNum > m_userData.medalNum[num] )
				{
					colorType			= "[FF0000]";
				}

				footerBase.SafeFind("TgtMedalBaseSpr/MedalBase_"+medalIdx+"/MedalLabel_"+medalIdx).GetSafeComponent<UILabel>().text	= colorType + m_userData.medalNum[num] + "[000000]" + "/" + data.assetNum;
				medalIdx		+= 1;
			}
		}

		// 報酬設定
		if( info_.reward != null )
		{
			UITexture rewardTex		= footerBase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref rewardTex, info_.reward.IconAssetName, null );
			rewardTex.gameObject.SetActive( true );
		}



		// 報酬未獲得かつ開放済みフラグがオフは決定ボタンをグレーアウトさせる
		if( !info_.clientData.isClear && !info_.clientData.isRewardGet )
		{
			decideBtnCol.enabled		= false;
			YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( decideBtnSp, "layout_button_black" );
			decideBtnDispLabel.text		= "獲得";
			decideBtnDispLabel.color	= YmCmnLib.GetInstance().Color(197, 197, 197, 255);
		}
		else if( info_.clientData.isRewardGet )
		{
			decideBtnCol.enabled		= true;
			YmCmnLib.GetInstance().ChangeSpriteNGUINoFit( decideBtnSp, "cmn_win_button_blue" );
			decideBtnDispLabel.text		= "鑑賞";
			decideBtnDispLabel.color	= Color.white;
			footerBase.SafeFind("GetRewardSpr").gameObject.SetActive( true );
		}
	}


	//=================================================================
	/**	セルを再帰的に作成する								*/
	//=================================================================
	private void CreateCell( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ )
	{
		// The direction of the current child decides where the clone first appears (closeLineLPos)
		// and the target position handed to Init (createPos). A direction not listed leaves both
		// at zero.
		Vector3		closeLineLPos	= new Vector3();									// 閉じる線の座標
		Vector3		createPos		= new Vector3();									// 生成位置
		switch( list_[m_createIdx].direction )
		{

		// UP puts the child one cellH above its base, in the base's parent space.
		case FolderTreeCellState.DIRECTION.UP:
			baseCell_.SetActiveLineUp( true );
			closeLineLPos		= baseCell_.transform.localPosition;
			createPos			= baseCell_.transform.localPosition + new Vector3(0, cellH, 0);
			break;

		case FolderTreeCellState.DIRECTION.RIGHT:
			baseCell_.SetActiveLineH( true );

			// With isChild_ the clone is parented to the base cell itself, so positions are local
			// to it: a data child goes cellW to the right and a connect child cellW/4 to the
			// right.
			if( isChild_ )
			{
				closeLineLPos	= Vector3.zero;
				if( list_[m_createIdx].type == FolderTreeCellState.TYPE.DATA )			createPos	= new Vector3(cellW, 0, 0);
				else if( list_[m_createIdx].type == FolderTreeCellState.TYPE.CONNECT )	createPos	= new Vector3(cellW/4.0f, 0, 0);
			}
			else
			{
				closeLineLPos		= baseCell_.transform.localPosition;
				if( list_[m_createIdx].type == FolderTreeCellState.TYPE.DATA )			createPos	= baseCell_.transform.localPosition + new Vector3(cellW, 0, 0);
				else if( list_[m_createIdx].type == FolderTreeCellState.TYPE.CONNECT )	createPos	= baseCell_.transform.localPosition + new Vector3(cellW/4.0f, 0, 0);
			}
			break;

		// DOWN puts the child one cellH below its base, in the base's parent space.
		case FolderTreeCellState.DIRECTION.DOWN:
			baseCell_.SetActiveLineDown( true );
			closeLineLPos		= baseCell_.transform.localPosition;
			createPos			= baseCell_.transform.localPosition + new Vector3(0, -cellH, 0);
			break;
		}


		// 作成済みセルに含まれている場合は作らない
		if( m_createCellHash.ContainsKey( list_[m_createIdx].title ) == true )
		{
			OnFinishedCreateCell( baseCell_ );
			return;
		}


		// セルを作成
		GameObject cellObj			= null;
		FolderTreeCellBaseMain cellMain = null;
		switch( list_[m_createIdx].type )
		{
		case FolderTreeCellState.TYPE.DATA:
			cellObj						= Object.Instantiate( m_cellBase.gameObject ) as GameObject;
			cellObj.transform.parent	= parent_;
			cellObj.transform.localPosition = closeLineLPos;
			cellObj.transform.localScale	= Vector3.one;
			// The name uses the hash size before this cell is added, so the prefixes number cells
			// in creation order.
			cellObj.name					= m_cellMainHash.Count.ToString() + "_" + list_[m_createIdx].title;

			cellObj.SetActive(true);

			cellMain						= cellObj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
			list_[m_createIdx].clientData	= new FolderTreeCellState.ClientData( cellMain );


			// ステータスに按したアイコン表示/数値を設定
			SetCellInfo( cellObj, list_[m_createIdx] );

			break;

		case FolderTreeCellState.TYPE.CONNECT:
			cellObj						= Object.Instantiate( m_connectBase.gameObject ) as GameObject;
			cellObj.transform.parent	= parent_;
			cellObj.transform.localPosition		= closeLineLPos;
			cellObj.transform.localScale	= Vector3.one;
			cellObj.name				= m_cellMainHash.Count.ToString() + "_" + list_[m_createIdx].title;

			cellObj.SetActive(true);

			cellMain						= cellObj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
			list_[m_createIdx].clientData	= new FolderTreeCellState.ClientData( cellMain );

			break;
		// An unknown type logs and returns without advancing m_createIdx or calling any finish
		// callback.
		default:
			Debug.Log("unknown cell type = " + list_[m_createIdx].type );
			return;
		}

		if( cellObj == null || cellMain == null )		return;

		if( m_isAllSetting )
		{
			// In all-setting mode every new cell is queued so that CheckNextCreate can expand it
			// later.
			m_checkHash.Add( cellObj.name, cellMain );
		}

		// 作成済みに登録
		m_createCellHash.Add( list_[m_createIdx].title, cellObj );

		// メインデータに登録
		m_cellMainHash.Add(cellObj.name, cellMain);

		cellObj.SetActive(true);

		m_currentList.Add( cellMain );

		// Init receives the state, the target position and OnFinishedCreateCell, which continues
		// the chain when this cell reports that it is finished.
		cellMain.Init( list_[m_createIdx], createPos, OnFinishedCreateCell, m_isAllSetting );
	}

	// 水平展開
	private void OpenHorizontal( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ = false )
	{
		// The first child of a horizontal opening is dispatched by type: data cells and connect
		// cells are cloned from different templates.
		if( list_[m_createIdx].type == FolderTreeCellState.TYPE.DATA )
		{
			CreateCellH( parent_, baseCell_, list_, isChild_ );
		}
		else
		{
			CreateConnectH( parent_, baseCell_, list_, isChild_ );
		}
	}

	// Cell生成展開
	private void CreateCellH( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ = false )
	{
		// The base's horizontal line is turned on. The clone starts at the base, either at local
		// zero inside it or at the base's own position, and Init moves it cellW to the right.
		baseCell_.SetActiveLineH( true );

		GameObject newobj				= Object.Instantiate( m_cellBase.gameObject ) as GameObject;
		newobj.transform.parent			= parent_;
		newobj.transform.localPosition	= isChild_ ? Vector3.zero : baseCell_.transform.localPosition;
		newobj.transform.localScale    	= Vector3.one;
		// The name here is the bare title with no count prefix. There is no m_createCellHash check
		// and no clientData is assigned, unlike CreateCell.
		newobj.name						= list_[m_createIdx].title;
		newobj.SetActive( true );

		FolderTreeCellBaseMain newCell	= newobj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		// Only data cells are queued for CheckNextOpen. CreateConnectH does not queue connect
		// cells.
		if( m_isAllSetting )
		{
			m_checkHash.Add( newobj.name, newCell );
		}

		if( isChild_ )
		{
			// OnFinishedCellOpenH takes over once the cell is finished and opens the remaining
			// children vertically.
			newCell.Init( list_[m_createIdx], new Vector3(cellW, 0, 0), OnFinishedCellOpenH, m_isAllSetting );
		}
		else
		{
			newCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3(cellW, 0, 0), OnFinishedCellOpenH, m_isAllSetting );
		}

		m_cellMainHash.Add(newobj.name, newCell);

		newobj.SetActive( true );

		m_currentList.Add( newCell );
	}

	// Connect生成展開
	private void CreateConnectH( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_, bool isChild_ = false )
	{
		// This mirrors CreateCellH using the connect template. When the list ends on a connect
		// cell, OnFinishedCellOpenH opens that cell's own children inside it.
		baseCell_.SetActiveLineH( true );

		GameObject newobj				= Object.Instantiate( m_connectBase.gameObject ) as GameObject;
		newobj.transform.parent			= parent_;
		newobj.transform.localPosition	= isChild_ ? Vector3.zero : baseCell_.transform.localPosition;
		newobj.transform.localScale    	= Vector3.one;
		newobj.name						= list_[m_createIdx].title;
		newobj.SetActive( true );

		FolderTreeCellBaseMain newCell	= newobj.transform.GetSafeComponent<FolderTreeCellBaseMain>();

		if( isChild_ )
		{
			newCell.Init( list_[m_createIdx], new Vector3(cellW, 0, 0), OnFinishedCellOpenH, m_isAllSetting );
		}
		else
		{
			newCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3(cellW, 0, 0), OnFinishedCellOpenH, m_isAllSetting );
		}

		m_cellMainHash.Add(newobj.name, newCell);

		newobj.SetActive( true );

		m_currentList.Add( newCell );
	}



	/// <summary>
	/// Children after the first are stacked downward beneath the previous cell, using the template
	/// that matches their type.
	/// </summary>
	private void OpenVertical( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_ )
	{
		if( list_[m_createIdx].type == FolderTreeCellState.TYPE.DATA )
		{
			CreateCellV( parent_, baseCell_, list_ );
		}
		else
		{
			CreateConnectV( parent_, baseCell_, list_ );
		}
	}

	// Cell生成展開
	private void CreateCellV( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_)
	{
		// The base's downward line is turned on. The clone starts on top of the base and Init
		// moves it one cellH lower.
		baseCell_.SetActiveLineDown( true );

		GameObject newobj				= Object.Instantiate( m_cellBase.gameObject ) as GameObject;
		newobj.transform.parent			= parent_;
		newobj.transform.localPosition	= baseCell_.transform.localPosition;
		newobj.transform.localScale    	= Vector3.one;
		newobj.name						= list_[m_createIdx].title;
		newobj.SetActive( true );

		FolderTreeCellBaseMain newCell	= newobj.transform.GetSafeComponent<FolderTreeCellBaseMain>();
		if( m_isAllSetting )
		{
			m_checkHash.Add( newobj.name, newCell );
		}

		// The finish callback is OnFinishedCellOpenV, so each cell in the column triggers the next
		// one below it.
		newCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3(0, -cellH, 0), OnFinishedCellOpenV, m_isAllSetting );
		m_cellMainHash.Add(newobj.name, newCell);

		newobj.SetActive( true );

		m_currentList.Add( newCell );
	}

	// Connect生成展開
	private void CreateConnectV( Transform parent_, FolderTreeCellBaseMain baseCell_, List<FolderTreeCellState> list_)
	{
		// This is the connect-template twin of CreateCellV. It does not queue the new cell in
		// m_checkHash.
		baseCell_.SetActiveLineDown( true );

		GameObject newobj				= Object.Instantiate( m_connectBase.gameObject ) as GameObject;
		newobj.transform.parent			= parent_;
		newobj.transform.localPosition	= baseCell_.transform.localPosition;
		newobj.transform.localScale    	= Vector3.one;
		newobj.name						= list_[m_createIdx].title;
		newobj.SetActive( true );

		FolderTreeCellBaseMain newCell	= newobj.transform.GetSafeComponent<FolderTreeCellBaseMain>();

		newCell.Init( list_[m_createIdx], baseCell_.transform.localPosition + new Vector3(0, -cellH, 0), OnFinishedCellOpenV, m_isAllSetting );
		m_cellMainHash.Add(newobj.name, newCell);

		newobj.SetActive( true );

		m_currentList.Add( newCell );
	}

	// 生成再帰処理
	private void OnFinishedCreateCell( FolderTreeCellBaseMain createCell_ )
	{
		// The callback moves the index on. Past the end, all-setting mode first asks
		// CheckNextCreate whether another queued cell can be expanded, and if one can, it returns
		// with the mask still up.
		m_createIdx						+= 1;
		if( m_createIdx >= m_targetList.Count )
		{
			// 全部出来たらフラグオフ
			if( m_isAllSetting )
			{
				// 次の処理があるかどうか
				bool isNext			= CheckNextCreate();
				if( isNext )
				{
					return;
				}

				// コールバックが存在していれば実行
				if( m_listMakeCallback != null )
				{
					m_listMakeCallback();
					m_listMakeCallback	= null;
				}
			}

			// The chain is complete, so input is unblocked.
			DispGuardMaskLayer( false, 0.5f, "OpenGuardMask");
			return;
		}

		// 親がRight状態でのみ、親のところから生成始める
		if( m_targetList[m_createIdx].direction == FolderTreeCellState.DIRECTION.RIGHT )
		{
			CreateCell( m_startCell.transform, m_startCell, m_targetList, true );
		}
		else
		{
			CreateCell( m_startCell.transform.parent, m_startCell, m_targetList, false );
		}
	}

	private void OnFinishedCellOpenH( FolderTreeCellBaseMain createCell_ )
	{
		// The newest horizontally opened cell becomes the camera target.
		m_cameraTarget					 = createCell_.transform;
		m_createIdx						+= 1;
		if( m_createIdx >= m_targetList.Count )
		{
			// When the list ends on a connect cell, its children become the new target list and
			// open horizontally inside it, which continues the chain.
			if( createCell_.GetState().type == FolderTreeCellState.TYPE.CONNECT )
			{
				// Connect時の子Cell生成
				m_createIdx				 = 0;
				m_targetList			 = createCell_.GetState().childList;
				OpenHorizontal( createCell_.transform, createCell_, m_targetList, true );
				return;
			}
			else if( m_isAllSetting )
			{
				bool isNext				= CheckNextOpen();
				if( isNext )
				{
					return;
				}
			}
			DispGuardMaskLayer( false, 0.5f, "OpenGuardMask");
			return;
		}

		// The remaining entries open as a column. For children [A, B, C], A opens to the right of
		// the base, B below A, and C below B.
		OpenVertical( createCell_.transform.parent, createCell_, m_targetList );
	}

	private void OnFinishedCellOpenV( FolderTreeCellBaseMain createCell_ )
	{
		// A column entry has finished. Past the end of the list, all-setting mode looks for the
		// next queued cell before the mask is hidden.
		m_createIdx						+= 1;

		if( m_createIdx >= m_targetList.Count )
		{
			// 全部出来たらフラグオフ
			if( m_isAllSetting )
			{
				bool isNext				= CheckNextOpen();
				if( isNext )
				{
					return;
				}
			}
			DispGuardMaskLayer( false, 0.5f, "OpenGuardMask");
			return;
		}

		OpenVertical( createCell_.transform.parent, createCell_, m_targetList );
	}

	//=================================================================
	/**	未生成リストが存在していれば生成							*/
	//=================================================================
	public bool CheckNextCreate()
	{
		// 未生成Cellが存在していれば次のCell生成指示へ、なければ終了
		if( m_checkHash.Count > 0 )
		{
			// Queued cells are scanned in HashGeneric's key order. Leading cells without children
			// are collected for removal, and the scan stops at the first cell that has children.
			// The removal runs after the scan rather than during it.
			HashGeneric removeHash	= new HashGeneric();
			FolderTreeCellBaseMain	openCell = null;
			foreach( string key in m_checkHash.Keys )
			{
				FolderTreeCellBaseMain main = m_checkHash.Get<FolderTreeCellBaseMain>( key );
				FolderTreeCellState info	= main.GetState();

				// 子供が存在しない場合は、対象から外す
				if( info.childList == null || info.childList.Count == 0 )
				{
					removeHash.Add( key, main );
				}
				else
				{
					openCell = main;
					break;
				}
			}

			// 除外リストの要素を削除
			foreach( string key in removeHash.Keys )
			{
				m_checkHash.Remove( key );
			}

			// オープン対象が存在していれば次の生成処理へ
			if( openCell != null )
			{
				// The chosen cell leaves the queue so it is not expanded twice. It becomes
				// m_startCell so that OnFinishedCreateCell positions its children relative to it.
				m_checkHash.Remove( openCell.gameObject.name );
				m_currentBase	= openCell;
				m_currentList	= new List<FolderTreeCellBaseMain>();
				m_createIdx		= 0;
				m_startCell		= openCell;

				m_targetList	= openCell.GetState().childList;

				// 親がRight状態でのみ、親のところから生成始める
				if( m_targetList[m_createIdx].direction == FolderTreeCellState.DIRECTION.RIGHT )
				{
					CreateCell( m_startCell.transform, m_startCell, m_targetList, true );
				}
				else
				{
					CreateCell( m_startCell.transform.parent, m_startCell, m_targetList, false );
				}

				// Returning true tells the caller that a new chain has started, so it must not
				// hide the mask or fire the callback.
				m_currentBase.ChildOpen();

				return true;
			}
		}

		return false;
	}

	//=================================================================
	/**	未解放リストが存在していれば解放							*/
	//=================================================================
	public bool CheckNextOpen()
	{
		// 未オープンCellが存在していれば次のCellオープン指示へ、なければ終了
		if( m_checkHash.Count > 0 )
		{
			// Works the same way as CheckNextCreate, but the chosen cell's children are opened
			// through OpenHorizontal, and m_startCell is left unchanged.
			HashGeneric removeHash	= new HashGeneric();
			FolderTreeCellBaseMain	openCell = null;
			foreach( string key in m_checkHash.Keys )
			{
				FolderTreeCellBaseMain	main = m_checkHash.Get<FolderTreeCellBaseMain>( key );
				FolderTreeCellState info  = main.GetState();
				
				// 子供が存在しない場合は、対象から外す
				if( info.childList == null || info.childList.Count == 0 )
				{
					removeHash.Add( key, main );
				}
				else
				{
					openCell = main;
					break;
				}
			}
			
			// 除外リストの要素を削除
			foreach( string key in removeHash.Keys )
			{
				m_checkHash.Remove( key );
			}
			
			// オープン対象が存在していれば次の生成処理へ
			if( openCell != null )
			{
				m_checkHash.Remove( openCell.gameObject.name );
				m_currentBase	= openCell;
				m_currentList	= new List<FolderTreeCellBaseMain>();
				m_createIdx		= 0;
				m_targetList	= openCell.GetState().childList;
				
				// The chain continues through OnFinishedCellOpenH and OnFinishedCellOpenV, which
				// call back here when their list is exhausted.
				OpenHorizontal( openCell.transform, openCell, m_targetList, true );
				
				m_currentBase.ChildOpen();
				
				return true;
			}
		}
		
		return false;
	}

	//=================================================================
	/**	セルがタップされた	情報表示								*/
	//=================================================================
	public void OnTapCell()
	{
		Debug.Log( "Tap Button : " + UIButtonCustom.current.transform.parent.name );
		// The tapped button's parent object name is the key under which the cell was registered in
		// m_cellMainHash.
		FolderTreeCellBaseMain main	= m_cellMainHash.Get<FolderTreeCellBaseMain>( UIButtonCustom.current.transform.parent.name );
		FolderTreeCellState stateData = main.GetState();

		// 前回と完全に同じ場合は、ここまで
		if( m_prevSelectName != null && m_prevSelectName == main.gameObject.name )
		{
			return;
		}

		// 前回選択済みが存在していれば非表示にする
		if( m_prevSelectName != null && m_cellMainHash.ContainsKey( m_prevSelectName ) )
		{
			FolderTreeCellBaseMain prevMain = m_cellMainHash.Get<FolderTreeCellBaseMain>( m_prevSelectName );

			prevMain.transform.SafeFind("CellBtnBase/CellBgSpr/CursorSpr").gameObject.SetActive( false );
		}

		main.transform.SafeFind("CellBtnBase/CellBgSpr/CursorSpr").gameObject.SetActive( true );

		// フッター更新
		SetFooterInfo( stateData );


		// The name is stored only after the footer update so that the next tap can compare against
		// it.
		m_prevSelectName			 = main.gameObject.name;
	}

	//=================================================================
	/**	セル展開がタップされた	情報表示								*/
	//=================================================================
	public void OnTapCellOpen()
	{
		Debug.Log( "Tap Button : " + UIButtonCustom.current.transform.parent.name );
		FolderTreeCellBaseMain main	= m_cellMainHash.Get<FolderTreeCellBaseMain>( UIButtonCustom.current.transform.parent.name );
		FolderTreeCellState stateData = main.GetState();

		// 親データが存在しなければ無視
		if( stateData.childList == null || stateData.childList.Count == 0 )
		{
			Debug.Log("no child");
			return;
		}


		// 現在の親データがタップ対象ほ場合は閉じる
		if( main == m_currentBase )
		{
			// 非時操作レイヤー表示
			DispGuardMaskLayer( true, 0.003921569f , "OpenGuardMask");

			main.ChildClose();
			Debug.Log("current count = " + m_currentList.Count );
			foreach( FolderTreeCellBaseMain listMain in m_currentList )
			{
				Debug.Log("destroy target = " + listMain.name );
			}
			// Each cell is hidden immediately and dropped from the hash by name before Destroy,
			// which Unity only carries out later in the frame.
			foreach( FolderTreeCellBaseMain listMain in m_currentList )
			{
				listMain.gameObject.SetActive( false );
				m_cellMainHash.Remove( listMain.name );
				Object.Destroy( listMain.gameObject );
			}

			m_currentList	= new List<FolderTreeCellBaseMain>();
			m_currentBase.SetActiveLineH( false );

			// 自分の兄弟達を取得
			FolderTreeCellBaseMain[] baseList = m_currentBase.transform.parent.GetComponentsInChildren<FolderTreeCellBaseMain>();

			m_cameraTarget	= null;
			FolderTreeCellBaseMain parentBase = null;
			foreach( FolderTreeCellBaseMain listMain in baseList )
			{
				// 押した下の1個だけ接面にしておく
				listMain.SetDisable( false );
				if( listMain.name == m_currentBase.transform.parent.name )
				{
					listMain.SetDisableLineDown( true );
					parentBase		 = listMain;
					listMain.ChildOpen();
				}
				else
				{
					// 最初に見つけた要素を記憶しておく。（子供のあるセルは自分の先頭と、自分の次に記憶が行われるので、
					// ここで記憶するのは自分の最初のセルの位置のみということになる）
					if( m_cameraTarget == null )
					{
						m_cameraTarget = listMain.transform;
					}

					listMain.SetDisableLineDown( false );
					if( listMain.gameObject.activeSelf )
					{
						m_currentList.Add( listMain );
					}
				}
			}
			// If the parent is not a cell, parentBase stays null. The next open tap on any cell is
			// then treated as an expansion.
			m_currentBase	= parentBase;

			DispGuardMaskLayer( false, 0.5f, "OpenGuardMask");
			return;
		}

		// 同じ階層にあるデータを全部Disableにする
		foreach( FolderTreeCellBaseMain listMain in m_currentList )
		{
			// 自分は無視
			if( listMain.name == main.name )
			{
				continue;
			}
			else
			{
				FolderTreeCellBaseMain[] allCell = listMain.transform.GetComponentsInChildren<FolderTreeCellBaseMain>();
				foreach( FolderTreeCellBaseMain cell in allCell )
				{
					cell.SetDisable( true );
				}
			}
		}

		// 自分の右のみ接面を閉じる
		main.SetDisableLineDown( true );

		// The previous base is disabled too, because it is no longer the row being shown.
		if( m_currentBase != null )
		{
			m_currentBase.SetDisable( true );
		}

		m_currentBase	= main;
		m_currentList	= new List<FolderTreeCellBaseMain>();

		// 非時操作レイヤー表示
		DispGuardMaskLayer( true, 0.003921569f , "OpenGuardMask");

		// 対象の子供を設定
		m_createIdx		= 0;
		m_targetList	= stateData.childList;
		// Children open horizontally inside the tapped cell, and the OpenH and OpenV callbacks
		// continue down the list.
		OpenHorizontal( main.transform, main, m_targetList, true );

		m_currentBase.ChildOpen();
	}

	//=================================================================
	/**	移動カメラ初期化									*/
	//=================================================================
	private bool InitMovePanelCamera(object value_)
	{
		// The panel is moved by the negative of the target's UI position so the target lands at
		// the origin. A target at UI (200, -100) gives a move of (-200, 100).
		Vector3 targetPos	 = m_cameraTarget.position / m_uiRootScale;
		Vector3 moveVec		 = new Vector3(0.0f - targetPos.x, 0.0f-targetPos.y, 0.0f);

		m_cameraTween.ResetToBeginning();
		m_cameraTween.from	 = this.transform.localPosition;
		m_cameraTween.to	 = this.transform.localPosition + moveVec;
		m_cameraTween.PlayForward();
		
		return true;
	}

	//=================================================================
	/**	移動カメラ更新									*/
	//=================================================================
	private bool UpdateMovePanelCamera(object value_)
	{
		// The panel follows the tween value, and clipOffset is shifted by the opposite amount so
		// the panel's clipping region stays in place on screen.
		transform.localPosition			= new Vector3(m_cameraTween.value.x, m_cameraTween.value.y, m_cameraTween.value.z);
		m_panel.clipOffset				= new Vector2(-m_cameraTween.value.x, -m_cameraTween.value.y);

		// Returns false while the tween is still running and true once it has finished.
		if( m_cameraTween.enabled )
		{
			return false;
		}
		return true;
	}

	//=================================================================
	/**	移動カメラ終了									*/
	//=================================================================
	private bool TermMovePanelCamera(object value_)
	{
		// Only hides the guard mask that was shown while the panel moved.
		DispGuardMaskLayer( false, 0.5f, "OpenGuardMask");
		return true;
	}
	/// <summary>
	/// The bounds are rebuilt from every existing cell, and the scroll texture is centred on
	/// m_cameraTarget, which must not be null here.
	/// </summary>
	private bool TermMovePanelCameraRenewPosArea(object value_)
	{
		// 座標管理用リストを初期化
		m_posArea						= new PosArea();

		// 存在するセルで再生成
		foreach( string key in m_cellMainHash.Keys )
		{
			FolderTreeCellBaseMain main	= m_cellMainHash.Get<FolderTreeCellBaseMain>( key );
			RenewPosArea( main.transform.position, m_cameraTarget.position );
		}
		DispGuardMaskLayer( false, 0.5f, "OpenGuardMask");
		return true;
	}

	/// <summary>
	/// Bounds in OffsetBase-local UI units. All edges start at zero, so the first cell widens the
	/// area outward from the origin.
	/// </summary>
	private class PosArea
	{
		public float left	 = 0.0f;
		public float right	 = 0.0f;
		public float top	 = 0.0f;
		public float bottom	 = 0.0f;
	}
}
