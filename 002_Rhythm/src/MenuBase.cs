/*
 * Base class for menu widgets, adding a decided flag and helpers that build NGUI tweens. Each
 * helper removes any tween of the same kind already on the target and adds a fresh one that plays
 * once with steeper curves. It then resets the new tween to its start. SetFadeIn and SetFadeOut
 * can attach a one-shot finish callback. The other SetTween helpers return the new tween through a
 * ref so the caller can keep it.
 */
using UnityEngine;

public class MenuBase : Base {
	/// <summary>
	/// Exposed through IsDecide; MenuBtnDecide sets it when the button is chosen and clears it on
	/// re-enable.
	/// </summary>
	protected bool m_isDecide;

	public bool IsDecide{ get{ return m_isDecide; } set{ m_isDecide = value; } }

	protected void SetFadeIn(GameObject _go, EventDelegate ed = null, float _time = 0.2f)
	{
		TweenAlpha anim = _go.GetComponent<TweenAlpha>();
		// Removing the old tween first stops two TweenAlpha components from driving the same
		// alpha. Unity defers Destroy to the end of the frame, so the old tween may still update
		// this frame.
		if(anim != null){ GameObject.Destroy(anim); }
		anim = _go.AddComponent<TweenAlpha>();
		anim.from = 0.0f;
		anim.to = 1.0f;
		anim.duration = _time;
		anim.style = UITweener.Style.Once;
		anim.steeperCurves = true;
		anim.method = UITweener.Method.EaseIn;
		// Rewinds the new tween to its from value before it starts playing.
		anim.ResetToBeginning();

		// The true argument makes the callback one-shot, so it is removed after firing once.
		if(ed != null){ EventDelegate.Add(anim.onFinished,ed,true); }
	}

	/// <summary>
	/// Same as SetFadeIn but from 1 to 0, fading the object out.
	/// </summary>
	protected void SetFadeOut(GameObject _go, EventDelegate ed = null, float _time = 0.2f)
	{
		TweenAlpha anim = _go.GetComponent<TweenAlpha>();
		if(anim != null){ GameObject.Destroy(anim); }
		anim = _go.AddComponent<TweenAlpha>();
		anim.from = 1.0f;
		anim.to = 0.0f;
		anim.duration = _time;
		anim.style = UITweener.Style.Once;
		anim.steeperCurves = true;
		anim.method = UITweener.Method.EaseIn;
		anim.ResetToBeginning();

		if(ed != null){ EventDelegate.Add(anim.onFinished,ed,true); }
	}

	protected void SetTweenAlpha(GameObject _go, ref TweenAlpha _anim, float _from, float _to, float _time = 0.2f, UITweener.Method _method = UITweener.Method.EaseIn)
	{
		// The caller's previous tween goes to SafeDestroy, and then any TweenAlpha still found on
		// the object is destroyed. _anim is then reassigned, so the caller's field tracks the new
		// component.
		SafeDestroy(ref _anim);
		_anim = _go.GetComponent<TweenAlpha>();
		if(_anim != null){ GameObject.Destroy(_anim); }
		_anim = _go.AddComponent<TweenAlpha>();
		_anim.from = _from;
		_anim.to = _to;
		_anim.duration = _time;
		_anim.style = UITweener.Style.Once;
		_anim.steeperCurves = true;
		_anim.method = _method;
		_anim.ResetToBeginning();
	}

	protected void SetTweenRotation(GameObject _go, ref TweenRotation _anim, float _from, float _to, float _time = 0.3f, UITweener.Method _method = UITweener.Method.EaseIn)
	{
		SafeDestroy(ref _anim);
		_anim = _go.GetComponent<TweenRotation>();
		if(_anim != null){ GameObject.Destroy(_anim); }
		_anim = _go.AddComponent<TweenRotation>();
		// Only the z angle is tweened, in degrees; _from 0 and _to 90 turns the object a quarter
		// turn about z.
		_anim.from = new Vector3(0,0,_from);
		_anim.to = new Vector3(0,0,_to);
		_anim.duration = _time;
		_anim.style = UITweener.Style.Once;
		_anim.steeperCurves = true;
		_anim.method = _method;
		_anim.ResetToBeginning();
	}

	protected void SetTweenPosition(GameObject _go, ref TweenPosition _anim, Vector3 _from, Vector3 _to, float _time = 0.3f, UITweener.Method _method = UITweener.Method.EaseIn)
	{
		SafeDestroy(ref _anim);
		_anim = _go.GetComponent<TweenPosition>();
		if(_anim != null){ GameObject.Destroy(_anim); }
		_anim = _go.AddComponent<TweenPosition>();
		_anim.from = _from;
		_anim.to = _to;
		_anim.duration = _time;
		_anim.style = UITweener.Style.Once;
		_anim.steeperCurves = true;
		_anim.method = _method;
		_anim.ResetToBeginning();
	}

	protected void SetTweenScale(GameObject _go, ref TweenScale _anim, Vector3 _from, Vector3 _to, float _time = 0.3f, UITweener.Method _method = UITweener.Method.EaseIn)
	{
		SafeDestroy(ref _anim);
		_anim = _go.GetComponent<TweenScale>();
		if(_anim != null){ GameObject.Destroy(_anim); }
		_anim = _go.AddComponent<TweenScale>();
		_anim.from = _from;
		_anim.to = _to;
		_anim.duration = _time;
		_anim.style = UITweener.Style.Once;
		_anim.steeperCurves = true;
		_anim.method = _method;
		_anim.ResetToBeginning();
	}
	/// <summary>
	/// Uniform scale in x and y. z is kept at 1, which suits flat NGUI widgets.
	/// </summary>
	protected void SetTweenScale(GameObject _go, ref TweenScale _anim, float _from, float _to, float _time = 0.3f, UITweener.Method _method = UITweener.Method.EaseIn)
	{
		// _from 0 and _to 1 tweens the scale from (0,0,1) to (1,1,1).
		SetTweenScale(_go, ref _anim, new Vector3(_from,_from,1), new Vector3(_to,_to,1), _time, _method);
	}

}
