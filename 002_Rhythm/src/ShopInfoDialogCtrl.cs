/*
 * Shows a popup with a title and message using a scale tween. Begin caches the tween and labels on
 * first use, sets the text, activates itself and plays the tween forward. Either button plays it
 * in reverse, and once the scale reaches zero the object deactivates itself; no callback is raised
 * on close.
 */
using UnityEngine;

public class ShopInfoDialogCtrl : MonoBehaviour
{
	private TweenScale m_scale;
	private UILabel m_titleLabel;
	private UILabel m_msgLabel;

	public void Begin(string title_, string message_)
	{
		if (m_scale == null) {
			m_scale = transform.GetSafeComponent<TweenScale>();
		}
		if (m_titleLabel == null) {
			m_titleLabel = transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}
		if (m_msgLabel == null) {
			m_msgLabel = transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
		}

		m_titleLabel.text = title_;
		m_msgLabel.text = message_;

		gameObject.SetActive(true);
		m_scale.PlayForward();
	}

	public void OnFinishedScale()
	{
		if (transform.localScale == Vector3.zero) {
			gameObject.SetActive(false);
		}
	}
	public void OnClickDecide()
	{
		m_scale.PlayReverse();
	}

	public void OnClickCancel()
	{
		m_scale.PlayReverse();
	}
}
