// Stand-in for NGUI (not rebuilt): UITweener, the base of the tweens. A tween is a MonoBehaviour that the
// frame loop updates: after its delay it moves its factor from 0 to 1 (or back) over its duration, eases it
// (method, animationCurve) and hands it to OnUpdate; a Once tween then disables itself and runs onFinished,
// with UITweener.current set to it. The game's own NGUI keeps a count of running tweens (IsStartTween) that
// its input guard polls; a tween marked isNoControllStartTween is left out of it. The scenes' tweens rest disabled.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished is running.</summary>
	public static UITweener current;

	// The scenes hold their tweens at rest (disabled): the code plays them and reads enabled as "playing". So a
	// tween that stands for the missing scene's (a blank, see the engine's Host) starts disabled; one asked for as
	// any tween is the plainest, a TweenScale.
	static UITweener()
	{
		Host.BlankSetup += c => { if (c is UITweener) ((UITweener)c).enabled = false; };
		Host.BlankTypes[typeof(UITweener)] = typeof(TweenScale);
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public bool steeperCurves = false;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public bool isNoControllStartTween = false;

	bool mStarted;
	float mStartTime;
	float mFactor;
	bool mForward = true;
	List<EventDelegate> mFinishing;

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	// ---- running tweens (the game's input guard) ----

	static readonly HashSet<UITweener> sRunning = new HashSet<UITweener>();
	static int sGuards;

	/// <summary>An input guard starts watching the running tweens; paired with TermStartTween.</summary>
	public static void InitStartTween() { ++sGuards; }

	public static void TermStartTween()
	{
		if (sGuards > 0 && --sGuards == 0) sRunning.Clear();
	}

	/// <summary>Whether, while a guard watches, a tween not marked isNoControllStartTween is running.</summary>
	public static bool IsStartTween()
	{
		sRunning.RemoveWhere(t => t == null || !t.isActiveAndEnabled);
		if (sGuards == 0) return false;
		foreach (UITweener t in sRunning)
			if (!t.isNoControllStartTween) return true;
		return false;
	}

	// ---- the frame ----

	void Update()
	{
		if (sGuards > 0) sRunning.Add(this);
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		float step = duration > 0f ? delta / duration : 1000f;
		mFactor += mForward ? step : -step;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mForward = !mForward;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mForward = !mForward;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			mStarted = false;
			enabled = false;
			Finished();
		}
		else Sample(mFactor, false);
	}

	// Runs onFinished once. Handlers may change the list (Set, Add); the delegates that were there and are
	// not one-shot stay in it after the new ones.
	void Finished()
	{
		if (current == this) return;
		UITweener before = current;
		current = this;
		List<EventDelegate> running = mFinishing = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(running);
		if (running != null)
			foreach (EventDelegate ed in running)
				if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, false);
		mFinishing = null;
		current = before;
	}

	// ---- playing ----

	/// <summary>Applies the eased value at that point of the tween (0 start, 1 end).</summary>
	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		const float halfPi = Mathf.PI * 0.5f;
		switch (method)
		{
			case Method.EaseIn:
				v = 1f - Mathf.Cos(v * halfPi);
				if (steeperCurves) v *= v;
				break;
			case Method.EaseOut:
				v = Mathf.Sin(v * halfPi);
				if (steeperCurves) v = 1f - (1f - v) * (1f - v);
				break;
			case Method.EaseInOut:
				v = v - Mathf.Sin(v * Mathf.PI * 2f) / (Mathf.PI * 2f);
				if (steeperCurves)
				{
					float d = v * 2f - 1f;
					float sign = d < 0f ? -1f : 1f;
					float r = 1f - Mathf.Abs(d);
					v = sign * (1f - r * r) * 0.5f + 0.5f;
				}
				break;
			case Method.BounceIn:
				v = Bounce(v);
				break;
			case Method.BounceOut:
				v = 1f - Bounce(1f - v);
				break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(v) : v, isFinished);
	}

	// Reaches 1 in a rising arc, then bounces on it three times.
	static float Bounce(float t)
	{
		const float k = 7.5625f, w = 2.75f;
		if (t < 1f / w) return k * t * t;
		if (t < 2f / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
		if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
		t -= 2.625f / w;
		return k * t * t + 0.984375f;
	}

	public void Play(bool forward = true)
	{
		mForward = forward;
		if (!enabled)
		{
			mStarted = false;
			enabled = true;
		}
		Update();
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>Goes back to the start of the current direction and applies it; the delay counts again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	/// <summary>Removes the delegate, also from the onFinished being run, if any.</summary>
	public void RemoveOnFinished(EventDelegate del)
	{
		if (onFinished != null) onFinished.Remove(del);
		if (mFinishing != null) mFinishing.Remove(del);
	}

	public void RemoveOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Remove(onFinished, del);
		EventDelegate.Remove(mFinishing, del);
	}

	/// <summary>Makes the start value the current one.</summary>
	public virtual void SetStartToCurrentValue() { }

	/// <summary>Makes the end value the current one.</summary>
	public virtual void SetEndToCurrentValue() { }

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>The tween of type T of group 0 on go (added if there is none), set to play once forward from the start.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = null;
		foreach (T c in go.GetComponents<T>())
			if (c != null && c.tweenGroup == 0) { comp = c; break; }
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mForward = true;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.animationCurve = null;
		comp.enabled = true;
		return comp;
	}
}
