/*
 * Each time it is enabled, waits delayTime seconds and then instantiates prefab at this object's
 * local position under tgtParent, or under this object's own parent when tgtParent is null. A
 * value of 10000 in m_delay means no spawn is pending.
 */
using System;
using UnityEngine;

public class DelayInstanceAction : MonoBehaviour
{
	public GameObject prefab;

	public Transform tgtParent;

	public float delayTime;

	public float targetFps;

	public Vector3 scale = Vector3.one;

	private float m_delay = 10000f;

	private void OnEnable()
	{
		this.m_delay = this.targetFps * this.delayTime;
	}

	private void Update()
	{
		if (this.m_delay != 10000f)
		{
			// Counts down in targetFps frame units, so the wait lasts delayTime seconds at any
			// frame rate.
			this.m_delay -= Time.deltaTime * this.targetFps;
		}
		if (this.m_delay <= 0f)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.prefab) as GameObject;
			if (this.tgtParent == null)
			{
				gameObject.transform.parent = base.transform.parent;
			}
			else
			{
				gameObject.transform.parent = this.tgtParent;
			}
			gameObject.transform.localScale = this.scale;
			gameObject.transform.localPosition = base.transform.localPosition;
			gameObject.gameObject.SetActive(true);
			this.m_delay = 10000f;
		}
	}
}
