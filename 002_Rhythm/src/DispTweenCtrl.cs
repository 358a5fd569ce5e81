/*
 * Shows or hides an object by replaying one of its TweenPosition components. Group 0 is used for
 * Show and group 1 for Hide, and both calls are ignored while the object is inactive.
 */
using System;
using UnityEngine;

public class DispTweenCtrl : MonoBehaviour
{
	private TweenPosition[] twList;

	private void Awake()
	{
		TweenPosition[] components = base.GetComponents<TweenPosition>();
		if (components == null || components.Length == 0)
		{
			Singleton<LogCatcher>.GetInstance().LogError("DispTweenCtrl : TweenPosition not found");
			UnityEngine.Object.Destroy(this);
			return;
		}
		this.twList = new TweenPosition[components.Length];
		foreach (TweenPosition tweenPosition in components)
		{
			// Tweens are stored by tweenGroup, so groups must run from 0 to count minus 1 without
			// repeats. For example, groups 0 and 1 fill both slots, while a group of 2 falls
			// outside a two-slot array.
			this.twList[tweenPosition.tweenGroup] = tweenPosition;
		}
	}

	public void Show()
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		this.twList[0].ResetToBeginning();
		this.twList[0].PlayForward();
	}

	public void Hide()
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		this.twList[1].ResetToBeginning();
		this.twList[1].PlayForward();
	}
}
