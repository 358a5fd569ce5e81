/*
 * Shows the stamp child at once, or after delay_ seconds by running the object's TweenParam for
 * that long, after which OnFinishedWait activates the stamp.
 */
using UnityEngine;

public class MarkEffectCtrl : MonoBehaviour {
	TweenParam m_tweenWait;
	Transform m_stamp;

	public void Begin(EventDelegate.Callback cb_ = null, float delay_ = 0.0f)
	{
		m_stamp = transform.SafeFind("stamp");
		// EventDelegate.Set replaces any handlers already on the parts1 tween's finish list with
		// cb_.
		if(null != cb_) {	EventDelegate.Set(m_stamp.SafeFind("parts1").GetSafeComponent<TweenScale>().onFinished, cb_);	}

		if(0.0f == delay_)
		{
			m_stamp.gameObject.SetActive(true);
		}
		else
		{
			m_tweenWait = transform.GetSafeComponent<TweenParam>();
			m_tweenWait.duration = delay_;
			m_tweenWait.PlayForward();
		}
	}

	/// <summary>
	/// OnFinishedの再生経由で、スタンプを出す
	/// </summary>
	public void OnFinishedWait()
	{
		m_stamp.gameObject.SetActive(true);
	}
}
