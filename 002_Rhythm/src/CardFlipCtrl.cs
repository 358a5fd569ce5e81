/*
 * Flips between the child UITexture images, keeping only one texture active at a time. Change
 * records the new index and plays the group-0 TweenScale. OnFinishedCardClose then swaps which
 * texture is active and plays the group-1 tween. ChangeNoEffect swaps the textures at once,
 * without any tween. The previous and target indices are the state that Change hands on to the
 * finish handler.
 */
using UnityEngine;

public class CardFlipCtrl : MonoBehaviour
{
    private UITexture[] m_targetList;
    private TweenScale[] m_tweenScaleList;
    private int m_prevTargetIdx;
    private int m_targetIdx;

    private void Awake()
    {
        m_targetList = this.transform.GetComponentsInChildren<UITexture>();
        for (int i = 0; i < m_targetList.Length; i++)
        {
            m_targetList[i].gameObject.SetActive(false);
        }
        m_targetIdx = 0;
        m_prevTargetIdx = 0;
        // Every child is hidden first, so only the first child texture is visible at start.
        m_targetList[m_targetIdx].gameObject.SetActive(true);

        var tmpTween = this.transform.GetComponents<TweenScale>();
        m_tweenScaleList = new TweenScale[tmpTween.Length];
        for (int i = 0; i < tmpTween.Length; i++)
        {
            // Each tween is stored at the slot equal to its tweenGroup, so the groups must run
            // from 0 to count-1 with no gaps or repeats. Group 0 is played by Change and group 1
            // by OnFinishedCardClose.
            m_tweenScaleList[tmpTween[i].tweenGroup] = tmpTween[i];
        }
    }

    /// <summary>
    /// 画像の変更(アニメーション付き)
    /// </summary>
    /// <param name="no_"></param>
    public void Change(int no_)
    {
        if (no_ >= m_targetList.Length)
        {
            return;
        }
        // Asking for the image already shown does nothing, so no flip plays.
        if (m_targetIdx == no_)
        {
            return;
        }

        // ステップを計算します
        m_prevTargetIdx = m_targetIdx;
        m_targetIdx = no_;

        // The texture swap is deferred to OnFinishedCardClose; this call only starts the first
        // scale tween.
        m_tweenScaleList[0].ResetToBeginning();
        m_tweenScaleList[0].PlayForward();
    }

    /// <summary>
    /// 画像の変更(アニメーション無し)
    /// </summary>
    /// <param name="no_"></param>
    public void ChangeNoEffect(int no_)
    {
        // ステップを計算します
        m_prevTargetIdx = m_targetIdx;
        m_targetIdx = no_;

        // Unlike Change, there is no range or same-index check here. If no_ equals the current
        // index, that texture is hidden and then shown again, so it stays visible.
        m_targetList[m_prevTargetIdx].gameObject.SetActive(false);
        m_targetList[m_targetIdx].gameObject.SetActive(true);
    }

    /// <summary>
    /// scale変更の完了
    /// </summary>
    public void OnFinishedCardClose()
    {

        m_targetList[m_prevTargetIdx].gameObject.SetActive(false);
        m_targetList[m_targetIdx].gameObject.SetActive(true);


        m_tweenScaleList[1].ResetToBeginning();
        m_tweenScaleList[1].PlayForward();
    }

    /// <summary>
    /// scale変更の完了
    /// </summary>
    public void OnFinishedCardOpen()
    {

    }

}
