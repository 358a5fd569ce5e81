/*
 * Holds one scroll-list cell: its index, a contents number and its displayed contents object. It
 * can replace those contents with a fresh clone, and it forwards button clicks to a handler that
 * receives the cell itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollListBuilderObject : MonoBehaviour
{
	public delegate void OnClickDelegate(ScrollListBuilderObject obj_);

	private int m_idx;
	private int m_contentsNo;
	private SystemCtrlObject m_contents;
	private OnClickDelegate m_onClick;

	public int Index { get { return m_idx; } }
	public int ContentsNo { get { return m_contentsNo; } }
	public SystemCtrlObject Contents { get { return m_contents; } }

	public void Init(int idx_,int contentsNo_,SystemCtrlObject contents_)
	{
		m_idx = idx_;
		m_contentsNo = contentsNo_;
		m_contents = contents_;
	}

	public void AttachContentsClone(SystemCtrlObject ctrl_)
	{
		// The old contents are destroyed first. The clone keeps the template's name and sits at
		// the cell's origin at unit scale.
		Destroy(m_contents.gameObject);

		GameObject clone = (GameObject)GameObject.Instantiate(ctrl_.gameObject);
		clone.transform.parent = this.transform;
		clone.transform.localPosition = Vector3.zero;
		clone.transform.localScale = Vector3.one;
		clone.name = ctrl_.transform.name;
		m_contents = clone.transform.GetSafeComponent<SystemCtrlObject>();
	}
	public void AttachOnClickDelegate(List<EventDelegate> list_,OnClickDelegate delegate_)
	{
		EventDelegate.Add(list_, OnClickButton);
		m_onClick = delegate_;
	}
	private void OnClickButton()
	{
		// The handler from AttachOnClickDelegate must be set before a click reaches this.
		m_onClick(this);
	}

	public void AttachButtonDelegate(List<EventDelegate> list_,EventDelegate.Callback cb_)
	{
		EventDelegate.Add(list_, cb_);
	}
}
