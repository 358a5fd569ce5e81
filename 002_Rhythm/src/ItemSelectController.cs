/*
 * Drives an item-selection screen. Each frame, once the user status has a session key, Update
 * steps through a STEP sequence: it sends player and item-list requests, waits for the request
 * manager to go idle, then shows the scene, header and footer and fades in. Scene mode changes are
 * queued by SetSceneMode. UpdateSceneMode works through them one stage per frame: it may send a
 * use-item request, keeps a guard mask up while requests run, then switches mode and runs the
 * caller's callback. Awake must run before Update, because it creates the queue and finds the UI
 * objects.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// アイテムの選択
/// </summary>
public class ItemSelectController : MonoBehaviour {

#region enum

	/// <summary>
	/// 内部モード
	/// </summary>
	public enum MODE {
		NO, // 無し.
		MAIN, // メイン画面.
		MAX,
	}

	/// <summary>
	/// シーンモード.
	/// </summary>
	public enum SCENE_MODE {
		MAIN,
		ITEM_USE,
		FINISH,
	}

	/// <summary>
	/// シーンモード実行時の進行ステップ.
	/// </summary>
	private enum SCENE_MODE_WORK_STEP {
		TERM, // 切り替えモード中かの判定.
		CONNECT, // 通信中.
		INIT, // 切り替え.
	}

	/// <summary>
	/// 外部モード.
	/// </summary>
	private enum STEP {
		/// <summary>
		/// Update only moves NO to CONNECT to MAIN; each move is acted on in the frame after it is
		/// made.
		/// </summary>
		NO,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}

#endregion enum
#region class
	/// <summary>
	/// ItemUseRequest creates a new one on each call; UpdateSceneMode reads itemId when the
	/// ITEM_USE order starts and runs the callback when the switch completes.
	/// </summary>
	private class USE_REQUEST_INFO {
		public int itemId;	// アイテムID
		public string responseTitle;	// レスポンスタイトル
		public string responseComment;	// レスポンスコメント.
		public EventDelegate callback;	// 処理完了時に呼ばれるコールバック
	}
	// 使用結果取得用.
	public class USE_REQUEST_RESULT {
		/// <summary>
		/// In this class only UpdateSceneMode writes to this object, setting isUse to true; the
		/// text fields are not set here.
		/// </summary>
		public bool isUse; // 使用完了したか.
		public string title; // 使用時のタイトル.
		public string numText; // 増減分の文字列.
		public string efcText; // 有効期限の文字列.
	}
#endregion

#region FIELD

	/// <summary>
	/// シーンベース.
	/// </summary>
	public Transform m_sceneBase;



	/// <summary>
	/// When set, Awake runs the test login and the first request batch also fetches the system
	/// master record.
	/// </summary>
	public bool isTestLogin;


	// メイン外部モード.
	STEP m_step = STEP.NO;

	// メインシーン内部モード.
	MODE m_mode = MODE.NO;

	// シーンモード.
	SCENE_MODE m_sceneMode;
	/// <summary>
	/// Changes only when a queued switch completes in UpdateSceneMode's INIT stage.
	/// </summary>
	SCENE_MODE m_prevSceneMode;

	// 順番シーンモードリスト.
	List<SCENE_MODE> m_OrderSceneModeList;
	/// <summary>
	/// Runs once after the scene-change requests finish, then is cleared.
	/// </summary>
	EventDelegate m_OrderSceneModeDelegate;
		// 順番シーンモード実行のための進行ステップ.
	SCENE_MODE_WORK_STEP m_sceneModeStep;

	// 通信中インジケーター処理用.
	GameObject m_goConnect;


	// 決定処理ON/OFF.
	CheckTouch m_checkTouch;

	// フェードフィルター.
	FadeCtrl m_fadeFillter;

	// ガードマスク.
	GameObject m_guardMask;

	// 共通制御.
	MenuCommonDisp m_menuCommonDisp;

	// ヘッダー、フッター.
	Transform m_header;
	Transform m_footer;
	TweenPositionDisp m_dispHeader;
	TweenPositionDisp m_dispFooter;


	//アイテム使用のシーン切り替え時に必要な情報.
	USE_REQUEST_INFO m_useRequestInfo;
	// アイテム使用の結果表示用処理.
	USE_REQUEST_RESULT m_useRequestResult;


	private int m_baseCount;

	// 一つ前のステップ.
	STEP m_stepHis = STEP.MAX;


#endregion FIELD
#region プロパティ

	/// <summary>
	/// シーンモード
	/// </summary>
	/// <value>The scene mode.</value>
	public SCENE_MODE SceneMode { get { return m_sceneMode; } set { SetSceneMode(value); } }

	/// <summary>
	/// 以前のシーンモード
	/// </summary>
	/// <value>The prev scene mode.</value>
	public SCENE_MODE PrevSceneMode { get { return m_prevSceneMode; } }

	/// <summary>
	/// 内部モード
	/// </summary>
	/// <value>The mode.</value>
	public MODE Mode { get { return m_mode; } }

#endregion プロパティ


#region Monobehaviour methods

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		// テストログイン処理.
		if( isTestLogin == true ) {
			Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
		}

		Boot.DebugInit( false );

		//  各種コンポーネント取得.
        m_checkTouch = this.transform.GetSafeComponent<CheckTouch>();
        // GameObject.Find only returns active objects, so these named objects must be present and
        // active when Awake runs.
        m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
		m_guardMask = GameObject.Find( "GuardMaskPanel" ).gameObject;
		// Shown by SetSceneModeConnectCallback while a scene-change request is running, and hidden
		// again by UpdateSceneMode.
		m_guardMask.SetActive( false );
        m_menuCommonDisp = m_sceneBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_header = m_menuCommonDisp.transform.FindChild("Header");
		m_footer = m_menuCommonDisp.transform.FindChild("Footer");
		m_dispHeader = m_header.GetSafeComponent<TweenPositionDisp>();
		m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

		//  通結果期待用.
		m_useRequestResult = new USE_REQUEST_RESULT();

		//通信中インジケータ.
        Transform _root2d = GameObject.Find("UI Root (2D)").transform;
        Transform _indicator = Utility.FindChild(_root2d, "Indicator");
		m_goConnect = _indicator.SafeFind("IndConnect").gameObject;
		// SetDispConnect turns the indicator on and off every frame from the request manager's
		// state.
		m_goConnect.SetActive( false );

        MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		// Must exist before the first Update, since SetSceneMode, UpdateSceneMode and
		// IsOrderSceneMode all read it.
		m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	void Start() {
		// m_stepHis starts at MAX, so the first Update that gets past the sKey check sees a change
		// and calls SetRequest.
		m_step = STEP.NO;
	}

	public bool IsOrderSceneMode() {
		if( m_OrderSceneModeList.Count > 0 ) return true;
		return false;
	}

	public CheckTouch GetCheckTouchCtrl() {
		return m_checkTouch;
	}

	public FadeCtrl GetFadeCtrl() {
		return m_fadeFillter;
	}

	public void SetReturn() {
		STEP step_ = m_step;

		m_menuCommonDisp.FadeToLoadPrevLevel();
	}


	/// <summary>
	/// 通信中インジケータの出現処理.
	/// </summary>
	void SetDispConnect() {
		// SetActive is only called when the state actually needs to change.
		if( RequestManager.GetInstance().GetIsRequesting() == true ) {
			if( m_goConnect.activeSelf == false ) m_goConnect.SetActive( true );
		}
		else {
			if( m_goConnect.activeSelf == true ) m_goConnect.SetActive( false );
		}
	}

	/// <summary>
	/// リクエスト開始.
	/// </summary>
	void SetRequest() {
		// Update calls this on the frame m_step becomes NO or CONNECT. The MODE.NO pass fetches
		// player data; the MODE.MAIN pass fetches the item list. Both passes end with a player
		// state request.
		switch( m_mode ) {
		case MODE.NO:
			// デバッグログイン時のマスタ情報取得.
			if( isTestLogin == true ) {
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
			}

			// プレイヤー情報取得.
			RequestManager.GetInstance().RequestPlayerBasic( false, true, true );
			RequestManager.GetInstance().RequestPlayerDetail( true, true, true );
			break;
		case MODE.MAIN: {
			switch( SceneMode ) {
			case SCENE_MODE.MAIN:
				// アイテムリストを取得.
				RequestManager.GetInstance().RequestItemList( true, true, true );
				break;
			default:
				Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + SceneMode );
				break;
			}
		} break;
		}

		// プレイヤー情報取得.
		RequestManager.GetInstance().RequestPlayerState( false, true, true, true );
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		// ゲーム開始したと同時に
		// SKey情報を入れれるわけではないので
		// ゲーム開始時にSKeyを見に行って
		// 入っていなかったらリターンするようにする
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			// Returning here also stops the scene mode queue and the indicator, so nothing moves
			// on until sKey is set.
			return;
		}

		Singleton<YmCmnLib>.GetInstance().Update();

		// The entry work for each step runs only on the frame m_step differs from the last value
		// seen.
		if( m_step != m_stepHis ) {
			m_stepHis = m_step;
			switch( m_step ) {
			case STEP.NO:
				// リクエスト開始.
				SetRequest();
				break;
			case STEP.CONNECT:
				// リクエスト開始.
				SetRequest();
				break;
			case STEP.MAIN:
				// Entering MAIN shows the scene and resets the common display before the
				// scene-mode setup.
				m_sceneBase.gameObject.SetActive( true );
				m_menuCommonDisp.gameObject.SetActive(true);

				m_menuCommonDisp.Init(false, false, false, false);
				m_menuCommonDisp.InitPlayerStateDisp();

				// シーンモードの確定.
                switch( SceneMode ) {
                // デフォルトのメインシーン.
                case SCENE_MODE.MAIN: {
                    Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");
                    m_dispHeader.gameObject.SetActive(true);
                    m_dispFooter.gameObject.SetActive(true);

                    m_fadeFillter.In();
                    break;
                }
                default:
                    Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + SceneMode);
                    break;
                }
				break;
			}
		}


		switch( m_step ) {
		case STEP.NO:
			// Trace: frame 1 sends the MODE.NO requests. When the manager is idle, mode becomes
			// MAIN and step becomes CONNECT. The next frame sees the change and requests the item
			// list. When idle again, step becomes MAIN. The mode is set before the step so the
			// second SetRequest takes the MAIN branch.
			if( RequestManager.GetInstance().GetIsRequesting() == false ) {
				// 通信成功.
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}

			break;
		case STEP.CONNECT:
			if( RequestManager.GetInstance().GetIsRequesting() == false ) {
				// リクエスト成功.
                switch (m_mode) {
                case MODE.MAIN:
                    m_step = STEP.MAIN;
                    break;
                default:
                    break;
                }
			}
			else {			// リクエスト失敗.
				// 再試行出力があるため処理無し.
			}
			break;
		case STEP.MAIN:
			break;
		}
		// シーンモード実行.
		UpdateSceneMode();
		// 通信中表示.
		SetDispConnect();

	}



	/// <summary>
	/// アイテム使用のリクエストを行う.
	/// </summary>
	public void ItemUseRequest(int itemId_,EventDelegate.Callback cb_ ) {
		// Each call replaces the earlier info, so an ITEM_USE order still waiting in the queue
		// will use this itemId and callback.
		m_useRequestInfo = new USE_REQUEST_INFO();
		m_useRequestInfo.itemId = itemId_;
		// コールバックセット.
		m_useRequestInfo.callback = new EventDelegate();
		// Only the target, as a MonoBehaviour, and the method name are stored; the callback is
		// bound again by name.
		m_useRequestInfo.callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);

		// アイテム使用の指示.
		SceneMode = SCENE_MODE.ITEM_USE;
	}
	/// <summary>
	/// 終了の通知.
	/// </summary>
	public void FinishUse() {
		// No request is needed for ITEM_USE to MAIN, so UpdateSceneMode finishes it in two frames:
		// TERM moves to INIT, then INIT switches.
		SceneMode = SCENE_MODE.MAIN;
	}
	public USE_REQUEST_RESULT GetUseRequestResult() {
		return m_useRequestResult;
	}


	/// <summary>
	/// Sets the scene mode connect callback.
	/// </summary>
	/// <param name="cb_">Callback.</param>
	void SetSceneModeConnectCallback(EventDelegate.Callback cb_ ) {
		// コールバックセット.
		if( cb_ != null ) {
			// A null callback leaves any existing delegate as it is; the only caller in this class
			// passes null.
			m_OrderSceneModeDelegate = new EventDelegate();
			m_OrderSceneModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}

		// スタート.
		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Connecting]" );
		// ガードマスクオン.
		m_guardMask.SetActive( true );
	}


	/// <summary>
	/// シーンモード駆動.
	/// </summary>
	void UpdateSceneMode() {
		// 遷移命令が無ければ処理無し.
		if( m_OrderSceneModeList.Count <= 0 ) return;

		// 遷移先モード.
		SCENE_MODE mode = m_OrderSceneModeList[0];

		// 切り替え中かの判定.
		if( mode == m_sceneMode ) {
			// An order matching the current mode is dropped without any switch work.
			m_OrderSceneModeList.RemoveAt( 0 );
			return;
		}

		// 処理.
		switch( m_sceneModeStep ) {
		// 切り替え時前後の処理が必要か.
		case SCENE_MODE_WORK_STEP.TERM: {
			switch( m_sceneMode ) {
			case SCENE_MODE.MAIN: {
				switch( mode ) {
		            // アイテム使用.
		            case SCENE_MODE.ITEM_USE: {
			            // Uses one unit of the item stored by ItemUseRequest, then refreshes the
			            // player's basic data.
			            RequestManager.GetInstance().RequestOrderUseItem( m_useRequestInfo.itemId,1, true, true, true);
			            RequestManager.GetInstance().RequestPlayerBasic( true, true, true );
			            SetSceneModeConnectCallback( null );
			            break;
		            }
		            default: break;
				}
				} break;
			case SCENE_MODE.ITEM_USE: {
				}break;
			}
			// 通信リクエストの必要が無い場合は、そのまま切り替え.
			if( m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT ) {
				// Otherwise the switch happens on the next frame, with no waiting.
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			}
			break;
		}

		//リクエスト完了.
		case SCENE_MODE_WORK_STEP.CONNECT: {
			// While requests are in flight the step stays CONNECT and the guard mask stays
			// visible.
			if( RequestManager.GetInstance().GetIsRequesting() == true ) return;

			// リクエスト完了.
			if( m_OrderSceneModeDelegate != null ) m_OrderSceneModeDelegate.Execute();
			m_OrderSceneModeDelegate = null;

			m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
            m_guardMask.SetActive(false);
			break;
		}

		// 切り替え.
		case SCENE_MODE_WORK_STEP.INIT: {
			switch( mode ) {
			case SCENE_MODE.MAIN: break;
			case SCENE_MODE.ITEM_USE:{
				// The result is marked before the callback runs, so the callback can read it
				// through GetUseRequestResult.
				m_useRequestResult.isUse = true;
				m_useRequestInfo.callback.Execute();
				break;}
			case SCENE_MODE.FINISH: break;
			}
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = mode;
			Singleton<LogCatcher>.GetInstance().Log( "SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode );

			// 今の切り替えが終わったので次の切り替え命令が欲しい.
			// 切り替え完了.
			m_OrderSceneModeList.RemoveAt( 0 );
			// Only one stage runs per call, so the next queued order is handled from TERM on a
			// later frame.
			m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			// 切り替えが集中すると表示がおかしくなる場合があるので
			// 切り替え完了時点では次の切り替え命令取得まで遅らせる.
		}break;
		}
	}

	/// <summary>
	/// Sets the scene mode.
	/// </summary>
	/// <param name="mode_">Mode.</param>
	void SetSceneMode( SCENE_MODE mode_ ) {
		// 現在のモード.
		if( m_sceneMode == mode_ ) return;

		// 前回命令から変更がないかの判定.
		if( m_OrderSceneModeList.Count >= 1 && m_OrderSceneModeList[m_OrderSceneModeList.Count-1] == mode_ ) return;

		// Example: current mode MAIN, queue empty, so ITEM_USE is added. A second ITEM_USE is
		// ignored because it matches the last entry. MAIN is then added, because the last entry is
		// ITEM_USE.
		m_OrderSceneModeList.Add( mode_ );
		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Change Order]:"+m_sceneMode+" -> "+ mode_ );
	}

	/// <summary>
	/// 実行中、または実行予定のシーンモードか判別.
	/// </summary>
	/// <returns><c>true</c>, if a scene mode change is ordered, <c>false</c> otherwise.</returns>
	public bool IsSceneModeOrder() {
		// Stays true from the moment an order is added until UpdateSceneMode removes the last one.
		return m_OrderSceneModeList.Count > 0 ? true : false;
	}

#endregion Monobehaviour methods
}
