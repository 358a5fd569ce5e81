/*
 * Drives the tutorial name-entry scene through a one-way step machine: wait for the player's basic
 * data, then for the player state, then activate the scene. It also keeps a separate queue of
 * scene-mode changes that other scripts push through the SceneMode setter, and it applies them one
 * per pass of UpdateSceneMode. A change can first wait in a connecting state until pending
 * requests finish, while a guard mask blocks touches, and then run a callback. Other scripts get
 * the fade, touch and dialog controllers from here, and a FINISH order leaves for the rhythm
 * scene.
 */
using UnityEngine;

/// <summary>
/// chara_name画面のコントローラ管理
/// </summary>
public class TutorialNameEntryController : MonoBehaviour
{
	//======================================================================
	// extend_variables
	//======================================================================
	public enum MODE
	{
		NO = 0,

		MAIN,

		MAX
	}
	private enum STEP
	{
		NO = 0,

		CONNECT,

		MAIN,

		EXIT,

		MAX
	}

	public enum SCENE_MODE {
		MAIN = 0,
		ENTRY,
		FINISH,
	}
	private enum SCENE_MODE_WORK_STEP {
		TERM = 0,
		CONNECT,
		INIT,
	}

	//======================================================================
	// variables
	//======================================================================
	// scene
	public Transform					m_sceneBase;		// scene管理

	private MODE						m_mode;
	private STEP						m_step;
	/// <summary>
	/// Starts at MAX so that the first Update sees m_step (NO) as changed and runs the entry action
	/// for NO.
	/// </summary>
	private	STEP						m_stepHis = STEP.MAX;	// step更新管理用

	// scene
	private SCENE_MODE					m_sceneMode;		// 現在いるシーンモード
	private SCENE_MODE					m_prevSceneMode;
	private System.Collections.Generic.List<SCENE_MODE>
										m_OrderSceneModeList;	// 入れ替え待ちリスト
	/// <summary>
	/// Built from a callback by SetSceneModeConnectCallback, run once when the CONNECT stage ends,
	/// then cleared.
	/// </summary>
	private EventDelegate				m_OrderSceneModeDelegate;	// 入れ替え中のダイレクトコール簡易用
	/// <summary>
	/// TERM means idle or ready for the next order; CONNECT holds the queue head until requests
	/// finish; INIT applies the head order.
	/// </summary>
	private SCENE_MODE_WORK_STEP		m_sceneModeStep;	// 現状のシーン入れ替え処理作業状態

	// connection
	private GameObject					m_goConnect;		// 通信中ウィンドウ

	// components
	public CheckTouch					m_checkTouch;		// タッチ管理シーン
	public FadeCtrl						m_fadeFillter;		// フェードコントローラ
	private GameObject					m_guardMask;		// タッチを受け付けなくするマスク
	public CommonDialogCtrl 			m_dialogCtrl;		// キャラクター説明画面
	public CommonDialogCtrl 			m_errorCtrl;		// 名前登録失敗宣言

	//--------------------------------
	// public methods
	//--------------------------------
	public SCENE_MODE SceneMode {
		get {return m_sceneMode;}
		// Setting does not switch at once: SetSceneMode only queues the order, and UpdateSceneMode
		// applies it on later frames.
		set {SetSceneMode(value);}
	}
	public SCENE_MODE PrevSceneMode {
		get {return m_prevSceneMode;}
	}
	public MODE Mode {
		get {return m_mode;}
	}

	//======================================================================
	// mono_behaviour
	//======================================================================
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		Boot.DebugInit( false );

		// base
		m_dialogCtrl.gameObject.SetActive( false );
		m_errorCtrl.gameObject.SetActive( false );

		// guard_mask
		m_guardMask = GameObject.Find( "GuardMaskPanel" ).gameObject;
		m_guardMask.SetActive( false );

		//----------------------------------
		// connection
		//----------------------------------
		// indicator
		Transform tfIndicator = GameObject.Find( "UI Root (2D)" ).transform;
		Transform tfBase = Utility.FindChild( tfIndicator, "Indicator" );

		// connet
		m_goConnect = tfBase.SafeFind( "IndConnect" ).gameObject;
		// Hidden here; SetDispConnect shows it each frame while a request is in flight.
		m_goConnect.SetActive( false );

		MonoSingleton<CommonWindow>.GetInstance().Load();

		// text_resource
		Singleton<TextResourceManager>.GetInstance().Load();
		// order_scene
		m_OrderSceneModeList = new System.Collections.Generic.List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;							// 現在いるシーンモード
		// An empty queue with TERM means no change is pending.
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		m_step = STEP.NO;
	}

	//--------------------------------
	// public methods
	//--------------------------------
	public bool IsOrderSceneMode() {
		// True while any scene-mode order is still queued, including one waiting in CONNECT.
		if (m_OrderSceneModeList.Count > 0) {
			return true;
		}
		return false;
	}

	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	public CommonDialogCtrl GetDialogCtrl()
	{
		return m_dialogCtrl;
	}

	public CommonDialogCtrl GetErrorCtrl()
	{
		return m_errorCtrl;
	}


	//--------------------------------------------------
	public void SetReturn(){
		switch (m_step) {
		case STEP.MAIN:
			break;
		}
	}

	//--------------------------------
	// private methods
	//--------------------------------
	private void SetDispConnect()
	{
		// connect
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) ) {
			if( m_goConnect.activeSelf == false ){
				m_goConnect.SetActive( true );
			}
		}
		else {
			if( m_goConnect.activeSelf == true ){
				m_goConnect.SetActive( false );
			}
		}
	}
	/// <summary>
	/// Runs as the entry action of both NO and CONNECT, so the player state is requested twice:
	/// once with the basic data while m_mode is NO, and again after Update sets m_mode to MAIN.
	/// </summary>
	private void SetRequest(){
		switch( m_mode ){

		// wait
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( false, true, true );
			break;

		// main
		case MODE.MAIN:
			switch (SceneMode) {
			case SCENE_MODE.MAIN:
				break;
			case SCENE_MODE.ENTRY:
				break;
			default:
				Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + SceneMode.ToString());
				break;
			}
			break;
		}
		
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( false, true, true, true );
	}

	//======================================================================
	// mono_behaviour
	//======================================================================
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// The whole frame is skipped, scene-mode queue included, until the user status has a key.
		if (Singleton<UserStatus>.GetInstance().sKey == null) {
			return;
		}

		Singleton<YmCmnLib>.GetInstance().Update();

		//----------------------------------
		// update step
		//----------------------------------
		if( m_step != m_stepHis ){
			m_stepHis = m_step;
			switch( m_step ){

			// wait
			case STEP.NO:
				SetRequest();
				break;

			// connect
			case STEP.CONNECT:
				SetRequest();
				break;

			// standy_in
			case STEP.MAIN:
				m_sceneBase.gameObject.SetActive( true );
				switch (SceneMode) {
				case SCENE_MODE.MAIN:
					// Fades in at once (duration 0) only when the scene starts in MAIN mode.
					m_fadeFillter.In (null, 0.0f);
					break;
				case SCENE_MODE.ENTRY:
					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + SceneMode.ToString());
					break;
				}
				break;
			}
		}
		//----------------------------------
		// update task
		//----------------------------------
		switch( m_step ){

		// wait
		case STEP.NO:
			// The NO step lasts until the first requests finish, then moves to CONNECT with
			// MODE.MAIN, and CONNECT's entry action sends the second request.
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) == false ){
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}
			break;

		// connect
		case STEP.CONNECT:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) == false ){
				switch( m_mode ){
				// 待機
				case MODE.MAIN:
					m_step = STEP.MAIN;
					break;
				}
			}
			else{
			}
			break;

		// 待機
		case STEP.MAIN:
			break;

		}
		// scene mode
		UpdateSceneMode();
		//----------------------------------
		// update display
		//----------------------------------
		SetDispConnect();
	}

	//--------------------------------------------------------
	// scene mode
	//--------------------------------------------------------
	public void SetSceneModeConnectCallback(EventDelegate.Callback cb_) {
		if (cb_ != null) {
			m_OrderSceneModeDelegate = new EventDelegate();
			m_OrderSceneModeDelegate.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");
		m_guardMask.SetActive(true);
	}
	/// <summary>
	/// Handles only the head of the queue, and at most one stage per call, so a change from TERM
	/// takes two frames: TERM moves to INIT, then INIT applies it.
	/// </summary>
	private void UpdateSceneMode() {
		if (m_OrderSceneModeList.Count <= 0) {
			return;
		}
		SCENE_MODE orderSceneMode = m_OrderSceneModeList[0];
		// Drops an order that is already the current mode, for example two queued changes that
		// lead back to the same mode.
		if (orderSceneMode == m_sceneMode) {
			m_OrderSceneModeList.RemoveAt(0);
			return;
		}

		switch(m_sceneModeStep) {
		case SCENE_MODE_WORK_STEP.TERM:
			switch(m_sceneMode) {
			default:
				break;
			}
			// CONNECT以外はこの段階に入る
			if (m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT) {
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			}
			break;

		case SCENE_MODE_WORK_STEP.CONNECT:
			// Stays here, frame after frame, while any request is in flight.
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
				break;
			}
			// callback
			if (m_OrderSceneModeDelegate != null) {
				m_OrderSceneModeDelegate.Execute();
			}
			m_OrderSceneModeDelegate = null;
			// menuのCONNECTから進めてきたらそのまま最後まで行く
			m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			m_guardMask.SetActive(false);
			break;

		case SCENE_MODE_WORK_STEP.INIT:
			switch (orderSceneMode) {
			case SCENE_MODE.MAIN:
				break;
			// FINISH sends the tutorial progress update, marks the rhythm data with tutorial type
			// 1 and loads the "Rhythm" scene. The swap below still runs in this same call.
			case SCENE_MODE.FINISH:
				// 終了処理
				// start
				MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN002, false, true, false);
				//tutorialの種類決める
				Singleton<Rhythm.RhythmRamData>.GetInstance().tutorialType = 1;
				Application.LoadLevel("Rhythm");
				break;
			}
			// scene_menu
			// 入れ替え実行
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = orderSceneMode;
			Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode);
			m_OrderSceneModeList.RemoveAt(0);
			m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}
	/// <summary>
	/// Ignores the current mode and an order equal to the last queued one, so repeated sets in a
	/// row queue it once; A, B, A is still queued in full.
	/// </summary>
	private void SetSceneMode(SCENE_MODE mode_) {
		if (m_sceneMode == mode_) {
			return;
		}
		// リストの最後と同じだったら追加しない
		if( m_OrderSceneModeList.Count >= 1 && m_OrderSceneModeList[m_OrderSceneModeList.Count-1] == mode_ ){
			return;
		}

		m_OrderSceneModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + m_sceneMode + " -> " + mode_);
	}
	/// <summary>
	/// Same result as IsOrderSceneMode.
	/// </summary>
	public bool IsSceneModeOrder() {
		return (m_OrderSceneModeList.Count > 0) ? true : false;
	}
}
