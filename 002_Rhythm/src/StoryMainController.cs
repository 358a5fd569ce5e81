/*
 * Drives the story-selection screen as a per-frame state machine. A STEP value decides what Update
 * does, and a MODE value, set from outside through the Mode property, decides where the steps go
 * next. Update does nothing until the user session key exists. On each step change it runs
 * one-time entry work, then polls that step's exit condition. Every transition passes through
 * CONNECT, which waits until no request is pending and the menu has its assets. StorySceneEnd
 * restores the saved mode and reports the finished story, which lets the scene step hand back to
 * CONNECT.
 */
using UnityEngine;

public class StoryMainController : Base {
	public enum MODE {
		NO,
		story_MAIN,
		story_MAIN_TOP_AWAKE,
		story_MAIN_TOP,
		story_MAIN_MAIN_LIST,
		story_MAIN_MAIN,
		story_MAIN_EXT_LIST,
		story_MAIN_EXT,
		story_MAIN_CHARA,
		story_MAIN_OTHER,
		story_MAIN_DCT,
		story_SCENE,
		MAX,
	};
	/// <summary>
	/// m_store_mode holds the mode saved by StoreMode in CONNECT just before it collapses to
	/// story_MAIN, so RestoreMode after a scene brings that mode back.
	/// </summary>
	MODE m_mode, m_store_mode;

	enum STEP {
		NO,
		CONNECT,
		story_MAIN,
		story_SCENE,
		MAX,
	};
	STEP m_step;
	/// <summary>
	/// Starts at MAX, a value m_step is never given, so the first Update always sees a change and
	/// runs the entry work for STEP.NO.
	/// </summary>
	STEP m_stepHis = STEP.MAX;
	
	MenuCommonDisp m_menuDisp;
	public StoryMain m_storyMain;
	public StorySceneMain m_storyScene;
	public MainQuestClearDialogController m_mqDialog;

	public MODE Mode {
		get { return m_mode; }
		set { m_mode = value; }
	}

	public void StoreMode() {
		m_store_mode = m_mode;
	}

	public void RestoreMode() {
		m_mode = m_store_mode;
	}

	bool m_bCheckQuest;
	bool m_bResetStoryList;

	string m_story_filename;
	DramaData.STORY_TYPE m_story_type;
	int m_story_id;
	
	public string StoryFileName {
		get { return m_story_filename; }
		set { m_story_filename = value; }
	}

	public DramaData.STORY_TYPE StoryType {
		get { return m_story_type; }
		set { m_story_type = value; }
	}

	public int StoryID {
		get { return m_story_id; }
		set { m_story_id = value; }
	}

	/// <summary>
	/// Registered as the scene's end callback in Awake; once Mode is no longer story_SCENE, the
	/// story_SCENE step in Update leaves on its next frame.
	/// </summary>
	public void StorySceneEnd() {
		RestoreMode();
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(m_story_type, m_story_id, false, true, false, true);
	}

	void Awake() {
		Boot.DebugInit(false);
		Transform panel_transform = GameObject.Find("StoryMainPanel").transform;
		m_menuDisp = panel_transform.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuDisp.SetBgAsset("cmn_bg_musical");
		m_menuDisp.SetReturnDelegate(this, "SetReturn");
		m_menuDisp.Init(false, true, true, true);
		m_menuDisp.InitTitle(true, "劇情選擇", true);
		m_menuDisp.SetHeaderEpDisp(false);
		m_menuDisp.SetHeaderTpDisp(false);
		m_storyMain.gameObject.SetActive(false);
		m_storyScene.SetSceneEndCallback(this.StorySceneEnd);
		m_storyScene.gameObject.SetActive(false);

		Transform canvas_transform = GameObject.Find("UI Root (2D)").transform;
        Transform ind_transform = Utility.FindChild(canvas_transform, "Indicator");
        m_goConnect = ind_transform.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);
        MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton<TextResourceManager>.GetInstance().Load();
		m_bCheckQuest = false;
	}

	void OnEnable () {
		
	}

	void Start () {
		m_step = STEP.NO;
	}

	void Update () {
		// Until the session key is set, no step runs and the connect indicator is not updated.
		if( Singleton<UserStatus>.GetInstance().sKey == null ) return;
		
		// Entry work runs once per step change; NO and CONNECT both send their requests through
		// SetRequest.
		if( m_step != m_stepHis ) {
			m_stepHis = m_step;
			switch( m_step ) {
			case STEP.NO:
				SetRequest();
				break;
			case STEP.CONNECT:
				SetRequest();
				break;
			case STEP.story_MAIN:
				m_storyScene.gameObject.SetActive(false);
				m_storyMain.gameObject.SetActive(true);
				m_menuDisp.gameObject.SetActive(true);
				break;
			case STEP.story_SCENE:
				m_storyMain.SetEnd();
				m_storyScene.gameObject.SetActive(true);
				m_storyScene.EnableMenuBtn(true);
				m_storyScene.LoadScript(m_story_filename);
				// Reward data is handed to the scene only when a start order exists and its
				// readNum is below 1.
				if(Singleton<UserStatus>.GetInstance().orderDramaStart != null && Singleton<UserStatus>.GetInstance().orderDramaStart.readNum < 1) {
					m_storyScene.SetRewardData(Singleton<UserStatus>.GetInstance().orderDramaStart.asset);
				}
				m_menuDisp.gameObject.SetActive(true);
				break;
			}
		}
		
		switch( m_step ) {
		case STEP.NO:
			// NO waits for any earlier request to finish, then sets the top-awake mode so the
			// first CONNECT pass builds the story list base.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false ) {
				m_mode = MODE.story_MAIN_TOP_AWAKE;
				m_menuDisp.Init(false, true, true, true);
				m_menuDisp.InitTitle(true, "劇情選擇", true);
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false &&  m_menuDisp.GetIsReceivedAssets() == true ) {
				// Set when a scene is left; this pass only handles cleared quests and breaks
				// without choosing a step, so the next frame, with the flag cleared, takes the
				// else branch.
				if (m_bCheckQuest) {
					if (Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null) {
						for (int cntClear = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList.Count, i = 0; i < cntClear; i++) {
							PlayerData.MainQuestInfo dataRecv = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList[i];
							// Each cleared quest that unlocks a drama sends a new story list
							// request; because that request is pending, CONNECT waits for it on
							// the following frames.
							if (dataRecv.rewardType == PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA) {
								MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
								m_bResetStoryList = true;
							}
						}
						m_mqDialog.OpenDialog(Singleton<UserStatus>.GetInstance().mainQuestClearInfoList);
					}
					m_menuDisp.InitPlayerStateDisp();
					m_bCheckQuest = false;
					break;
				}
				else {
					// List-like modes are saved with StoreMode before being collapsed to
					// story_MAIN, so the scene can restore them; story_SCENE goes to the scene
					// step without saving.
					switch( m_mode ) {
					case MODE.story_MAIN_TOP_AWAKE:
						m_storyMain.InitStoryListBase();
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						break;
					case MODE.story_MAIN_TOP:
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						break;
					case MODE.story_MAIN:
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						break;
					case MODE.story_MAIN_MAIN_LIST:
					case MODE.story_MAIN_MAIN:
						StoreMode();
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						if (m_bResetStoryList) {
							m_storyMain.RestMainEpList();
						}
						break;
					case MODE.story_MAIN_EXT_LIST:
					case MODE.story_MAIN_EXT:
						StoreMode();
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						break;
					case MODE.story_MAIN_CHARA:
						StoreMode();
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						break;
					case MODE.story_MAIN_OTHER:
						StoreMode();
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						break;
					case MODE.story_MAIN_DCT:
						StoreMode();
						m_step = STEP.story_MAIN;
						m_mode = MODE.story_MAIN;
						break;
					case MODE.story_SCENE:
						m_step = STEP.story_SCENE;
						break;
					}
				}
				// The quest-check branch breaks before this line, so a reset requested there
				// carries over to the pass that picks the next step.
				m_bResetStoryList = false;
			}
			break;
		case STEP.story_MAIN:
			// The list step stays put until Mode changes; each change sets the menu header and
			// title, then returns through CONNECT.
			if( Mode != MODE.story_MAIN ) {
				if( Mode == MODE.story_SCENE ) {
					m_menuDisp.Init(false, false, false, true);
					m_menuDisp.InitTitle(false, string.Empty, true);
					m_step = STEP.CONNECT;
				}
				else if( Mode == MODE.story_MAIN_TOP ) {
					m_menuDisp.Init(false, true, true, true);
					SetTitle();
					m_step = STEP.CONNECT;
				}
				else {
					m_menuDisp.Init(true, true, true, true);
					SetTitle();
					m_step = STEP.CONNECT;
				}
			}
			break;
		case STEP.story_SCENE:
			if( Mode != MODE.story_SCENE ) {
				// Leaving a scene flags the quest check for the next CONNECT pass.
				m_bCheckQuest = true;
				m_menuDisp.Init(true, true, true, true);
				SetTitle();
				m_storyScene.SetEnd();
				m_step = STEP.CONNECT;
			}
			break;
		}
		
		SetDispConnect();
	}

	/// <summary>
	/// Modes not listed here (NO, story_MAIN_TOP_AWAKE, story_SCENE) leave the current title
	/// unchanged.
	/// </summary>
	void SetTitle() {
		switch( m_mode ) {
		case MODE.story_MAIN_TOP:
			m_menuDisp.InitTitle(true, "劇情選擇", true);
			break;
		case MODE.story_MAIN:
			m_menuDisp.InitTitle(true, string.Empty, true);
			break;
		case MODE.story_MAIN_MAIN_LIST:
		case MODE.story_MAIN_MAIN:
			m_menuDisp.InitTitle(true, "主要劇情", true);
			break;
		case MODE.story_MAIN_EXT_LIST:
		case MODE.story_MAIN_EXT:
			m_menuDisp.InitTitle(true, "特別劇情", true);
			break;
		case MODE.story_MAIN_CHARA:
			m_menuDisp.InitTitle(true, "成員劇情", true);
			break;
		case MODE.story_MAIN_OTHER:
			m_menuDisp.InitTitle(true, "成員劇情", true);
			break;
		case MODE.story_MAIN_DCT:
			m_menuDisp.InitTitle(true, "Collection劇情", true);
			break;
		}
	}

	public void SetReturn() {
		switch( m_step ) {
		case STEP.story_MAIN:
			if( m_storyMain.GetIsReturn() == true ) {
			}
			break;
		}
	}

	GameObject m_goConnect;
	/// <summary>
	/// Shows the indicator while any request is pending, calling SetActive only when the state
	/// actually changes.
	/// </summary>
	void SetDispConnect() {
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true ) {
			if( m_goConnect.activeSelf != true ) m_goConnect.SetActive(true);
		}
		else if( m_goConnect.activeSelf == true )	m_goConnect.SetActive(false);
	}

	public static void RefreshStoryList() {

	}

	/// <summary>
	/// Only MODE.NO asks for player basics and the story list; every mode then requests player
	/// state.
	/// </summary>
	void SetRequest() {
		switch( m_mode ) {
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
			break;
		case MODE.story_MAIN:
		case MODE.story_MAIN_MAIN_LIST:
		case MODE.story_MAIN_MAIN:
		case MODE.story_MAIN_EXT_LIST:
		case MODE.story_MAIN_EXT:
		case MODE.story_MAIN_CHARA:
		case MODE.story_MAIN_OTHER:
		case MODE.story_MAIN_DCT:
			break;
		case MODE.story_SCENE:
			break;
		}
		
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}
}
