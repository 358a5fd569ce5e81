// Stand-in for NGUI (not rebuilt): NGUIMath, the layout math: moving a rect, pivots, and the bounds of the
// widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>Moves the rect by (x, y) in its parent's space; the anchors it follows move with it.</summary>
	public static void MoveRect(UIRect rect, float x, float y)
	{
		int ix = (int)Mathf.Floor(x + 0.5f);
		int iy = (int)Mathf.Floor(y + 0.5f);
		Transform t = rect.cachedTransform;
		t.localPosition += new Vector3(ix, iy, 0f);
		if (rect.leftAnchor.target != null) rect.leftAnchor.absolute += ix;
		if (rect.rightAnchor.target != null) rect.rightAnchor.absolute += ix;
		if (rect.bottomAnchor.target != null) rect.bottomAnchor.absolute += iy;
		if (rect.topAnchor.target != null) rect.topAnchor.absolute += iy;
	}

	/// <summary>The pivot as a fraction of the size, measured from the bottom-left corner.</summary>
	internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>
	/// The box around the active widgets under root (root's own included), in relativeTo's local space.
	/// Returns false if there is none.
	/// </summary>
	internal static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform root, out Vector3 min, out Vector3 max)
	{
		min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		bool any = false;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector2 po = w.pivotOffset;
			float x0 = -po.x * w.width, y0 = -po.y * w.height;
			float x1 = x0 + w.width, y1 = y0 + w.height;
			Transform wt = w.cachedTransform;
			Vector3[] corners = { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(c));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
			any = true;
		}
		return any;
	}

	/// <summary>The share of the way a spring of that strength closes in deltaTime seconds.</summary>
	internal static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		return 1f - (float)System.Math.Exp(-strength * deltaTime);
	}
}
