/*
 * Manages a pool of star sprites that scatter in an elliptical ring around a point, each with a
 * random size and a TweenScale. Create takes free pool entries and arms them. When a tween ends,
 * Restart re-scatters the star while its effectActive flag stays set, and Finished returns a
 * one-shot star to this object. Pool objects must be named by their integer index, because both
 * callbacks parse that name to find their slot.
 */
using System;
using UnityEngine;

public class EffectFruitStarCtrl : MonoBehaviour
{
	public GameObject[] spritePool;

	public int num;

	public float minSize;

	public float maxSize;

	public Vector2 ellipsoidOut;

	public Vector2 ellipsoid;

	public int minEmission;

	public int maxEmission;

	public float delayMin;

	public float delayMax;

	public bool randomDelay;

	/// <summary>
	/// Indexed by pool position, so the pool must not hold more than 40 entries; a set flag tells
	/// Restart to keep looping that sprite.
	/// </summary>
	private bool[] effectActive = new bool[40];

	private void Setting(Transform parent_, GameObject tgt_, Vector3 pos_, bool isOne_)
	{
		if (parent_ != null)
		{
			tgt_.transform.parent = parent_;
			tgt_.transform.localPosition = Vector3.zero;
			tgt_.transform.localScale = Vector3.one;
		}
		Vector3 zero = Vector3.zero;
		float num = UnityEngine.Random.Range(0f, 360f);
		// Each axis radius is drawn between the inner and outer ellipse, so the sprite lands in a
		// ring around pos_ rather than on it.
		float num2 = UnityEngine.Random.Range(this.ellipsoidOut.x, this.ellipsoid.x);
		float num3 = UnityEngine.Random.Range(this.ellipsoidOut.y, this.ellipsoid.y);
		zero.x = pos_.x + num2 * Mathf.Cos(num);
		zero.y = pos_.y + num3 * Mathf.Sin(num);
		tgt_.transform.localPosition = zero;
		Vector3 one2 = Vector3.one;
		float num4 = UnityEngine.Random.Range(this.minSize, this.maxSize);
		one2.x *= num4;
		one2.y *= num4;
		tgt_.transform.localScale = one2;
		TweenScale safeComponent = tgt_.transform.GetSafeComponent<TweenScale>();
		safeComponent.isNoControllStartTween = true;
		if (!isOne_)
		{
			EventDelegate.Set(safeComponent.onFinished, new EventDelegate.Callback(this.Restart));
		}
		else
		{
			EventDelegate.Set(safeComponent.onFinished, new EventDelegate.Callback(this.Finished));
		}
		safeComponent.ResetToBeginning();
		if (!isOne_)
		{
			// Emission values are frame counts at 60 per second. With 30 and 90, the integer draw
			// gives 30 to 89, a duration of 0.5 to about 1.48 seconds.
			safeComponent.duration = (float)UnityEngine.Random.Range(this.minEmission, this.maxEmission) / 60f;
		}
		else
		{
			safeComponent.duration = 0.3f;
		}
		if (isOne_)
		{
			safeComponent.delay = 0f;
		}
		else if (this.randomDelay)
		{
			safeComponent.delay = UnityEngine.Random.Range(this.delayMin, this.delayMax);
		}
		else
		{
			safeComponent.delay = this.delayMin;
		}
		safeComponent.from = one2;
		safeComponent.PlayForward();
		safeComponent.enabled = true;
	}

	/// <summary>
	/// Returns the first inactive pool slot, or -1 once all are in use.
	/// </summary>
	private int GetSpriteIdx()
	{
		for (int i = 0; i < this.spritePool.Length; i++)
		{
			if (!this.spritePool[i].activeSelf)
			{
				return i;
			}
		}
		return -1;
	}

	public void Create(Transform parent_, int idx_, Vector3 pos_, bool isOne_ = false)
	{
		// Stops early when the pool runs out, so fewer than num stars may appear.
		for (int i = 0; i < this.num; i++)
		{
			int spriteIdx = this.GetSpriteIdx();
			if (spriteIdx == -1)
			{
				return;
			}
			this.effectActive[spriteIdx] = true;
			this.Setting(parent_, this.spritePool[spriteIdx], pos_, isOne_);
			this.spritePool[spriteIdx].SetActive(true);
		}
	}

	public void Delete(int idx_)
	{
		for (int i = 0; i < this.spritePool.Length; i++)
		{
			if (this.spritePool[i].activeSelf)
			{
				this.effectActive[i] = false;
				this.spritePool[i].SetActive(false);
				this.spritePool[i].transform.parent = base.gameObject.transform;
				this.spritePool[i].transform.localPosition = Vector3.zero;
				this.spritePool[i].transform.localScale = Vector3.one;
			}
		}
	}

	public void Restart()
	{
		// UITweener.current is the tween whose onFinished is firing, that is, the star that just
		// ended.
		GameObject gameObject = UITweener.current.gameObject;
		int index = int.Parse(gameObject.name);
		if (this.effectActive[index])
		{
			this.Setting(null, gameObject, Vector3.zero, false);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void Finished()
	{
		GameObject gameObject = UITweener.current.gameObject;
		int num = int.Parse(gameObject.name);
		this.effectActive[num] = false;
		this.spritePool[num].SetActive(false);
		this.spritePool[num].transform.parent = base.gameObject.transform;
		this.spritePool[num].transform.localPosition = Vector3.zero;
		this.spritePool[num].transform.localScale = Vector3.one;
	}
}
