using UnityEngine;

/// <summary>
/// A HUD made by AddUnitHUD under the UI camera: each frame it moves to where its target unit is
/// seen on screen.
/// </summary>
public class UnitHUD : MonoBehaviour
{
	public Transform target;

	private Camera m_worldCam;
	private Camera m_uiCam;

	private void Start()
	{
		if ( target != null )
		{
			m_worldCam = NGUITools.FindCameraForLayer( target.gameObject.layer );
		}
		m_uiCam = NGUITools.FindCameraForLayer( gameObject.layer );
	}

	private void LateUpdate()
	{
		if ( target == null || m_worldCam == null || m_uiCam == null )
		{
			return;
		}

		Vector3 _pos = m_worldCam.WorldToViewportPoint( target.position );
		transform.position = m_uiCam.ViewportToWorldPoint( _pos );

		// Kept on the UI plane.
		_pos = transform.localPosition;
		_pos.z = 0.0f;
		transform.localPosition = _pos;
	}
}
