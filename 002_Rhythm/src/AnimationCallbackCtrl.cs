/*
 * Runs a stored callback on the first frame the attached Animation is not playing, then clears it.
 * The callback is rebuilt from a MonoBehaviour target and a method name.
 */
using UnityEngine;

public class AnimationCallbackCtrl : MonoBehaviour
{
	private EventDelegate m_callback;

	public void SetCallback(EventDelegate.Callback cb_)
	{
		this.m_callback = new EventDelegate();
		this.m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	private void Update()
	{
		if (!base.animation.isPlaying && this.m_callback != null)
		{
			this.m_callback.Execute();
			this.m_callback = null;
		}
	}
}
