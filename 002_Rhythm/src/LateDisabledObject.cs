/*
 * Deactivates its GameObject m_late scaled seconds after each enable, restarting the countdown on
 * every enable.
 */
using UnityEngine;
using System.Collections;


public class LateDisabledObject : MonoBehaviour
{
	public float m_late = 2.0f;

	void OnEnable()
	{
		StartCoroutine( LateDisabled() ); 
	}

	IEnumerator LateDisabled ()
	{
		yield return new WaitForSeconds (m_late);
		
		gameObject.SetActive( false );
	}
}
