/*
 * Builds and shows a scrollable list of the player's friends to visit, opening and closing it with
 * a scale tween. OpenFriendGoList copies the friend list. When no theatre controller is present,
 * it leaves out the friend whose theatre was last visited. It then either builds scroll cells or
 * shows an empty-list label. The scroll builder calls OnSettingInitScrollList to fill cells from
 * m_friendGoList by content index, and the term delegate starts the opening scale. Cancel reverses
 * the scale, and OnFinishedScale tears the list down only once the scale reaches zero. A visit
 * click passes the chosen friend to the theatre controller; without one, it stores the friend and
 * asks the common menu to change home.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendGoListCtrl : MonoBehaviour
{
	public enum BTN_TYPE
	{
		POSITIVE,
		NEGATIVE,
		GO_BACKSTAGE,
		NONE
	}

	/// <summary>
	/// Wraps one friend entry; its position in m_friendGoList equals a cell's ContentsNo.
	/// </summary>
	class FriendGoListData
	{
		public PlayerData.Friend friendData = null;

		public FriendGoListData( PlayerData.Friend friend_ )
		{
			friendData = friend_;
		}
	}

	private TweenScale	m_scale = null;
	private ScrollListBuilder m_scrollView = null;
	private Transform	m_guardMask = null;
	private GameObject m_frame = null;
	private UIScrollBar	m_scrollBar = null;
	private UILabel	m_noneLabel = null;

	private BTN_TYPE m_pushBtnType;
	/// <summary>
	/// Rebuilt on each open; cells and clicks index into it by ContentsNo, so it must stay
	/// unchanged while the list is shown.
	/// </summary>
	private List< FriendGoListData > m_friendGoList = null;

	private void Awake()
	{
		m_scale = this.transform.GetSafeComponent< TweenScale >();
		m_scrollView = this.transform.SafeFind( "ListFriend/ScrollListBuilderBase" ).GetSafeComponent<ScrollListBuilder>();
		m_scrollBar = this.transform.SafeFind( "ListFriend/FriendScrollBar" ).GetSafeComponent<UIScrollBar>();
		m_noneLabel = this.transform.SafeFind( "NoneLabel" ).GetSafeComponent<UILabel>();
		// The mask is a sibling looked up by name and may be absent, hence the null checks
		// wherever it is toggled.
		m_guardMask = this.transform.parent.Find( "DialogGuardMask" );
		// Starts hidden; activeSelf later serves as the already-open flag.
		this.gameObject.SetActive( false );
		if ( m_guardMask != null ) {
			m_guardMask.gameObject.SetActive( false );
		}
	}

	public bool OpenFriendGoList()
	{
		// A second open while the dialog is visible is refused and returns false.
		if( this.gameObject.activeSelf ){
			return false;
		}

		m_friendGoList = new List<FriendGoListData>();
		if (Singleton<UserStatus>.GetInstance().playerFriends != null)
		{
			TheatreController.FriendTheaterData tmpFriendTheaterData = null;
			bool isCheckLoadFriend = false;
			// Only when neither theatre controller exists is the recently visited friend read and
			// filtered out.
			if ( ( Singleton<TheaterComponent>.GetInstance().theatreCtrl == null ) &&
				( Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl == null ) )
			{
				tmpFriendTheaterData = TheatreController.GetFriendTheaterData();
				isCheckLoadFriend = true;
			}

			foreach (PlayerData.Friend friendData in Singleton<UserStatus>.GetInstance().playerFriends)
			{
				if ( isCheckLoadFriend &&
					( tmpFriendTheaterData != null ) &&
					( tmpFriendTheaterData.friendData != null ) &&
					( tmpFriendTheaterData.friendData.id == friendData.id ) )
				{
					//直近に見に行ったフレンド
					continue;
				}
				m_friendGoList.Add(new FriendGoListData(friendData));
			}
		}

		this.gameObject.SetActive( true );
		// With friends present, cells are built and the opening scale is started by
		// OnSettingTermScrollList rather than here.
		if ( 0 < m_friendGoList.Count ) {
			m_scrollBar.gameObject.SetActive( true );
			m_noneLabel.gameObject.SetActive( false );
			m_noneLabel.gameObject.SetActive( false );
			m_scrollBar.gameObject.SetActive( true );
			m_scrollView.gameObject.SetActive( true );
			m_scrollView.Build( m_friendGoList.Count ).
							SetCellSettingInitDelegate( OnSettingInitScrollList ).
							SetCellSettingTermDelegate( OnSettingTermScrollList );
		}
		else {
			// With no friends, the list and scroll bar are hidden and the scale starts directly.
			m_scrollView.gameObject.SetActive( false );
			m_scrollBar.gameObject.SetActive( false );
			m_noneLabel.gameObject.SetActive( true );
			m_scale.PlayForward();
		}
		if ( m_guardMask != null ) {
			m_guardMask.gameObject.SetActive( true );
		}

		return true;
	}

	private bool OnSettingInitScrollList( List< ScrollListBuilderObject > cellList_ )
	{
		foreach ( ScrollListBuilderObject obj in cellList_ )
		{
			obj.Contents.AppendComponent< UIButtonCustom >();

			int no = obj.ContentsNo;
			FriendGoListData data = m_friendGoList[ no ];
			obj.Contents.ChangeTexture(	"IconTex",	
										data.friendData.iconS,
										OnFinishedLoadTex );
			obj.Contents.SetActiveObject< UISprite >(
				"IconIsCheer",
				data.friendData.cheer );
			string strMessage= data.friendData.message;
			// Messages of 14 or more characters are cut to their first 13 plus an ellipsis, so a
			// 20-character message shows 13 characters and "…"; null messages pass through
			// unchanged.
			if(strMessage != null && strMessage.Length >= 14)
			{
				strMessage = strMessage.Remove(13);
				strMessage += "…";
			}
			obj.Contents.ChangeLabel(	"LabelMsg",strMessage);
			obj.Contents.ChangeLabel(	"LabelName",	data.friendData.name );
			obj.Contents.ChangeLabel(	"LabelRank",	"Rank:" + data.friendData.level.ToString() );
			// The click handler receives the cell object, whose ContentsNo selects the friend.
			obj.AttachOnClickDelegate(	obj.Contents.AccessComponent< UIButtonCustom >( "VisitBtn" ).onClick,
										OnClickVisit );
		}

		return true;
	}

	private bool OnSettingTermScrollList( List< ScrollListBuilderObject > cellList_ )
	{
		m_scale.PlayForward();
		return true;
	}

	public void OnFinishedLoadTex( UITexture tex_ )
	{
		// Hides the loading indicator under the icon once its texture has loaded.
		tex_.transform.SafeFind( "LoadingIcon" ).gameObject.SetActive( false );
	}

	private void dlgTerm()
	{
	}

	public void OnFinishedScale()
	{
		// Runs at the end of the scale in both directions; only the closed state, scale zero,
		// tears the list down.
		if ( this.transform.localScale == Vector3.zero ) {
			dlgTerm();
			m_scrollView.DestroyTargetObject();
			m_scale.enabled = false;
			this.gameObject.SetActive( false );
			if ( Singleton<TheaterComponent>.GetInstance().theatreCtrl != null ) {
				// Tells the theatre controller that the friend list has closed.
				Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.RETURN_FRIENDGO;
			}
			if ( m_guardMask != null ) {
				m_guardMask.gameObject.SetActive( false );
			}
		}
	}

	public void OnClickBtnCancel()
	{
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE( "yt_02", AdxSoundManager.CueSheetType.COMMON_SE, false );
		// Reversing the scale closes the dialog; cleanup follows in OnFinishedScale.
		m_scale.PlayReverse();
	}

	public void OnClickVisit( ScrollListBuilderObject obj_ )
	{
		int no = obj_.ContentsNo;

		// A fresh record holding only the chosen friend; the list itself stays open here.
		TheatreController.FriendTheaterData friendTheaterData = new TheatreController.FriendTheaterData();
		friendTheaterData.friendData = m_friendGoList[ no ].friendData;

		if ( Singleton<TheaterComponent>.GetInstance().theatreCtrl != null ) {
			Singleton<TheaterComponent>.GetInstance().theatreCtrl.OnClickVisit( friendTheaterData );
		}
		else {
			// Without a theatre controller the choice is stored statically and the common menu is
			// asked to change home with false.
			TheatreController.SetFriendTheaterData( friendTheaterData );
			Singleton<TheaterComponent>.GetInstance().menuCommonDisp.SetChangeHomeFriend( false );
		}

	}
}
