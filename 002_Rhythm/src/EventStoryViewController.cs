/*
 * Drives the event story scene. Once a session key exists, Update runs a step machine that sends
 * the start requests, waits for RequestManager to go idle, then shows the scene and fades it in.
 * The story is chosen through the static StoryType and StoryID, and two static flags decide where
 * FINISH leads. The SceneMode setter queues scene mode changes, and UpdateSceneMode applies them
 * one at a time over several frames, optionally after a connection callback. The controller also
 * owns the fade, dialog, guard mask and indicator objects that other scripts read through its
 * getters.
 */
using System;
using System.Collections.Generic;
using Rhythm;
using UnityEngine;

public class EventStoryViewController : MonoBehaviour
{
    public enum MODE
    {
        NO = 0,
        MAIN,

        MAX,
    }

    public enum SCENE_MODE
    {
        MAIN = 0,
        FINISH,
    }

    private enum SCENE_MODE_WORK_STEP
    {
        TERM,
        CONNECT,
        INIT,
    }

    private enum STEP
    {
        NO = 0,
        CONNECT,
        MAIN,
        EXIT,

        MAX,
    }

    /// <summary>
    /// This flag is checked only when FINISH is applied: if it is set and the event is no longer
    /// enabled, the scene goes home. It is cleared once used.
    /// </summary>
    public static bool EventEnableCheck = false;
    /// <summary>
    /// When set, and the event check does not apply, FINISH goes to the cast tree instead of the
    /// previous level. It is cleared once used.
    /// </summary>
    public static bool DCTCollectionBackEnableCheck = false;

    /// <summary>
    /// Static, so it keeps its value across scene loads; SetRequest and EventStoryView read it to
    /// pick the story.
    /// </summary>
    public static DramaData.STORY_TYPE StoryType
    {
        get { return EventStoryViewController.m_story_type; }
        set { EventStoryViewController.m_story_type = value; }
    }
    public static int StoryID
    {
        get { return EventStoryViewController.m_story_id; }
        set { EventStoryViewController.m_story_id = value; }
    }
    private static DramaData.STORY_TYPE m_story_type;
    private static int m_story_id;

    /// <summary>
    /// Holds the last step whose entry action ran; starting at MAX makes the first Update run the
    /// entry action for STEP.NO.
    /// </summary>
    private EventStoryViewController.STEP m_stepHis = EventStoryViewController.STEP.MAX;

  // PUBLIC.
  public Transform m_sceneBase;
    public EventStoryViewController.SCENE_MODE SceneMode
    {
        get { return this.m_sceneMode; }
        // Setting does not switch the mode at once; it queues the mode through SetSceneMode.
        set { SetSceneMode(value); }
    }
    public EventStoryViewController.SCENE_MODE PrevSceneMode   
    {
        get { return this.m_prevSceneMode; }
    }
    public EventStoryViewController.MODE Mode
    {
        get { return this.m_mode; }
    }

    // PRIVATE.
    private EventStoryViewController.MODE m_mode;
    private EventStoryViewController.STEP m_step;
    private EventStoryViewController.SCENE_MODE m_sceneMode;
    private EventStoryViewController.SCENE_MODE m_prevSceneMode;
    /// <summary>
    /// Pending scene modes, applied front first by UpdateSceneMode.
    /// </summary>
    private List<EventStoryViewController.SCENE_MODE> m_OrderSceneModeList;
    private EventDelegate m_OrderSceneModeDelegate;
    /// <summary>
    /// Phase of the transition at the head of the queue: TERM, then CONNECT if a callback was
    /// ordered, then INIT, which applies the mode.
    /// </summary>
    private EventStoryViewController.SCENE_MODE_WORK_STEP m_sceneModeStep;
    private GameObject m_goConnect;
    private FadeCtrl m_fadeFillter;
    private GameObject m_guardMask;
    private CommonDialogCtrl m_dialogCtrl;
    private CommonDialogCtrl m_errorCtrl;

    public MenuCommonDisp m_menuCommonDisp;

    private void Awake()
    {
        Boot.DebugInit(false);

        m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();

        m_dialogCtrl = GameObject.Find("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
        m_dialogCtrl.gameObject.SetActive(false);
        m_errorCtrl = GameObject.Find("ErrorDialogBase").GetSafeComponent<CommonDialogCtrl>();
        m_errorCtrl.gameObject.SetActive(false);

        m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
        m_guardMask.SetActive(false);

        Transform ui_root = GameObject.Find("UI Root (2D)").transform;
        Transform ind = Utility.FindChild(ui_root, "Indicator");
        this.m_goConnect = ind.SafeFind("IndConnect").gameObject;
        this.m_goConnect.SetActive(false);

        CommonWindow.GetInstance().Load();
        TextResourceManager.GetInstance().Load();

        this.m_OrderSceneModeList = new List<EventStoryViewController.SCENE_MODE>();
        this.m_sceneMode = EventStoryViewController.SCENE_MODE.MAIN;
        // The scene starts in MAIN with no transition in progress.
        this.m_sceneModeStep = EventStoryViewController.SCENE_MODE_WORK_STEP.TERM;
    }

    private void Start()
    {
        // Start runs after Awake, so the step machine always begins at NO.
        this.m_step = STEP.NO;
    }

    public bool IsOrderSceneMode()
    {
        // True while a queued scene mode has not yet been applied.
        if (this.m_OrderSceneModeList.Count > 0) { return true; };
        return false;
    }

    public FadeCtrl GetFadeCtrl()
    {
        return m_fadeFillter;
    }

    public CommonDialogCtrl GetDialogCtrl()
    {
        return this.m_dialogCtrl;
    }

    public CommonDialogCtrl GetErrorCtrl()
    {
        return this.m_errorCtrl;
    }

    public void SetReturn()
    {
        switch (this.m_step)
        {
        }
    }

    private void SetDispConnect()
    {
        if (RequestManager.GetInstance().GetIsRequesting())
        {
            if (!this.m_goConnect.activeSelf) { this.m_goConnect.SetActive(true); }
        }
        else
        {
            if (this.m_goConnect.activeSelf) { this.m_goConnect.SetActive(false); }
        }
    }

    /// <summary>
    /// Mode NO requests basic player data and starts the story order; mode MAIN with SceneMode MAIN
    /// adds nothing. Player state is requested last in every case.
    /// </summary>
    private void SetRequest()
    {
        switch (this.m_mode)
        {
            case EventStoryViewController.MODE.NO:
                RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
                RequestManager.GetInstance().RequestOrderStartStory(m_story_type, m_story_id);
                break;
            case EventStoryViewController.MODE.MAIN:
                switch (this.SceneMode)
                {
                    case EventStoryViewController.SCENE_MODE.MAIN:
                        break;

                    default:
                        LogCatcher.GetInstance().LogError("unknown start theater mode: " + this.SceneMode);
                        break;
                }
                break;
        }
        RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
    }

    private void Update()
    {
        // Until a session key exists, nothing below runs, including the step machine and queued
        // scene modes.
        if (UserStatus.GetInstance().sKey == null)
        {
            return;
        }

        YmCmnLib.GetInstance().Update();

        // An entry action runs once, on the first Update after m_step changes.
        if (this.m_step != this.m_stepHis)
        {
            this.m_stepHis = this.m_step;
            switch (this.m_step)
            {
                case STEP.NO:
                    // Entering NO sends the requests with mode NO; entering CONNECT sends them
                    // again with mode MAIN, which adds only the player state request.
                    this.SetRequest();
                    break;
                case STEP.CONNECT:
                    SetRequest();
                    break;
                case STEP.MAIN:
                    // The scene base is shown and faded in only after both request rounds have
                    // finished.
                    this.m_sceneBase.gameObject.SetActive(true);
                    switch (this.SceneMode)
                    {
                        case EventStoryViewController.SCENE_MODE.MAIN:
                            this.m_fadeFillter.In();
                            break;

                        default:
                            LogCatcher.GetInstance().LogError("unknown start scene mode: " + this.SceneMode);
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        switch (this.m_step)
        {
            case EventStoryViewController.STEP.NO:
                // Each waiting step advances only when no request is pending, so the order is NO,
                // CONNECT, MAIN with an idle check between each.
                if (!RequestManager.GetInstance().GetIsRequesting())
                {
                    this.m_mode = EventStoryViewController.MODE.MAIN;
                    this.m_step = EventStoryViewController.STEP.CONNECT;
                }
                break;
            case EventStoryViewController.STEP.CONNECT:
                if (!RequestManager.GetInstance().GetIsRequesting())
                {
                    switch (this.m_mode)
                    {
                        case EventStoryViewController.MODE.MAIN:
                            this.m_step = EventStoryViewController.STEP.MAIN;
                            break;
                    }
                }
                break;
            case EventStoryViewController.STEP.MAIN:
                break;
        }

        // Scene mode work and the indicator update run on every frame after the step machine.
        this.UpdateSceneMode();
        this.SetDispConnect();
    }

    /// <summary>
    /// Moves the next transition into the CONNECT phase and blocks input with the guard mask. The
    /// callback is rebuilt from its target and method name, so its target must be a MonoBehaviour;
    /// a null callback still makes the transition wait for requests. The phase is processed only
    /// while a mode is queued.
    /// </summary>
    public void SetSceneModeConnectCallback(EventDelegate.Callback cb_)
    {
        if (cb_ != null)
        {
            this.m_OrderSceneModeDelegate = new EventDelegate();
            this.m_OrderSceneModeDelegate.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
        }

        this.m_sceneModeStep = EventStoryViewController.SCENE_MODE_WORK_STEP.CONNECT;
        LogCatcher.GetInstance().Log("SceneMode[Connecting]");
        this.m_guardMask.SetActive(true);
    }

    private void UpdateSceneMode()
    {
        if (this.m_OrderSceneModeList.Count <= 0)
        {
            return;
        }

        EventStoryViewController.SCENE_MODE sceneMode = this.m_OrderSceneModeList[0];
        // A queued mode equal to the current one is dropped without any phase work.
        if (sceneMode == this.m_sceneMode)
        {
            this.m_OrderSceneModeList.RemoveAt(0);
            return;
        }

        switch (this.m_sceneModeStep)
        {
            // TERM takes one frame and moves to INIT, so a queued mode is applied on the following
            // frame at the earliest.
            case EventStoryViewController.SCENE_MODE_WORK_STEP.TERM:
                switch (this.m_sceneMode)
                {
                    default:
                        break;
                }

                if (this.m_sceneModeStep != EventStoryViewController.SCENE_MODE_WORK_STEP.CONNECT)
                {
                    this.m_sceneModeStep = EventStoryViewController.SCENE_MODE_WORK_STEP.INIT;
                }
                break;

            case EventStoryViewController.SCENE_MODE_WORK_STEP.CONNECT:
                // Returns every frame until all requests finish; the stored callback then runs
                // once and the guard mask is lifted.
                if (RequestManager.GetInstance().GetIsRequesting()) { return; }
                if (this.m_OrderSceneModeDelegate != null)
                {
                    this.m_OrderSceneModeDelegate.Execute();
                }
                this.m_OrderSceneModeDelegate = null;
                this.m_sceneModeStep = EventStoryViewController.SCENE_MODE_WORK_STEP.INIT;
                this.m_guardMask.SetActive(false);
                break;

            case EventStoryViewController.SCENE_MODE_WORK_STEP.INIT:
                switch (sceneMode)
                {
                    case EventStoryViewController.SCENE_MODE.MAIN:
                        break;
                    // FINISH leaves the scene: home if EventEnableCheck is set and the event has
                    // ended, otherwise the cast tree if DCTCollectionBackEnableCheck is set,
                    // otherwise the previous level with both flags reset.
                    case EventStoryViewController.SCENE_MODE.FINISH:
                        if (EventEnableCheck && !EventDataAccessor.Common.isEventEnable) {
                            EventEnableCheck = false;
                            m_menuCommonDisp.ChangeLevelHome();
                        } else if (DCTCollectionBackEnableCheck) {
                            DCTCollectionBackEnableCheck = false;
                            m_menuCommonDisp.ChangeLevelCastTree();
                        }
                        else{
                            EventStoryViewController.EventEnableCheck = false;
                            EventStoryViewController.DCTCollectionBackEnableCheck = false;
                            m_menuCommonDisp.FadeToLoadPrevLevel();
                        }
                        break;
                }
                // After any level change call, the mode is recorded and dequeued, and the phase
                // returns to TERM for the next queued entry.
                this.m_prevSceneMode = this.m_sceneMode;
                this.m_sceneMode = sceneMode;
                LogCatcher.GetInstance().Log("SceneMode: " + this.m_prevSceneMode + " -> " + this.m_sceneMode);
                this.m_OrderSceneModeList.RemoveAt(0);
                this.m_sceneModeStep = EventStoryViewController.SCENE_MODE_WORK_STEP.TERM;
                break;
        }
    }

    private void SetSceneMode(EventStoryViewController.SCENE_MODE mode_)
    {
        if (this.m_sceneMode == mode_)
        {
            return;
        }

        // Nothing is appended when the mode matches the current mode or the last queued one, so
        // setting FINISH twice before it applies queues it only once.
        if (this.m_OrderSceneModeList.Count >= 1
            && this.m_OrderSceneModeList[this.m_OrderSceneModeList.Count - 1] == mode_)
        {
            return;
        }

        this.m_OrderSceneModeList.Add(mode_);
        LogCatcher.GetInstance().Log("GoodsMode[Change Order]:" + this.m_sceneMode + " -> " + mode_);
    }

    public bool IsSceneModeOrder()
    {
        return (this.m_OrderSceneModeList.Count > 0) ? true : false;
    }
}
