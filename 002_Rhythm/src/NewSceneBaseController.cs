/*
 * Drives a scene's startup and its scene-mode switches from Update, one frame at a time. Awake
 * caches the touch, fade, dialog, guard-mask and connection-indicator objects, and hides the
 * dialog, mask and indicator. Update waits until UserStatus has an sKey, then moves m_step from NO
 * to CONNECT to MAIN. It issues player requests on entering each step and advances only when
 * RequestManager has no request in flight. On reaching MAIN it shows m_sceneBase and fades in.
 * Changes assigned to SceneMode are queued and applied later by UpdateSceneMode, and the
 * connection indicator follows the request state every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NewSceneBaseController : MonoBehaviour
{
    public enum MODE {
        NO,
        MAIN,
        MAX
    }

	private MODE m_mode = MODE.NO;
	
	enum STEP {
		NO,
		CONNECT,
		MAIN,
		EXIT,
		MAX
	}
	STEP m_step = STEP.NO;
	/// <summary>
	/// Starts at MAX, unlike m_step, so the first Update treats STEP.NO as newly entered and runs
	/// its entry actions.
	/// </summary>
	STEP m_stepHis = STEP.MAX;

    public UnityEngine.Transform m_sceneBase;

	SCENE_MODE m_sceneMode = SCENE_MODE.MAIN;
	/// <summary>
	/// The setter only queues the change through SetSceneMode; the getter returns the old mode
	/// until UpdateSceneMode applies it.
	/// </summary>
	public SCENE_MODE SceneMode 
	{ 
		get { return this.m_sceneMode; }
		set { this.SetSceneMode( value ); }
	}
    SCENE_MODE m_prevSceneMode = SCENE_MODE.MAIN;
    public SCENE_MODE PrevSceneMode
    {
        get { return this.m_prevSceneMode; }
    }
    public MODE Mode
    {
        get { return this.m_mode; }
    }

    /// <summary>
    /// Pending scene modes, applied from the front; UpdateSceneMode removes an entry once it is
    /// reached.
    /// </summary>
    List<SCENE_MODE>		m_OrderSceneModeList;
    EventDelegate			m_OrderSceneModeDelegate;
	/// <summary>
	/// Phase of the change at the head of the queue: TERM, then CONNECT if it was requested, then
	/// INIT.
	/// </summary>
	SCENE_MODE_WORK_STEP	m_sceneModeStep;

	GameObject m_goConnect;
	CheckTouch m_checkTouch;
	FadeCtrl m_fadeFillter;
	GameObject m_guardMask;
	CommonDialogCtrl m_dialogCtrl;

	int m_baseCount;

	/// <summary>
	/// Looks up objects by fixed scene names, so those objects must exist and be active at load,
	/// because GameObject.Find skips inactive objects.
	/// </summary>
	void Awake() {
        Boot.DebugInit();

        this.m_checkTouch = this.transform.GetSafeComponent<CheckTouch>();
        this.m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
        this.m_dialogCtrl = GameObject.Find("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
        this.m_dialogCtrl.gameObject.SetActive(false);
        this.m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
        this.m_guardMask.SetActive( false );

        UnityEngine.Transform trUIRoot = GameObject.Find("UI Root (2D)").transform;
        UnityEngine.Transform trInd = Utility.FindChild(trUIRoot, "Indicator");
        this.m_goConnect = trInd.SafeFind("IndConnect").gameObject;
        this.m_goConnect.SetActive( false );

        MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton<TextResourceManager>.GetInstance().Load();

		this.m_OrderSceneModeList = new List<SCENE_MODE>();
        this.m_sceneMode = SCENE_MODE.MAIN;
		this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	void Start () {
		this.m_step = STEP.NO;
	}

	public bool IsOrderSceneMode() 
	{
		if( this.m_OrderSceneModeList.Count > 0 ) 
			return true;
		return false;
	}

	public CheckTouch GetCheckTouchCtrl()
	{
		return this.m_checkTouch;
	}

	public FadeCtrl GetFadeCtrl()
	{
		return this.m_fadeFillter;
	}

	public CommonDialogCtrl GetDialogCtrl() 
	{
		return this.m_dialogCtrl;
	}

	public void SetReturn() 
	{
		switch( this.m_step ) {
		default:
			break;
		}
	}

    /// <summary>
    /// Checks activeSelf first so the indicator is toggled only when the request state changes.
    /// </summary>
    void SetDispConnect()
	{
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) {
			if( !this.m_goConnect.activeSelf )
				this.m_goConnect.SetActive( true );
		}
		else {
			if( this.m_goConnect.activeSelf )
				this.m_goConnect.SetActive( false );
		}
	}

    /// <summary>
    /// In MODE.NO it also asks for player basic and detail data; in every mode it then asks for
    /// player state. It runs on entering both NO and CONNECT, so the state request is sent twice
    /// during startup.
    /// </summary>
    void SetRequest()
    {
		switch( this.m_mode ) {
		case MODE.NO:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, true);
			break;
        case MODE.MAIN:
            switch (this.SceneMode) {
            case SCENE_MODE.MAIN:
                break;
            default:
                Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + this.SceneMode.ToString());
                break;
            }
            break;
        }
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
    }

	void Update() 
	{
		// Until a session key exists, nothing here runs, including tap polling in YmCmnLib.
		if( Singleton<UserStatus>.GetInstance().sKey == null )
			return;

        Singleton<YmCmnLib>.GetInstance().Update();

        // Entry actions run once, on the first frame after m_step changes.
        if (this.m_step != this.m_stepHis) {
            this.m_stepHis = this.m_step;
            switch (this.m_step) {
            case STEP.NO:
                this.SetRequest();
                break;
            case STEP.CONNECT:
                this.SetRequest();
                break;


            case STEP.MAIN:
                this.m_sceneBase.gameObject.SetActive(true);
                switch (this.SceneMode) {
                case SCENE_MODE.MAIN:
                    this.m_fadeFillter.In();
                    break;
                default:
                    Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + this.SceneMode.ToString());
                    break;
                }
                break;

            default:
                break;
            }
        }

		switch( this.m_step ) {

		// Waits for the requests from entering NO to finish, then moves to MODE.MAIN and CONNECT,
		// whose entry runs SetRequest again in MODE.MAIN.
		case STEP.NO:
			if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
				this.m_mode = MODE.MAIN;
                this.m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
				switch( this.m_mode ) {
				case MODE.MAIN:
					this.m_step = STEP.MAIN;
					break;
				}
			}
			break;

		case STEP.MAIN:
			break;

		default:
			break;
		}

        // The scene-mode queue is processed every frame after the step machine, at any step.
        this.UpdateSceneMode();
		this.SetDispConnect();
	}

    public enum SCENE_MODE {
        MAIN,
        FINISH
    }

	enum SCENE_MODE_WORK_STEP {
		TERM,
		CONNECT,
		INIT
	}

	/// <summary>
	/// Rebuilds the callback as an EventDelegate from its target and method name, so cb_'s target
	/// must be a MonoBehaviour. It then moves the pending change into CONNECT and raises the guard
	/// mask until requests finish.
	/// </summary>
	void SetSceneModeConnectCallback( EventDelegate.Callback cb_ )
	{
		if( cb_ != null ) {
			this.m_OrderSceneModeDelegate = new EventDelegate();
			this.m_OrderSceneModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}
		this.m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");
		this.m_guardMask.SetActive( true );
	}

    void UpdateSceneMode()
    {
		// Handles only the head of the queue and at most one phase per frame. A head equal to the
		// current mode is dropped. TERM moves to INIT unless CONNECT was set meanwhile. CONNECT
		// waits for requests to end, runs the stored callback once, clears it and lowers the mask.
		// INIT applies the mode and returns to TERM. Without CONNECT, a MAIN to FINISH change
		// takes two frames.
		if( this.m_OrderSceneModeList.Count <= 0 ) 
			return;

		SCENE_MODE next = this.m_OrderSceneModeList[0];
		if( next == this.m_sceneMode ) {
			this.m_OrderSceneModeList.RemoveAt( 0 );
			return;
		}

		switch( this.m_sceneModeStep ) {
		case SCENE_MODE_WORK_STEP.TERM:
			switch( this.m_sceneMode ) {
			default:
				break;
			}
			if( this.m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT )
				this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			break;
		case SCENE_MODE_WORK_STEP.CONNECT:
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() )
				return;
			if( this.m_OrderSceneModeDelegate != null ) {
				this.m_OrderSceneModeDelegate.Execute();
			}
			this.m_OrderSceneModeDelegate = null;
			this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			this.m_guardMask.SetActive( false );
			break;
		case SCENE_MODE_WORK_STEP.INIT:
			switch( next ) {
			case SCENE_MODE.MAIN:
				break;
			case SCENE_MODE.FINISH:
				break;
			}
            // The previous mode is recorded before the switch so that PrevSceneMode reports the
            // mode that was left.
            this.m_prevSceneMode = this.m_sceneMode;
			this.m_sceneMode = next;
			Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + this.m_prevSceneMode + " -> " + this.m_sceneMode);
			this.m_OrderSceneModeList.RemoveAt( 0 );
			this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
    }

    void SetSceneMode(SCENE_MODE mode_)
    {
        // A request equal to the current mode or to the last queued entry is ignored, so repeated
        // assignments do not stack. A request equal to an earlier entry is still appended.
        if (this.m_sceneMode == mode_)
            return;

        if (this.m_OrderSceneModeList.Count >= 1 && this.m_OrderSceneModeList[this.m_OrderSceneModeList.Count - 1] == mode_)
            return;

        this.m_OrderSceneModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Change Order]:" + this.m_sceneMode + " -> " + mode_);
    }

	public bool IsSceneModeOrder()
	{
		return this.m_OrderSceneModeList.Count > 0 ? true : false;
	}
}
