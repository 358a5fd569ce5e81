/*
 * Turns the object each frame by angle_persec degrees per second on each Euler axis.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
	public Vector3	angle_persec;
	
	
	void Update()
	{
		transform.eulerAngles += angle_persec * Time.deltaTime;
	}
}
