using UnityEngine;

/// <summary>
/// Makes its object hop once: it rises jumpHeight and comes back down over jumpTime seconds.
/// </summary>
public class JumpAction : MonoBehaviour
{
	public float jumpHeight = 20.0f;
	public float jumpTime = 0.3f;

	private Vector3 m_basePos;
	private float m_time;
	private bool m_isJump = false;

	public void CallJump()
	{
		// A jump already under way starts again from the same ground.
		if ( m_isJump == false )
		{
			m_basePos = transform.localPosition;
		}
		m_time = 0.0f;
		m_isJump = true;
	}

	private void Update()
	{
		if ( m_isJump == false )
		{
			return;
		}

		m_time += Time.deltaTime;
		if ( m_time >= jumpTime )
		{
			transform.localPosition = m_basePos;
			m_isJump = false;
			return;
		}
		transform.localPosition = m_basePos + Vector3.up * ( jumpHeight * Mathf.Sin( Mathf.PI * m_time / jumpTime ) );
	}
}
