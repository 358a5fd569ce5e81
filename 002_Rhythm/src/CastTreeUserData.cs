/*
 * Holds a snapshot of player values used to decide whether a collection-tree cell can be opened.
 * SetUserData fills it from the UserStatus and MasterStatus singletons: player level,
 * per-character love levels and episode counts, counts for other characters, and tree key item
 * amounts. IsGet then checks a FolderTreeCellState's locks, reward and parents against this
 * snapshot. checkCharaIdx picks which character's entry the single-value properties return.
 * SetUserData must run before the properties or IsGet, because it creates the per-character
 * arrays.
 */
using UnityEngine;

public class CastTreeUserData
{
	/// <summary>
	/// Player level, copied from UserStatus.playerState in SetUserData.
	/// </summary>
	public int	level;
	/// <summary>
	/// Per-character arrays, each created with seven entries in SetUserData and indexed by
	/// character slot 0 to 6. They are null until SetUserData runs.
	/// </summary>
	public int[] loveLv;
	/// <summary>
	/// Tree key amounts in ten slots: 0 to 6 hold CHARA_1 to CHARA_7, and 7 to 9 hold COMMON_1 to
	/// COMMON_3.
	/// </summary>
	public int[] medalNum;
	public int[] dramaCharaLoveNum;
	public int[] dramaCharaCastNum;
	public int[] dramaCharaNewbieNum;
	public int	dramaOtherCastNum;
	public int	dramaOtherNewbieNum;

	/// <summary>
	/// Slot read by the single-value properties below. SetUserData raises negative values to 0, and
	/// IsGet may overwrite it.
	/// </summary>
	public int checkCharaIdx;

	/// <summary>
	/// Written only through SetTargetInfo; nothing in this class reads it.
	/// </summary>
	public FolderTreeCellState	tgtInfo;		// 今消化したい状態

	// コンストラクタ
	public CastTreeUserData()
	{
		// Created in the constructor rather than in SetUserData. Slots for keys the player does
		// not hold stay 0, because SetUserData writes only the slots of items it finds.
		medalNum = new int[10];
	}

	/// <summary>
	/// This property and the three after it return the entry at checkCharaIdx. A slot of 7 or more
	/// is out of range for the seven-entry arrays.
	/// </summary>
	public int LoveLv
	{
		get { return loveLv[checkCharaIdx]; }
	}
	public int DramaCharaLoveNum
	{
		get { return dramaCharaLoveNum[checkCharaIdx]; }
	}
	public int DramaCharaCastNum
	{
		get { return dramaCharaCastNum[checkCharaIdx]; }
	}
	public int DramaCharaNewbieNum
	{
		get { return dramaCharaNewbieNum[checkCharaIdx]; }
	}
	public int DramaCastNum
	{
		get
		{
			// Adds the cast counts of all seven characters to the other-character cast count. For
			// example, character counts 1,0,2,0,0,0,0 plus 3 others give 6.
			int ret = dramaOtherCastNum;
			for( int i = 0; i < 7; i++ )
			{
				ret += dramaCharaCastNum[i];
			}
			return ret;
		}
	}
	public int DramaNewbieNum
	{
		get
		{
			// Same sum as DramaCastNum, but over the newbie counts. IsGet compares against this
			// total, not against the single character's count.
			int ret = dramaOtherNewbieNum;
			for( int i = 0; i < 7; i++ )
			{
				ret += dramaCharaNewbieNum[i];
			}
			return ret;
		}
	}

	//■-----------------------------------------
	//■ 元データからセットする
	//■-----------------------------------------
	public void SetUserData( int checkCharaIdx_ = 0 )
	{
		int num = 0;
		// The field is assigned first, so the clamp below changes the field itself. Negative
		// values become 0; there is no upper limit.
		this.checkCharaIdx = checkCharaIdx_;

		if( checkCharaIdx < 0 )
		{
			checkCharaIdx = 0;
		}

		// プレイヤーレベル設定
		level = Singleton<UserStatus>.GetInstance().playerState.level;

		// 各プレイヤーの好感度設定
		loveLv				= new int[7];
		dramaCharaCastNum	= new int[7];
		dramaCharaLoveNum	= new int[7];
		dramaCharaNewbieNum	= new int[7];

		// dramaList may be null. In that case love levels are still filled, but every
		// per-character episode count stays 0.
		DramaData dramaData = Singleton<UserStatus>.GetInstance().dramaList;


		// characterList is indexed by slot directly, so it must hold at least seven entries.
		for( int i = 0; i < loveLv.Length; i++ )
		{
			//プレイヤーの好感度
			CharacterData charaData = Singleton<UserStatus>.GetInstance().characterList[i];
			loveLv[i] = charaData.lovelyLvNum;

			// プレイヤー検査
			if( dramaData != null )
			{
				// The three episode lists of MainCharaDrama[i] feed three counts. MainEpisode goes
				// to dramaCharaLoveNum, SubEpisode to dramaCharaCastNum and ExtEpisode to
				// dramaCharaNewbieNum.
				DramaData.CharaList charaList = dramaData.MainCharaDrama[i];

				// Master story lists are looked up by character id i+1, one above the slot index.
				int emptyCheckNum = Singleton<MasterStatus>.GetInstance().GetStoryLovelyCharacterList( i+1 ).Count;
				{
					num = 0;
					foreach ( DramaData.EpisodeData episodeData in charaList.MainEpisode ) 
					{
						num++;
					}
					dramaCharaLoveNum[i] = num;
				}
				emptyCheckNum = Singleton<MasterStatus>.GetInstance().GetStoryMemberCharacterList( i+1 ).Count;
				{
					num = 0;
					foreach ( DramaData.EpisodeData episodeData in charaList.SubEpisode ) 
					{
						// A cardId of 0 is only logged; the episode is still counted.
						if( episodeData.cardId == 0 ) Debug.Log( "DramaData.EpisodeData.cardId is 0 : " + episodeData.title );
						num++;
					}
					dramaCharaCastNum[i] = num;
				}

				emptyCheckNum = Singleton<MasterStatus>.GetInstance().GetStoryMemberCharacterList( i+1 ).Count;
				{
					num = 0;
					foreach ( DramaData.EpisodeData episodeData in charaList.ExtEpisode ) 
					{
						num++;
					}
					dramaCharaNewbieNum[i] = num;
				}
			}
		}

		// その他の検査
		DramaData.CharaList charaList2 = ( dramaData != null ) ? dramaData.OtherCharaDrama : null;
		num = 0;
		if( charaList2 != null && charaList2.SubEpisode != null )
		{
			foreach ( DramaData.EpisodeData episodeData in charaList2.SubEpisode ) 
			{
				if( episodeData.cardId == 0 ) Debug.Log( "DramaData.EpisodeData.cardId is 0 : " + episodeData.title );
				// Unlike the per-character cast count, an other-character sub episode is counted
				// only if its card in cardPictorialTable has rarity SR or higher. A null card is
				// logged and skipped.
				CardData tgtData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[ episodeData.cardId ];
				if( tgtData == null )
				{
					Debug.Log( "card data is null. : sub episode title = " + episodeData.title );
					continue;
				}
				if( tgtData.rarity >= CardData.RARITY.SR )
				{
					num++;
				}
			}
		}
		dramaOtherCastNum = num;
		num = 0;
		if( charaList2 != null && charaList2.ExtEpisode != null )
		{
			foreach ( DramaData.EpisodeData episodeData in charaList2.ExtEpisode ) 
			{
				num++;
			}
		}
		dramaOtherNewbieNum = num;


		// 所持アイテム設定
		foreach ( ItemData itemData in Singleton<UserStatus>.GetInstance().itemStock )
		{
			// Only TREE_KEY items are used. A key id outside the ten cases leaves medalNum
			// unchanged, and a second item with the same mstId overwrites the earlier amount.
			if( itemData.type != ItemData.TYPE.TREE_KEY ) continue;

			switch( itemData.mstId )
			{
				case (int)ItemData.TREE_KEY_ID.CHARA_1:		medalNum[0] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.CHARA_2:		medalNum[1] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.CHARA_3:		medalNum[2] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.CHARA_4:		medalNum[3] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.CHARA_5:		medalNum[4] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.CHARA_6:		medalNum[5] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.CHARA_7:		medalNum[6] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.COMMON_1:	medalNum[7] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.COMMON_2:	medalNum[8] = itemData.num;break;
				case (int)ItemData.TREE_KEY_ID.COMMON_3:	medalNum[9] = itemData.num;break;
			}
		}

	}

	//■-----------------------------------------
	//■ target含む消化状態のセット
	//■-----------------------------------------
	public void SetTargetInfo( FolderTreeCellState info_ )
	{
		tgtInfo = info_;
	}

	//■-----------------------------------------
	//■ 開封状態チェック
	//■-----------------------------------------
	public bool IsGet( FolderTreeCellState info_, int checkCharaIdx = -1 )
	{
		// 判定
		bool lockCheckKey	= false;
		// IsGet returns true only when a set of checks passes. The cell needs a reward that is not
		// yet collected and at least one level, love or drama lock, all of which it meets. It also
		// needs no parent data cells, or at least one with a collected reward, plus enough of
		// every key it costs. Example: a LEVEL lock of 10, player level 12, no parents and no key
		// cost gives true; level 8 gives false.
		bool lockCheckLevel = true;
		bool lockCheckLove	= true;
		bool lockCheckDrama = true;
		bool lockCheckUnder = false;

		// Passing -1 keeps the stored slot. Any other value replaces it, and the new slot stays in
		// place for later property reads.
		if( checkCharaIdx != -1 )
			this.checkCharaIdx = (int)checkCharaIdx;

		// プレイヤーレベル確認
		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL )
		{
			if( level < info_.lock_value )
			{
				lockCheckLevel = false;
			}
			// lockCheckKey records that the cell has at least one level, love or drama lock. A
			// cell with none of them returns false further down.
			lockCheckKey = true;
		}

		// 好感度確認
		if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL )
		{
			if( LoveLv < info_.lock_value )
			{
				lockCheckLove = false;
			}
			lockCheckKey = true;
		}

		// ドラマ確認
		if( info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE )
		{
			switch( info_.lock_drama_type )
			{
				case FolderTreeCellState.DRAMA_LOCK_TYPE.CAST:
					// CAST compares this character's cast count, while NEWBIE compares the total
					// of all characters plus others.
					if( DramaCharaCastNum < info_.lock_drama_value )
					{
						lockCheckDrama = false;
					}
					break;
				case FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE:
					Debug.Log( "CheckNum drama newbie : " + DramaNewbieNum + "/" + info_.lock_drama_value );
					if( DramaNewbieNum < info_.lock_drama_value )
					{
						lockCheckDrama = false;
					}
					break;
			}
			lockCheckKey = true;
		}
		

		// 1つ前の報酬確認
		if( info_.reward == null )
		{
			// A cell with no reward can never be opened.
			return false;
		}
		
		// 報酬を既に消化しているか、パイプの長さ位置を表示したとき消化していないか
		if( info_.reward.user_data != null )
		{
			// 回収済み
			return false;
		}
		if( lockCheckLevel && lockCheckLove && lockCheckDrama )
		{
			// 親ユーザーデータある場合はユーザーデータの親が全部解放なっていないと開放されていない扱いにする
			if( info_.parentDataList == null || info_.parentDataList.Count <= 0 )
			{
				lockCheckUnder = true;
			}
			else
			{
				bool flag = false;
				foreach( FolderTreeCellState cellState in info_.parentDataList )
				{
					// One parent with a collected reward is enough; the other parents need not be
					// collected.
					if( cellState.reward.user_data != null )
					{
						flag = true;
						break;
					}
				}
				if( flag )
				{
					lockCheckUnder = true;
				}
				else
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}

		if( lockCheckKey == false )
		{
			return false;
		}

		// 貯めるもの
		if( info_.lock_key_asset != null && info_.lock_key_asset.Count > 0 )
		{
			int num = 0;
			bool flag = true;

			foreach( AssetData.Asset asset in info_.lock_key_asset )
			{
				// Asset ids outside the ten key ids are ignored. For example, a CHARA_3 cost of 5
				// with medalNum[2] at 4 clears flag, so the cell is refused.
				switch( (ItemData.TREE_KEY_ID)asset.assetId )
				{
					case ItemData.TREE_KEY_ID.CHARA_1:	if( medalNum[0] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.CHARA_2:	if( medalNum[1] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.CHARA_3:	if( medalNum[2] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.CHARA_4:	if( medalNum[3] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.CHARA_5:	if( medalNum[4] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.CHARA_6:	if( medalNum[5] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.CHARA_7:	if( medalNum[6] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.COMMON_1:	if( medalNum[7] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.COMMON_2:	if( medalNum[8] < asset.assetNum ) flag = false;break;
					case ItemData.TREE_KEY_ID.COMMON_3:	if( medalNum[9] < asset.assetNum ) flag = false;break;
				}
				num++;
			}

			// reward.user_data is already known to be null here, so the result rests on
			// lockCheckUnder and flag.
			if( lockCheckUnder && info_.reward.user_data == null && flag )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// Reached only when the locks pass, the reward is uncollected, the parent check is met and
		// there is no key cost.
		return true;
	}
}
