/*
 * Drives a tutorial cast-selection scene. Awake gathers shared UI objects and loads common
 * resources. Update then runs a step machine that sends player requests, then character, card and
 * optional master-data requests, and finally shows the scene base with an instant fade-in. Each
 * step's entry action runs once, on the frame the step changes, while the per-frame part polls
 * RequestManager until its requests finish. Scene-mode changes are queued by SetSceneMode and
 * applied by UpdateSceneMode; applying FINISH loads the next scene chosen by startMode.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialCastSelectController : MonoBehaviour
{
	public enum MODE
	{
		NO = 0,
		MAIN,
		MAX,
	}

	enum STEP
	{
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}

	public enum SCENE_MODE
	{
		MAIN = 0,
		FINISH,
	}

	enum SCENE_MODE_WORK_STEP
	{
		TERM = 0,
		CONNECT,
		INIT,
	}

	public enum CAST_SELECT_MODE
	{
		ALL_IN,
		SELECT,
		GACHA,
		DECK,
	}

	/// <summary>
	/// Chooses which scene is loaded once the queued FINISH mode is applied.
	/// </summary>
	public CAST_SELECT_MODE startMode;

	public Transform m_sceneBase;

	public bool isTestLogin;

	/// <summary>
	/// MAX differs from every step the code assigns, so the first Update sees NO as a new step and
	/// runs its entry action.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	private MODE m_mode;
	private STEP m_step;

	public static int decideMainCastId = -1;

	// シーンモード制御用-----------------------------------
	private SCENE_MODE m_sceneMode;
	public SCENE_MODE SceneMode
	{
		get { return m_sceneMode; }
		set { SetSceneMode( value ); }
	}
	private SCENE_MODE m_prevSceneMode;
	public SCENE_MODE PrevSceneMode { get { return m_prevSceneMode; } }
	/// <summary>
	/// Pending scene modes, oldest first. UpdateSceneMode works only on the head, and a non-empty
	/// list is what IsOrderSceneMode and IsSceneModeOrder report.
	/// </summary>
	private List<SCENE_MODE> m_OrderSceneModeList;
	/// <summary>
	/// Set by SetSceneModeConnectCallback, run once when requests finish during the CONNECT work
	/// step, then cleared.
	/// </summary>
	private EventDelegate m_OrderSceneModeDelegate;
	/// <summary>
	/// Each queued mode normally goes TERM, then INIT, then back to TERM. CONNECT is entered only
	/// through SetSceneModeConnectCallback.
	/// </summary>
	private SCENE_MODE_WORK_STEP m_sceneModeStep;
	
	//------------------------------------
	// プロパティ
	//------------------------------------

	public MODE Mode { get { return m_mode; } }

	private string m_bootStep = "start";

	private GameObject m_goConnect;
	private CheckTouch m_checkTouch;
	private FadeCtrl2 m_fadeFillter;
	private GameObject m_guardMask;
	private CommonDialogCtrl m_dialogCtrl;
	private int m_baseCount;

	void Awake()
	{
		// With isTestLogin set, SetRequest also fetches master records later.
		if( isTestLogin )
		{
			// テストログインを使わないとユーザー情報なくて動かない
			DORVELIOCmnLib c = Singleton<DORVELIOCmnLib>.GetInstance();
			c.TestLogin();
		}

		{
			Boot.DebugInit( false );
		}

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		m_fadeFillter = GameObject.Find( "FadeFillterPanel" ).GetSafeComponent<FadeCtrl2>();
		
		m_dialogCtrl = GameObject.Find( "CommonDialogBase" ).GetSafeComponent<CommonDialogCtrl>();
		// The dialog starts hidden. The guard mask is shown only while a scene-mode connect is
		// pending, and the connect indicator is toggled each frame by SetDispConnect.
		m_dialogCtrl.gameObject.SetActive( false );

		m_guardMask = GameObject.Find( "GuardMaskPanel" ).gameObject;
		m_guardMask.SetActive( false );

		Transform root_t = GameObject.Find( "UI Root (2D)" ).transform;
		Transform indicator_t = Utility.FindChild( root_t, "Indicator" );

		m_goConnect = indicator_t.SafeFind( "IndConnect" ).gameObject;
		m_goConnect.SetActive( false );

		MonoSingleton<CommonWindow>.GetInstance().Load();

		Singleton<TextResourceManager>.GetInstance().Load();

		// The queue is created here, so SetSceneMode and the queue checks rely on Awake having
		// run.
		m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}
	
	void Start()
	{
		// m_stepHis is still MAX at this point, so the next Update runs the NO entry action.
		m_step = STEP.NO;
	}

	void OnDestroy()
	{

	}

	/// <summary>
	/// シーンモードの順序処理中?
	/// </summary>
	public bool IsOrderSceneMode()
	{
		if( 0 < m_OrderSceneModeList.Count )
		{
			return true;
		}
		return false;
	}
	
	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}
	
	public FadeCtrl2 GetFadeCtrl()
	{
		return m_fadeFillter;
	}
	
	public CommonDialogCtrl GetDialogCtrl()
	{
		return m_dialogCtrl;
	}
	
	public void SetReturn()
	{
		switch( m_step )
		{
		}
	}
	
	void SetDispConnect()
	{
		// Mirrors RequestManager's busy state onto the indicator. The activeSelf checks skip
		// SetActive when the state already matches.
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() )
		{
			if( !m_goConnect.activeSelf )
			{
				m_goConnect.SetActive( true );
			}
		}
		else
		{
			if( m_goConnect.activeSelf )
			{
				m_goConnect.SetActive( false );
			}
		}
	}

	private void SetRequest()
	{
		// m_mode is NO (its default) on the first call, which sends player requests, and MAIN on
		// the second call, made on entering CONNECT.
		switch( m_mode )
		{
			case MODE.NO:
			{
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail( true );
			}
			break;
			case MODE.MAIN:
			{
				switch( SceneMode )
				{
					case SCENE_MODE.MAIN:
						{
							MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList();
							if( isTestLogin )
							{
								MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster();
								MonoSingleton<MasterManager>.GetInstance().UpdateMasterRecode();
								// ユーザ関連のマスター処理を行ってないのでここで実行して取得します
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CPK_FILE_VERSION );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET );
								MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC );
							}
							MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial( true );
						}
						break;
					default:
						{
							Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + SceneMode );
						}
						break;
				}
				
			}
			break;
		}
		// Sent after either branch, so every call queues a player-state request as well.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
	}

	void Update ()
	{
		// Until sKey is set, nothing below runs: no requests, no step changes, no scene-mode
		// processing.
		if(Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}
		Singleton<YmCmnLib>.GetInstance().Update();

		// Entry actions: the comparison with m_stepHis makes each case run once per step change,
		// not every frame.
		if( m_step != m_stepHis )
		{
			m_stepHis = m_step;
			
			switch( m_step )
			{
				case STEP.NO:
				{
					SetRequest();
				}
				break;
				case STEP.CONNECT:
				{
					SetRequest();
				}
				break;
				case STEP.MAIN:
				{
					// The scene base is shown only after both request batches have finished. The
					// fade-in uses a duration of 0.
					m_sceneBase.gameObject.SetActive( true );
					switch( SceneMode )
					{
						case SCENE_MODE.MAIN:
							{
								m_fadeFillter.In(null,0.0f);
							}
							break;
						default:
							{
								Singleton<LogCatcher>.GetInstance().LogError( "unknown start scene mode: " + SceneMode );
							}
							break;
					}
				}
				break;
			}
		}
		
		switch( m_step )
		{
			case STEP.NO:
			{
				// When the first batch finishes, m_mode becomes MAIN, and entering CONNECT
				// sends the MAIN branch of SetRequest.
				if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) )
				{
					m_mode = MODE.MAIN;
					m_step = STEP.CONNECT;
				}
			}
			break;
			case STEP.CONNECT:
			{
				// Waits for the second batch. Only MODE.MAIN moves on, to STEP.MAIN; any other
				// mode keeps waiting here.
				if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) )
				{
					switch( m_mode )
					{
						case MODE.MAIN:
						{
							m_step = STEP.MAIN;
						}
						break;
					}
				}
			}
			break;
			case STEP.MAIN:
			{
			}
			break;
		}
		// シーンモードの処理順序
		UpdateSceneMode();

		// Runs last, so the indicator already reflects requests sent earlier in this frame.
		SetDispConnect();
	}

	/// <summary>
	/// シーンの接続中
	/// </summary>
	private void SetSceneModeConnectCallback( EventDelegate.Callback cb_ )
	{
		// The delegate is rebuilt from the target and the method name, so cb_.Target must be a
		// MonoBehaviour or the cast throws. A null cb_ leaves any earlier delegate in place.
		if( cb_ != null )
		{
			m_OrderSceneModeDelegate = new EventDelegate();
			m_OrderSceneModeDelegate.Set( (MonoBehaviour)cb_.Target, cb_.Method.Name );
		}
		// In CONNECT, UpdateSceneMode holds the head mode until no request is running, and the
		// guard mask stays visible until then.
		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log( "SceneMode[Connecting]" );
		m_guardMask.SetActive( true );
	}

	/// <summary>
	/// シーンモードの順序制御
	/// </summary>
	private void UpdateSceneMode()
	{
		if( 0 >= m_OrderSceneModeList.Count ) return;

		SCENE_MODE tmp_scene_mode = m_OrderSceneModeList[ 0 ];
		// A head equal to the current mode is dropped without a transition, at most one entry per
		// call.
		if( m_sceneMode == tmp_scene_mode )
		{
			m_OrderSceneModeList.RemoveAt( 0 );
			return;
		}

		switch( m_sceneModeStep )
		{
		case SCENE_MODE_WORK_STEP.TERM:
			{
				switch( m_sceneMode )
				{
				case SCENE_MODE.MAIN:
					break;
				default:
					break;
				}
			}
			// TERM only advances to INIT unless a connect callback has switched the step to
			// CONNECT. Applying a mode therefore takes at least two calls: with the queue
			// [FINISH], call 1 goes from TERM to INIT, and call 2 loads the scene and sets FINISH.
			if( SCENE_MODE_WORK_STEP.CONNECT != m_sceneModeStep )
			{
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			}
			break;
		case SCENE_MODE_WORK_STEP.CONNECT:
			{
				// Stays in CONNECT for as many frames as any request is still running.
				if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) return;

				if( null != m_OrderSceneModeDelegate )
				{
					m_OrderSceneModeDelegate.Execute();
				}
				m_OrderSceneModeDelegate = null;
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
				m_guardMask.SetActive( false );
			}
			break;
		case SCENE_MODE_WORK_STEP.INIT:
			{
				switch( tmp_scene_mode )
				{
				case SCENE_MODE.MAIN:
					break;
				case SCENE_MODE.FINISH:
					{
						// ALL_IN and DECK record tutorial progress and go to SelRhythm. SELECT
						// continues to the gacha-only tutorial scene, and GACHA to the deck-only
						// one.
						switch ( startMode )
						{
						case CAST_SELECT_MODE.ALL_IN:
						case CAST_SELECT_MODE.DECK:
							MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain( PlayerData.TutorialMainID.MAIN005 );
							Rhythm.RhythmRamData.GetInstance().tutorialType = 2;
							Application.LoadLevel( "SelRhythm" );
							break;
						case CAST_SELECT_MODE.SELECT:
							Application.LoadLevel( "TutorialCastGachaOnly" );
							break;
						case CAST_SELECT_MODE.GACHA:
							Application.LoadLevel( "TutorialCastDeckOnly" );
							break;
						}
					}
					break;
				}
				// This bookkeeping runs in the same call even after a level load is requested. The
				// head is removed and the step returns to TERM for the next queued mode.
				m_prevSceneMode = m_sceneMode;
				m_sceneMode = tmp_scene_mode;
				Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode);
				m_OrderSceneModeList.RemoveAt(0);
				m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			}
			break;
		}
	}

	/// <summary>
	/// モード状態を直接変更しない
	/// </summary>
	private void SetSceneMode( SCENE_MODE mode_ )
	{
		// Callers never change the mode directly; they only enqueue it. Requests equal to the
		// current mode or to the last queued entry are ignored. The check is against the current
		// mode, not the queue tail: with mode MAIN and queue [FINISH], setting MAIN is dropped.
		if (m_sceneMode == mode_ )
		{
			// 変化がない
			return;
		}

		if( 1 <= m_OrderSceneModeList.Count &&
		    m_OrderSceneModeList[ m_OrderSceneModeList.Count - 1 ] == mode_ )
		{
			// 前回の命令と同じ
			return;
		}

		m_OrderSceneModeList.Add( mode_ );
		Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + m_sceneMode + " -> " + mode_);
	}

	public bool IsSceneModeOrder()
	{
		// Gives the same result as IsOrderSceneMode.
		return ( 0 < m_OrderSceneModeList.Count ) ? true : false;
	}
}
