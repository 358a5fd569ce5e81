/*
 * Holds one song chart's master settings, together with the player's results for it. Most
 * accessors resolve extra data through the MasterStatus singleton using mm_mstID or mm_groupID.
 * Rank-indexed arrays line up with ClearType values, so lookups by clear rank index straight into
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicalGameData
{
	public MusicalData.StoryKeyData[] mm_storyList = new MusicalData.StoryKeyData[3];
	public int						  mm_mstID;													// 楽曲ID（MasterData.PerformMstのID）
	public string					  mm_title;													// タイトル
	public int						  mm_groupID;												// グループID
	/// <summary>
	/// Returns 0 when the group master entry is missing.
	/// </summary>
	public int						  mm_seriesMstId			{ get { MasterData.PerformMusicalGroup mstGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(mm_groupID); return( mstGroup != null ) ? mstGroup.series_mst_id : 0; } }														// シリーズMstID
	public MusicalData.Type			  mm_type;													// 楽曲タイプ
	public CardData.ATTRIBUTE 		  mm_attribute;												// 楽曲属性
	public int						  mm_sortIndex;												// グループ内でのソートインデックス
	public MusicalData.Rank			  mm_rank;													// 難易度
	public int						  mm_level;													// 難易度レベル
	public MusicalData.Segment		  mm_segment;												// パート区分フラグ
	public int[] 					  mm_rankBorderList 		= new int[4];						// ボーダースコア。0:C, 1:B, 2:A, 3:S
	public MusicalData.RewardData[]   mm_rankRewardList 		= new MusicalData.RewardData[4];	// ボーダー報酬。0:C, 1:B, 2:A, 3:S
	public int						  mm_needAP;												// NOTES一回分のAP消費量
	public int[]					  mm_damageList;											// comboによるダメージ設定値 0：BOO 1:BAD 2:SAFE 3:GREAT 4:BRAVO（実ダメージ値）
	/// <summary>
	/// A non-zero note_max from the perform master wins. Otherwise the largest combo border is
	/// used, which is 0 when the list is null or all zero.
	/// </summary>
	public int						  mt_maxNote				{ get { MasterData.PerformMst performMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(mm_mstID); if (performMst != null && performMst.note_max != 0) return(performMst.note_max); int value=0; if( mm_comboBorderList != null ) for( int i=0; i < mm_comboBorderList.Length; i++ ) if( mm_comboBorderList[i] > value ) value = mm_comboBorderList[i]; return( value ); } }
	public int[]					  mm_comboBorderList		= new int[MusicalData.MAX_COMBO_REWARD_NUM];	// COMBOフルゲージボーダー数
	public MusicalData.RewardData[]	  mm_comboRewardList		= new MusicalData.RewardData[MusicalData.MAX_COMBO_REWARD_NUM];				// COMBOフルゲージまでのポイント
	public MusicalData.RewardData[]	  mm_allComboRewardList;																	// オールコンボまでのポイント
	
	public int[]					  mm_playNumBorderList;																		// 挑戦達成数ボーダー数
	public MusicalData.RewardData[]   mm_playNumRewardList;																		// 挑戦達成数までの報酬

	public int[] 					  mm_lovePointList			= new int[5];						// ラブポイント。0:D, 1:C, 2:B, 3:A, 4:S
	public int[] 					  mm_friendPointList		= new int[5];						// フレンドポイント。0:D, 1:C, 2:B, 3:A, 4:S
	
	public MusicalData.RewardData	  mm_mcReward;												//MC報酬
	public MusicalData.RewardData	  mm_fullComboReward;										//FULLCOMBO報酬
	public MusicalData.RewardData	  mm_perfectComboReward;									//ALLCOMBO報酬
	public int						  mm_addExp;												// 追加経験値
	public int						  mm_addGacha;												// 追加ガチャPt
	public int						  mm_addMoney;												// 追加のマニー
	public int						  mm_termsByRank;											// 解放条件ランク
	public string					  mm_unlockText;											// 解放条件メッセージ
	public bool						  mm_isHitEvent;											// イベントヒット曲フラグ
	public MusicalData.PlayStatus 	  md_playStatus;											// プレイステータス
	public MusicalData.ClearType 	  md_clearRank;												// クリアランク
	public MusicalData.ComboStatus 	  md_comboStatus;											// コンボステータス
	public int						  md_highScore;												// ハイスコア
	public int						  md_maxCombo;												// 最大コンボ数
	public int						  md_totalPlayNum;											// 合計挑戦数
	public int						  md_totalClearNum;											// 合計クリア数
	public int						  md_getComboRewardFlag;									// 挑戦達成数報酬取得確認フラグ（取得済みであれば各ビットが立つ）
	public string					  md_playingLogId;											// 進行中の楽曲ログID
	public int						  md_ranking_manager_id;									// ランキングマネージャーID
	public MusicalData.TensionBonusResult md_tensionBonusResult;								// テンションボーナス抽選結果

	/// <summary>
	/// A jacket image set in the group master takes priority even when isDummy is true. The dummy
	/// and padded names are used only when no master image is found.
	/// </summary>
	public string GetJacketFileName( bool isDummy = false )
	{
		if (Singleton<MasterStatus>.GetInstance() != null) {
			MasterData.PerformMusicalGroup mstGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup( mm_groupID );
			if (mstGroup != null && !string.IsNullOrEmpty (mstGroup.jacket_image)) {
				return mstGroup.jacket_image;
			}
		}
			
		if( isDummy )
		{
			return( "musicimage_1001" );
		}

		// Pads the group ID to four digits. For example, group 7 gives musicimage_0007 and group
		// 42 gives musicimage_0042, while IDs of 1000 or more are appended unpadded.
		string fileName = "musicimage_";
		{
			if( mm_groupID < 1000 )
			{
				fileName += "0";
			}
			if( mm_groupID < 100 )
			{
				fileName += "0";
			}
			if( mm_groupID < 10 )
			{
				fileName += "0";
			}
			fileName += mm_groupID;
		}

		return( fileName );
	}

	/// <summary>
	/// With isDummy set, both master lookups are skipped and the fixed default background is
	/// returned.
	/// </summary>
	public string GetBgFileName( bool isDummy = false )
	{
		if (Singleton<MasterStatus>.GetInstance() != null && !isDummy) {
			MasterData.PerformMusicalGroup mstGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup( mm_groupID );
			if (mstGroup != null && !string.IsNullOrEmpty (mstGroup.bg_image)) {
				return mstGroup.bg_image;
			}
		}
			
		MasterData.PerformMst data = Singleton<MasterStatus>.GetInstance().GetPerformMst( mm_mstID );
		if( data != null && !isDummy )
		{
			// Takes the first four characters of the perform master's asset name, the length of
			// the literal 1001, as the background suffix.
			return( "rhythm_bg_" + data.unityasset.Substring(0,"1001".Length) );
		}

		string fileName = "rhythm_bg_1001";

		return( fileName );
	}


	/// <summary>
	/// Returns an empty string when the perform master entry is not found.
	/// </summary>
	public string GetFileNamePrefix()
	{
		MasterData.PerformMst data = Singleton<MasterStatus>.GetInstance().GetPerformMst( mm_mstID );
		if( data != null )
		{
			return( "m_" + data.unityasset );
		}
		return( string.Empty );
	}

	public List<MusicalData.TheaterAvatarInfo> GetUnlockAvatarList()
	{
		// A null list from master data is replaced by an empty list, so callers can iterate
		// without a null check.
		List<MusicalData.TheaterAvatarInfo> unlockList = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMstListByMusical( this.mm_mstID );

		return( ( unlockList != null ) ? unlockList : new List<MusicalData.TheaterAvatarInfo>() );
	}

	public MusicalData.RewardPackData GetRankRewardPackData( MusicalData.ClearType type )
	{
		// The table maps ClearType to a border slot. NO and C both use slot 0, and S, value 4,
		// uses slot 3; for example, A, value 3, reads slot 2.
		int[] c_pointRankToArrayCountTable = { 0, 0, 1, 2, 3 };
		
		return new MusicalData.RewardPackData()
		{
			border = this.mm_rankBorderList[c_pointRankToArrayCountTable[(int)type]],
			reward = this.mm_rankRewardList[c_pointRankToArrayCountTable[(int)type]]
		};
	}

	public string GetHighRankText()
	{
		// A rank is shown only once the song is cleared. Every other status shows a dash.
		if ( this.md_playStatus == MusicalData.PlayStatus.CLAER )
		{
			return MusicalData.GetClearTypeName( this.md_clearRank );
		}

		return "－";
	}
	
	/// <summary>
	/// Indexes directly by ClearType, so NO reads the D slot 0 and S reads slot 4.
	/// </summary>
	public int GetClearLovePoint( MusicalData.ClearType type )
	{
		return this.mm_lovePointList[(int)type];
	}

	public int GetClearFriendPoint( MusicalData.ClearType type )
	{
		return this.mm_friendPointList[(int)type];
	}

	/// <summary>
	/// True when the song is either unplayed or played but not cleared.
	/// </summary>
	public bool isDispNew
	{
		get{
			return md_playStatus == MusicalData.PlayStatus.NO_CLAER || md_playStatus == MusicalData.PlayStatus.NO_PLAY;
		}
	}

	/// <summary>
	/// Only the EXP, LOVELY, GACHA and EVENT bonus effects count. FRIENDLY, SKILL, NO and a null
	/// result all give false.
	/// </summary>
	public bool isGetTensionBonusReward()
	{
		if( md_tensionBonusResult != null )
		{
			switch( md_tensionBonusResult.currentEffect.type )
			{
				case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
					return true;
				case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
					return true;
				case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
					return true;
				case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
					return true;
			}
		}
		return false;
	}
}
