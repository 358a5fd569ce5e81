// Stand-in for NGUI (not rebuilt): UISlider, a progress bar the user drags: a drag on its background or
// foreground sets the value from where the touch is on the background (left edge 0, right edge 1).
using UnityEngine;

public class UISlider : UIProgressBar
{
	protected void OnDragBackground(GameObject go, Vector2 delta)
	{
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
		value = WorldToValue(UICamera.lastWorldPosition);
	}

	protected void OnDragForeground(GameObject go, Vector2 delta)
	{
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
		value = WorldToValue(UICamera.lastWorldPosition);
	}

	float WorldToValue(Vector3 world)
	{
		UIWidget w = mBG != null ? mBG : mFG;
		if (w == null || w.width <= 0) return value;
		Vector3 local = w.cachedTransform.InverseTransformPoint(world);
		return (local.x + w.pivotOffset.x * w.width) / w.width;
	}
}
