/*
 * Queues comment strings and plays them one at a time while the theater is in MAIN mode. Update
 * first slides the bar in through m_tweenPos, then clones commentDispBase for the oldest queued
 * text. The tween and animation callbacks clear m_isWait so the next comment can start, and the
 * bar slides out once the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コメント流すクラス
/// </summary>
public class CommentLogCtrl : MonoBehaviour
{
    public GameObject commentDispBase = null;
    public Transform footer = null;
    
    /// <summary>
    /// 流すコメントリスト
    /// </summary>
    List<string> m_commentList = new List<string>();

    /// <summary>
    /// コメントアニメーション処理完了かフラグ
    /// </summary>
    bool m_isWait = false;

    GameObject m_currentObj = null;
    /// <summary>
    /// Whether the bar is currently at its display position.
    /// </summary>
    bool m_isDisp = false;
    TweenPosition m_tweenPos = null;

    void Awake()
    {
    }
    
    /// <summary>
    /// コメントを追加
    /// </summary>
    /// <param name="comment_">文字列</param>
    public void AddComment( string comment_ )
    {
        if( gameObject.activeSelf == false )
        {
            // Comments sent while this object is inactive are dropped, not queued.
            return;
        }
        m_commentList.Add( comment_ );
    }
    
    /// <summary>
    /// コメント演出完了時の終了コールバック
    /// </summary>
    public void OnFinishedCommentDisp()
    {
        Destroy( m_currentObj );

        //  まだ次のコメント残ってたら事前準備だけしておく
        if( m_commentList.Count > 0 )
        {
            // Clearing the wait lets the next Update spawn the next comment, since the bar is
            // still in place.
            m_isWait = false;
        }
        else
        {
            //  なかったら退場させます.
            m_tweenPos.PlayReverse();
        }
    }
    /// <summary>
    /// 移動演出完了時の終了コールバック
    /// </summary>
    public void OnFinishedDisp()
    {
        // Runs at the end of both the slide-in and the slide-out, so toggling tracks which end was
        // reached.
        m_isDisp = !m_isDisp;

        //  途中でコメントなくなった場合はループを抜ける
        if( m_commentList.Count == 0 )
        {
            m_isWait = false;
        }
    }

    private void Update()
    {
        if ( Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode != TheatreController.THEATER_MODE.MAIN )
        {
            return;
        }

        if( ( m_commentList.Count <= 0 )
            || m_isWait )
        {
            return;
        }
        
        // コメント表示位置についてない場合は、先に持って行く
        if( !m_isDisp )
        {
            if( !m_tweenPos.enabled )
            {
                // Started only when not already running, so repeated frames don't restart the
                // slide-in.
                m_tweenPos.PlayForward();
            }
            return;
        }
        // コメント演出生成
        GameObject commentObj = (GameObject)Object.Instantiate( commentDispBase );
        // The clone takes the template's parent and position, so every comment starts from the
        // same spot.
        commentObj.transform.parent = commentDispBase.transform.parent;
        commentObj.transform.localScale = Vector3.one;
        commentObj.transform.localPosition = commentDispBase.transform.localPosition;
        
        // テキストを流す
        UILabel text = commentObj.transform.GetSafeComponent<UILabel>();
        text.text = m_commentList[ 0 ];

        // 使ったので削除
        m_commentList.RemoveAt( 0 );

        //  生成したコメント表示オブジェクトと、次はコメント表示待ちだと識別するフラグ
        m_currentObj = commentObj;
        commentObj.SetActive( true );
        // Blocks spawning until OnFinishedCommentDisp fires for this clone.
        m_isWait = true;
    }
}
