// Stand-in for NGUI (not rebuilt): SpringPanel, moves a panel towards target (a local position) a little each
// frame, keeping its clipping region where it was (clipOffset moves the other way), and stops when it is there.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * NGUIMath.SpringLerp(strength, Time.unscaledDeltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);

		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.UpdateScrollbars(false);
		if (done)
		{
			enabled = false;
			if (sv != null) sv.StoppedMoving();
		}
	}

	/// <summary>Starts (or redirects) the spring on go towards pos.</summary>
	internal static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
