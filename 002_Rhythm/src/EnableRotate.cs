/*
 * Sets the object's rotation to the given Euler angles whenever it is enabled.
 */
using UnityEngine;

public class EnableRotate : MonoBehaviour {
	
	public Vector3 rotation;
	
	void OnEnable(){
		transform.eulerAngles = rotation;
	}
}
