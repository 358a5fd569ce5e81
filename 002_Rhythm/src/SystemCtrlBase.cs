/*
 * Shared base for controllers. Most of its state is static, so every instance, on whatever object
 * it sits, reads and writes the same scene main, update and request controllers, connecting layer,
 * guard mask and dialog builder. SceneCtrlBase sets these at startup, and TermUnionValue clears
 * most of them. The connecting layer and the guard mask are counted through lists of owners, so
 * each hides only when its last owner releases it. Screen fades drive the guard mask texture's
 * alpha from a TweenBase through an update task, and Coroutine runs iterator methods by name,
 * calling a callback when each one finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//====================================================================================
// Controller管理クラス
//====================================================================================
public class SystemCtrlBase : ComponentCtrl
{
    /// <summary>
    /// Fixed owner name for the guard mask entry used by fades, so a fade in can release the entry
    /// that a fade out added.
    /// </summary>
    private const string SYSTEM_KEY_FADE = "[System]Fade";
    private static object m_controller;
    private static Transform m_sceneMain;
    private static UpdateSystemCtrl m_updateCtrl;
    private static RequestSystemCtrl m_requestCtrl;
    private static Transform m_connectingLayer;
    /// <summary>
    /// Transforms currently asking for the connecting layer; duplicates are allowed, and each
    /// counts separately.
    /// </summary>
    private static List<Transform> m_connectingDispList = null;
    private static Transform m_guardMaskLayer;                          //< 全面を可うマスク用のレイヤー(タッチ防止用)
    private static DialogBuilder m_dialogBuilder;                       //< ダイアログのインスタンス
    private static UITexture m_guardMaskTex;                            // ガードマスクのテクスチャ
    /// <summary>
    /// Names currently asking for the guard mask; the layer hides when this list empties.
    /// </summary>
    private static List<string> m_guardMaskDispList = null;
    /// <summary>
    /// The mask alpha and color saved at registration, restored when a fade in ends.
    /// </summary>
    private static float m_guardMaskAlpha;
    private static Color m_guardMaskColor;

    private enum FADE
    {
        OUT = 0,
        IN
    }

    /// <summary>
    /// The fade fields are instance fields, unlike the statics above, so a fade's callback and
    /// tween belong to the controller that started it.
    /// </summary>
    private EventDelegate m_fadeCallback;   // フェードの終了コールバック

    private TweenBase m_fadeTween;          // フェードを処理するトゥイーン

    protected Transform SceneMain
    {
        get
        {
            return m_sceneMain;
        }
    }

    /// <summary>
    /// Runs still in progress; the list is set back to null when the last one ends.
    /// </summary>
    private List<CoroutineMngr> m_coroutineMngrList;

    //====================================================================================
    // Union Valueの初期化
    //====================================================================================
        public void TermUnionValue()
    {
        // Only the references listed here are reset; the dialog builder, the mask texture and its
        // saved alpha and color are left as they were.
        m_controller = null;
        m_sceneMain = null;
        m_updateCtrl = null;
        m_requestCtrl = null;
        m_connectingLayer = null;
        m_connectingDispList = null;
        m_guardMaskLayer = null;
        m_guardMaskDispList = null;
    }

//--------------------------------------------- Debug

    protected void Log( object log_ )
    {
        Singleton<AppLog>.GetInstance().Log( log_, AppLog.TYPE.INFO );
    }
    protected void LogWarning( object log_ )
    {
        Singleton<AppLog>.GetInstance().Log( log_, AppLog.TYPE.WARNING );
    }
    protected void LogError( object log_ )
    {
        Singleton<AppLog>.GetInstance().Log( log_, AppLog.TYPE.ERROR );
    }

//--------------------------------------------- システムコントローラ

    //====================================================================================
    // メインコントローラー情報登録
    //====================================================================================
    protected void SetController( object controller_ )
    {
        m_controller = controller_;
    }

    //====================================================================================
    // メインコントローラー
    //====================================================================================
    protected T Controller<T>() where T : MonoBehaviour
    {
        if ( m_controller == null )
        {
            return null;
        }

        // The stored object is cast to T, which throws InvalidCastException when it is not a T.
        return (T)m_controller;
    }


    //====================================================================================
    // シーンメインオブジェクト情報登録
    //====================================================================================
    protected T SceneMainComponent<T>() where T : MonoBehaviour
    {
        if ( m_sceneMain == null )
        {
            return null;
        }
        // GetComponent looks only at the scene main object itself, not at its children.
        return m_sceneMain.GetComponent<T>();
    }
    protected void SetSceneMain( Transform main_ )
    {
        // A null argument is ignored, so the earlier scene main stays.
        if ( main_ == null )
        {
            return;
        }

        m_sceneMain = main_;
    }

    //====================================================================================
    // 更新状況管理
    //====================================================================================
    protected void SetUpdateSystemCtrl( UpdateSystemCtrl ctrl_ )
    {
        m_updateCtrl = ctrl_;
    }
    protected void AddTask( UpdateSystemCtrl.TaskDelegate main_, object value_, UpdateSystemCtrl.TaskDelegate init_ = null, UpdateSystemCtrl.TaskDelegate term_ = null )
    {
        // Without a registered update controller the task is dropped, with only an error in the
        // log.
        if ( m_updateCtrl == null )
        {
            Debug.LogError("update system controller is null.");
            return;
        }
        
        m_updateCtrl.CreateTask( main_, value_, init_, term_ );
    }
    protected void AddTask( UpdateSystemCtrl.TaskDelegate main_, UpdateSystemCtrl.TaskDelegate init_ = null, UpdateSystemCtrl.TaskDelegate term_ = null )
    {
        if ( m_updateCtrl == null )
        {
            Debug.LogError("update system controller is null.");
            return;
        }
        
        m_updateCtrl.CreateTask( main_, null, init_, term_ );
    }


    //====================================================================================
    // システムコントローラー情報登録
    //------------------------------------------------------------------------------------
    // connectingLayer_ []通信中や、処理中を表示するためのレイヤー
    //====================================================================================
    protected void SetRequestSystemCtrl( RequestSystemCtrl ctrl_, Transform connectingLayer_ = null )
    {
        m_requestCtrl = ctrl_;
        // A null layer leaves any earlier layer in place; a new one is hidden at once, so it only
        // appears through DispConnectingLayer.
        if ( connectingLayer_ != null )
        {
            m_connectingLayer = connectingLayer_;
            m_connectingLayer.gameObject.SetActive( false );
        }
    }
    protected bool Request( EventDelegate.Callback request_, EventDelegate.Callback callback_ )
    {
        if ( m_requestCtrl == null )
        {
            return false;
        }

        return m_requestCtrl.Request( request_, callback_ );
    }
    protected void DispConnectingLayer( bool isDisp_ )
    {
        if ( m_connectingLayer == null ) 
        {
            return;
        }
        if ( m_connectingDispList == null )
        {
            m_connectingDispList = new List<Transform>();
        }

        // Example: A shows, then B shows, then A hides; the list still holds B, so the layer stays
        // up until B hides. Each show adds one entry, so a transform that shows twice must hide
        // twice.
        if( isDisp_ == true )
        {
            if ( m_connectingDispList.Count == 0 )
            {
                m_connectingLayer.gameObject.SetActive( true );
            }
            m_connectingDispList.Add( transform );
        }
        else
        {
            // Removing a transform that is not in the list changes nothing.
            m_connectingDispList.Remove( transform );
            if ( m_connectingDispList.Count == 0 )
            {
                m_connectingLayer.gameObject.SetActive( false );
            }
        }
    }

    //====================================================================================
    // 遅延が発生しても画面遷移防止用マスクを登録っ
    //====================================================================================
    protected void SetGuardMaskLayer( Transform guardMaskLayer_, UITexture guardMaskTex_ )
    {
        // The texture's current alpha and color are saved here, so a finished fade in can restore
        // them.
        if ( guardMaskLayer_ != null )
        {
            m_guardMaskLayer = guardMaskLayer_;
            m_guardMaskLayer.gameObject.SetActive( false );
            m_guardMaskTex = guardMaskTex_;
            m_guardMaskAlpha = m_guardMaskTex.alpha;
            m_guardMaskColor = m_guardMaskTex.color;
        }
    }
    protected void DispGuardMaskLayer( bool isDisp_, float alpha_ = 0.5f, string name_ = null )
    {
        if ( m_guardMaskLayer == null ) return;
        if ( m_guardMaskDispList == null )
        {
            m_guardMaskDispList = new List<string>();
        }

        if ( isDisp_ == true )
        {
            if ( m_guardMaskDispList.Count == 0 )
            {
                m_guardMaskLayer.gameObject.SetActive( true );
                // Alpha is applied only on the first show; later callers while the mask is up keep
                // whatever alpha is already set.
                m_guardMaskTex.alpha = alpha_;
            }
            // Entries default to this object's name, so two objects with the same name share one
            // count.
            if ( name_ == null )
            {
                m_guardMaskDispList.Add( transform.name );
                
            }
            else
            {
                m_guardMaskDispList.Add( name_ );
            }
            
            foreach( string _str in m_guardMaskDispList )
            {
                Debug.Log( "List Disp GuardMask : " + _str );
            }
        }
        else
        {
            foreach( string _str in m_guardMaskDispList )
            {
                Debug.Log( "List Hide GuardMask : " + _str );
            }
            
            if ( name_ == null )
            {
                m_guardMaskDispList.Remove( transform.name );
            }
            else
            {
                m_guardMaskDispList.Remove( name_ );
            }
            
            if ( m_guardMaskDispList.Count == 0 )
            {
                m_guardMaskLayer.gameObject.SetActive( false );
                // When the last entry goes, the layer hides and its texture takes the alpha_ given
                // to this hide call, 0.5 by default.
                m_guardMaskTex.alpha = alpha_;

                Debug.Log( "List GuardMask Clear. " );
            }
        }
    }

    //====================================================================================
    // スクリーンフェードされる
    //------------------------------------------------------------------------------------
    // （黒い幕が閉まる）
    //====================================================================================
    protected void BeginGuardFadeOut( float duration_, Color color_, EventDelegate.Callback callback_ = null )
    {
        if ( m_guardMaskLayer == null ) return;

        // A new tween component is added for each fade out, and the mask texture takes the fade
        // color before the mask is shown.
        m_fadeTween = gameObject.AddComponent<TweenBase>();

        if ( callback_ != null )
        {
            m_fadeCallback = new EventDelegate();
            m_fadeCallback.Set( callback_ );
        }

        // フェードテクスチャの色設定
        m_guardMaskTex.color = color_;
        // The mask is shown under the fade key at alpha 1/255, about 0.004, so the first frame is
        // nearly clear; if another owner already shows the mask, that alpha is not applied.
        DispGuardMaskLayer( true, 1.0f/255.0f, SYSTEM_KEY_FADE );

        m_fadeTween.duration = duration_;
        m_fadeTween.PlayForward();

        // FADE.OUT is the task value that UpdateGuardFade and TermGuardFade read to choose the
        // direction.
        AddTask( UpdateGuardFade, FADE.OUT, null, TermGuardFade );

        Debug.Log( "Begin Fade Out. Order By " + transform.name );
    }

    //====================================================================================
    // スクリーンが暗くなる
    //------------------------------------------------------------------------------------
    // （黒い幕が閉まってしまうのに支障が出る場合こちら使用）
    //====================================================================================
    protected void SetGuardFadeOut( Color color_ )
    {
        // Shows the mask at once, at full alpha under the fade key, for a later BeginGuardFadeIn
        // to fade away; the alpha is applied only when no other owner already shows the mask.
        m_guardMaskTex.color = color_;
        DispGuardMaskLayer( true, 1.0f, SYSTEM_KEY_FADE );
    }

    //====================================================================================
    // スクリーンフェードが解消
    //====================================================================================
    protected void BeginGuardFadeIn( float duration_, Color color_, EventDelegate.Callback callback_ = null )
    {
        if ( m_guardMaskLayer == null ) return;

        // Any tween left from a fade out is removed first, so the update step reads only the new
        // tween's factor.
        if ( m_fadeTween != null ) Destroy( m_fadeTween );
        m_fadeTween = gameObject.AddComponent<TweenBase>();

        if ( callback_ != null )
        {
            m_fadeCallback = new EventDelegate();
            m_fadeCallback.Set( callback_ );
        }

        // A fade in does not change the mask color, so the mask keeps the color set by the fade
        // out before it.
        m_fadeTween.duration = duration_;
        m_fadeTween.PlayForward();

        AddTask( UpdateGuardFade, FADE.IN, null, TermGuardFade );

        Debug.Log( "Begin Fade In. Order By " + transform.name );
    }

    //====================================================================================
    // フェードの更新
    //====================================================================================
    private bool UpdateGuardFade( object value_ )
    {
        FADE _state = (FADE)value_;
        // A missing tween ends the step at once.
        if ( m_fadeTween == null ) return true;
        if ( _state == FADE.OUT )
        {
            // Example: at tweenFactor 0.25 a fade out sets alpha 0.25, while a fade in sets 0.75;
            // either one ends once the factor reaches 1.
            m_guardMaskTex.alpha = m_fadeTween.tweenFactor;
            
            if ( m_fadeTween.tweenFactor >= 1.0f )
            {
                return true;
            }
        }
        else
        {
            m_guardMaskTex.alpha = 1.0f - m_fadeTween.tweenFactor;

            if ( m_fadeTween.tweenFactor >= 1.0f )
            {
                return true;
            }
        }

        return false;
    }

    //====================================================================================
    // フェードの終了
    //====================================================================================
    private bool TermGuardFade( object value_ )
    {
        FADE _state = (FADE)value_;
        if ( m_fadeTween != null ) Destroy( m_fadeTween );
        m_fadeTween = null;

        // Only a fade in releases the mask, restoring the saved alpha and color; after a fade out
        // the mask stays shown and covers the screen.
        if ( _state == FADE.IN )
        {
            DispGuardMaskLayer( false, m_guardMaskAlpha, SYSTEM_KEY_FADE );
            m_guardMaskTex.color = m_guardMaskColor;
        }

        // The callback runs once and is then cleared, so a later fade without a callback does not
        // repeat it.
        if ( m_fadeCallback != null )
        {
            m_fadeCallback.Execute();
            m_fadeCallback = null;
        }

        return true;
    }

//--------------------------------------------- 共通クラス

    //====================================================================================
    // ダイアログビルダー
    //------------------------------------------------------------------------------------
    // dialogBuilder_ []ダイアログビルダーの情報を持っているオブジェクトからdialogBuilder_
    //                  を受け取って登録。
    //====================================================================================
    protected void SetDialogBuilder( DialogBuilder dialogBuilder_ )
    {
        // A null value clears the shared builder; a non-null one has Setting called on every
        // registration.
        m_dialogBuilder = dialogBuilder_;
        if ( m_dialogBuilder == null )
        {
            return;
        }
        
        m_dialogBuilder.Setting();
    }
    protected DialogBuilder DialogBuilder()
    {
        return m_dialogBuilder;
    }

    //====================================================================================
    // システムコントローラを持ったオブジェクトを子オブジェクトに割り当てる。
    //------------------------------------------------------------------------------------
    //　戻り値  []SystemCtrlObject
    //====================================================================================
    protected SystemCtrlObject InstantiateSystemCtrlObject( GameObject obj_, Transform parent_, bool isSetActive_ = true, string name_ = null, int idx_ = 0 )
    {
        // The copy is placed under parent_ with local position zero and scale one, and its active
        // state is set before SystemCtrlObject is added and initialized; without name_ it is named
        // from the source and idx_, so a source named Item with idx_ 3 becomes Item_3.
        GameObject _obj = (GameObject)Instantiate( obj_ );
        _obj.transform.parent = parent_;
        _obj.transform.localPosition = Vector3.zero;
        _obj.transform.localScale = Vector3.one;
        if ( name_ == null )
        {
            _obj.name = obj_.transform.name + "_" + idx_;
        }
        else
        {
            _obj.name = name_;
        }
        _obj.SetActive( isSetActive_ );
        
        SystemCtrlObject _ctrl_obj = _obj.AddComponent<SystemCtrlObject>();
        _ctrl_obj.Init();

        return _ctrl_obj;
    }

    //====================================================================================
    // コルーチンを動作させる（管理を行う）
    //====================================================================================
    protected void Coroutine( CoroutineMngr.CoroutineMngrWork tgt_, EventDelegate.Callback cb_ = null, object value_ = null )
    {
        if ( m_coroutineMngrList == null ) {
            m_coroutineMngrList = new List<CoroutineMngr>();
        }

        // tgt_ must be an instance method of a SystemCtrlBase, since its target is cast to one;
        // that object's GameObject is stored, but the run itself starts on this component.
        CoroutineMngr _mngr = new CoroutineMngr( ((SystemCtrlBase)tgt_.Target).gameObject, tgt_, value_, cb_ );
        m_coroutineMngrList.Add( _mngr );
        // Started by name, so the managing routine can take the CoroutineMngr as its single
        // argument.
        StartCoroutine( "BaseCoroutine", _mngr );
    }

    // ここから下は管理用
    IEnumerator BaseCoroutine( object value_ )
    {
        CoroutineMngr _mngr = (CoroutineMngr)value_;
        if ( _mngr.m_value != null ) {
            // The target is started by method name on this component, so the iterator must be a
            // method of this component's class; the named form passes one argument, and a null
            // value is replaced by 0.0f.
            yield return StartCoroutine( _mngr.m_method.Method.Name, _mngr.m_value );
        } else {
            yield return StartCoroutine( _mngr.m_method.Method.Name, 0.0f );
        }
        
        // The callback runs only after the target iterator has finished.
        if ( _mngr.m_callback != null ) {
            _mngr.m_callback();
        }

        m_coroutineMngrList.Remove( _mngr );
        // The list goes back to null once it is empty, and Coroutine creates it again on the next
        // call.
        if ( m_coroutineMngrList.Count <= 0 ) {
            m_coroutineMngrList = null;
        }
    }
}
