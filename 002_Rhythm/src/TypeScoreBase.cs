/*
 * Fills the TOP panel of a music event. CreateData collects event points, the ticket icon and
 * count, the ranking and the next point reward; Awake writes these into labels and textures, then
 * hides the ranking and start parts depending on the event's ranking and enabled state.
 */
using UnityEngine;

/// <summary>
/// タイプ楽曲ベース.
/// </summary>
public class TypeScoreBase : SystemCtrlBase
{
	/// <summary>
	/// イベント楽曲ＴＯＰ情報.
	/// </summary>
	public class EVENT_SCORE_TOP_INFO
	{
		public int 									m_totalEvPt;
		public string								m_evItemAssetName;
		public int									m_evItemNum;
		public int									m_rankingNow;
		public int									m_targetEvPt;
		public AssetData.Asset 						m_rewardAsset;
		public string								m_performName;
		
		/// <summary>
		/// ダミーデータ設定
		/// </summary>
		public void SetDummyData()
		{
			m_totalEvPt 	= 0;
			m_rankingNow 	= 0;
			m_targetEvPt 	= 100;
			m_rewardAsset 	= new AssetData.Asset( 1, 1001, 1 );
			// Sets only points, ranking, target, reward and name; the ticket fields keep their
			// defaults.
			m_performName 	= "dummy演技";
		}

	}


	EVENT_SCORE_TOP_INFO 				m_evScoreTopInfo;			//! イベント楽曲ＴＯＰ情報.

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		SearchBasicComponent();
		AppendComponent< UIButtonCustom >();

		// データテスト画面起動チェック.
		if( Controller< EventAllTopController >().startTopMode == EventAllTopController.EVENT_TOP_MODE.SCORE_TEST )
			return;

		//データ作成.
		CreateData();
		
		//イベトップパネル.
		ChangeLabel( "NumTotalEvPtLabel", m_evScoreTopInfo.m_totalEvPt.ToString() );
		ChangeTexture( "IconEvItemTex", m_evScoreTopInfo.m_evItemAssetName );
		ChangeLabel( "NumTotalEvItemLabel", m_evScoreTopInfo.m_evItemNum.ToString() );
		ChangeLabel( "NumRankingLabel",   m_evScoreTopInfo.m_rankingNow.ToString() );
		// A null reward means no further point reward exists, so completion text and dashes
		// replace the reward details.
		if( m_evScoreTopInfo.m_rewardAsset != null )
		{
			ChangeTexture  ( "RewardTex", m_evScoreTopInfo.m_rewardAsset.fileIconS );
			ChangeLabel    ( "RewardNameLabel", Singleton< DORVELIOCmnLib >.GetInstance().GetNameFromLocalMaster( m_evScoreTopInfo.m_rewardAsset.AssetType, m_evScoreTopInfo.m_rewardAsset.assetId ) );
			ChangeLabel    ( "RewardNumLabel", m_evScoreTopInfo.m_rewardAsset.assetNum.ToString() + m_evScoreTopInfo.m_rewardAsset.unitString );
			ChangeLabel    ( "NumTargetEvPtLabel", m_evScoreTopInfo.m_targetEvPt.ToString() );
			SetActiveObject( "CompleteBaseSpr", false );
		}
		else
		{
			ChangeLabel    ( "RewardNameLabel", "全部達成！" );
			ChangeLabel    ( "RewardNumLabel", string.Empty );
			ChangeLabel    ( "NumTargetEvPtLabel", "---" );
		}
		ChangeTexture  ( "RewardInfoTex", "event_top_copy_" + EventDataAccessor.Common.eventMstID.ToString() );
		
		//ランキング.
		if( !EventDataAccessor.Common.isEnableRanking )
		{
			SetActiveObject( "RankingBtn", false );
			SetActiveObject( "RankingBaseSpr", false );
		}

		this.SetActiveObject( "MenuCheckRewardBtn", false );
		// When the event is over, the start and target sections are hidden and the reward check
		// button is shown in their place.
		if( !EventDataAccessor.Common.isEventEnable )
		{
			SetActiveObject( "StartMusicBase", false );
			SetActiveObject( "TargetEvPtBase", false );
			SetActiveObject( "MenuCheckRewardBtn", true );
			SetActiveObject( "RewardInfoTex", false );
		}
	}

	/// <summary>
	/// データ作成
	/// </summary>
	void CreateData()
	{
		m_evScoreTopInfo = new EVENT_SCORE_TOP_INFO();
		// TOPパネル.
		m_evScoreTopInfo.m_totalEvPt 		= EventDataAccessor.Common.UserEventPoint;
		m_evScoreTopInfo.m_evItemAssetName	= EventDataAccessor.Score.EventTicketNoFrameIconName;
		m_evScoreTopInfo.m_evItemNum		= EventDataAccessor.Score.UserTicketNum;
		m_evScoreTopInfo.m_rankingNow 		= Singleton< UserStatus >.GetInstance().playerState.eventRankingRank;	
		var pointReward 					= EventDataAccessor.Common.GetNextPointReward();
		if( pointReward != null )
		{
			// Points still missing. Example: a threshold of 800 with 650 points gives 150.
			m_evScoreTopInfo.m_targetEvPt 	= pointReward.point_range - EventDataAccessor.Common.UserEventPoint;
			// Only the first reward in the list is displayed.
			m_evScoreTopInfo.m_rewardAsset 	= pointReward.rewardList[ 0 ];
		}
		else
		{
			m_evScoreTopInfo.m_rewardAsset 	= null;
		}
	}


	/// <summary>
	/// 楽曲開始ボタン:クリックイベント.
	/// </summary>
	public void OnClickStartPerform()
	{
	}
}
