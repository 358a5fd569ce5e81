/*
 * Plain data for one tree node: its kind, title, links to parent, child and parent-data nodes,
 * connector direction, unlock conditions, key cost and reward. CastTreeUserData.IsGet reads the
 * lock fields, reward and parentDataList. FolderTreeCellBaseMain reads the kind, direction and
 * links, and reaches other nodes' components through clientData.
 */
using UnityEngine;
using System.Collections.Generic;

public class FolderTreeCellState
{
	// 座標
	public int index;

	// 状態
	public enum TYPE
	{
		/// <summary>
		/// SettingDisableLine stops its chain walk at a DATA node.
		/// </summary>
		DATA,			// 実データ
		CONNECT,		// 表示のみ
	};
	public TYPE 			 type;
	
	public string 			 title;
	public List<FolderTreeCellState> parentList;
	public List<FolderTreeCellState> parentDataList;
	public List<FolderTreeCellState> childList;

	public enum DIRECTION
	{
		UP,
		RIGHT,
		DOWN,
		MAX,
	};
	public DIRECTION direction;

	// 解除コード
	public enum MAIN_LOCK_TYPE
	{
		/// <summary>
		/// NONE adds no level or love lock; IsGet needs at least one lock of some kind.
		/// </summary>
		NONE,
		LEVEL,
		LOVELY_LEVEL,
	};
	public MAIN_LOCK_TYPE lock_type;
	public int lock_value;
	
	// ドラマ解除コード
	public enum DRAMA_LOCK_TYPE
	{
		NONE,
		NEWBIE,
		CAST,
	};
	public DRAMA_LOCK_TYPE lock_drama_type;
	public int lock_drama_charactor_id;
	public int lock_drama_value;

	// 消すアセットデータ
	public List<AssetData.Asset> lock_key_asset;

	// 報酬データ
	public ColectionTreeAssetData reward;

	// 本体状態保存用
	public class ClientData
	{
		/// <summary>
		/// SettingDisableLine reads clientData.cellBaseMain for every node in a chain, so it must
		/// be set for those nodes.
		/// </summary>
		public FolderTreeCellBaseMain cellBaseMain;
		public bool isOpen;
		public bool isClear;
		public bool isRewardGet;

		public ClientData( FolderTreeCellBaseMain cellBaseMain_ )
		{
			cellBaseMain 	= cellBaseMain_;
			isOpen 			= false;
			isClear 		= false;
			isRewardGet 	= false;
		}
	}
	public ClientData clientData;

	public FolderTreeCellState()
	{
	}

	/// <summary>
	/// childList_ comes before parentDataList_ in the parameter order, unlike the field order.
	/// </summary>
	public FolderTreeCellState( 
								int index_,
								TYPE type_ , 
								string title_, 
								List<FolderTreeCellState> parentList_,
								List<FolderTreeCellState> childList_,
								List<FolderTreeCellState> parentDataList_,
								DIRECTION direction_,
								MAIN_LOCK_TYPE lockType_,
								int lockValue_,
								DRAMA_LOCK_TYPE lockDramaType_,
								int lockDramaCharacterId_,
								int lockDramaValue_,
								List<AssetData.Asset> lockKeyAsset_,
								ColectionTreeAssetData reward_
							  )
	{
		index				= index_;
		type				= type_;
		title				= title_;
		parentList			= parentList_;
		parentDataList		= parentDataList_;
		childList			= childList_;
		direction			= direction_;
		lock_type			= lockType_;
		lock_value			= lockValue_;
		lock_drama_type		= lockDramaType_;
		lock_drama_charactor_id = lockDramaCharacterId_;
		lock_drama_value	= lockDramaValue_;
		lock_key_asset		= lockKeyAsset_;
		reward				= reward_;

	}
}
