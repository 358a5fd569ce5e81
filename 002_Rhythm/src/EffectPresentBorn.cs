/*
 * Reveals child textures in steps and destroys itself once their fades are done. For every 2 units
 * of accumulated count value, Update shows up to three more textures, tints and moves all but
 * those named "Back", and starts their TweenAlpha. OnFinishedTween must be wired to each fade,
 * because it counts completions against the texture count.
 */
using System;
using UnityEngine;

public class EffectPresentBorn : MonoBehaviour
{
	public float range;

	private TweenAlpha[] alphaList;

	private UITexture[] textureList;

	private int count;

	private float time;

	private int finished;

	private void Start()
	{
		this.alphaList = base.GetComponentsInChildren<TweenAlpha>();
		this.textureList = base.GetComponentsInChildren<UITexture>();
		this.count = 0;
		this.time = 0f;
	}

	private void Update()
	{
		if (this.count >= this.textureList.Length)
		{
			return;
		}
		this.time += Singleton<YmCmnLib>.GetInstance().GetCountValue();
		if (this.time >= 2f)
		{
			for (int i = 0; i < 3; i++)
			{
				if (this.count >= this.textureList.Length)
				{
					return;
				}
				if (this.textureList[this.count].name != "Back")
				{
					// Each channel stays at or below 0.7, so no tint reaches full brightness.
					this.textureList[this.count].color = new Color(UnityEngine.Random.Range(0f, 0.7f), UnityEngine.Random.Range(0f, 0.7f), UnityEngine.Random.Range(0f, 0.7f));
					Vector3 zero = Vector3.zero;
					zero.x = Mathf.Cos((float)UnityEngine.Random.Range(0, 360)) * this.range;
					zero.y = Mathf.Sin((float)UnityEngine.Random.Range(0, 360)) * this.range;
					this.textureList[this.count].transform.localPosition = zero;
				}
				this.alphaList[this.count].enabled = true;
				this.count++;
			}
			this.time -= 2f;
		}
	}

	public void OnFinishedTween()
	{
		this.finished++;
		if (this.finished >= this.textureList.Length)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
