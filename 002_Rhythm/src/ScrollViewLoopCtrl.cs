/*
 * Turns a horizontal NGUI scroll view into an endless loop. Slots (ScrollViewContainsBase) stay
 * fixed, while items (ScrollViewContains) are re-parented among them so that item m_centerIdx
 * always sits in the middle slot. When clipOffset drifts half a cell from the middle slot,
 * ScrollCheck moves the centre index by one with wrap-around, re-parents the items and shifts the
 * panel back one cellWidth, so scrolling never reaches an end. Update runs one mode per frame:
 * fitting tweens back to the middle slot, page scrolling follows a one-cell tween, and dragging
 * runs ScrollCheck.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollViewLoopCtrl : MonoBehaviour
{
    #region ENUM
    public enum MOVEMENT
    {
        HORIZONTAL,
    };

    #endregion

    #region MEMBER
    [InspectorReadOnly]
    public MOVEMENT movement;

    [InspectorReadOnly]
    public Vector3 startPosition;

    [InspectorReadOnly]
    public float cellWidth;

    public float momentumCut = 0.5f;

    [InspectorReadOnly]
    public bool isDispObjectClip;

    [InspectorReadOnly]
    public int dispClipNum = 0;

    [InspectorReadOnly]
    public string scrollSeName;

    /// <summary>
    /// The panel position at the first Init; PanelScroll offsets from it.
    /// </summary>
    private Vector3 m_defPanelPos;

    private UIPanel m_panel;
    private UIScrollView m_view;

    List<ScrollViewContainsBase> m_containsBaseList;
    List<ScrollViewContains> m_containsList;
    int m_containsNum;

    /// <summary>
    /// The x of the middle slot, which is the clipOffset the view rests at. m_centerIdx is the item
    /// shown there and is what GetPageNo returns.
    /// </summary>
    float m_centerPoint;
    int m_centerIdx;

    bool m_isFitting;
    bool m_isPageScroll;
    bool m_isMomentum;
    bool m_isScroll;
    public bool isFlick = true;

    private TweenParam m_tweenParam;

    private EventDelegate m_moveCb;   //移動時に呼ばれるメソッド
    private Vector3 m_fitPos;

    /// <summary>
    /// A value of -1 means no momentum baseline yet; see OnScrollMomentum.
    /// </summary>
    private float m_prevOffset = -1f;
    #endregion

    /// <summary>
    /// Runs Init with page 0 only if nothing has called Init before Start.
    /// </summary>
    void Start()
    {
        if (m_panel == null)
        {
            Init();
        }
    }

    /// <summary>
    /// Component lookup, slot collection and item naming happen only on the first call. Every call
    /// lays the items out again with firstPage_ centred and scrolls to the middle slot.
    /// </summary>
    public void Init(int firstPage_ = 0)
    {
        if (m_panel == null)
        {
            m_panel = transform.GetSafeComponent<UIPanel>();
            m_defPanelPos = m_panel.transform.localPosition;
            m_view = transform.GetSafeComponent<UIScrollView>();

            m_view.onMomentumMove = OnScroll;
            m_view.onDragStarted = OnScrollStart;
            m_view.onStoppedMoving = OnScrollStop;
            m_view.onMomentumMove = OnScrollMomentum;
            m_tweenParam = transform.GetSafeComponent<TweenParam>();

            m_containsBaseList = new List<ScrollViewContainsBase>();
            // Slots are taken in GetComponentsInChildren order, and each slot's first
            // ScrollViewContains child becomes the item of the same index. Items are renamed with
            // an index prefix such as 0_.
            ScrollViewContainsBase[] containsBaseChild = transform.GetComponentsInChildren<ScrollViewContainsBase>();
            m_containsNum = containsBaseChild.Length;
            m_containsList = new List<ScrollViewContains>();
            for (int ii = 0; ii < m_containsNum; ii++)
            {
                m_containsBaseList.Add(containsBaseChild[ii]);
                if (isFlick == false)
                {
                    containsBaseChild[ii].transform.GetComponentInChildren<BoxCollider>().enabled = false;
                }
                m_containsList.Add(containsBaseChild[ii].transform.GetComponentInChildren<ScrollViewContains>());
                m_containsList[ii].transform.name = ii.ToString() + "_" + m_containsList[ii].transform.name;
            }

            if (m_containsBaseList.Count > 0)
            {
                m_fitPos = m_containsBaseList[m_containsNum / 2].transform.localPosition;
            }

            // Deactivates slots more than dispClipNum/2 from the middle. For example, 7 slots and
            // dispClipNum 3 keep only slots 2, 3 and 4.
            if (dispClipNum > 0)
            {
                int centerIdx = m_containsNum / 2;
                int directionNum = dispClipNum / 2;

                for (int ii = 0; ii < m_containsBaseList.Count; ii++)
                {
                    if (ii < centerIdx - directionNum || ii > centerIdx + directionNum)
                    {
                        m_containsBaseList[ii].transform.gameObject.SetActive(false);
                    }
                }
            }
        }

        // With no slots there is nothing to lay out, so the view is left as it is.
        if (m_containsBaseList == null || m_containsBaseList.Count <= 0)
        {
            return;
        }
        m_centerIdx = 0;
        // Item (m_centerIdx+ii)%N goes to slot (N/2+ii)%N. For example, N=5 and centre 0 put item
        // 0 in slot 2, items 1 and 2 in slots 3 and 4, and items 3 and 4 in slots 0 and 1.
        for (int ii = 0; ii < m_containsNum; ii++)
        {
            m_containsList[(m_centerIdx + ii) % m_containsNum].transform.parent = m_containsBaseList[(m_containsNum / 2 + ii) % m_containsNum].transform;
            m_containsList[(m_centerIdx + ii) % m_containsNum].transform.localPosition = Vector3.zero;
        }
        m_centerPoint = m_containsBaseList[m_containsNum / 2].transform.localPosition.x;

        PanelScroll(m_centerPoint);

        // Keeps only the middle slot and one slot on each side active.
        if (isDispObjectClip)
        {
            for (int ii = 0; ii < m_containsBaseList.Count; ii++)
            {
                if (ii < m_containsNum / 2 - 1 || ii > m_containsNum / 2 + 1)
                {
                    m_containsBaseList[ii].gameObject.SetActive(false);
                }
            }
        }

        // Centres the requested item; SetPageNo ignores pages at or above the item count.
        SetPageNo(firstPage_);
    }

    /// <summary>
    /// Replaces the slots and items with the given objects, matched by index, so _matList needs at
    /// least as many entries as _baseList. It uses m_panel and m_defPanelPos, so Init must have run
    /// first, and it does not apply dispClipNum.
    /// </summary>
    public void SetContains(List<GameObject> _baseList, List<GameObject> _matList)
    {
        m_containsBaseList = new List<ScrollViewContainsBase>();
        ScrollViewContainsBase[] containsBaseChild = new ScrollViewContainsBase[_baseList.Count];
        for (int ii = 0; ii < _baseList.Count; ++ii)
        {
            containsBaseChild[ii] = _baseList[ii].transform.GetComponent<ScrollViewContainsBase>();
        }

        m_containsNum = containsBaseChild.Length;
        m_containsList = new List<ScrollViewContains>();
        for (int ii = 0; ii < m_containsNum; ii++)
        {
            m_containsBaseList.Add(containsBaseChild[ii]);
            if (isFlick == false)
            {
                containsBaseChild[ii].transform.GetComponentInChildren<BoxCollider>().enabled = false;
            }
            m_containsList.Add(_matList[ii].transform.GetComponent<ScrollViewContains>());
            m_containsList[ii].transform.name = ii.ToString() + "_" + m_containsList[ii].transform.name;
        }
        m_centerIdx = 0;
        for (int ii = 0; ii < m_containsNum; ii++)
        {
            m_containsList[(m_centerIdx + ii) % m_containsNum].transform.parent = m_containsBaseList[(m_containsNum / 2 + ii) % m_containsNum].transform;
            m_containsList[(m_centerIdx + ii) % m_containsNum].transform.localPosition = Vector3.zero;
        }
        m_centerPoint = m_containsBaseList[m_containsNum / 2].transform.localPosition.x;

        PanelScroll(m_centerPoint);

        if (isDispObjectClip)
        {
            for (int ii = 0; ii < m_containsBaseList.Count; ii++)
            {
                if (ii < m_containsNum / 2 - 1 || ii > m_containsNum / 2 + 1)
                {
                    m_containsBaseList[ii].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Enables or disables the BoxCollider under every slot to match the flag.
    /// </summary>
    public void SetFlickFlag(bool flag_)
    {
        isFlick = flag_;
        for (int ii = 0; ii < m_containsNum; ii++)
        {
            m_containsBaseList[ii].transform.GetComponentInChildren<BoxCollider>().enabled = isFlick;
        }
    }

    public int GetPageNo()
    {
        return m_centerIdx;
    }

    public void SetPageNo(int page_)
    {
        // Pages at or above the item count are ignored. Otherwise the items are laid out around
        // the new centre without moving the panel.
        if (page_ >= m_containsNum)
        {
            return;
        }

        m_centerIdx = page_;
        for (int ii = 0; ii < m_containsNum; ii++)
        {
            m_containsList[(m_centerIdx + ii) % m_containsNum].transform.parent = m_containsBaseList[(m_containsNum / 2 + ii) % m_containsNum].transform;
            m_containsList[(m_centerIdx + ii) % m_containsNum].transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The callback runs on every ScrollCheck: each frame of dragging or page scrolling, and each
    /// momentum call while not fitting.
    /// </summary>
    public void SetMoveCallback(EventDelegate.Callback cb_)
    {
        m_moveCb = new EventDelegate();
        m_moveCb.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
    }

    /// <summary>
    /// True while a drag, snap, page tween or drag-scroll phase is active; the page buttons do
    /// nothing then.
    /// </summary>
    public bool IsWorking()
    {
        if (m_view.isDragging || m_isFitting || m_isPageScroll || m_isScroll)
        {
            return true;
        }
        return false;
    }

    public bool IsMomentum()
    {
        return m_isMomentum;
    }

    public void PageScrollNext()
    {
        if (IsWorking())
        {
            return;
        }
        if (IsMomentum())
        {
            return;
        }

        float fromvalue = m_panel.clipOffset.x;
        // (x/cellWidth+1)*cellWidth equals x+cellWidth; for example, 30 goes to 230 with cellWidth
        // 200. ScrollCheck takes over at the half-cell crossing and turns the rest of the move
        // into a fit back to the middle.
        float tovalue = (m_panel.clipOffset.x / cellWidth + 1f) * cellWidth;
        m_tweenParam.from = new Vector3(fromvalue, 0f, 0f);
        m_tweenParam.to = new Vector3(tovalue, 0f, 0f);
        EventDelegate.Set(m_tweenParam.onFinished, OnFinishedTween);
        m_tweenParam.enabled = true;
        m_tweenParam.ResetToBeginning();
        m_tweenParam.PlayForward();

        m_isPageScroll = true;
    }
    /// <summary>
    /// Plays scrollSeName as a sound effect when it is set, then pages forward.
    /// </summary>
    public void OnClickPageScrollNext()
    {
        if (scrollSeName != null && scrollSeName != string.Empty)
        {
            Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(scrollSeName, AdxSoundManager.CueSheetType.COMMON_SE, false);
        }

        PageScrollNext();
    }

    /// <summary>
    /// Mirrors PageScrollNext, one cell back.
    /// </summary>
    public void PageScrollBack()
    {
        if (IsWorking())
        {
            return;
        }
        if (IsMomentum())
        {
            return;
        }

        float fromvalue = m_panel.clipOffset.x;
        float tovalue = (m_panel.clipOffset.x / cellWidth - 1f) * cellWidth;
        m_tweenParam.from = new Vector3(fromvalue, 0f, 0f);
        m_tweenParam.to = new Vector3(tovalue, 0f, 0f);
        EventDelegate.Set(m_tweenParam.onFinished, OnFinishedTween);
        m_tweenParam.enabled = true;
        m_tweenParam.ResetToBeginning();
        m_tweenParam.PlayForward();

        m_isPageScroll = true;
    }
    public void OnClickPageScrollBack()
    {
        if (scrollSeName != null && scrollSeName != string.Empty)
        {
            Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(scrollSeName, AdxSoundManager.CueSheetType.COMMON_SE, false);
        }

        PageScrollBack();
    }

    /// <summary>
    /// The panel moves by -value_ while clipOffset moves by +value_, so the visible window stays in
    /// place and only the content shifts.
    /// </summary>
    private void PanelScroll(float value_)
    {
        m_panel.transform.localPosition = m_defPanelPos + new Vector3(-value_, 0f, 0f);
        m_panel.clipOffset = new Vector2(value_, 0f);
    }

    private void OnScrollStart()
    {
        if (scrollSeName != null && scrollSeName != string.Empty)
        {
            Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(scrollSeName, AdxSoundManager.CueSheetType.COMMON_SE, false);
        }

        // Dragging cancels any snap or page tween and resets the momentum baseline.
        m_isFitting = false;
        m_tweenParam.enabled = false;
        m_prevOffset = -1f;

        m_isScroll = true;
    }

    private void OnScrollStop()
    {
        // Releasing starts a fit back to the middle slot on the next Update.
        m_isFitting = true;

        m_isScroll = false;
    }

    private void OnScrollMomentum()
    {
        if (m_prevOffset == -1f)
        {
            m_prevOffset = m_panel.clipOffset.x;
            return;
        }

        // After the baseline call, a change below momentumCut starts fitting. Otherwise
        // ScrollCheck keeps the loop wrapping during momentum.
        m_isMomentum = true;

        float sa = m_panel.clipOffset.x - m_prevOffset;

        if (Mathf.Abs(sa) < momentumCut)
        {
            m_isFitting = true;
        }

        m_prevOffset = m_panel.clipOffset.x;
        if (!m_isFitting)
        {
            ScrollCheck();
        }
    }

    private void OnScroll()
    {
        ScrollCheck();
    }

    private void ScrollCheck()
    {
        float f_nowValue = m_panel.clipOffset.x;
        float f_difValue = f_nowValue - m_centerPoint;
        float f_halfPoint = cellWidth / 2f;
        // Half a cell from the middle triggers a wrap. For example, cellWidth 200, centre 0 and
        // offset 120 move to the next item and scroll to 120-200 = -80, so the content appears
        // unchanged.
        if (Mathf.Abs(f_difValue) >= f_halfPoint)
        {
            if (f_difValue > 0f)
            {
                // The index wraps: N-1 plus one gives 0, and 0 minus one gives N-1.
                m_centerIdx = m_centerIdx + 1 < m_containsNum ? m_centerIdx + 1 : 0;
            }
            else
            {
                m_centerIdx = m_centerIdx - 1 >= 0 ? m_centerIdx - 1 : m_containsNum - 1;
            }
            for (int ii = 0; ii < m_containsNum; ii++)
            {
                m_containsList[(m_centerIdx + ii) % m_containsNum].transform.parent = m_containsBaseList[(m_containsNum / 2 + ii) % m_containsNum].transform;
                m_containsList[(m_centerIdx + ii) % m_containsNum].transform.localPosition = Vector3.zero;
            }
            if (f_difValue > 0f)
            {
                PanelScroll(f_nowValue - f_halfPoint * 2);
            }
            else
            {
                PanelScroll(f_nowValue + f_halfPoint * 2);
            }
            // A page scroll ends at the half-cell crossing; its tween stops, and fitting then
            // tweens the rest of the way to the middle slot.
            if (m_isPageScroll == true)
            {
                m_isPageScroll = false;
                m_tweenParam.enabled = false;
                m_isFitting = true;
            }
        }

        if (m_moveCb != null)
        {
            m_moveCb.Execute();
        }
    }

    private void PositionFitting()
    {
        // Starts a tween from the current offset to the middle slot. If the view is already there,
        // the flags are cleared at once, since no tween will finish to clear them.
        if (!m_tweenParam.enabled)
        {
            m_tweenParam.from = new Vector3(m_panel.clipOffset.x, 0f, 0f);
            m_tweenParam.to = new Vector3(m_centerPoint, 0f, 0f);
            if (m_tweenParam.from == m_tweenParam.to)
            {
                m_isFitting = false;
                m_isPageScroll = false;
                m_isMomentum = false;
            }
            else
            {
                EventDelegate.Set(m_tweenParam.onFinished, OnFinishedTween);
                m_tweenParam.enabled = true;
                m_tweenParam.ResetToBeginning();
                m_tweenParam.PlayForward();
            }
        }
        else
        {
            // While the fitting tween runs, its value is applied to the panel each frame.
            PanelScroll(m_tweenParam.value.x);
        }
    }

    /// <summary>
    /// Follows the page tween, then checks for the half-cell wrap.
    /// </summary>
    private void PageScroll()
    {
        PanelScroll(m_tweenParam.value.x);
        ScrollCheck();
    }

    /// <summary>
    /// Runs when a tween finishes and clears the fitting, page and momentum flags.
    /// </summary>
    public void OnFinishedTween()
    {
        m_isFitting = false;
        m_isPageScroll = false;
        m_isMomentum = false;
    }

    public bool IsFitting()
    {
        return m_isFitting;
    }

    /// <summary>
    /// Fitting takes priority over a page scroll, which takes priority over drag checks.
    /// </summary>
    void Update()
    {
        if (m_isFitting)
        {
            PositionFitting();
        }
        else if (m_isPageScroll == true)
        {
            PageScroll();
        }
        else if (m_view.isDragging)
        {
            ScrollCheck();
        }
    }
}
