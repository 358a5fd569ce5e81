/*
 * Each time this object is enabled, rewinds its UITweener and plays it forward from the start.
 */
using UnityEngine;

public class EnableTweenPlay : MonoBehaviour {

    void OnEnable()
    {
		var tween=this.transform.GetSafeComponent<UITweener>();
		tween.ResetToBeginning();
		tween.enabled=true;
		tween.PlayForward();
    }
}
