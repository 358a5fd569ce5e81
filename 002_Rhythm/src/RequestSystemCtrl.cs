/*
 * Turns a request method and a callback into one update task. The init step shows the connecting
 * layer and guard mask and runs the request; the main step waits until the RequestManager no
 * longer reports a request in flight; the term step hides both layers and runs the callback.
 * Pending orders live in a Hashtable keyed by the request method's name, and each step finds its
 * order through that name, which is passed as the task value.
 */
using UnityEngine;
using System.Collections;

//====================================================================================
// 通信を行うためのシステムコントローラ
// 通信を行う場合は、このコントローラにオーダーを投げる手順。
//------------------------------------------------------------------------------------
// 呼び出し側
// 　-> Request( ここで問い合わせの為のメソッド、callbackを指定してください。 )
// ここで通信が空いている場合、通信を行う。
// 　-> SendRequest( ここで呼ばれたメソッドが通信を開始する。 )
// 通信処理が開始された瞬間にcallback指定したメソッドが呼ばれる。
// 　-> Callback( Request()で指定したメソッドが呼ばれる。 )
//====================================================================================
public class RequestSystemCtrl : SystemCtrlBase
{

    //====================================================================================
    // 通信の登録し、callback_が呼び出されるタイミングに通信を行える。
    //------------------------------------------------------------------------------------
    // Request_ []通信を行うメソッド
    // cb_      []通信が行われた時に呼ばれるコールバックメソッド
    //====================================================================================
    private Hashtable m_requestOrderHash;
    public bool Request( EventDelegate.Callback request_, EventDelegate.Callback cb_ )
    {
        if ( m_requestOrderHash == null )
        {
            m_requestOrderHash = new Hashtable();
        }

        // Orders are keyed by the method name alone, so a second Request with the same method name
        // while the first is still pending returns false and queues nothing, even with a different
        // target or callback.
        if ( m_requestOrderHash.ContainsKey( request_.Method.Name ) == true )
        {
            return false;
        }

        REQUEST_ORDER _order = new REQUEST_ORDER( request_, cb_ );
        m_requestOrderHash.Add( _order.m_requestName, _order );

        // The order's name is the task value, which every step casts back to string to find its
        // order.
        AddTask( RequestWaitWork, _order.m_requestName, RequestWork, CallBackWork );
        return true;
    }

    //====================================================================================
    // 通信開始
    //====================================================================================
    private bool RequestWork( object value_ )
    {
        string requestName_ = (string)value_;
        REQUEST_ORDER _order = (REQUEST_ORDER)m_requestOrderHash[requestName_];

        // Both layers register this component's own transform or name as an owner, so they stay up
        // while any other owner also shows them.
        DispConnectingLayer( true );

        // 通信実行
        DispGuardMaskLayer( true, 0.5f );
        // Execute calls the request method that REQUEST_ORDER rebuilt from its target and name.
        _order.m_requestEvent.Execute();

        return true;
    }

    //====================================================================================
    // 通信中かどうかチェック
    //====================================================================================
    private bool RequestWaitWork( object value_ )
    {
        // While a request is reported in flight the step returns false; it returns true only once
        // none is.
        if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) == true )
        {
            return false;
        }

        return true;
    }

    //====================================================================================
    // コールバック処理
    //====================================================================================
    private bool CallBackWork( object value_ )
    {
        string requestName_ = (string)value_;
        REQUEST_ORDER _order = (REQUEST_ORDER)m_requestOrderHash[requestName_];

        DispConnectingLayer( false );
        DispGuardMaskLayer( false, 0.5f );

        // The callback runs before the order is removed, so a callback that calls Request again
        // with the same method name gets false.
        _order.m_callbackEvent.Execute();
        m_requestOrderHash.Remove( requestName_ );
        return true;
    }

    /// <summary>
    /// Stores both delegates as EventDelegates rebuilt from target and method name; each target
    /// must be a MonoBehaviour, since the casts throw for any other object type.
    /// </summary>
    private class REQUEST_ORDER
    {
        public string m_requestName;
        public EventDelegate m_requestEvent;
        public EventDelegate m_callbackEvent;

        public REQUEST_ORDER( EventDelegate.Callback request_, EventDelegate.Callback cb_ )
        {
            m_requestName = request_.Method.Name;
            m_requestEvent = new EventDelegate();
            m_requestEvent.Set( (MonoBehaviour)request_.Target, request_.Method.Name );

            m_callbackEvent = new EventDelegate();
            m_callbackEvent.Set( (MonoBehaviour)cb_.Target, cb_.Method.Name );
        }
    }
}
