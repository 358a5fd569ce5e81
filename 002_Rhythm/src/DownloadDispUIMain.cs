/*
 * Shows one info panel at a time, chosen either by a character button or by a timer that advances
 * it every AUTO_TIME seconds. Awake indexes buttons and panels by the number after the underscore
 * in their object names. ShowInfo fades the current panel out and the chosen one in, and disables
 * every button collider until the fade-in's finish callback re-enables them and clears the new
 * button's mask. Presses and the timer share m_currentIdx and m_time.
 */
using System.Collections.Generic;
using UnityEngine;


public class DownloadDispUIMain : MonoBehaviour
{
    const float AUTO_TIME = 10.0f;

    Dictionary<int, BoxCollider> m_colliderDict;
    Dictionary<int, TweenAlpha> m_tweenDict;
    int m_currentIdx;
    float m_time;


    void Awake()
    {
        m_currentIdx = 0;

        m_colliderDict = new Dictionary<int, BoxCollider>();
        BoxCollider[] colList = Extensions.SafeFind(transform, "UIBase/ButtonBase").GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider col in colList) {
            // Names must hold an integer after the first underscore, e.g. "Button_3" gives id 3;
            // otherwise int.Parse throws, and a repeated id throws on Add.
            int id = int.Parse(col.transform.name.Split('_')[1]);
            m_colliderDict.Add(id, col);
        }

        m_tweenDict = new Dictionary<int, TweenAlpha>();
        TweenAlpha[] twList = Extensions.SafeFind(transform, "InfoBase").GetComponentsInChildren<TweenAlpha>();
        foreach (TweenAlpha tw in twList) {
            int id = int.Parse(tw.transform.name.Split('_')[1]);

            m_tweenDict.Add(id, tw);
            // Only panel 0, the starting index, stays active.
            if (id != m_currentIdx) {
                tw.gameObject.SetActive(false);
            }
        }

        m_time = AUTO_TIME;
    }

    public void OnPressCharaButton()
    {
        int idx = int.Parse(UIButtonCustom.current.transform.name.Split('_')[1]);
        // Restarts the countdown so the auto switch waits a full interval after a press.
        m_time = AUTO_TIME;
        ShowInfo(idx);
    }

    /// <summary>
    /// 指定したインデックスの情報を表示できるかどうか調べて、できるなら表示を切り替える
    /// </summary>
    /// <param name="idx_">インデックス</param>
    void ShowInfo(int idx_)
    {
        if (idx_ == m_currentIdx) {
            return;
        }

        if (m_currentIdx != -1) {
            // 現在の表示をアルファアウトして消す
            TweenAlpha tw = m_tweenDict[m_currentIdx];
            tw.ResetToBeginning();
            tw.from = 1.0f;
            tw.to = 0.0f;
            EventDelegate.Set(tw.onFinished, OnFinishedHide);
            tw.PlayForward();
            BoxCollider col = m_colliderDict[m_currentIdx];
            col.transform.SafeFind("MaskImage").gameObject.SetActive(true);
        }

        m_currentIdx = idx_;

        // 指定したインデックスの情報をアルファインして表示する
        TweenAlpha twNext = m_tweenDict[m_currentIdx];
        twNext.gameObject.SetActive(true);
        twNext.ResetToBeginning();
        twNext.from = 0.0f;
        twNext.to = 1.0f;
        EventDelegate.Set(twNext.onFinished, OnFinishedShow);
        twNext.PlayForward();

        // 切り替え中は他のアイコンを押せないようにする
        foreach (int key in m_colliderDict.Keys) {
            m_colliderDict[key].enabled = false;
        }
    }

    void OnFinishedHide()
    {
        // Deactivates whichever tween just finished, which is the faded-out panel.
        UITweener.current.gameObject.SetActive(false);
    }

    void OnFinishedShow()
    {
        // 押せるようにする
        foreach (int key in m_colliderDict.Keys) {
            m_colliderDict[key].enabled = true;
        }
        BoxCollider col = m_colliderDict[m_currentIdx];
        col.transform.SafeFind("MaskImage").gameObject.SetActive(false);
    }

    void Update()
    {
        // 自動切り替え
        m_time -= Time.deltaTime;
        if (m_time > 0.0f) {
            return;
        }
        // Wraps around, so index 6 moves to 0.
        ShowInfo((m_currentIdx + 1) % 7);
        m_time = AUTO_TIME;
    }
}
