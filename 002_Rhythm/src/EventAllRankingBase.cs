/*
 * Root of the event ranking screens. It holds the sort-mode enum and row classes used by the
 * ranking panels, and decides which panel node is shown. SetMode stores the requested ranking
 * kind, and Awake sets up the node tree and activates the matching panel. For each of the five
 * panel keys, the ActiveNode override shows that panel with the background and common menu panels
 * and hides the other four.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventAllRankingBase : SystemTreeCtrlBase
{
	/// <summary>
	/// The panels step through these values in order. MAX is the count used as the modulus when
	/// advancing, so any new mode must come before it.
	/// </summary>
	public enum SORT_MODE
	{
		RANK	= 0,
		OWN		= 1,
		REWARD	= 2,

		MAX		= 3,
	}

	//========================
	public class DRAMA_PT_RANKING_DATA
	{
		public string name;
		public long mstId;
		public int rank;
		public int evPt;
		/// <summary>
		/// Board position, with 1 for first; the panels show medals for 1 to 3 and a number
		/// otherwise.
		/// </summary>
		public int ranking;
		public CardData leaderCard;
	}

	//========================
	public class SCORE_PT_RANKING_DATA
	{
		/// <summary>
		/// Row type of the UserStatus ranking lists that the character and user panels read; they
		/// copy each field into their own row classes.
		/// </summary>
		public string name;
		public long mstId;
		public int rank;
		public int evPt;
		public int ranking;
		public CardData leaderCard;
	}

	//========================
	public class CHARA_PT_RANKING_DATA
	{
		public string name;
		public long mstId;
		public int rank;
		public int evPt;
		public int ranking;
		public CardData leaderCard;
	}

	//========================
	public class FAVORITE_PT_RANKING_DATA
	{
		public CharacterData.ID charaId;
		public int evPt;
	}

	private static Dictionary<string,int> s_nodeIndexTable;
	
	/// <summary>
	/// Only Awake reads this, so SetMode must run before Awake to choose the first panel; the
	/// default is DRAMA_PT.
	/// </summary>
	private EventAllRankingController.RANK_MODE m_mode = EventAllRankingController.RANK_MODE.DRAMA_PT;

	public void SetMode( EventAllRankingController.RANK_MODE mode_ )
	{
		m_mode = mode_;
	}

	void Awake()
	{
		SettingTree();
		switch( m_mode )
		{
		case EventAllRankingController.RANK_MODE.DRAMA_PT:
			ActiveNode( "DramaPtRankingPanel", true, null );
			break;
		case EventAllRankingController.RANK_MODE.SCORE_PT:
			ActiveNode( "ScorePtRankingPanel", true, null );
			break;
		// Each CHARA_n mode opens the same character panel and passes the matching
		// CharacterData.ID as value_, which CharaPtRankingMain.ActiveNodeSetting casts back to
		// switch characters.
		case EventAllRankingController.RANK_MODE.CHARA_0_PT:
			ActiveNode( "CharaPtRankingPanel", true, CharacterData.ID.MAIN_0 );
			break;
		case EventAllRankingController.RANK_MODE.CHARA_1_PT:
			ActiveNode( "CharaPtRankingPanel", true, CharacterData.ID.MAIN_1 );
			break;
		case EventAllRankingController.RANK_MODE.CHARA_2_PT:
			ActiveNode( "CharaPtRankingPanel", true, CharacterData.ID.MAIN_2 );
			break;
		case EventAllRankingController.RANK_MODE.CHARA_3_PT:
			ActiveNode( "CharaPtRankingPanel", true, CharacterData.ID.MAIN_3 );
			break;
		case EventAllRankingController.RANK_MODE.CHARA_4_PT:
			ActiveNode( "CharaPtRankingPanel", true, CharacterData.ID.MAIN_4 );
			break;
		case EventAllRankingController.RANK_MODE.CHARA_5_PT:
			ActiveNode( "CharaPtRankingPanel", true, CharacterData.ID.MAIN_5 );
			break;
		case EventAllRankingController.RANK_MODE.CHARA_6_PT:
			ActiveNode( "CharaPtRankingPanel", true, CharacterData.ID.MAIN_6 );
			break;
		case EventAllRankingController.RANK_MODE.FAVORITE_PT:
			// The favorite panel is handed the ScorePtRankingMain from the score panel node, which
			// ActiveNode has just deactivated, so that node is reached through AccessNode rather
			// than shown.
			ActiveNode( "FavoritePtRankingPanel", true, null ).transform.GetSafeComponent<FavoritePtRankingMain>().SetScorePtRankingMain( AccessNode( "ScorePtRankingPanel" ).transform.GetSafeComponent<ScorePtRankingMain>() );
			break;
		case EventAllRankingController.RANK_MODE.VOTE_PT:
			// Same hand-over as above, for the vote panel.
			ActiveNode( "VotePtRankingPanel", true, null ).transform.GetSafeComponent<VotePtRankingMain>().SetScorePtRankingMain( AccessNode( "ScorePtRankingPanel" ).transform.GetSafeComponent<ScorePtRankingMain>() );
			break;
		}
	}

	/// <summary>
	/// For the five ranking panel keys, it turns on the background and common menu panels, shows
	/// the requested panel, hides the other four and returns the requested node. isActive_ is not
	/// read for these keys, and only the chara panel receives value_. Any other key goes to the
	/// base ActiveNode with key_ and isActive_, and this object is returned.
	/// </summary>
	public override SystemTreeCtrlBase ActiveNode( string key_, bool isActive_=true, object value_=null )
	{

		if( key_ == "DramaPtRankingPanel" )
		{
			ActiveNodeObject( "BgPanel", true );
			ActiveNodeObject( "MenuCommonDispPanel", true );
			ActiveNodeObject( "DramaPtRankingPanel", true );
			ActiveNodeObject( "ScorePtRankingPanel", false );
			ActiveNodeObject( "CharaPtRankingPanel", false );
			ActiveNodeObject( "FavoritePtRankingPanel", false );
			ActiveNodeObject( "VotePtRankingPanel", false );
			return AccessNode( "DramaPtRankingPanel" );
		}
		else if( key_ == "ScorePtRankingPanel" )
		{
			ActiveNodeObject( "BgPanel", true );
			ActiveNodeObject( "MenuCommonDispPanel", true );
			ActiveNodeObject( "DramaPtRankingPanel", false );
			ActiveNodeObject( "ScorePtRankingPanel", true );
			ActiveNodeObject( "CharaPtRankingPanel", false );
			ActiveNodeObject( "FavoritePtRankingPanel", false );
			ActiveNodeObject( "VotePtRankingPanel", false );
			return AccessNode( "ScorePtRankingPanel" );
		}
		else if( key_ == "CharaPtRankingPanel" )
		{
			ActiveNodeObject( "BgPanel", true );
			ActiveNodeObject( "MenuCommonDispPanel", true );
			ActiveNodeObject( "DramaPtRankingPanel", false );
			ActiveNodeObject( "ScorePtRankingPanel", false );
			ActiveNodeObject( "CharaPtRankingPanel", true, value_ );
			ActiveNodeObject( "FavoritePtRankingPanel", false );
			ActiveNodeObject( "VotePtRankingPanel", false );
			return AccessNode( "CharaPtRankingPanel" );
		}
		else if( key_ == "FavoritePtRankingPanel" )
		{
			ActiveNodeObject( "BgPanel", true );
			ActiveNodeObject( "MenuCommonDispPanel", true );
			ActiveNodeObject( "DramaPtRankingPanel", false );
			ActiveNodeObject( "ScorePtRankingPanel", false );
			ActiveNodeObject( "CharaPtRankingPanel", false );
			ActiveNodeObject( "FavoritePtRankingPanel", true );
			ActiveNodeObject( "VotePtRankingPanel", false );
			return AccessNode( "FavoritePtRankingPanel" );
		}
		else if( key_ == "VotePtRankingPanel" )
		{
			ActiveNodeObject( "BgPanel", true );
			ActiveNodeObject( "MenuCommonDispPanel", true );
			ActiveNodeObject( "DramaPtRankingPanel", false );
			ActiveNodeObject( "ScorePtRankingPanel", false );
			ActiveNodeObject( "CharaPtRankingPanel", false );
			ActiveNodeObject( "FavoritePtRankingPanel", false );
			ActiveNodeObject( "VotePtRankingPanel", true );
			return AccessNode( "VotePtRankingPanel" );
		}
		else
		{
			base.ActiveNode( key_, isActive_ );		
		}
		return this;
	}

}
