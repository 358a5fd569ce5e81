/*
 * Runs the receiving side of the image transfer. On enable it shows this device's IP address,
 * starts a TCP server, and runs two tasks in sequence. The first waits for data to start arriving
 * and the second waits for it to finish, each changing the dialog when it ends. After confirmation
 * the received bytes are decoded into a texture and shown. A tap then offers to save it through a
 * Capture before returning to the Home scene.
 */
using System;
using UnityEngine;
using static YmCmnLib;
using static YmGameLib;

public class SocketServerMain : SystemCtrlBase
{
    //  Member.
    public GameObject   m_tapCollider;

    /// <summary>
    /// The scene's SocketTestBaseMain; the decoded texture is put on its receiveTex.
    /// </summary>
    SocketTestBaseMain          m_sceneMain     = null;
    /// <summary>
    /// Created on each enable. It holds the listening socket, the connection state both tasks poll,
    /// and the received bytes.
    /// </summary>
    TCPMngr                     m_tcpMngr       = null;
    /// <summary>
    /// Only used to show the local address in the waiting dialog.
    /// </summary>
    System.Net.IPAddress        m_ipAddress     = null;

    /// <summary>
    /// Created only when the user chooses to save; it writes out m_receiveTex.
    /// </summary>
    Capture                     m_captureCtrl   = null;         //  今回はバッファに入っているのを書き出すだけだけど。
    /// <summary>
    /// Built from the received bytes in OnFinishedDecideReceiveData and reused as the Capture's
    /// Tex2d when saving.
    /// </summary>
    Texture2D                   m_receiveTex    = null;         //  とってきたのを書き出すだけ。


    //***============================================================================================
    //  General function.
    //***===========================
    //  SystemCtrlBase method.
    //	起動
	void OnEnable()
	{
        // The same manager fetch as on the client side.
        m_sceneMain = this.SceneMainComponent<SocketTestBaseMain>();
        // A fresh manager each time the component is enabled.
        m_tcpMngr = new TCPMngr();

        //  Server Setting
        SettingServer();
	}

    /// <summary>
    /// Starts the waiting task; the receive task is added only after this one's term step closes
    /// the dialog.
    /// </summary>
    void SettingServer() {
        // Init runs first, then Update is polled, then Term runs after Update returns true.
        AddTask( UpdateStartServer, InitStartServer, TermStartServer );
    }

    /// <summary>
    /// Shows the waiting dialog and starts listening. IPAddress.Parse throws a FormatException if
    /// the platform string is not a valid address.
    /// </summary>
    bool InitStartServer( System.Object value_ ) {
        //  IP.
        m_ipAddress = System.Net.IPAddress.Parse( Network.player.ipAddress );

        //  Dialog
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   m_ipAddress + "\n正在等待連線")
            .Open(0f);

        //  start TCP.
        m_tcpMngr.StartServer( SocketTestBaseMain.TEST_PORT, 1 );

        // One-shot init; waiting happens in UpdateStartServer.
        return true;
    }
    /// <summary>
    /// Waits until the state reaches DataReceive, meaning the sender's data has started to arrive (or
    /// DataFinish, when all of it came between two frames).
    /// </summary>
    bool UpdateStartServer( System.Object value_ ) {
        //  待機中
        if( m_tcpMngr.GetState() != TCPMngr.STATE.DataReceive && m_tcpMngr.GetState() != TCPMngr.STATE.DataFinish ) {
            // Returning false keeps the task waiting for another update.
            return false;
        }
        // Either DataReceive or DataFinish ends the wait.
        return true;
    }
    /// <summary>
    /// Closes the waiting dialog; the receive task is queued from its close callback.
    /// </summary>
    bool TermStartServer( System.Object value_ ) {
        //  dialog.
        this.DialogBuilder()
            .SetCloseCallback( this.OnCloseToConnect )
            .Close();
        // The receive task starts only after this close completes.
        return true;
    }


    //      Connect.
    void OnCloseToConnect() {
        // Second task in the chain: shows "receiving" and then waits for DataFinish.
        AddTask( UpdateConnect, InitConnect, TermConnect );
    }

    /// <summary>
    /// Rebuilds the dialog from scratch with only the base sprite and message label.
    /// </summary>
    bool InitConnect( System.Object value_ ) {
        //  dialog.
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "資料接收中" )
            .Open(0f);
        // Init only builds the dialog.
        return true;
    }

    /// <summary>
    /// Polled until the whole payload is in.
    /// </summary>
    bool UpdateConnect( System.Object value_ ) {
        //  Update.
        if( m_tcpMngr.GetState() != TCPMngr.STATE.DataFinish ) {
            // Still receiving, so the task keeps running.
            return false;
        }
        // DataFinish reached; TermConnect runs next.
        return true;
    }

    /// <summary>
    /// Closes the "receiving" dialog; the finished dialog opens from its callback.
    /// </summary>
    bool TermConnect( System.Object value_ ) {
        //  dialog.
        this.DialogBuilder()
            .SetCloseCallback( this.OnFinishedCloseReceiveData )
            .Close();
        // Ends the task.
        return true;
    }
    /// <summary>
    /// Asks the user to confirm before the image is decoded and shown.
    /// </summary>
    void OnFinishedCloseReceiveData() {
        //  Dialog.
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "資料接收結束")
            .PartsActive<  UIButtonCustom >( "DecideBtn",         true )
            .ChangePos<    UIButtonCustom >( "DecideBtn",         new Vector3(  .0f, -72f, 0f ) )
            .Open(0f);


        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick,
                            new EventDelegate.Callback( this.OnClickDecideReceiveData ) );
    }
    /// <summary>
    /// Closes the dialog; decoding happens in its close callback.
    /// </summary>
    void OnClickDecideReceiveData() {
        this.DialogBuilder()
            .SetCloseCallback( OnFinishedDecideReceiveData )
            .Close();
    }
    /// <summary>
    /// Decodes and shows the received image, then arms the tap collider.
    /// </summary>
    void OnFinishedDecideReceiveData() {
        // The width and height here are provisional: LoadImage resizes the texture to the PNG's
        // own size.
        m_receiveTex = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
        // Decodes the full byte stream held by the manager, which the sender filled with PNG data.
        m_receiveTex.LoadImage( m_tcpMngr.GetReceiveStream() );
        // Uploads the decoded pixels to the GPU.
        m_receiveTex.Apply();

        // Shows the decoded image on the scene's UITexture.
        m_sceneMain.receiveTex.mainTexture = m_receiveTex;

        //  タップのバウンスを有効にする。
        m_tapCollider.SetActive( true );
    }

    /// <summary>
    /// Public so the tap collider can call it. It disables the collider first so repeated taps
    /// cannot reopen the save dialog.
    /// </summary>
    public void OnTapCollider() {
        m_tapCollider.SetActive( false );

        //  そのままサーバー終了。セーブ！
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "要儲存接收的圖片嗎？")
            .PartsActive<  UIButtonCustom >( "DecideBtn",         true )
            .ChangePos<    UIButtonCustom >( "DecideBtn",         new Vector3( -200f, -72f, 0f ) )
            .PartsActive<  UIButtonCustom >( "CancelBtn",         true )
            .ChangePos<    UIButtonCustom >( "CancelBtn",         new Vector3(  200f, -72f, 0f ) )
            .Open(0f);

        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick,
            new EventDelegate.Callback( this.OnClickDecideSaveTex ) );
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtn").onClick,
            new EventDelegate.Callback( this.OnClickCancelSaveTex ) );
    }
    /// <summary>
    /// Save chosen: the actual write starts after the dialog closes.
    /// </summary>
    void OnClickDecideSaveTex() {
        this.DialogBuilder()
            .SetCloseCallback( OnFinishedDecideSaveTex )
            .Close();
    }
    /// <summary>
    /// A new Capture on each save, set up with the same Name as the sender's read.
    /// </summary>
    void OnFinishedDecideSaveTex() {
        m_captureCtrl = new Capture();
        m_captureCtrl.Name      = "ARSO.ari";
        // Hands the decoded texture to the Capture, so it writes exactly what is on screen.
        m_captureCtrl.Tex2d     = m_receiveTex;
        // The callback is set before the coroutine starts, because completion is reported only
        // through it.
        m_captureCtrl.Callback  = OnFinishedSaveTex;

        // The save coroutine runs independently; OnFinishedSaveTex shows the result.
        StartCoroutine( m_captureCtrl.CoroutineSaveTex( true ) );
    }
    /// <summary>
    /// Confirmation dialog; its button goes home.
    /// </summary>
    void OnFinishedSaveTex() {
        //  Dialog.
        this.DialogBuilder()
            .PartsAllActive( false )
            //  context
            .PartsActive<            UISprite >( "DialogBaseSpr",      true )
            .ChangeSpriteSize       ( "DialogBaseSpr",  new Vector2( 680f, 240f ) )
            .PartsActive<            UILabel >( "MessageLabel",        true )
            .ChangeLabel            ( "MessageLabel",   "圖片已儲存")
            .PartsActive<  UIButtonCustom >( "DecideBtn",         true )
            .ChangePos<    UIButtonCustom >( "DecideBtn",         new Vector3(  .0f, -72f, 0f ) )
            .Open(0f);

        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick,
                            new EventDelegate.Callback( this.OnClickDecideFinishSaveTex ) );
    }
    /// <summary>
    /// Closes the dialog, then loads Home.
    /// </summary>
    void OnClickDecideFinishSaveTex() {
        this.DialogBuilder()
            .SetCloseCallback( this.OnCloseToReturnHome )
            .Close();
    }

    /// <summary>
    /// Declining to save goes straight home; the received image is not written.
    /// </summary>
    void OnClickCancelSaveTex() {
        this.DialogBuilder()
            .SetCloseCallback( this.OnCloseToReturnHome )
            .Close();
    }
    /// <summary>
    /// Loading Home by name ends the scene.
    /// </summary>
    void OnCloseToReturnHome() {
        Application.LoadLevel( "Home" );
    }
}     //  class SocketServerMain
