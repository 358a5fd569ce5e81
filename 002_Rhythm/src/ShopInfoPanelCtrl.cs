/*
 * Works like a title-and-message popup, but it shows and hides its parent object and can run one
 * close callback. Begin binds the callback as an EventDelegate by target and method name, and when
 * the tween reaches zero scale it runs the callback once, clears it, and hides the parent.
 */
using UnityEngine;

public class ShopInfoPanelCtrl : MonoBehaviour
{
	private TweenScale m_scale;
	private UILabel m_titleLabel;
	private UILabel m_msgLabel;
	private EventDelegate m_callback;

	public void Begin(string title_, string message_, EventDelegate.Callback cb_ = null)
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

		// A null callback leaves any earlier stored callback in place; the stored callback is
		// cleared only after it runs.
		if (cb_ != null) {
			m_callback = new EventDelegate();
			// The target is cast to MonoBehaviour, so a callback whose target is not a
			// MonoBehaviour gets a null target.
			m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}

		transform.parent.gameObject.SetActive(true);
		m_scale.PlayForward();
	}

	public void OnFinishedScale()
	{
		if (transform.localScale == Vector3.zero) {
			if (m_callback != null) {
				m_callback.Execute();
				m_callback = null;
			}
			transform.parent.gameObject.SetActive(false);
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
