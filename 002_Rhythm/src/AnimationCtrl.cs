/*
 * Freezes the object's Animation while MonoBehaviourCtrl.IsPause reports a pause. On the first
 * paused frame it saves the clip time and stops. After the pause it restores that time and plays
 * again. An m_time of -1 means no time is saved.
 */
using System;
using UnityEngine;

public class AnimationCtrl : MonoBehaviourCtrl
{
	private Animation m_animation;

	private float m_time;

	private void Awake()
	{
		this.m_animation = base.GetComponent<Animation>();
		if (this.m_animation == null)
		{
			UnityEngine.Object.Destroy(this);
		}
		this.m_time = -1f;
	}

	private void Update()
	{
		if (MonoBehaviourCtrl.IsPause())
		{
			if (this.m_time == -1f)
			{
				this.m_time = base.animation[base.animation.clip.name].time;
				base.animation.Stop();
			}
			return;
		}
		if (this.m_time != -1f)
		{
			base.animation[base.animation.clip.name].time = this.m_time;
			base.animation.Play();
			this.m_time = -1f;
		}
	}
}
