/*
 * Shows the event's overall user point ranking as a scrolling list, with three views: top of the
 * board, the player's own position and each reward threshold. Awake builds the first list straight
 * from UserStatus.eventRankingUserUserList and registers a fade-in for when cell setting finishes.
 * The sort button advances m_sortMode, then either scrolls to the player's row or sends a request.
 * OnFinishedGetRankingRequest then rebuilds m_dataList from the same UserStatus list and rebuilds
 * the scroll list. OnInitScrollList fills the cells and records the player's row in m_listOwnNo.
 */
using UnityEngine;
using System.Collections.Generic;

public class DramaPtRankingMain : SystemTreeCtrlBase
{
	ScrollListBuilder		m_scrollList;
	List<EventAllRankingBase.DRAMA_PT_RANKING_DATA> m_dataList;
	EventAllRankingBase.SORT_MODE m_sortMode;
	UILabel					m_sortModeLabel;
	/// <summary>
	/// ContentsNo of the player's row from the last cell fill, or -1 when no filled cell matched.
	/// </summary>
	int						m_listOwnNo = -1;
	int						m_listTop;

	List<int>				m_rewardLineList;
	int						m_rewardSortIdx;
	
	void Awake()
	{
		SearchBasicComponent( false );


		AppendComponent<UIButtonCustom>();

		AppendComponent<ScrollListBuilder>();
		m_scrollList = AccessComponent<ScrollListBuilder>( "ScrollListBuilder" );

		// m_sortMode still holds its default, RANK (0), at this point, so an empty list shows the
		// RANK message.
		CreateDataList();
		CreateRewardRankLineList();

		// Registers the cell fill and the fade-in on the builder returned by the first Build.
		m_scrollList.Build( m_dataList.Count ).SetCellSettingInitDelegate( OnInitScrollList ).SetCellSettingTermDelegate( OnTermScrollListToFadeIn );

		m_sortModeLabel = AccessComponent<UILabel>( "_Label" );
		m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		m_listTop = 0;
	}
	
	/// <summary>
	/// Every entry except the last becomes a reward line. An empty list makes REWARD mode get skipped.
	/// </summary>
	void CreateRewardRankLineList()
	{
		m_rewardLineList = new List<int>();
		List<EventDataAccessor.RankingReward> reward_list = EventDataAccessor.Common.GetRankingRewardList();
		foreach( EventDataAccessor.RankingReward e in reward_list )
		{
			Debug.Log( "rank line = " + e.high_range);
			if( e == reward_list[ reward_list.Count - 1 ] )
			{
				break;
			}
			int t = e.high_range;
			m_rewardLineList.Add( t );
		}
		m_rewardSortIdx = 0;
	}

	/// <summary>
	/// Copies eventRankingUserUserList into new DRAMA_PT_RANKING_DATA rows, replacing m_dataList. A
	/// null or empty source, or isCreate_ false, leaves the list empty and shows the info label
	/// with the message for the current m_sortMode.
	/// </summary>
	void CreateDataList( bool isCreate_=true )
	{
		m_dataList = new List<EventAllRankingBase.DRAMA_PT_RANKING_DATA>();
		if( Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null && Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count > 0 && isCreate_ == true )
		{	
			SetActiveObject<UILabel>( "InfoLabel", false );
			foreach( EventAllRankingBase.SCORE_PT_RANKING_DATA e in Singleton<UserStatus>.GetInstance().eventRankingUserUserList )
			{
				EventAllRankingBase.DRAMA_PT_RANKING_DATA t = new EventAllRankingBase.DRAMA_PT_RANKING_DATA();
				t.name = e.name;
				t.mstId = e.mstId;
				t.rank = e.rank;
				t.evPt = e.evPt;
				t.ranking = e.ranking;
				t.leaderCard = e.leaderCard;
				m_dataList.Add( t );
			}
		}
		else
		{
			SetActiveObject<UILabel>( "InfoLabel", true );
			switch( m_sortMode )
			{
			case EventAllRankingBase.SORT_MODE.RANK:
				ChangeLabel( "InfoLabel", "排行榜統計中");
				break;
			case EventAllRankingBase.SORT_MODE.OWN:
				ChangeLabel( "InfoLabel", "未參加本活動" );
				break;
			case EventAllRankingBase.SORT_MODE.REWARD:
				ChangeLabel( "InfoLabel", "查無符合USER" );
				break;
			}
		}
	}

	/// <summary>
	/// Rankings 1 to 3 use medal sprites and colored names, and any other ranking shows its number
	/// with the rank suffix. m_listOwnNo is reset to -1 first, then set to the ContentsNo of the
	/// row whose mstId equals the player's id.
	/// </summary>
	public bool OnInitScrollList( List<ScrollListBuilderObject> cellList_ )
	{
		m_listOwnNo = -1;
		foreach( var e in cellList_ )
		{
			EventAllRankingBase.DRAMA_PT_RANKING_DATA tData = m_dataList[ e.ContentsNo ];
			int rank = tData.ranking - 1;

			switch( rank )
			{
			case 0:
				e.Contents.ChangeSprite( "BgSpr", "event_ranking_base_1st", false );
				e.Contents.SetActiveObject<UILabel>( "RankingLabel", false );
				e.Contents.ChangeSprite( "RankingSpr", "event_ranking_1st", true );
				e.Contents.ChangeLabel( "NameLabel", tData.name, Singleton<YmCmnLib>.GetInstance().Color(255,215,1,255), new Color(1,1,1,1) );
				break;
			case 1:
				e.Contents.ChangeSprite( "BgSpr", "event_ranking_base_2nd", false );
				e.Contents.SetActiveObject<UILabel>( "RankingLabel", false );
				e.Contents.ChangeSprite( "RankingSpr", "event_ranking_2nd", true );
				e.Contents.ChangeLabel( "NameLabel", tData.name, Singleton<YmCmnLib>.GetInstance().Color(209,220,229,255), new Color(1,1,1,1) );
				break;
			case 2:
				e.Contents.ChangeSprite( "BgSpr", "event_ranking_base_3rd", false );
				e.Contents.SetActiveObject<UILabel>( "RankingLabel", false );
				e.Contents.ChangeSprite( "RankingSpr", "event_ranking_3rd", true );
				e.Contents.ChangeLabel( "NameLabel", tData.name, Singleton<YmCmnLib>.GetInstance().Color(231,160,120,255), new Color(1,1,1,1) );
				break;
			default:
				e.Contents.SetActiveObject<UISprite>( "RankingSpr", false );
				e.Contents.ChangeLabel( "RankingLabel", (rank + 1).ToString() + "名" );
				e.Contents.ChangeLabel( "NameLabel", tData.name, Singleton<YmCmnLib>.GetInstance().Color(235,84,155,255), new Color(1,1,1,1) );
				break;
			}
			e.Contents.ChangeLabel( "RankNumLabel", tData.rank.ToString() );
			e.Contents.ChangeLabel( "EvPtNumLabel", tData.evPt.ToString(), Singleton<YmCmnLib>.GetInstance().Color(19,177,66,255), new Color(1,1,1,1) );
			e.Contents.ChangeTexture( "IconTex", tData.leaderCard.fileIconS, OnFinishedLoadTex );

			if( tData.mstId != Singleton<UserStatus>.GetInstance().playerBasic.id )
			{	
				e.Contents.SetActiveObject<UISprite>( "OwnFrameSpr", false );
			}
			else
			{
				m_listOwnNo = e.ContentsNo;
			}
		}
		
		return true;
	}


	void OnFinishedLoadTex( UITexture tex_ )
	{
		tex_.transform.SafeFind( "LoadingIcon" ).gameObject.SetActive( false );
	}

	/// <summary>
	/// Term delegate set in Awake; it starts a 0.5 second white guard fade-in.
	/// </summary>
	public bool OnTermScrollListToFadeIn( List<ScrollListBuilderObject> cellList_ )
	{
		BeginGuardFadeIn( 0.5f, Color.white );
		return false;
	}

	public void OnClickSortModeBtn()
	{
		//ボタンを押した後のモード
		if( m_sortMode != EventAllRankingBase.SORT_MODE.REWARD )
		{
			// Advances modulo MAX. Landing on REWARD with no thresholds moves one more step,
			// straight to RANK.
			m_sortMode = (EventAllRankingBase.SORT_MODE)( ( (int)m_sortMode + 1 ) % (int)EventAllRankingBase.SORT_MODE.MAX );
			if( m_sortMode == EventAllRankingBase.SORT_MODE.REWARD && m_rewardLineList.Count == 0 )
			{
				m_sortMode = (EventAllRankingBase.SORT_MODE)( ( (int)m_sortMode + 1 ) % (int)EventAllRankingBase.SORT_MODE.MAX );
			}
		}
		else
		{
			// In REWARD mode each press steps to the next threshold until the index reaches the
			// count, then resets the index and wraps to RANK. With one threshold, for example, the
			// first press in REWARD goes straight to RANK.
			m_rewardSortIdx++;
			if( m_rewardSortIdx >= m_rewardLineList.Count )
			{
				m_rewardSortIdx = 0;
				m_sortMode = (EventAllRankingBase.SORT_MODE)( ( (int)m_sortMode + 1 ) % (int)EventAllRankingBase.SORT_MODE.MAX );
			}
		}

		switch( m_sortMode )
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			m_sortModeLabel.text = "第一名";
			Request( RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest );
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			m_sortModeLabel.text = "自己";
			// Only scrolls when the player's row is already listed; otherwise it sends the OWN
			// request.
			if( m_listOwnNo == -1 )
			{
				Request( RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest );
			}
			else
			{
				m_scrollList.ToIndexScroll( m_listOwnNo );
			}
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx].ToString() + "名";
			Request( RequestEventPointUserRankingForTop, OnFinishedGetRankingRequest );
			break;
		}
	}

	/// <summary>
	/// Picks the ForTop or ForUser call by m_sortMode, with a count argument of 100. REWARD passes
	/// the threshold minus one, so threshold 10 gives 9, while RANK passes 0.
	/// </summary>
	void RequestEventPointUserRankingForTop()
	{
		switch( m_sortMode )
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			RequestManager.GetInstance().RequestGetEventPointUserRankingForTop( EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false );
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			RequestManager.GetInstance().RequestGetEventPointUserRankingForUser( EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 100, false );
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			RequestManager.GetInstance().RequestGetEventPointUserRankingForTop( EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, m_rewardLineList[m_rewardSortIdx] - 1, 100, false );
			break;
		}
	}
	
	/// <summary>
	/// In OWN mode, rows are listed only if the player's id is among the returned ones; otherwise
	/// CreateDataList(false) shows the own-mode message. After an OWN rebuild, the term delegate
	/// scrolls to the m_listOwnNo that OnInitScrollList records during the fill.
	/// </summary>
	void OnFinishedGetRankingRequest()
	{
		bool isOwnTop10 = false;
		if( m_sortMode == EventAllRankingBase.SORT_MODE.OWN )
		{
			if( Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null )
			{
				foreach( EventAllRankingBase.SCORE_PT_RANKING_DATA e in Singleton<UserStatus>.GetInstance().eventRankingUserUserList )
				{
					if( e.mstId == Singleton<UserStatus>.GetInstance().playerBasic.id )
					{
						isOwnTop10 = true;
						break;
					}
				}
			}
		}
		else
		{
			isOwnTop10 = true;
		}
		CreateDataList( isOwnTop10 );
		if( m_sortMode == EventAllRankingBase.SORT_MODE.OWN && isOwnTop10 == true )
		{
			m_scrollList.Build( m_dataList.Count ).SetCellSettingTermDelegate( OnFinishedCellSettingToIndexScroll );
		}
		else
		{
			m_scrollList.Build( m_dataList.Count );	
		}
	}
	
	bool OnFinishedCellSettingToIndexScroll( List<ScrollListBuilderObject> cellList_ )
	{
		m_scrollList.ToIndexScroll( m_listOwnNo );
		return false;
	}
}
