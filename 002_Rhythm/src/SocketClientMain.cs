/*
 * Runs the sending side of a one-shot image transfer over TCP. Enabling the component queues a
 * task that reads a stored texture through a Capture and shows it. A three-button dialog then lets
 * the user send it, decorate it in a drawing UI, or go back to the Home scene. Each screen change
 * goes through the same pattern: set a close callback on the shared dialog, close it, and in the
 * callback rebuild the dialog or start the next task. After the receiver's IP is typed and parsed,
 * the client connects, sends the PNG bytes, and polls the manager's state and progress until the
 * send finishes.
 */
using System;
using UnityEngine;
using static YmCmnLib;
using static YmGameLib;

public class SocketClientMain : SystemCtrlBase
{
    //  Member.
    public GameObject           texDrawUIBase;
    /// <summary>
    /// The scene's SocketTestBaseMain; its receiveTex UITexture displays the texture that was read
    /// back.
    /// </summary>
    SocketTestBaseMain          m_sceneMain = null;
    /// <summary>
    /// Holds the connection, send state and progress that UpdateWaitSendData polls; a new one is
    /// created each time the component is enabled.
    /// </summary>
    TCPMngr                     m_tcpMngr   = null;
    /// <summary>
    /// Set only by a successful TryParse in OnCloseToSettingClient, then handed to
    /// TCPMngr.StartClient.
    /// </summary>
    System.Net.IPAddress        m_ipAddress = null;
    /// <summary>
    /// One Capture serves the whole flow: it reads the texture, is reused with a swapped Callback
    /// for the screen-capture step, and its Tex2d is what gets encoded and sent.
    /// </summary>
    Capture                     m_captureCtrl = null;


    //***============================================================================================
    //  General function.
    //***===========================
    //  SystemCtrlBase method.
    //	起動
	void OnEnable()
	{
        //  めんどいとは言え…。
        m_sceneMain = this.SceneMainComponent<SocketTestBaseMain>();
        // A new manager on every enable, so a second run does not reuse the previous connection
        // object.
        m_tcpMngr   = new TCPMngr();

        //  起動と言うか、初期動作の登録。
        AddTask( UpdateReadTex, null, null );
	}


    //***===========================
    //  Texture2D操作
    bool UpdateReadTex( System.Object value_ ) {
        //  //  コンポーネントの取得しておけば、やりくりできるから。
        m_captureCtrl = new Capture();
        // Name picks what CoroutineReadTex reads; the same name is used by the receiver when it
        // saves.
        m_captureCtrl.Name      = "ARSO.ari";
        // The callback must be assigned before StartCoroutine, because the coroutine reports
        // completion only through it.
        m_captureCtrl.Callback  = OnFinishedReadTex;

        StartCoroutine( m_captureCtrl.CoroutineReadTex( true ) );

        // Returns true at once: the task only starts the read, and the flow continues from
        // OnFinishedReadTex.
        return true;
    }

    void OnFinishedReadTex() {    //  Generate Dialog.
        // Puts the read texture on screen behind the dialog so the user sees what would be sent.
        m_sceneMain.receiveTex.mainTexture = m_captureCtrl.Tex2d;
        // Hides every part first so leftovers from earlier dialogs do not show, then lays out
        // send, decorate and cancel buttons at x = -200, 0 and 200.
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "發送本圖片")
            .PartsActive<  UIButtonCustom >( "DecideBtn",         true )
            .ChangePos<    UIButtonCustom >( "DecideBtn",         new Vector3( -200f, -72f, 0f ) )
            .PartsActive<  UIButtonCustom >( "DecorateBtn",       true )
            .ChangePos<    UIButtonCustom >( "DecorateBtn",       new Vector3(    0f, -72f, 0f ) )
            .PartsActive<  UIButtonCustom >( "CancelBtn",         true )
            .ChangePos<    UIButtonCustom >( "CancelBtn",         new Vector3(  200f, -72f, 0f ) )
            .Open(0f);

        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick,
                            new EventDelegate.Callback( OnClickDecideSendTex ) );
        // EventDelegate.Set replaces the existing listeners, so reopening this dialog does not
        // stack duplicate handlers.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecorateBtn").onClick,
                            new EventDelegate.Callback( OnClickDecorate ) );
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtn").onClick,
                            new EventDelegate.Callback( OnClickCancelSendTex ) );
    }
    //  Texturを描く為の、UIが出す。
    void OnClickDecorate() {
        //  このまま処理終了。
        //  UIだけ、閉じる。
        this.DialogBuilder()
            .SetCloseCallback( OnCloseToDecorateSetting )
            .Close();
    }
    /// <summary>
    /// The drawing UI is shown only after the dialog has finished closing.
    /// </summary>
    void OnCloseToDecorateSetting() {
        this.texDrawUIBase.SetActive( true );
    }
    /** TexDrawのListenerコール。1回から送信 */
    public void         OnClickReturnTexDrawUI() {
        // Hides the drawing UI and reopens the same three-button dialog, so the user can decorate
        // and then choose again.
        this.texDrawUIBase.SetActive( false );

        this.OnFinishedReadTex();
    }
    /** TexDrawのListenerコール。1回から送信 */
    void         OnFinishedTestCapture() {
        // Reopens the three-button dialog by the same path as OnClickReturnTexDrawUI, without
        // touching the drawing UI.
        this.OnFinishedReadTex();
    }


    //  Button Delegate.
    void OnClickCancelSendTex() {
        // Cancel leaves the transfer and loads the Home scene once the dialog is closed.
        this.DialogBuilder()
            .SetCloseCallback( OnCloseToReturnHome )
            .Close();
    }

    void OnClickDecideSendTex() {
        //  Close Dialog.
        this.DialogBuilder()
            .SetCloseCallback( OnCloseToCreateTexBuff )
            .Close();
    }

    /// <summary>
    /// The callback is swapped before the second coroutine starts, so its completion leads to
    /// StartClient instead of reopening the send dialog.
    /// </summary>
    void OnCloseToCreateTexBuff() {
        //  Tex2Buffer
        this.m_captureCtrl.Callback = OnFinishedCreateScreenCaptureTex;
        // The screen-capture coroutine runs after the dialog closes, so the dialog itself is not
        // on screen during capture.
        StartCoroutine( m_captureCtrl.CoroutineCreateScreenCaptureTex() );
    }

    void OnFinishedCreateScreenCaptureTex() {
        // The send path reaches the address prompt only after the capture step has finished.
        StartClient();
    }

    /// <summary>
    /// Address prompt: the panel is taller (300 instead of 240) to fit the input field, with one
    /// button centred at y = -124. It is also reopened after a bad address.
    /// </summary>
    void StartClient() {
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 300f ) )
            .PartsActive<            UIInput >( "InputLabel",          true )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "輸入接受方的的IP地址")
            .PartsActive<  UIButtonCustom >( "DecideBtn",         true )
            .ChangePos<    UIButtonCustom >( "DecideBtn",         new Vector3( 0f, -124f, 0f ) )
            .Open(0f);

        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick,
            new EventDelegate.Callback( this.OnClickDecideInputAddress ) );
    }

    
    /// <summary>
    /// Setting the close callback and closing in two statements has the same effect as chaining
    /// them.
    /// </summary>
    void OnClickDecideInputAddress() {
        //  Close Dialog.
        this.DialogBuilder()
            .SetCloseCallback( OnCloseToSettingClient );

        this.DialogBuilder()
            .Close();
    }

    void OnCloseToSettingClient() {
        // The input is read after Close; the dialog's UIInput still holds the typed text at that
        // point.
        string ipEdit = this.DialogBuilder().AccessComponent<UIInput>("InputLabel").value;
        //  Set IP
        if( !System.Net.IPAddress.TryParse( ipEdit, out m_ipAddress ) ) {
            //  Ask for the address again.
            StartClient();
            // An address that does not parse, such as empty text, reopens the prompt; this loops
            // until TryParse succeeds.
            return;
        }

        //  Log.
        Singleton<LogCatcher>.GetInstance().Log( "Client Connect To : " + m_ipAddress );

        //  Start Connect.    Update Running...
        AddTask( this.UpdateStartClient, this.InitStartClient, this.TermStartClient );
    }


    //      Connect.
    bool InitStartClient( System.Object value_ ) {
        // Connects to the typed address on TEST_PORT (50000), the same port the receiver listens
        // on.
        m_tcpMngr.StartClient( m_ipAddress, SocketTestBaseMain.TEST_PORT );

        return true;
    }

    bool UpdateStartClient( System.Object value_ ) {
        // Returns true immediately, so TermStartClient follows InitStartClient without waiting on
        // any TCPMngr state.
        return true;
    }

    bool TermStartClient( System.Object value_ ) {
        //  Connect Finished.
        this.DialogBuilder()
                .SetCloseCallback( OnCloseToConnectServer )
                .Close();

        // Closing the prompt here leads to the "connected" dialog through OnCloseToConnectServer.
        return true;
    }

    /// <summary>
    /// Shows a one-button dialog; its button leads to the send step.
    /// </summary>
    void OnCloseToConnectServer() {
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "已連線")
            .PartsActive<  UIButtonCustom >( "DecideBtn",         true )
            .ChangePos<    UIButtonCustom >( "DecideBtn",         new Vector3(  .0f, -72f, 0f ) )
            .Open(0f);

        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick,
            new EventDelegate.Callback( this.OnClickDecideConnectServer ) );
    }
    /// <summary>
    /// Closes the dialog; the send starts from OnCloseToDataSend once it is fully closed.
    /// </summary>
    void OnClickDecideConnectServer() {
        //  Close Dialog.
        this.DialogBuilder()
            .SetCloseCallback( OnCloseToDataSend );

        this.DialogBuilder()
            .Close();
    }
    /// <summary>
    /// Opens the "preparing" dialog before anything is sent, so UpdateWaitSendData has a
    /// MessageLabel to overwrite.
    /// </summary>
    void OnCloseToDataSend() {
        //  Dialog.
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "資料發送準備中")
            .Open(0f);

        //  sendData.
        AddTask( UpdateWaitSendData, null, null );
        // The polling task is registered before Send. The whole texture is sent as a single PNG
        // byte array.
        m_tcpMngr.Send( m_captureCtrl.Tex2d.EncodeToPNG() );
    }

    /// <summary>
    /// Polls every task update. Until the state is DataFinish it shows progress, for example
    /// current 4096 and max 65536 gives "資料發送中\n4096 / 65536".
    /// </summary>
    bool UpdateWaitSendData( System.Object value_ ) {
        //  Check send finish.
        if( m_tcpMngr.GetState() != TCPMngr.STATE.DataFinish ) {
            //  Send Progress.
            int current = 0,
                max     = 0;
            // The manager writes both values through ref parameters, so they start at 0.
            m_tcpMngr.GetSendProgress( ref current, ref max );

            //  Label.
            this.DialogBuilder().ChangeLabel( "MessageLabel", "資料發送中\n" + current + " / " + max ) ;

            // Returning false keeps the task alive for another update.
            return false;
        }
        //  Close Dialog.
        this.DialogBuilder()
            .SetCloseCallback( OnFinishedCloseDataSend )
            .Close();

        // Returning true ends the task once the dialog close has been started.
        return true;
    }
    /// <summary>
    /// Final dialog; its one button goes home via OnClickDecideSendFinish.
    /// </summary>
    void OnFinishedCloseDataSend() {
        //  Dialog.
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "資料發送結束")
            .PartsActive<  UIButtonCustom >( "DecideBtn",         true )
            .ChangePos<    UIButtonCustom >( "DecideBtn",         new Vector3(  .0f, -72f, 0f ) )
            .Open(0f);

        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick,
                            new EventDelegate.Callback( OnClickDecideSendFinish ) );
    }
    /// <summary>
    /// Closes the finished dialog and returns home through the same callback Cancel uses.
    /// </summary>
    void OnClickDecideSendFinish() {
        this.DialogBuilder()
            .SetCloseCallback( OnCloseToReturnHome )
            .Close();
    }
    /// <summary>
    /// Loading the Home scene by name ends this scene and its components.
    /// </summary>
    void OnCloseToReturnHome() {
        Application.LoadLevel( "Home" );
    }
}     //  class SocketClientMain
