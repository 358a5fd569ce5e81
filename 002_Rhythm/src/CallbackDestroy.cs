/*
 * Gives a public method that destroys the GameObject this component is on, which can be used as a
 * callback target.
 */
using UnityEngine;

public class CallbackDestroy : MonoBehaviour {

	public void OnFinishedToDestroy() {
		Destroy( this.gameObject );
	}
}
