/*
 * Slides the theatre screen's header parts and footer in and out with NGUI TweenPosition
 * components. Awake caches each tween together with its authored from and to positions. Showing a
 * part plays its tween in the authored direction, and hiding swaps from and to so the same tween
 * plays back. A tween is restarted only when it is idle and its object has not yet passed the
 * target on the moving axis, so repeated calls do nothing. DispHeader and DispUI group the
 * per-part calls, and the two button callbacks hand screen changes to the TheatreController
 * fetched in Awake.
 */
using UnityEngine;

public class TheatreUIBaseMain : SystemCtrlBase
{
    /// <summary>
    /// Fetched once in Awake and used only by the button callbacks.
    /// </summary>
    private TheatreController m_controller;

    // ヘッダー
    private TweenPosition m_dispReturn;
    /// <summary>
    /// The authored endpoints are kept here because the Disp methods overwrite from and to on the
    /// component. Showing always plays m_from* to m_to*, and hiding plays the reverse.
    /// </summary>
    private Vector3 m_fromReturn;
    private Vector3 m_toReturn;

    private TweenPosition m_dispTitle;
    private Vector3 m_fromTitle;
    private Vector3 m_toTitle;

    private TweenPosition m_dispEp;
    private Vector3 m_fromEp;
    private Vector3 m_toEp;

    // フッター
    private TweenPosition m_dispFooter;
    private Vector3 m_fromFooter;
    private Vector3 m_toFooter;

    // 観劇メニューのボタン
    private TweenPosition m_dispLook;
    private Vector3 m_fromLook;
    private Vector3 m_toLook;



    void Awake()
    {
        // コントローラ取得
        m_controller = this.Controller<TheatreController>();

        // 戻るボタン
        m_dispReturn = transform.SafeFind("HeaderBase/BtnReturn").GetSafeComponent<TweenPosition>();
        // The tween's inspector values are read here, before any Disp call has changed them.
        m_fromReturn = m_dispReturn.from;
        m_toReturn = m_dispReturn.to;

        // タイトル
        m_dispTitle= transform.SafeFind("HeaderBase/TitleFrameBase").GetSafeComponent<TweenPosition>();
        m_fromTitle = m_dispTitle.from;
        m_toTitle = m_dispTitle.to;

        m_dispEp = transform.SafeFind("HeaderBase/EpBase").GetSafeComponent<TweenPosition>();
        m_fromEp = m_dispEp.from;
        m_toEp = m_dispEp.to;
        // 観劇ボタン
        m_dispLook = transform.SafeFind("HeaderBase/BtnLook").GetSafeComponent<TweenPosition>();
        m_fromLook = m_dispLook.from;
        m_toLook = m_dispLook.to;

        // フッターのボタンのディスプレイ制御
        m_dispFooter = transform.SafeFind("FooterBase").GetSafeComponent<TweenPosition>();
        m_fromFooter = m_dispFooter.from;
        m_toFooter = m_dispFooter.to;
    }




#region Button Callback
    // [戻る]ボタンを押した時のコールバック
    public void OnClickReturn()
    {
        m_controller.FadeToHome();
    }
    // [編集]ボタンを押した時に呼ばれるコールバック
    public void OnClickBackstage()
    {
        m_controller.FadeToBackstage();
    }

#endregion

#region Display Control

    /// <summary>
    /// Controls the return button together with the title frame. Both move toward larger x when
    /// shown.
    /// </summary>
    public void DispTitle(bool isDisp_)
    {
        if (isDisp_) {
            m_dispReturn.from = m_fromReturn;
            m_dispReturn.to = m_toReturn;

            // The tween plays only if it is idle and the button is still left of the target. For
            // example, with to.x 0 and the button at -200 it plays, but at 0 it does not.
            // ResetToBeginning makes the motion start from the restored from position.
            if (m_dispReturn.transform.localPosition.x < m_dispReturn.to.x && !m_dispReturn.enabled) {
                m_dispReturn.ResetToBeginning();
                m_dispReturn.PlayForward();
            }

            m_dispTitle.from = m_fromTitle;
            m_dispTitle.to = m_toTitle;

            if (m_dispTitle.transform.localPosition.x < m_dispTitle.to.x && !m_dispTitle.enabled )
            {
                m_dispTitle.ResetToBeginning();
                m_dispTitle.PlayForward();
            }

        } else {
            // Hiding swaps the endpoints so the tween runs from the shown position back to the
            // authored start. The test is mirrored, so the tween plays only while x is still
            // greater than the new target.
            m_dispReturn.from = m_toReturn;
            m_dispReturn.to = m_fromReturn;

            if (m_dispReturn.transform.localPosition.x > m_dispReturn.to.x && !m_dispReturn.enabled) {
                m_dispReturn.ResetToBeginning();
                m_dispReturn.PlayForward();
            }

            m_dispTitle.from = m_toTitle;
            m_dispTitle.to = m_fromTitle;
            if (m_dispTitle.transform.localPosition.x > m_dispTitle.to.x && !m_dispTitle.enabled)
            {
                m_dispTitle.ResetToBeginning();
                m_dispTitle.PlayForward();
            }
        }
    }
    /// <summary>
    /// Unlike the title, the episode part's shown side has the smaller x, so showing plays only
    /// while x is still greater than to.x.
    /// </summary>
    public void DispEp(bool isDisp_)
    {
        if (isDisp_) {
            m_dispEp.from = m_fromEp;
            m_dispEp.to = m_toEp;
            if (m_dispEp.transform.localPosition.x > m_dispEp.to.x && !m_dispEp.enabled)
            {
                m_dispEp.ResetToBeginning();
                m_dispEp.PlayForward();
            }
        } else {
            m_dispEp.from = m_toEp;
            m_dispEp.to = m_fromEp;
            if (m_dispEp.transform.localPosition.x < m_dispEp.to.x && !m_dispEp.enabled)
            {
                m_dispEp.ResetToBeginning();
                m_dispEp.PlayForward();
            }
        }
    }
    /// <summary>
    /// Uses the same direction test as DispEp: showing moves toward smaller x.
    /// </summary>
    public void DispLook(bool isDisp_)
    {
        if (isDisp_)
        {
            m_dispLook.from = m_fromLook;
            m_dispLook.to = m_toLook;
            if (m_dispLook.transform.localPosition.x > m_dispLook.to.x && !m_dispLook.enabled)
            {
                m_dispLook.ResetToBeginning();
                m_dispLook.PlayForward();
            }
        }
        else
        {
            m_dispLook.from = m_toLook;
            m_dispLook.to = m_fromLook;
            if (m_dispLook.transform.localPosition.x < m_dispLook.to.x && !m_dispLook.enabled)
            {
                m_dispLook.ResetToBeginning();
                m_dispLook.PlayForward();
            }
        }
    }
	/// <summary>
	/// ヘッダーの表示切替え
	/// </summary>
	/// <param name="isDisp_">ON/OFF.</param>
	public void DispHeader(bool isDisp_)
    {
        // Covers every header part, including the return button through DispTitle, but not the
        // footer.
        DispTitle(isDisp_);
        DispEp(isDisp_);
        DispLook(isDisp_);
    }

    /// <summary>
    /// フッターのON/OFF制御.
    /// </summary>
    /// <param name="isDisp_">ON/OFF.</param>
    public void DispFooter(bool isDisp_)
    {
        // The footer moves on y. Showing plays only while it is still below the target, and hiding
        // only while it is above the restored start.
        if (isDisp_) {
            m_dispFooter.from = m_fromFooter;
            m_dispFooter.to = m_toFooter;
            if (m_dispFooter.transform.localPosition.y < m_dispFooter.to.y && !m_dispFooter.enabled)
            {
                m_dispFooter.ResetToBeginning();
                m_dispFooter.PlayForward();
            }
        } else {
            m_dispFooter.from = m_toFooter;
            m_dispFooter.to = m_fromFooter;
            if (m_dispFooter.transform.localPosition.y > m_dispFooter.to.y && !m_dispFooter.enabled)
            {
                m_dispFooter.ResetToBeginning();
                m_dispFooter.PlayForward();
            }
        }
    }

    /// <summary>
    /// UIのON/OFF制御.
    /// </summary>
    /// <param name="isDisp_">ON/OFF.</param>
    public void DispUI(bool isDisp_)
    {
        // Header first, then footer. Each part decides on its own whether its tween needs to play.
        DispHeader(isDisp_);
        DispFooter(isDisp_);
    }
#endregion

}
