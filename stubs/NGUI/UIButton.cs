// Stand-in for NGUI (not rebuilt): UIButton. A click (Unity's OnClick message, which NGUI's UICamera sends to
// the object touched) runs the onClick delegates, with UIButton.current set to the button. A disabled button
// (the component, or its collider) ignores clicks.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>The object whose widgets show the button's state (NGUI tints them; nothing is drawn here).</summary>
	public GameObject tweenTarget;

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = collider;
			return col == null || col.enabled;
		}
		set
		{
			Collider col = collider;
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
