/*
 * Sets the text of the first UILabel on this object or its children. The label is found lazily,
 * and nothing happens if there is none.
 */
using UnityEngine;

public class ChildLabelChange : MonoBehaviour
{
	private UILabel m_label;

	private void Awake()
	{
		if (this.m_label == null)
		{
			this.m_label = base.GetComponentInChildren<UILabel>();
		}
	}

	public void Change(string text_)
	{
		if (this.m_label == null)
		{
			this.m_label = base.GetComponentInChildren<UILabel>();
		}
		if (this.m_label != null)
		{
			this.m_label.text = text_;
		}
	}
}
