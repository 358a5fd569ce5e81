using UnityEngine;

/// <summary>
/// Background that shifts sideways with the tilt of the device.
/// </summary>
public class GyroBG : MonoBehaviour
{
	/// <summary>
	/// Shift at a tilt of 90 degrees, in UI units.
	/// </summary>
	public float moveRange = 20f;

	private Vector3 m_basePos;

	private float m_angleY;

	/// <summary>
	/// Tilt around the vertical axis in degrees, -90 to 90; positive when the right side is down.
	/// </summary>
	public float GetAngleY
	{
		get
		{
			return this.m_angleY;
		}
	}

	private void Awake()
	{
		this.m_basePos = base.transform.localPosition;
	}

	private void Update()
	{
		// The accelerometer's x is the share of gravity along the screen's width.
		this.m_angleY = Mathf.Asin(Mathf.Clamp(Input.acceleration.x, -1f, 1f)) * Mathf.Rad2Deg;
		base.transform.localPosition = this.m_basePos + new Vector3(-this.m_angleY / 90f * this.moveRange, 0f, 0f);
	}
}
