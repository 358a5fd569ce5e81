using UnityEngine;

/// <summary>
/// Controller of the gift scene: the gift list (GiftMain); once a present is given, the idol's
/// reaction script; then back to the backstage.
/// </summary>
public class GiftMainController : Base {
	public enum MODE {
		NO,
		gift_MAIN,
		gift_SCENE,
		MAX,
	};
	MODE m_mode;

	enum STEP {
		NO,
		CONNECT,
		gift_MAIN,
		gift_SCENE,
		EXIT,
		MAX,
	};
	STEP m_step;
	/// <summary>
	/// MAX never equals a real step, so the entry work for STEP.NO runs on the first frame.
	/// </summary>
	STEP m_stepHis = STEP.MAX;

	/// <summary>
	/// Set by the backstage before it loads this scene.
	/// </summary>
	static int s_giftCharaID = 1;
	static bool s_isTutorial = false;

	public GiftMain m_giftMain;
	public StorySceneMain m_storyScene;

	public MODE Mode {
		get { return m_mode; }
		set { m_mode = value; }
	}

	public static void SetGiftCharaID(int _id) {
		s_giftCharaID = _id;
	}

	public static void SetTutorialEnable(bool _flg) {
		s_isTutorial = _flg;
	}

	public bool IsTutorial() {
		return s_isTutorial;
	}

	void Awake() {
		Boot.DebugInit(false);
		m_giftMain.m_Controller = this;
		m_giftMain.gameObject.SetActive(false);
		m_storyScene.SetSceneEndCallback(this.StorySceneEnd);
		m_storyScene.gameObject.SetActive(false);
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();
	}

	void Start () {
		m_mode = MODE.NO;
		m_step = STEP.NO;
	}

	/// <summary>
	/// The reaction script has ended.
	/// </summary>
	public void StorySceneEnd() {
		m_step = STEP.EXIT;
	}

	void Update () {
		if( Singleton<UserStatus>.GetInstance().sKey == null ) return;

		if( m_step != m_stepHis ) {
			m_stepHis = m_step;
			switch( m_step ) {
			case STEP.NO:
				// The reaction shown later is the one the gift order of this visit brings back.
				Singleton<UserStatus>.GetInstance().giftResult = null;
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(false, true, true);
				break;
			case STEP.gift_MAIN:
				m_giftMain.SetChara(s_giftCharaID);
				m_giftMain.gameObject.SetActive(true);
				m_giftMain.Init();
				break;
			case STEP.gift_SCENE:
				m_giftMain.SetEnd();
				GiftData.GiftResult result = Singleton<UserStatus>.GetInstance().giftResult;
				if( result == null ) {
					// No reaction came back, so there is nothing to play.
					m_step = STEP.EXIT;
					break;
				}
				m_storyScene.gameObject.SetActive(true);
				m_storyScene.EnableMenuBtn(false);
				m_storyScene.LoadScript(result.result_script_file_name);
				break;
			case STEP.EXIT:
				if( s_isTutorial ) MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN008, false, true, false);   // the backstage's tutorial ends with its present
				m_storyScene.SetEnd();
				Application.LoadLevel("Backstage");
				break;
			}
		}

		switch( m_step ) {
		case STEP.NO:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false ) {
				m_mode = MODE.gift_MAIN;
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			// Waits for every request, such as the gift order, before the next view shows.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false ) {
				switch( m_mode ) {
				case MODE.gift_MAIN:
					m_step = STEP.gift_MAIN;
					break;
				case MODE.gift_SCENE:
					m_step = STEP.gift_SCENE;
					break;
				}
			}
			break;
		case STEP.gift_MAIN:
			// GiftMain sets gift_SCENE after it has sent the gift order.
			if( m_mode != MODE.gift_MAIN ) {
				m_step = STEP.CONNECT;
			}
			break;
		}
	}
}
