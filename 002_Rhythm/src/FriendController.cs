/*
 * Runs the friend screen as a step machine driven from Update. A change of step is detected
 * against m_stepHis, so entry work such as sending requests or activating a panel happens once per
 * step. The flow is BEGIN, CONNECT, WAIT_ASSETS, then the panel step for the current mode. When
 * header taps change the mode through ChangeModeOnClickID, the open panel is ended and the machine
 * returns to CONNECT. SetReturn ends the open panel and loads the Home scene, and the connection
 * indicator follows RequestManager every frame.
 */
using UnityEngine;

/// <summary>
/// 仲間画面のコントローラ、UIの更新を行います。
/// </summary>
public class FriendController : Base {

	//////////////////////////////////////////////////////////////////////
	/// <summary>
	/// FriendControllerのモード列挙です。
	/// </summary>
	public enum MODE {
		/// <summary>
		/// Values double as the header button indices in FriendBg and as the ids cast in
		/// ChangeModeOnClickID.
		/// </summary>
		NO		= 0,
		FRIENDLIST,
		GROUPCHAT,
		APPROVAL,
		REQUEST,
		SEARCH,

		MAX
	}
	/// <summary>
	/// FriendControllerのステップ列挙です。
	/// </summary>
	private enum STEP {
		BEGIN = 0,

		CONNECT,
		WAIT_ASSETS,

		FRIENDLIST,

		GROUPCHAT_GROUP,
		GROUPCHAT_FRIEND,

		APPROVAL,
		REQUEST,

		SEARCH_INPUT,
		SEARCH_RESULT,

		EXIT,

		MAX
	}

	private MODE m_mode;
	private STEP m_step;
	/// <summary>
	/// Starts at MAX so the first step always differs and its entry work runs.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;

	private FriendListMain m_FriendList;
	private FriendGroupChatMain m_GroupChat;
	private FriendApprovalMain m_Approval;
	private FriendRequestMain m_Request;
	private FriendSearchMain m_Search;

	private FriendBg m_friendBg;

	private GameObject		m_goConnect;		//!< 通信中モードのオブジェクト

	#region アクセサ
	/// <summary>
	/// 仲間画面のモード
	/// </summary>
	/// <value>The mode.</value>
	public MODE Mode {
		get{ return m_mode; }
	}

	#endregion

	public void ChangeModeOnClickID(int _id) {
		// The id is cast without a range check; a value with no MODE case gives WAIT_ASSETS no
		// step to move to, so the machine stays there.
		m_mode = (MODE)_id;
	}

	void Awake() {
		Boot.DebugInit(false);

		Transform friendPanel = GameObject.Find("FriendPanel").transform;
		m_friendBg = friendPanel.Find("FriendBg").GetSafeComponent<FriendBg>();

		m_FriendList = friendPanel.Find("FriendListMain").GetComponent<FriendListMain>();
		m_FriendList.gameObject.SetActive(false);

		m_GroupChat = friendPanel.Find("GroupChatMain").GetComponent<FriendGroupChatMain>();
		m_GroupChat.gameObject.SetActive(false);

		m_Approval = friendPanel.Find("ApprovalMain").GetComponent<FriendApprovalMain>();
		m_Approval.gameObject.SetActive(false);

		m_Request = friendPanel.Find("RequestMain").GetComponent<FriendRequestMain>();
		m_Request.gameObject.SetActive(false);

		m_Search = friendPanel.Find("SearchMain").GetComponent<FriendSearchMain>();
		m_Search.gameObject.SetActive(false);

		// The connection indicator sits under the UI root's Indicator child, outside the friend
		// panel, and starts hidden.
		Transform tr = GameObject.Find("UI Root (2D)").transform;
		tr = Utility.FindChild( tr, "Indicator" );
		m_goConnect = tr.SafeFind( "IndConnect" ).gameObject;
		m_goConnect.SetActive( false );

		// テキスト読み込み
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();
	}
	void OnEnable() {
	}

	void Start() {
		m_step = STEP.BEGIN;
		m_stepHis = STEP.MAX;
	}

	void Update() {

		// Status待ち(Boot対策)
		if( Singleton<UserStatus>.GetInstance().sKey == null ) {
			return;
		}

		// Entry actions. Trace from start: on the first frame the step is BEGIN and m_mode is
		// still NO, so SetRequest asks for player state, basic data and friends. The same frame
		// moves to CONNECT with mode FRIENDLIST, and the CONNECT entry on the next frame sends
		// nothing, because SetRequest has no work for that mode.
		if(m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch(m_step)
			{
			case STEP.BEGIN:
				SetRequest();
				break;
			case STEP.CONNECT:
				SetRequest();
				break;
			case STEP.FRIENDLIST:
				m_FriendList.gameObject.SetActive(true);
				break;
			case STEP.GROUPCHAT_GROUP:
				m_GroupChat.gameObject.SetActive(true);
				break;
			case STEP.GROUPCHAT_FRIEND:
				break;
			case STEP.APPROVAL:
				m_Approval.gameObject.SetActive(true);
				break;
			case STEP.REQUEST:
				m_Request.gameObject.SetActive(true);
				break;
			case STEP.SEARCH_INPUT:
				m_Search.gameObject.SetActive(true);
				break;
			case STEP.SEARCH_RESULT:
				break;
			}
		}

		switch(m_step)
		{
		case STEP.BEGIN:
			m_step = STEP.CONNECT;
			m_mode = MODE.FRIENDLIST;
			break;

		case STEP.CONNECT:
			// Requestが終わったら準備OK
			if( !RequestManager.GetInstance().GetIsRequesting( false ) ) {
				m_friendBg.SetData();
				m_step = STEP.WAIT_ASSETS;
			}
			break;
		case STEP.WAIT_ASSETS:
			// アセットがロードされたら準備OK
			if( m_friendBg.GetIsReceivedAssets() ) {
				// Picks the panel step from the mode; the entry block activates that panel on the
				// next frame.
				switch(m_mode)
				{
				case MODE.FRIENDLIST:
					m_step = STEP.FRIENDLIST;
					break;
				case MODE.GROUPCHAT:
					m_step = STEP.GROUPCHAT_GROUP;
					break;
				case MODE.APPROVAL:
					m_step = STEP.APPROVAL;
					break;
				case MODE.REQUEST:
					m_step = STEP.REQUEST;
					break;
				case MODE.SEARCH:
					m_step = STEP.SEARCH_INPUT;
					break;
				}
			}
			break;
		case STEP.FRIENDLIST:
			// A mode change from the header ends the open panel and goes back through CONNECT and
			// WAIT_ASSETS to open the next one.
			if(Mode != MODE.FRIENDLIST){
				m_FriendList.SetEnd();
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.GROUPCHAT_GROUP:
		case STEP.GROUPCHAT_FRIEND:
			if(Mode != MODE.GROUPCHAT){
				m_GroupChat.SetEnd();
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.APPROVAL:
			if(Mode != MODE.APPROVAL){
				m_Approval.SetEnd();
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.REQUEST:
			if(Mode != MODE.REQUEST){
				m_Request.SetEnd();
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.SEARCH_INPUT:
		case STEP.SEARCH_RESULT:
			if(Mode != MODE.SEARCH){
				m_Search.SetEnd();
				m_step = STEP.CONNECT;
			}
			break;
		}

		SetDispConnect();
	}

	private void SetRequest( ) {
		switch(m_mode)
		{
		case MODE.NO:
			RequestManager.GetInstance().RequestPlayerState( false, true, true, true );			// プレイヤーの状態取得
			RequestManager.GetInstance().RequestPlayerBasic( false, true, true );				// プレイヤーの詳細な状態取得
			RequestManager.GetInstance().RequestPlayerFriends( false, true, true, true );		// フレンド情報
			break;
		case MODE.FRIENDLIST:
			break;
		case MODE.GROUPCHAT:
			break;
		case MODE.APPROVAL:
			break;
		case MODE.REQUEST:
			break;
		case MODE.SEARCH:
			break;
		}
	}


	/// <summary>
    /// 戻るボタンを押した時にFriendController内の処理を行います。
    /// </summary>
	public void SetReturn(){
		// From BEGIN, CONNECT, WAIT_ASSETS or EXIT no panel is ended and no scene is loaded; only
		// the return effect is shown.
		switch(m_step){
		case STEP.FRIENDLIST:
			m_FriendList.SetEnd();
			m_step = STEP.EXIT;
            Application.LoadLevel("Home");
			break;
		case STEP.GROUPCHAT_GROUP:
		case STEP.GROUPCHAT_FRIEND:
			m_GroupChat.SetEnd();
			m_step = STEP.EXIT;
            Application.LoadLevel("Home");
			break;
		case STEP.APPROVAL:
			m_Approval.SetEnd();
			m_step = STEP.EXIT;
            Application.LoadLevel("Home");
			break;
		case STEP.REQUEST:
			m_Request.SetEnd();
			m_step = STEP.EXIT;
            Application.LoadLevel("Home");
			break;
		case STEP.SEARCH_INPUT:
		case STEP.SEARCH_RESULT:
			m_Search.SetEnd();
			m_step = STEP.EXIT;
            Application.LoadLevel("Home");
			break;
		}
		m_friendBg.SetEnableReturnEff();
	}

	//////////////////////////////////////////////////////////////////////
	// 通信中の表示用

	private void SetDispConnect(){
		// Shows the indicator while a request is in flight, and toggles it only when that state
		// changes.
		if( RequestManager.GetInstance().GetIsRequesting( false ) ) {
			if( !m_goConnect.activeSelf ) {
				m_goConnect.SetActive( true );
			}
		} else {
			if( m_goConnect.activeSelf ) {
				m_goConnect.SetActive( false );
			}
		}
	}
}
