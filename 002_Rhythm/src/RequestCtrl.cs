/*
 * Runs one request at a time as a per-frame state machine. OrderRequest stores the request and
 * callback and enables the component. The next Update runs the request, later frames wait until
 * RequestManager reports no request in progress, and the following frame runs the callback and
 * returns to IDLE.
 */
using UnityEngine;

public class RequestCtrl : MonoBehaviour
{
    private enum STATE
    {
        IDLE,
        REQUEST,
        WAIT,
        FINISH,
    };

    private STATE m_state;

    private EventDelegate m_requestEvent;
    private EventDelegate m_callbackEvent;
    private bool m_isObjCtrl;

    /// <summary>
    /// Returns false and keeps the current job while a previous one is unfinished. When isObjCtrl_
    /// is true, the GameObject is shown for the job and hidden again in Term.
    /// </summary>
    public bool OrderRequest(EventDelegate.Callback request_, EventDelegate.Callback callback_, bool isObjCtrl_ = true)
    {
        if (m_state != STATE.IDLE)
        {
            return false;
        }

        m_requestEvent = new EventDelegate();
        // Only the target, as a MonoBehaviour, and the method name are kept in the EventDelegate.
        m_requestEvent.Set(request_.Target as MonoBehaviour, request_.Method.Name);
        m_callbackEvent = new EventDelegate();
        m_callbackEvent.Set(callback_.Target as MonoBehaviour, callback_.Method.Name);
        m_state = STATE.REQUEST;
        m_isObjCtrl = isObjCtrl_;
        if (m_isObjCtrl)
        {
            transform.gameObject.SetActive(true);
        }
        // Enabling lets Update run; Term disables the component again once the callback has run.
        enabled = true;
        return true;
    }

    private void Term()
    {
        m_state = STATE.IDLE;

        if (m_isObjCtrl)
        {
            transform.gameObject.SetActive(false);
        }
        
        enabled = false;
    }

    void Update()
    {
        switch (m_state)
        {
            case STATE.IDLE:
                break;

            case STATE.REQUEST:
                m_requestEvent.Execute();
                m_state = STATE.WAIT;
                break;

            case STATE.WAIT:
                if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                {
                    return;
                }
                // The callback runs on the frame after the manager goes idle, not the same one.
                m_state = STATE.FINISH;
                break;

            case STATE.FINISH:
                {
                    m_callbackEvent.Execute();
                    Term();
                }
                break;
        }
    }
}
