/*
 * Sets a label's text and, when it is longer than 15 characters, scrolls it left by the label's
 * width with its TweenPosition; shorter text leaves the tween disabled at its start.
 */
using UnityEngine;

public class ScrollLabel : MonoBehaviour {

	private UILabel m_uiLabel;
	private TweenPosition m_tweenPosition;

	private void Awake()
	{
		m_uiLabel = this.transform.GetComponent<UILabel>();
		m_tweenPosition = this.transform.GetComponent<TweenPosition>();
	}

	private bool isScroll
	{
		// Counts characters, not rendered width.
		get { return m_uiLabel.text.Length > 15; }
	}

	/// <summary>
	/// 表示テキストの挿入
	/// </summary>
	public void Setup(string text)
	{
		// Covers Setup being called before Awake has run.
		if (m_uiLabel == null)
		{
			m_uiLabel = this.transform.GetComponent<UILabel>();
			m_tweenPosition = this.transform.GetComponent<TweenPosition>();
		}

		m_uiLabel.text = text;

		if (isScroll)
		{
			m_tweenPosition.enabled = true;
			// Example: from.x 0 and width 300 give to.x -300 and a 3 second tween, so speed stays
			// at 100 units per second.
			m_tweenPosition.to.x = m_tweenPosition.from.x - m_uiLabel.width;
			m_tweenPosition.duration = m_uiLabel.width / 100.0f;
		}
		else
		{
			m_tweenPosition.enabled = false;
		}

		// Rewinds even when not scrolling, so the label is placed back at the tween's start
		// position.
		Reset();
	}

	public void Reset()
	{
		// 再生位置をリセットして再生
		m_tweenPosition.ResetToBeginning();

		if (isScroll)
		{
			m_tweenPosition.PlayForward();
		}
	}
}
