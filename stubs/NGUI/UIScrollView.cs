// Stand-in for NGUI (not rebuilt): UIScrollView, on a clipped UIPanel: its content (the widgets under it) is
// scrolled by moving the panel's transform one way and its clipOffset the other, so the position is kept in
// those two. Touch input does nothing here; the code moves it (SetDragAmount, ResetPosition, SpringPanel).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;

	public OnDragNotification onDragStarted;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;
	bool mPressed;

	internal UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public bool isPressed { get { return mPressed; } }

	/// <summary>Whether a touch is dragging the content; touch input does nothing here, so none is.</summary>
	public bool isDragging { get { return false; } }

	internal bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }

	internal bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	// The content's box in the panel's local space.
	bool ContentBounds(out Vector3 min, out Vector3 max)
	{
		return NGUIMath.CalculateRelativeWidgetBounds(transform, transform, out min, out max);
	}

	/// <summary>Scrolls so the content's pivot corner is in the view.</summary>
	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	/// <summary>
	/// Scrolls to a place in the content: x 0 shows its left end and 1 its right end; y 0 its top and 1 its
	/// bottom. With updateScrollbars the view stays where it is and the scroll bars are brought to it.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		Vector3 min, max;
		if (!ContentBounds(out min, out max) || min.x == max.x || min.y == max.y) return;

		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float cx = Mathf.Lerp(min.x + hx, max.x - hx, x);
		float cy = Mathf.Lerp(max.y - hy, min.y + hy, y);

		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - cx;
			if (canMoveVertically) pos.y += clip.y - cy;
			transform.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = cx;
		if (canMoveVertically) clip.y = cy;
		Vector4 cr = panel.baseClipRegion;
		panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>Sets the scroll bars from the view's place in the content (value) and the share shown (bar size).</summary>
	public void UpdateScrollbars(bool recalculateBounds = true)
	{
		if (panel == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		Vector3 min, max;
		if (!ContentBounds(out min, out max)) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		if (horizontalScrollBar != null)
			UpdateScrollbar(horizontalScrollBar, (clip.x - hx) - min.x, max.x - (clip.x + hx), max.x - min.x, clip.z);
		if (verticalScrollBar != null)
			UpdateScrollbar(verticalScrollBar, max.y - (clip.y + hy), (clip.y - hy) - min.y, max.y - min.y, clip.w);
	}

	// before/after: how much content is out of view on the start and end side.
	static void UpdateScrollbar(UIProgressBar bar, float before, float after, float contentSize, float viewSize)
	{
		before = Mathf.Max(0f, before);
		after = Mathf.Max(0f, after);
		float hidden = before + after;
		bar.value = hidden > 0.001f ? before / hidden : 0f;
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null) sb.barSize = contentSize > 0f ? Mathf.Clamp01(viewSize / contentSize) : 1f;
	}

	/// <summary>Scrolls to where the scroll bars' values say.</summary>
	public void UpdatePosition()
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : pv.x;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - pv.y;
		SetDragAmount(x, y, false);
		UpdateScrollbars(true);
	}

	/// <summary>
	/// Moves the content back inside the view where it has left it (at once, or by a spring). Returns whether
	/// it had to move.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		Vector3 min, max;
		if (!ContentBounds(out min, out max)) return false;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		Vector3 shift = Vector3.zero;
		if (canMoveHorizontally) shift.x = Constrain(min.x, max.x, clip.x - hx, clip.x + hx);
		if (canMoveVertically) shift.y = Constrain(min.y, max.y, clip.y - hy, clip.y + hy);
		if (shift.sqrMagnitude <= 0.1f) return false;

		Vector3 target = transform.localPosition + shift;
		if (instant)
		{
			transform.localPosition = target;
			panel.clipOffset -= new Vector2(shift.x, shift.y);
			UpdateScrollbars(false);
		}
		else SpringPanel.Begin(gameObject, target, 13f);
		return true;
	}

	// How far content [cMin, cMax] must move so that it lies inside view [vMin, vMax] if it is shorter, or
	// covers it if it is longer.
	static float Constrain(float cMin, float cMax, float vMin, float vMax)
	{
		bool shorter = cMax - cMin <= vMax - vMin;
		if (shorter ? cMin < vMin : cMin > vMin) return vMin - cMin;
		if (shorter ? cMax > vMax : cMax < vMax) return vMax - cMax;
		return 0f;
	}

	/// <summary>A touch pressed on (true) or let go of (false) the content.</summary>
	public void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = true;
			currentMomentum = Vector3.zero;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
			return;
		}
		mPressed = false;
		if (!(restrictWithinPanel && RestrictWithinBounds(false))) StoppedMoving();
	}

	internal void StoppedMoving()
	{
		if (onStoppedMoving != null) onStoppedMoving();
	}
}
