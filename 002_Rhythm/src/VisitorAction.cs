//-----------------------------------------------------------------------------------
//　お客さんの演出ビヘイビア（果実取得後のアクションリスト）
//
//-----------------------------------------------------------------------------------
using UnityEngine;
using System;

[Serializable()]
public class VisitorActionList
{
    /// <summary>
    /// アクション名（"normal", "rare"）
    /// </summary>
    public string name;

    /// <summary>
    /// 順に実行するエクストラアクション
    /// </summary>
    public ExtraActionParam[] actions;
}

/// <summary>
/// Runs the named list of extra actions one after another on the visitor, then tells the visitor
/// with OnTweenListActionFinish. The visitor turns this component off when that arrives.
/// </summary>
public class VisitorAction : MonoBehaviour
{
    public VisitorActionList[] actionList;

    VisitorMain m_visitorMain;

    ExtraActionParam[] m_actions;
    int m_idx;
    bool m_isExec = false;

    public void SetVisitorMain(VisitorMain visitor_)
    {
        m_visitorMain = visitor_;
    }

    public VisitorMain GetVisitorMain()
    {
        return m_visitorMain;
    }

    /// <summary>
    /// アクション実行中か（開始後、FinishAction まで）
    /// </summary>
    public bool IsExec()
    {
        return m_isExec;
    }

    public void ExecAction(string name_)
    {
        m_isExec = true;
        m_actions = null;
        if (actionList != null)
        {
            foreach (VisitorActionList list in actionList)
            {
                if (list.name == name_)
                {
                    m_actions = list.actions;
                    break;
                }
            }
        }
        // A name without a list finishes at once, so the harvest does not wait forever.
        if (m_actions == null)
        {
            Debug.LogWarning("VisitorAction: no action list " + name_);
            m_actions = new ExtraActionParam[0];
        }
        m_idx = 0;
        ExecNext();
    }

    /// <summary>
    /// Starts the next extra action. Moving the effect on and spinning never report their end, so
    /// the action after them starts at once and runs alongside.
    /// </summary>
    void ExecNext()
    {
        while (m_idx < m_actions.Length)
        {
            ExtraActionParam param = m_actions[m_idx];
            m_idx++;
            ExtraAction action = gameObject.AddComponent<ExtraAction>();
            action.Copy(param);
            if (param.workType != ExtraActionParam.WORK_TYPE.MOVE_EFFECT_ON
                && param.workType != ExtraActionParam.WORK_TYPE.ANIM_SPIN)
            {
                return;
            }
        }
        // Later reports of actions still running alongside must not finish the list twice.
        m_actions = null;
        transform.SendMessage("OnTweenListActionFinish");
    }

    /// <summary>
    /// ExtraAction が終わった時に呼ばれる
    /// </summary>
    public void OnActionFinish()
    {
        if (!m_isExec || m_actions == null)
        {
            return;
        }
        ExecNext();
    }

    /// <summary>
    /// Called once every visitor of the harvest has finished; clears the actions for the next
    /// harvest.
    /// </summary>
    public void FinishAction()
    {
        foreach (ExtraAction action in GetComponents<ExtraAction>())
        {
            Destroy(action);
        }
        m_actions = null;
        m_isExec = false;
    }
}
