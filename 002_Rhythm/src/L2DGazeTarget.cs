using UnityEngine;

/// <summary>
/// A point a Live2D model looks at. While enabled, the target model follows this object's position
/// on screen; when turned off, the model looks ahead again.
/// </summary>
public class L2DGazeTarget : MonoBehaviour
{
	public LAppModelTheatreBase target;

	public bool enable = false;

	private bool m_isLooking = false;

	private void Update()
	{
		if (target == null || target.GetModel() == null)
		{
			return;
		}
		if (enable)
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(base.transform.position);
			target.GetModel().SetLookAtScreen(pos.x, pos.y);
			m_isLooking = true;
		}
		else if (m_isLooking)
		{
			target.GetModel().SetLookAtScreen();
			m_isLooking = false;
		}
	}
}
