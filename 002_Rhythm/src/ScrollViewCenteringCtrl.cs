/*
 * Snaps an NGUI scroll view to whole pages. Awake needs a UIPanel and a UIScrollView on the same
 * object, otherwise it removes itself, and it adds a TweenParam if none exists. Dragging cancels
 * any snap. When the view stops, or momentum slows below momentumCut per call, Update picks the
 * nearest page and tweens clipOffset there. OnFinishedTween then sets the exact final offset and
 * raises OnFinishedCentering.
 */
using UnityEngine;

public class ScrollViewCenteringCtrl : MonoBehaviour
{
    public float momentumCut = 0.5f;

    public Vector3 startPosition;      //中央位置
    public Vector2 cellSize;           //ページの幅

    public EventDelegate OnStartDragging = null;         //コンポーネントフィールド宣言
    public EventDelegate OnFinishedCentering = null;     //コンポーネントフィールド宣言

    private UIPanel m_panel;
    private UIScrollView m_scrollView;
    private TweenParam m_tween;

    private bool m_isFitting;
    private bool m_isPageScroll;
    private bool m_isMomentum;

    private int m_pageNo;               //指定ページ
    private float m_prevOffset = -1f;

    void Awake()
    {
        m_panel = transform.GetComponent<UIPanel>();
        if (m_panel == null)
        {
            Destroy(this);
            return;
        }

        m_scrollView = transform.GetComponent<UIScrollView>();
        if (m_scrollView == null)
        {
            Destroy(this);
            return;
        }

        m_scrollView.onMomentumMove = OnScroll;
        m_scrollView.onDragStarted = OnScrollStart;
        m_scrollView.onStoppedMoving = OnScrollStop;
        m_scrollView.onMomentumMove = OnScrollMomentum;

        m_tween = transform.GetComponent<TweenParam>();
        if (m_tween == null)
        {
            m_tween = transform.gameObject.AddComponent<TweenParam>();
            m_tween.duration = 0.3f;
            m_tween.ignoreTimeScale = true;
        }

        EventDelegate.Set(m_tween.onFinished, OnFinishedTween);

        m_pageNo = 0;
    }

    public int GetPageNo()
    {
        return m_pageNo;
    }

    private void OnFinishedTween()
    {
        float ofs = startPosition.x + m_pageNo * cellSize.x;
        // The panel position moves opposite to clipOffset, so the clip window stays put on screen
        // while the content shifts under it.
        m_panel.transform.localPosition = new Vector3(-ofs, 0f, 0f);
        m_panel.clipOffset = new Vector2(ofs, 0f);

        m_isFitting = false;

        if (OnFinishedCentering != null)
        {
            OnFinishedCentering.Execute();
        }
    }

    private void OnScrollStart()
    {
        m_isFitting = false;
        m_tween.enabled = false;
        m_prevOffset = -1f;

        if (OnStartDragging != null)
        {
            OnStartDragging.Execute();
        }
    }

    private void OnScrollStop()
    {
        m_isFitting = true;
    }

    private void OnScrollMomentum()
    {
        // A value of -1 means there is no baseline yet: the first momentum call only records the
        // offset, and later calls compare against the previous one.
        if (m_prevOffset == -1f)
        {
            m_prevOffset = m_panel.clipOffset.x;
            return;
        }

        m_isMomentum = true;

        float sa = m_panel.clipOffset.x - m_prevOffset;

        // A per-call change below momentumCut (under 0.5 with the default) counts as settled and
        // starts snapping.
        if (Mathf.Abs(sa) < momentumCut)
        {
            m_isFitting = true;
        }

        m_prevOffset = m_panel.clipOffset.x;
    }

    private void OnScroll()
    {

    }

    void Update()
    {
        if (m_isFitting == false)
        {
            return;
        }

        // While the tween runs, its value drives clipOffset and the opposite panel position each
        // frame.
        if (m_tween.enabled)
        {
            m_panel.transform.localPosition = new Vector3(-m_tween.value.x, 0f, 0f);
            m_panel.clipOffset = new Vector2(m_tween.value.x, 0f);
        }
        else
        {
            // Rounds to the nearest page by adding half a cell and truncating. For example, cell
            // 100 and offset 160 give (160+50)/100 = 2.1, which becomes page 2.
            m_pageNo = (int) ((m_panel.clipOffset.x + cellSize.x / 2f) / cellSize.x);

            m_tween.ResetToBeginning();
            m_tween.from = new Vector3(m_panel.clipOffset.x, 0f, 0f);
            // The tween target adds startPosition, matching the final snap in OnFinishedTween.
            m_tween.to = startPosition + new Vector3(m_pageNo * cellSize.x, 0f, 0f);
            m_tween.PlayForward();
        }
    }
}
