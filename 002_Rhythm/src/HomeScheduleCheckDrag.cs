/*
 * Runs dragDownWork once per drag when a large downward drag event arrives; OnDragOut re-arms it.
 */
using UnityEngine;

public class HomeScheduleCheckDrag : SystemCtrlBase
{
	public EventDelegate dragDownWork;

	private bool m_isDrag;

	public void OnDrag(Vector2 delta_)
	{
		// 1024 is a squared length, so drag events of 32 units or less are ignored.
		if (!base.enabled || m_isDrag || Mathf.Abs(delta_.sqrMagnitude) <= 1024f)
		{
			return;
		}
		delta_.y *= -1f;
		YmCmnLib.DRAG_DIRECTION vectorDirection = Singleton<YmCmnLib>.GetInstance().GetVectorDirection(delta_);
		YmCmnLib.DRAG_DIRECTION direction = vectorDirection;
		if (direction == YmCmnLib.DRAG_DIRECTION.DOWN)
		{
			if (dragDownWork != null)
			{
				dragDownWork.Execute();
			}
		}
		// Set for every direction, so later events in the same drag are ignored even if they point
		// down.
		m_isDrag = true;
	}

	public void OnDragOut(GameObject draggedObject_)
	{
		m_isDrag = false;
	}
}
