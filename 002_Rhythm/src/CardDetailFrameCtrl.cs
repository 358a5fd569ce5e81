/*
 * Turns a horizontal swipe on the detail frame into a page turn. The first OnDrag stores the
 * pointer position, and later drags measure the displacement from it. Once that displacement
 * reaches a tenth of the screen width, a rightward swipe fires onClickChangeL and a leftward one
 * fires onClickChangeR. Drags are then ignored until OnPress(false) resets the start position and
 * the wait flag, so one swipe turns one page.
 */
using UnityEngine;

/// <summary>
/// カード情報詳細ビュー制御クラス.
/// </summary>
public class CardDetailFrameCtrl
    : MonoBehaviour
{
    //=========================================================================//
    // メンバ変数
    //=========================================================================//

    private Vector3 m_tapStartPos;              // タッチ開始位置.

    public EventDelegate onClickChangeL;        // 前のカードが押されたときの処理.
    public EventDelegate onClickChangeR;        // 次のカードが押されたときの処理.

    //=========================================================================//
    // メンバ変数
    //=========================================================================//

    private bool m_isWaitRelease;           // リリースを待つか.


    //=========================================================================//
    // メンバ関数
    //=========================================================================//

    void Awake()
    {
        m_tapStartPos = Vector3.zero;
        m_isWaitRelease = false;
    }

    /// <summary>
    /// ドラッグ中.
    /// </summary>
    public void OnDrag()
    {
        if (m_isWaitRelease)
        {
            return;
        }

        // Vector3.zero marks that no start has been recorded, so the first drag event only records
        // the position.
        if (m_tapStartPos == Vector3.zero)
        {
            m_tapStartPos = Input.mousePosition;
            return;
        }

        // 変位を算出.
        Vector3 dragVectol = Input.mousePosition - m_tapStartPos;

        // 閾値以上.
        float threshold = (float)Screen.width / 10.0f * (float)Screen.width / 10.0f;
        // threshold is a squared distance: a width of 1080 gives 1080/10*1080/10 = 11664, that is,
        // 108 pixels, which is compared with sqrMagnitude so no square root is needed.
        if (dragVectol.sqrMagnitude >= threshold)
        {
            // Only the sign of the horizontal part picks the direction, so a mostly vertical drag
            // past the threshold still turns a page.
            if ((Input.mousePosition.x - m_tapStartPos.x) >= 0.0f)
            {
                onClickChangeL.Execute();
            }
            else
            {
                onClickChangeR.Execute();
            }

            m_tapStartPos = Vector3.zero;
            m_isWaitRelease = true;
        }
    }
    
    public void OnPress(bool isDown_)
    {
        if (isDown_ == false)
        {
            // Release clears both fields, so the next drag starts a new swipe.
            m_tapStartPos = Vector3.zero;
            m_isWaitRelease = false;
        }
    }
}
