/*
 * Shows one character's point ranking as a scrolling list, and lets the player cycle the view
 * between the top of the board, their own position and each reward threshold. Awake reads the
 * reward thresholds and builds the first list. ActiveNodeSetting switches the character and
 * rebuilds the list. A sort button press advances m_sortMode, then either scrolls to the player's
 * row or sends a request. When that request finishes, m_dataList is rebuilt from UserStatus and
 * the scroll list is rebuilt from it. OnInitScrollList fills each built cell and records the
 * player's own row, which the own-position view reuses.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaPtRankingMain : SystemTreeCtrlBase
{
	/// <summary>
	/// Awake builds its first list for this id, so SetCharaId only affects that list if it runs
	/// before Awake.
	/// </summary>
	CharacterData.ID m_charaId = CharacterData.ID.MAIN_0;
	ScrollListBuilder m_scrollList;
	List<EventAllRankingBase.CHARA_PT_RANKING_DATA> m_dataList;
	EventAllRankingBase.SORT_MODE m_sortMode;
	UILabel m_sortModeLabel;
	/// <summary>
	/// ContentsNo of the player's row from the last cell fill, or -1 when no filled cell matched.
	/// When it is not -1, the own-position view scrolls here instead of sending a request.
	/// </summary>
	int m_listOwnNo = -1;
	int m_listTop;
	bool m_isInit;

	/// <summary>
	/// Thresholds from CreateRewardRankLineList; m_rewardSortIdx picks the one used while in REWARD
	/// mode.
	/// </summary>
	List<int> m_rewardLineList;
	int m_rewardSortIdx;

	public void SetCharaId( CharacterData.ID id_ )	{ m_charaId = id_; }

	public override void ActiveNodeSetting( bool isActive_, object value_ )
	{
		// A null value_ leaves the character and list as they are, so only the fade-in below can
		// run.
		if( value_ != null )
		{
			CharacterData.ID old = m_charaId;
			m_charaId = (CharacterData.ID)value_;
			// m_scrollList is null until Awake has run, so a change before then only stores the id
			// and Awake builds the list for it. After Awake, a new character rebuilds the list and
			// drops back to the top-of-board view.
			if( old != m_charaId && m_scrollList != null )
			{
				gameObject.SetActive( true );
				CreateScrollList();
				m_sortModeLabel.text = "第一名";
				m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
				m_listTop = 0;
			}
			// Queued whenever a character is passed, even an unchanged one, so the title and
			// portrait are set again.
			AddTask( UpdateRenewTexture, null, null );
		}

		if( isActive_ )
		{
			BeginGuardFadeIn( 0.3f, Color.white );
		}
	}

	/// <summary>
	/// Returns false without touching the UI while the GameObject is inactive. Otherwise it sets
	/// the title to the character's main profile name plus a fixed suffix, loads that profile's
	/// asset into the portrait and returns true.
	/// </summary>
	bool UpdateRenewTexture( object value_ )
	{
		if( !gameObject.activeSelf )
		{
			return false;
		}

		ChangeLabel( "TitleLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(m_charaId).name + "主演" );

		ChangeTexture( "CharaTex", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(m_charaId).assetName, null );
		return true;
	}
	
	void Awake()
	{
		SearchBasicComponent( false );


		AppendComponent<UIButtonCustom>();

		AppendComponent<ScrollListBuilder>();
		// The init delegate is registered before CreateScrollList performs the first Build below.
		m_scrollList = AccessComponent<ScrollListBuilder>( "ScrollListBuilder" );
		m_scrollList.SetCellSettingInitDelegate( OnInitScrollList );

		m_sortModeLabel = AccessComponent<UILabel>( "_Label" );
		m_sortModeLabel.text = "第一名";
		m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		m_listTop = 0;

		//=============================================
		CreateScrollList();
		CreateRewardRankLineList();
		//=============================================

	}
	
	/// <summary>
	/// Keeps the high_range of each reward entry that comes before the one comparing equal to the
	/// last entry, so the final threshold is logged but not kept. Example: high_range 10, 100, 1000
	/// gives [10, 100]. A single entry gives an empty list, which makes the sort button skip
	/// REWARD. An empty reward list never enters the loop.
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

	void CreateScrollList()
	{
		CreateDataList();

		m_scrollList.Build( m_dataList.Count );
	}


	/// <summary>
	/// Copies the UserStatus rows for m_charaId into fresh CHARA_PT_RANKING_DATA entries. With no
	/// rows, or with isCreate_ false, m_dataList stays empty and the info label shows the message
	/// for the current m_sortMode, so the following Build has zero cells.
	/// </summary>
	void CreateDataList( bool isCreate_=true )
	{
		m_dataList = new List<EventAllRankingBase.CHARA_PT_RANKING_DATA>();
		List<EventAllRankingBase.SCORE_PT_RANKING_DATA> tDataList = Singleton<UserStatus>.GetInstance().GetEventRankingCharUserList(m_charaId);
		if( tDataList != null && tDataList.Count > 0 && isCreate_ == true )
		{
			SetActiveObject<UILabel>( "InfoLabel", false );
			foreach( EventAllRankingBase.SCORE_PT_RANKING_DATA e in tDataList )
			{
				EventAllRankingBase.CHARA_PT_RANKING_DATA t = new EventAllRankingBase.CHARA_PT_RANKING_DATA();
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
				ChangeLabel( "InfoLabel", "排行榜統計中" );
				break;
			case EventAllRankingBase.SORT_MODE.OWN:
				ChangeLabel( "InfoLabel", "沒有參加本排行榜" );
				break;
			case EventAllRankingBase.SORT_MODE.REWARD:
				ChangeLabel( "InfoLabel", "查無符合USER" );
				break;
			}
		}
	}

	/// <summary>
	/// Fills each cell from m_dataList by ContentsNo. Rankings 1 to 3 get a medal background, a
	/// medal sprite and a colored name. Any other ranking hides the sprite and shows the number:
	/// ranking 4 gives rank 3, falls to the default case and shows 4 with the rank suffix.
	/// m_listOwnNo is reset first, so a fill without the player leaves -1.
	/// </summary>
	public bool OnInitScrollList( List<ScrollListBuilderObject> cellList_ )
	{
		m_listOwnNo = -1;
		foreach( var e in cellList_ )
		{
			EventAllRankingBase.CHARA_PT_RANKING_DATA tData = m_dataList[ e.ContentsNo ];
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

			// Matches against the logged-in player's id; every other row hides the own-row frame.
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


	/// <summary>
	/// Runs when a cell's icon texture has loaded and hides the LoadingIcon child under it.
	/// </summary>
	void OnFinishedLoadTex( UITexture tex_ )
	{
		tex_.transform.SafeFind( "LoadingIcon" ).gameObject.SetActive( false );
	}

	/// <summary>
	/// The mode increments before the switch, so each case describes the mode that is now selected.
	/// In REWARD mode each press advances one threshold, and after the last threshold the mode
	/// wraps to RANK. With an empty threshold list, REWARD is skipped.
	/// </summary>
	public void OnClickSortModeBtn()
	{
		//ボタンを押した後のモード
		if( m_sortMode != EventAllRankingBase.SORT_MODE.REWARD )
		{
			// Wraps through MAX: RANK (0) goes to OWN (1), OWN goes to REWARD (2), and REWARD goes
			// back to RANK.
			m_sortMode = (EventAllRankingBase.SORT_MODE)( ( (int)m_sortMode + 1 ) % (int)EventAllRankingBase.SORT_MODE.MAX );
			if( m_sortMode == EventAllRankingBase.SORT_MODE.REWARD && m_rewardLineList.Count == 0 )
			{
				m_sortMode = (EventAllRankingBase.SORT_MODE)( ( (int)m_sortMode + 1 ) % (int)EventAllRankingBase.SORT_MODE.MAX );
			}
		}
		else
		{
			// Example with thresholds [10, 100]: the first press in REWARD moves the index from 0
			// to 1 and shows 100. The next press makes it 2, which equals the count, so the index
			// resets and the mode wraps to RANK.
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
			Request( RequestEventPointCharRankingForTop, OnFinishedGetRankingRequest );
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			m_sortModeLabel.text = "自己";
			// In OWN mode a request is made only when the player's row is not already in the list;
			// RequestEventPointCharRankingForTop then picks the ForUser call.
			if( m_listOwnNo == -1 )
			{
				Request( RequestEventPointCharRankingForTop, OnFinishedGetRankingRequest );
			}
			else
			{
				m_scrollList.ToIndexScroll( m_listOwnNo );
			}
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			m_sortModeLabel.text = m_rewardLineList[m_rewardSortIdx].ToString() + "名";
			Request( RequestEventPointCharRankingForTop, OnFinishedGetRankingRequest );
			break;
		}
	}


	/// <summary>
	/// Sends the request that matches m_sortMode for m_charaId, with a count argument of 100. RANK
	/// passes 0 as the start argument, and REWARD passes the threshold minus one, so threshold 100
	/// gives 99. OWN uses the ForUser call, which has no start argument.
	/// </summary>
	void RequestEventPointCharRankingForTop()
	{
		switch( m_sortMode )
		{
		case EventAllRankingBase.SORT_MODE.RANK:
			RequestManager.GetInstance().RequestGetEventPointCharRankingForTop( EventDataAccessor.Common.eventMstID, m_charaId, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false );
			break;
		case EventAllRankingBase.SORT_MODE.OWN:
			RequestManager.GetInstance().RequestGetEventPointCharRankingForUser( EventDataAccessor.Common.eventMstID, m_charaId, EventDataAccessor.Common.EventRankingShowIndex, 100, false );
			break;
		case EventAllRankingBase.SORT_MODE.REWARD:
			RequestManager.GetInstance().RequestGetEventPointCharRankingForTop( EventDataAccessor.Common.eventMstID, m_charaId, EventDataAccessor.Common.EventRankingShowIndex, m_rewardLineList[m_rewardSortIdx] - 1, 100, false );
			break;
		}
	}

	/// <summary>
	/// In OWN mode the returned rows are searched for the player's id. If it is absent,
	/// CreateDataList(false) empties the list and shows the own-mode message instead of rows. Other
	/// modes build from whatever rows came back.
	/// </summary>
	void OnFinishedGetRankingRequest()
	{
		bool isOwnTop10 = false;
		if( m_sortMode == EventAllRankingBase.SORT_MODE.OWN )
		{
			List<EventAllRankingBase.SCORE_PT_RANKING_DATA> tDataList = Singleton<UserStatus>.GetInstance().GetEventRankingCharUserList(m_charaId);
			if( tDataList != null )
			{
				foreach( EventAllRankingBase.SCORE_PT_RANKING_DATA e in tDataList )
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
			// After this rebuild, the term delegate scrolls to m_listOwnNo, which OnInitScrollList
			// sets while filling the new cells.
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
	
	/// <summary>
	/// Clears the title and portrait, then fades out; the fade-out callback asks for the
	/// VotePtRankingPanel node.
	/// </summary>
	public void OnClickReturn()
	{
		ChangeLabel( "TitleLabel", string.Empty );
		ChangeTexture( "CharaTex", string.Empty, null );
		BeginGuardFadeOut( 0.3f, Color.white, OnFinishedFadeOut );
	}

	void OnFinishedFadeOut()
	{
		OrderActiveNode( "VotePtRankingPanel", true );
	}
}
