/*
 * Base for a scene's root controller. On Awake it wires the shared systems from inspector fields,
 * then queues either the scene task directly or, when isTestLogin is set, a boot task that logs in
 * first and queues the scene task from its request callback. Subclasses fill in the virtual On*
 * hooks, which the private init, update and term steps call. Each step that talks to the server
 * goes through Request, so its response arrives in a separate callback hook. On destroy, the
 * shared static state in SystemCtrlBase is cleared.
 */
using UnityEngine;

public class SceneCtrlBase : SystemCtrlBase
{
    private const string DEFAULT_IP = "xxx.xxx.xxx.xxx";

//--------------------------------------------- セットアップ

    //====================================================================================
    // セットアップ
    //------------------------------------------------------------------------------------
	// connectingLayer_ []各種通信が行われた際に表示するためのレイヤーのTransformを設定してください。
    // guardMaskLayer_  []遅延応答時にタッチ防止用に全面を覆うマスク用のレイヤーのTransformを設定してください。
	// dialogBuilder_   []ダイアログビルダーのビルダー（インスタンスを持っているオブジェクト）を渡してください。
    //====================================================================================
    public Transform connectingLayer = null;        // 通信も待ち画面オブジェクト
    public Transform guardMaskLayer = null;         // レスポンス画面遷移待ち（応答が無いとき）中にタッチ受け付け防止用マスク
    public DialogBuilder dialogBuilder = null;      // ダイアログビルダーのビルダー（インスタンスを持っているオブジェクト）
    /// <summary>
    /// Activated only by StartSceneMain; also passed to SceneSetting to become the shared scene
    /// main object.
    /// </summary>
    public Transform sceneMain = null;              // シーンメインオブジェクト
    /// <summary>
    /// When true, Awake runs the boot and login chain before the scene task, instead of starting
    /// the scene task at once.
    /// </summary>
    public bool isTestLogin = false;


    /// <summary>
    /// Choice of login server used by Login; LOCAL maps to the loopback address, and both INTRA
    /// values map to DEFAULT_IP.
    /// </summary>
    public enum SERVER_IP : int
    {
        LOCAL = 0,
        INTRA_1,
        INTRA_3
    }

    public SERVER_IP LoginServer = SERVER_IP.INTRA_1;
    protected void Login( string ip_ = null )
    {
        // An explicit ip_ wins, and only a null ip_ falls back to LoginServer; a LoginServer value
        // outside the three cases leaves loginip null.
        string loginip = ip_;
        if ( loginip == null )
        {
            switch ( LoginServer )
            {
                case SERVER_IP.LOCAL:
                    loginip = "127.0.0.1";
                    break;
                case SERVER_IP.INTRA_1:
                    loginip = DEFAULT_IP;
                    break;
                case SERVER_IP.INTRA_3:
                    loginip = DEFAULT_IP;
                    break;
            }
        }

        Boot.enableHost(true);
        Boot.InitByIP(loginip);
        Boot.ip_addr = loginip;      
    }

    /// <summary>
    /// Order matters here: the update system must be registered before any AddTask call and the
    /// request system before any Request, which is why Awake runs this before OnAwake and before
    /// queuing tasks.
    /// </summary>
    protected void SceneSetting( Transform sceneMain_, Transform connectingLayer_ = null, Transform guardMaskLayer_ = null, DialogBuilder dialogBuilder_ = null )
    {
        //--------------------------------- シーンメイン
        SetSceneMain( sceneMain_ );

        //--------------------------------- 更新制御の設定
        SettingUpdateSystem();

        //--------------------------------- リクエスト制御の設定
        SettingRequestSystem( connectingLayer_ );

        UITexture _maskTex = null;
        if ( guardMaskLayer_ != null )
        {
            // Only direct children are searched, and the first one with a UITexture becomes the
            // mask texture; SetGuardMaskLayer reads that texture's alpha and color, so a non-null
            // layer needs such a child.
            foreach ( Transform child in guardMaskLayer_ )
            {
                _maskTex = child.GetComponent<UITexture>();
                if ( _maskTex != null )
                {
                    break;
                }
            }
        }
        SetGuardMaskLayer( guardMaskLayer_, _maskTex );

        //--------------------------------- ダイアログビルダーの設定
        SetDialogBuilder( dialogBuilder_ );
    }

    //====================================================================================
    // 更新システム
    //====================================================================================
    private void SettingUpdateSystem()
    {
        // Reuses an UpdateSystemCtrl already on this object or adds one, so repeated setup never
        // stacks two of them; the shared static reference is replaced either way.
        UpdateSystemCtrl _updateSystem = gameObject.GetComponent<UpdateSystemCtrl>();
        if ( _updateSystem == null )
        {
            _updateSystem = gameObject.AddComponent<UpdateSystemCtrl>();
        }
        SetUpdateSystemCtrl( _updateSystem );
    }

    //====================================================================================
    // リクエスト制御の設定
    //------------------------------------------------------------------------------------
	// connectingLayer_ []通信中や、処理中を表示するためのレイヤー
    //====================================================================================
    private void SettingRequestSystem( Transform connectingLayer_ )
    {
        // Same reuse-or-add as the update system; the connecting layer is hidden as it is
        // registered.
        RequestSystemCtrl _requestSystem = gameObject.GetComponent<RequestSystemCtrl>();
        if ( _requestSystem == null )
        {
            _requestSystem = gameObject.AddComponent<RequestSystemCtrl>();
        }
        SetRequestSystemCtrl( _requestSystem, connectingLayer_ );
    }

    //====================================================================================
    // シーンのメインページオブジェクト開始.
    //====================================================================================
    protected void StartSceneMain()
    {
        // Uses the inspector field, not the shared static scene main, and does nothing when the
        // field is unset.
        if ( sceneMain != null )
        {
            sceneMain.gameObject.SetActive( true );
        }
    }

//--------------------------------------------- Awake

    //====================================================================================
    // メイン動作開始（awakeオーバーライド化抑制目的により、疑似awake）
    //--------------------------------------------
    // ローカルで動作するときは更新制御に、
    // InitScene(), UpdateScene(), TermScene() を登録する
    //====================================================================================
    private void Awake()
    {
        // Runs with the inspector values, so they must be assigned in the scene before Awake.
        SceneSetting( sceneMain, connectingLayer, guardMaskLayer, dialogBuilder );

        OnAwake();

        if ( isTestLogin == false )
        {
            // The main step is passed first, matching AddTask's parameter order of main, init and
            // term.
            AddTask( UpdateScene, InitScene, TermScene );
            }
        else
        {
            // With test login the boot chain runs first, and the scene task is queued later from
            // RequestBootCallback.
            AddTask( UpdateBoot, InitBoot, TermBoot );
        }
    }
    protected virtual void OnAwake()
    {
    }

//--------------------------------------------- init -------------> update -------------> term ---------------

    //====================================================================================
    // 基盤ロード = Requestで基盤情報を受け取る
    //====================================================================================
    protected virtual void OnInitBoot()
    {

    }
    private bool InitBoot( object value_ )
    {
        // The subclass hook runs before Login, so it can still change LoginServer.
        OnInitBoot();

        Login();
        return true;
    }

    //====================================================================================
    // 基盤ロード - ロード中
    //====================================================================================
    private bool UpdateBoot( object value_ )
    {
        // Waits on Boot's login flag; once the flag is set, the subclass hook decides whether the
        // step is done, and its default returns true.
        if ( Boot.isDoneLogin() == true )
        {
            return OnUpdateBoot();
        }

        return false;
    }
    protected virtual bool OnUpdateBoot()
    {
        return true;
    }

    //====================================================================================
    // 基盤ロード終了
    //====================================================================================
    private bool TermBoot( object value_ )
    {
        // The boot request is issued as the boot task ends; if a request named OnRequestBoot is
        // still pending, Request returns false and the scene task is never queued from here.
        Request( OnRequestBoot, RequestBootCallback );

        return true;
    }
    protected virtual void OnRequestBoot()
    {

    }

    protected virtual void OnFinishedRequestBoot()
    {

    }

    private void RequestBootCallback()
    {
        OnFinishedRequestBoot();

        // The scene task is queued only after the boot request's callback has run.
        AddTask( UpdateScene, InitScene, TermScene );
    }

    //====================================================================================
    // シーン初期化処理
    //====================================================================================
    protected virtual void OnInitScene()
    {

    }
    private bool InitScene( object value_ )
    {
        OnInitScene();

        // InitScene returns right after issuing the request, so OnUpdateScene can run before
        // RequestSceneCallback; a subclass that needs the response must check for it itself.
        Request( OnRequestScene, RequestSceneCallback );

        return true;
    }

    protected virtual void OnRequestScene()
    {

    }

    protected virtual void OnFinishedRequestScene()
    {

    }

    private void RequestSceneCallback()
    {
        OnFinishedRequestScene();
    }



    //====================================================================================
    // シーン動作中
    //====================================================================================
    protected virtual bool OnUpdateScene()
    {
        return true;
    }
    private bool UpdateScene( object value_ )
    {
        // The subclass hook's return value is passed straight back as the update step's result.
        return OnUpdateScene();
    }

    //====================================================================================
    // シーン終了処理
    //====================================================================================
    protected virtual void OnTermScene()
    {

    }
    private bool TermScene( object value_ )
    {
        OnTermScene();

        return true;
    }

    private void OnDestroy()
    {
        // Clears the shared static references, so the next scene starts from null rather than from
        // this scene's objects.
        TermUnionValue();
    }
}
