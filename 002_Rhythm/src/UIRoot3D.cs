using UnityEngine;

/// <summary>
/// UIの3D.
/// </summary>
public class UIRoot3D : MonoBehaviour {

	/// <summary>
	/// The mTran
	/// </summary>
	private static Transform mTran = null;
	/// <summary>
	/// mGo
	/// </summary>
	private static GameObject mGo;
	
	/// <summary>
	/// Gets the get transform.
	/// </summary>
	/// <value>The get mTran.</value>
	public static Transform GetTransform
	{
		get { return mTran; }
	}

	/// <summary>
	/// Gets the get game object.
	/// </summary>
	/// <value>The get m go.</value>
	public static GameObject GetGameObject
	{
		get { return mGo; }
	}
	
	void Awake()
	{
		// Static, so it holds whichever instance woke last, stays null before any Awake, and is
		// not cleared when that instance is destroyed.
		mTran = transform;
		mGo = gameObject;
		// Only the static references are needed, so per-frame updates are switched off.
		enabled = false;
	}
}
