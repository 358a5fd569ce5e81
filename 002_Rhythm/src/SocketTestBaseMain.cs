/*
 * Runs the scene's opening menu. It starts with a dialog that has only the receive and send
 * choices visible. Choosing one closes the dialog and enables either SocketServerMain or
 * SocketClientMain, whose OnEnable then runs that side's whole flow. It also holds TEST_PORT,
 * which both sides use.
 */
using System;
using UnityEngine;


//	Test Target.
//	なんと言うか、前回のと見分け付けるために同じ物を作るのが問題だと思う。
public class SocketTestBaseMain : SystemCtrlBase
{
    //  テストポート
    public const int TEST_PORT = 50000;

    //  Member.
    public UITexture    receiveTex;
    /// <summary>
    /// The receiving-side component on this same transform.
    /// </summary>
    SocketServerMain    m_serverMain = null;
    /// <summary>
    /// The sending-side component on this same transform.
    /// </summary>
    SocketClientMain    m_clientMain = null;


    //***============================================================================================
    //  General function.
    //***===========================
    //  SystemCtrlBase method.
    //	起動
	void Awake()
	{
        // Both components are looked up once in Awake so the button handlers only have to toggle
        // them.
        this.m_serverMain = this.transform.GetSafeComponent<SocketServerMain>();
        this.m_clientMain = this.transform.GetSafeComponent<SocketClientMain>();

        // Activates every part, then hides the five used by later steps, which leaves ReceiveBtn
        // and SendBtn visible.
        this.DialogBuilder()
            .PartsAllActive( true )
            .PartsActive<            UILabel >( "MessageLabel",        false )
            .PartsActive<            UIInput >( "InputLabel",          false )
            .PartsActive<  UIButtonCustom >( "DecideBtn",         false )
            .PartsActive<  UIButtonCustom >( "CancelBtn",         false )
            .PartsActive<  UIButtonCustom >( "DecorateBtn",       false )
            .Open(0f);

        //  Button Delegate.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("ReceiveBtn").onClick,
                            new EventDelegate.Callback( this.OnClickDlgBtnReceive ) );
        // Send and receive each close the dialog before enabling their side, so the chosen flow
        // starts with a closed dialog.
        EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("SendBtn").onClick,
                            new EventDelegate.Callback( this.OnClickDlgBtnSend ) );
	}

    void OnClickDlgBtnReceive() {
        this.DialogBuilder()
            .SetCloseCallback( this.OnCloseToSettingServer )
            .Close();
    }

    /// <summary>
    /// Setting enabled to true runs the server's OnEnable only if the component was disabled; if it
    /// is already enabled nothing restarts.
    /// </summary>
    void OnCloseToSettingServer() {
        this.m_serverMain.enabled = true;
    }

    void OnClickDlgBtnSend() {
        this.DialogBuilder()
            .SetCloseCallback( this.OnCloseToSettingClient )
            .Close();
    }

    /// <summary>
    /// Same as for the server: enabling starts the client flow through its OnEnable.
    /// </summary>
    void OnCloseToSettingClient() {
        this.m_clientMain.enabled = true;
    }
}     //  class SocketTestBaseMain
