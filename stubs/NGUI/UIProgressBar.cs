// Stand-in for NGUI (not rebuilt): UIProgressBar, the base of sliders and scroll bars: a value from 0 to 1
// shown by a foreground widget over a background one. A change of value runs onChange, with
// UIProgressBar.current set to the bar; at Start, OnStart runs and then onChange once.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>The handle that marks the value, if any.</summary>
	public Transform thumb;

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] float mValue = 1f;

	public UIWidget foregroundWidget { get { return mFG; } }

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			Notify();
		}
	}

	void Notify()
	{
		UIProgressBar before = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = before; }
	}

	protected void Start()
	{
		OnStart();
		if (current == null) Notify();
	}

	/// <summary>Set-up done by a derived control at Start.</summary>
	protected virtual void OnStart() { }
}
