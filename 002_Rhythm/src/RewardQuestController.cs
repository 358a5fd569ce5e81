/*
 * Drives the reward quest screen. `Awake` finds and hides the dialogs, the guard mask and the
 * connection indicator, then loads shared resources. `Update` does nothing until `UserStatus`
 * holds a session key. After that it runs a step sequence NO → CONNECT → MAIN: each step sends
 * requests when it is entered and moves on once `RequestManager` reports nothing in flight. Scene
 * mode changes are queued first-in first-out and applied one at a time by `UpdateSceneMode` over
 * several frames, optionally waiting on a request behind the guard mask. The reward request info
 * must be set before a REQUEST_REWARD_GET change is taken from the queue while in MAIN.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RewardQuestController : MonoBehaviour
{
	//--インスペクタ用---------
	public Transform m_sceneBase;

	/// <summary>
	/// When set in the inspector, `Awake` performs a test login before anything else.
	/// </summary>
	public bool isTestLogin = false;
	//------------------------

	//モード
	public enum MODE
	{
		NO = 0,
		MAIN,
		MAX,
	}

	//ステップ
	private enum STEP
	{
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}

	//画面モード
	public enum SCENE_MODE
	{
		MAIN = 0,
		REQUEST_REWARD_GET,
		FINISH,
	}

	private enum SCENE_MODE_WORK_STEP
	{
		TERM = 0,
		CONNECT,
		INIT,
	}

	/// <summary>
	/// Setting this does not change the mode at once. It queues the change, and the change is
	/// applied in later `Update` calls.
	/// </summary>
	public SCENE_MODE SceneMode
	{
		get
		{ 
			return m_sceneMode;
		}
		set
		{
			SetSceneMode( value );
		}
	}

	public SCENE_MODE PrevSceneMode
	{
		get
		{ 
			return m_prevSceneMode;
		}
	}

	public MODE Mode
	{
		get
		{ 
			return m_mode;
		}
	}

	private STEP m_step = STEP.NO;
	private MODE m_mode = MODE.NO; 
	private SCENE_MODE m_sceneMode = SCENE_MODE.MAIN;
	private SCENE_MODE m_prevSceneMode = SCENE_MODE.MAIN;
	/// <summary>
	/// Queue of requested scene modes. `UpdateSceneMode` handles only the entry at index 0 and
	/// removes it once it has been applied or found equal to the current mode.
	/// </summary>
	private List<SCENE_MODE> m_OrderSceneModeList = null;
	/// <summary>
	/// Callback run once after a scene mode connection finishes, then cleared.
	/// </summary>
	private EventDelegate m_OrderSceneModeDelegate = null;
	/// <summary>
	/// Sub-step for the queued entry being worked on: TERM does the pre-change work, CONNECT waits
	/// for requests, and INIT commits the mode.
	/// </summary>
	private SCENE_MODE_WORK_STEP m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	private GameObject m_goConnect;
	private CheckTouch m_checkTouch;
	private FadeCtrl m_fadeFillter;
	private GameObject m_guardMask = null;

	//ダイアログ
	private CommonDialogCtrl m_detailDialogCtrl;
	private CommonDialogCtrl m_rewardDialogCtrl;
	private CommonDialogCtrl m_completeRewardDialogCtrl;
	private CommonDialogCtrl m_nextRewardQuestDialogCtrl;

	private MenuCommonDisp m_menuCommonDisp = null;
	private RewardQuestBaseMain m_baseMain = null;

	//オーダーの報酬請求リクエスト情報
	private class ORDER_REWARD_GET_REQUEST_INFO
	{
		public int manager_mst_id = 0;
		public int mst_id = 0;
	}
	/// <summary>
	/// Stays null until `SetOrderRewardGetRequestInfo` is called. `UpdateSceneMode` reads its
	/// fields when moving from MAIN to REQUEST_REWARD_GET.
	/// </summary>
	private ORDER_REWARD_GET_REQUEST_INFO m_rewardGetRequestInfo = null;
	//デバッグ表示
	int m_baseCount = 0;
	/// <summary>
	/// Starts at MAX so the first `Update` sees STEP.NO as a new step and runs its entry action.
	/// </summary>
	STEP m_stepHis = STEP.MAX;

	/// <summary>
	/// オーダー報酬請求用リクエスト情報設定
	/// </summary>
	/// <param name="manager_mst_id_"></param>
	/// <param name="mst_id_"></param>
	public void SetOrderRewardGetRequestInfo( int manager_mst_id_, int mst_id_ )
	{
		// Each call replaces the whole object, so only the most recent ids are sent.
		m_rewardGetRequestInfo = new ORDER_REWARD_GET_REQUEST_INFO();
		m_rewardGetRequestInfo.manager_mst_id = manager_mst_id_;
		m_rewardGetRequestInfo.mst_id = mst_id_; 
	}

	//初期化
	void Awake()
	{
		if( isTestLogin == true ) {
			Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
		}

		Boot.DebugInit(false);

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		// The guard mask stays hidden until a scene mode change starts waiting on a request.
		m_guardMask.SetActive(false);

		//共通表示パーツ
		m_menuCommonDisp = m_sceneBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		// The common menu's return action calls `SetReturn` by name.
		m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");

		//ダイアログ
		m_detailDialogCtrl = GameObject.Find("DetailDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_detailDialogCtrl.gameObject.SetActive(false);
		m_rewardDialogCtrl = GameObject.Find("RewardDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_rewardDialogCtrl.gameObject.SetActive(false);		
		m_completeRewardDialogCtrl = GameObject.Find("CompleteRewardDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_completeRewardDialogCtrl.gameObject.SetActive(false);
		m_nextRewardQuestDialogCtrl = GameObject.Find("NextRewardQuestDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_nextRewardQuestDialogCtrl.gameObject.SetActive(false);

		//メインパーツ
		m_baseMain = m_sceneBase.GetSafeComponent<RewardQuestBaseMain>();

		//インジケータ
		Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
		Transform ind = Utility.FindChild(uiRoot, "Indicator");
		m_goConnect = ind.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		//データリソース読込み
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		//モード要求リストの初期化
		m_OrderSceneModeList = new List<SCENE_MODE>();

		//初期モードをMainシーンにしておく
		m_sceneMode = SCENE_MODE.MAIN;
		// No change is in progress at start, so the first queued order begins at the TERM
		// sub-step.
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	//開始
	void Start()
	{
		//最初のステップは接続
		m_step = STEP.NO;
	}

	/// <summary>
	/// 画面モード変更待ちのオーダーがあるか
	/// </summary>
	/// <returns></returns>
	public bool IsOrderSceneMode()
	{
		//画面モード未反映のモードが存在するかチェック
		if( m_OrderSceneModeList.Count > 0 )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// チェックタッチ取得
	/// </summary>
	/// <returns></returns>
	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}

	/// <summary>
	/// フェード取得
	/// </summary>
	/// <returns></returns>
	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	/// <summary>
	/// 詳細ダイアログコントローラ
	/// </summary>
	/// <returns></returns>
	public CommonDialogCtrl GetDetailDialogCtrl()
	{
		return m_detailDialogCtrl;
	}
	/// <summary>
	/// 報酬ダイアログコントローラ
	/// </summary>
	/// <returns></returns>
	public CommonDialogCtrl GetRewardDialogCtrl()
	{
		return m_rewardDialogCtrl;
	}
	/// <summary>
	/// 報酬完了コントローラ
	/// </summary>
	/// <returns></returns>
	public CommonDialogCtrl GetCompleteRewardDialogCtrl()
	{
		return m_completeRewardDialogCtrl;
	}
	/// <summary>
	/// 次クエストまってる君ダイアログ
	/// </summary>
	/// <returns></returns>
	public CommonDialogCtrl GetNextRewardQuestDialogCtrl()
	{
		return m_nextRewardQuestDialogCtrl;
	}

	/// <summary>
	/// シーン遷移
	/// </summary>
	/// <param name="id_"></param>
	public void FadeToLoadLebel( MenuCommonDisp.LEVEL_ID id_ )
	{
		m_menuCommonDisp.FadeToLoadLevel(id_);
	}

	public void SetReturn()
	{
		// The switch has only a default branch, so every step ends up loading the MENU level.
		switch( m_step )
		{
			default:
			break;
		}
		    m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
	}
	
	private void SetDispConnect()
	{
		// The indicator follows `RequestManager`'s requesting flag each frame and is toggled only
		// when its state differs.
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true )
		{
			if( m_goConnect.activeSelf == false )
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if( m_goConnect.activeSelf == true )
			{
				m_goConnect.SetActive(false);
			}
		}
	}

	//リクエストを送信
	private void SetRequest()
	{
		// The same method serves both the NO and CONNECT steps; `m_mode` selects what is sent. In
		// NO it asks for player basic and detail data. In MAIN with scene mode MAIN it asks for
		// three master tables, the item list and reward quest data.
		switch( m_mode )
		{
			case MODE.NO:
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail();
			break;

			case MODE.MAIN:
				//初期スタートシーンによって取得リクエストを変更する
				switch( SceneMode )
				{
					case SCENE_MODE.MAIN:
						// 報酬期間/メインで使用されるマスタ情報
						MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST );	// アバター（月別モーション情報もかねる）
						MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST );	// おまけ
						MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST );				// カード

						MonoSingleton<RequestManager>.GetInstance().RequestItemList();
						MonoSingleton<RequestManager>.GetInstance().RequestGetRewardQuest();
						break;
					default:
						Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + SceneMode.ToString () );
						break;
				}

			break;

			default:
			break;
		}

		// Player state is requested on every call, whatever the mode.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
	}

	// Update is called once per frame
	void Update()
	{
		// ログインできていない時にはなにもしないで内容を返す
		if( Singleton<UserStatus>.GetInstance().sKey == null )
			return;

		//言語リソースコントロール更新
		Singleton<YmCmnLib>.GetInstance().Update();

		// The entry action runs once per step change because `m_stepHis` is updated right away.
		if( m_step != m_stepHis ) {
			m_stepHis = m_step;

			switch( m_step )
			{
				case STEP.NO:
							SetRequest();
				break;

				case STEP.CONNECT:
							SetRequest();
				break;

				case STEP.MAIN:

							m_sceneBase.gameObject.SetActive(true);
							m_menuCommonDisp.Init(true,false,false,true);
							m_menuCommonDisp.InitPlayerStateDisp();

				switch( SceneMode )
				{
					case SCENE_MODE.MAIN:
						GetFadeCtrl().In();
						break;
					default:
						Singleton<LogCatcher>.GetInstance().LogError( "unknown start scene mode: " + SceneMode.ToString () );
						break;
				}
							break;

				default:
							break;
			}
		}

		switch( m_step )
		{
			case STEP.NO:
						//通信完了時
						if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
						{
							// The mode must become MAIN before the step changes. When CONNECT's
							// entry action calls `SetRequest` on the next frame, it then sends the
							// MAIN requests instead of repeating the NO ones.
							m_mode = MODE.MAIN;
							m_step = STEP.CONNECT;
						}
			break;

			case STEP.CONNECT:
						//通信完了時
						if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false)
						{
							switch( m_mode )
							{
								case MODE.MAIN:
											// Only MODE.MAIN advances to the MAIN step. With any
											// other mode the controller would stay in CONNECT.
											m_step = STEP.MAIN;
											break;
							}
						}
			break;

			case STEP.MAIN:
			break;

			default:
			break;
		}

		//シーンモード更新
		UpdateSceneMode();

		//通信中のアイコン表示を切り替える
		SetDispConnect();
	}


	/// <summary>
	/// シーンモードをコネクト中に設定する
	/// </summary>
	private void SetSceneModeConnectCallback( EventDelegate.Callback cb_ )
	{
		//モード切替後に処理を実行する場合はオーダーモードにセットして実行
		if( cb_ != null )
		{
			// A null callback leaves any already stored delegate in place.
			m_OrderSceneModeDelegate = new EventDelegate(cb_);
		}

		//コネクト中のガードマスクをオンにする
		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");
		// The mask stays on until the CONNECT sub-step sees that no request is in flight.
		m_guardMask.SetActive(true);
	}

	//シーンモード更新
	private void UpdateSceneMode()
	{
		//モード更新があるか
		if( m_OrderSceneModeList.Count <= 0 ) {
			return;
		}

		//先入れ先出しを参照
		SCENE_MODE before_mode = m_OrderSceneModeList[0];

		//調査対象モードと同じだったらオーダーを削除
		if( before_mode == m_sceneMode ) {
			// An order equal to the current mode is discarded without running any sub-step.
			m_OrderSceneModeList.RemoveAt(0);
			return;
		}

		switch( m_sceneModeStep )
		{
			//待ち状態
			case SCENE_MODE_WORK_STEP.TERM:

				//ここでモード切替後にやりたい処理を実装する
				switch( m_sceneMode )
				{
					case SCENE_MODE.MAIN:
						switch( before_mode )
						{
							// For example, with the current mode MAIN and REQUEST_REWARD_GET at
							// the front of the queue, this sends the reward request and moves to
							// CONNECT. Later frames wait for the request to finish, then INIT
							// commits REQUEST_REWARD_GET.
							case SCENE_MODE.REQUEST_REWARD_GET:
								//オーダーの専用の報酬処理を走らせる
								MonoSingleton<RequestManager>.GetInstance().RequestOrderRewardQuestGet( m_rewardGetRequestInfo.manager_mst_id,m_rewardGetRequestInfo.mst_id );
								//通信コネクト待ちにする
								SetSceneModeConnectCallback(null);
								break;
						}
					break;

					case SCENE_MODE.REQUEST_REWARD_GET:
						//報酬取得専用の処理はなし
						break;
				}

				//コネクト設定に成功していなかったら、モードチェンジ処理へ進む
				if( m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT ) {
					// With no connection started, the next frame goes straight to the commit. A
					// plain change therefore takes two `Update` calls.
					m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
				}
			break;

			//通信完了待ち
			case SCENE_MODE_WORK_STEP.CONNECT:
				//通信完了はまだ
				if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true ) {
					// Returning keeps the order at the front of the queue, so the wait repeats on
					// the next frame.
					return;
				}
				else
				{
					//通信完了後に実行する処理があれば実行
					if( m_OrderSceneModeDelegate != null ) {
						m_OrderSceneModeDelegate.Execute();
					}

					//通信完了したのでnull
					m_OrderSceneModeDelegate = null;

					//終わったので初期化
					m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;

					//ガードマスクを解除
					m_guardMask.SetActive(false);
				}
			break;

			//モードチェンジ
			case SCENE_MODE_WORK_STEP.INIT:

				//モードを変更
				switch( before_mode )
				{
					case SCENE_MODE.MAIN:
						break;

					case SCENE_MODE.REQUEST_REWARD_GET:
						// Entering REQUEST_REWARD_GET closes the reward dialog.
						GetRewardDialogCtrl().Close();
						break;

					case SCENE_MODE.FINISH:
						break;
				}

				m_prevSceneMode = m_sceneMode;
				m_sceneMode = before_mode;

				Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode );

				// The order is removed only after the mode is committed, so `IsOrderSceneMode`
				// stays true for the whole change.
				m_OrderSceneModeList.RemoveAt(0);
				m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}

	/// <summary>
	/// シーンモードを設定する。
	/// </summary>
	/// <param name="mode_"></param>
	private void SetSceneMode( SCENE_MODE mode_ )
	{
		//同じだったらリターン
		if( m_sceneMode == mode_ ) {
			// The new mode is compared with the current mode and with the last queued entry only.
			// For example, with current MAIN and queue [REQUEST_REWARD_GET], asking for
			// REQUEST_REWARD_GET again is ignored, while asking for MAIN gives
			// [REQUEST_REWARD_GET, MAIN].
			return;
		}

		//オーダーにも積まれていてまだ実行されていない時もリターン
		if( m_OrderSceneModeList.Count >= 1 &&
			m_OrderSceneModeList[m_OrderSceneModeList.Count - 1] == mode_ )
		{
			return;
		}
		//オーダーモードに登録　UpdateSceneModeで反映させる
		m_OrderSceneModeList.Add( mode_ );

		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Change Order]:" + m_sceneMode + " -> " + mode_ );
	}

	/// <summary>
	/// オーダーモードがあるか
	/// </summary>
	/// <returns></returns>
	public bool IsSceneModeOrder()
	{
		// Returns the same result as `IsOrderSceneMode`.
		return (m_OrderSceneModeList.Count > 0 ) ? true : false;
	}
}
