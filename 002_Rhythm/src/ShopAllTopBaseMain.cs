using UnityEngine;

/// <summary>
/// Empty behaviour with no Start or Update work.
/// </summary>
public class ShopAllTopBaseMain : MonoBehaviour {

	/// <summary>
	/// スタート
	/// </summary>
	void Start () {
	

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
