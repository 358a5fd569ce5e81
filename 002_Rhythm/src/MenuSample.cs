/*
 * Fades the ItemList child out on SetEnd; once the fade ends, it clears the decide flag, sets up
 * the fade back in and turns the object off.
 */
using UnityEngine;
public class MenuSample : MenuBase
{
    private GameObject m_goTitle;
    private TweenAlpha m_endAnim;

    private void Start()
    {
        // ItemList is resolved here in Start, so SetEnd must not run before Start.
        m_goTitle = base.transform.Find("ItemList").gameObject;
    }

    private void Update()
    {

    }

    public void SetEnd()
    {
        SetEndAnim();
    }

    private void SetBeginAnim()
    {
        SetTweenAlpha(m_goTitle, ref m_endAnim, 0f, 1f, 0.2f, UITweener.Method.EaseIn);
    }

    private void SetEndAnim()
    {
        SetTweenAlpha(m_goTitle, ref m_endAnim, 1f, 0f, 0.2f, UITweener.Method.EaseIn);

        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "EventSetActiveFalse");
        m_endAnim.onFinished.Add(eventDelegate);
    }

    public void EventSetActiveFalse()
    {
        Dorbetor.Log.d(base.name + ": Set Active false.");
        m_isDecide = false;
        m_endAnim = null;
        SetBeginAnim();
        base.gameObject.SetActive(false);
    }
}
