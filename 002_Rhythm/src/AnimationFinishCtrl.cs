/*
 * On every frame the attached Animation is not playing, passes this GameObject to the callback, or
 * destroys the GameObject if no callback is set.
 */
using System;
using UnityEngine;

public class AnimationFinishCtrl : MonoBehaviour
{
	public delegate void Callback(GameObject obj_);

	private AnimationFinishCtrl.Callback m_callback;

	public void SetCallback(AnimationFinishCtrl.Callback cb_)
	{
		this.m_callback = cb_;
	}

	private void Update()
	{
		if (!base.animation.isPlaying)
		{
			if (this.m_callback != null)
			{
				this.m_callback(base.gameObject);
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
