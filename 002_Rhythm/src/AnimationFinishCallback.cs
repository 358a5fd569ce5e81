/*
 * Rebuilds a callback from its MonoBehaviour target and method name, and runs it each time
 * OnAnimationFinishEvent is called. Nothing happens when no callback is set.
 */
using UnityEngine;

public class AnimationFinishCallback : MonoBehaviour
{
	private EventDelegate m_callback;

	public void SetCallback(EventDelegate.Callback cb_)
	{
		this.m_callback = new EventDelegate(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	public void OnAnimationFinishEvent()
	{
		if (this.m_callback != null)
		{
			this.m_callback.Execute();
		}
	}
}
