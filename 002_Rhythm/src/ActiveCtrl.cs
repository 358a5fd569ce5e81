using UnityEngine;

/// <summary>
/// SetParentEnable and SetParentDisable need a parent transform; on a root object transform.parent
/// is null.
/// </summary>
public class ActiveCtrl : Base
{
	public void SetEnable()
	{
		gameObject.SetActive (true);
	}

	public void SetDisable()
	{
		gameObject.SetActive (false);
	}

	public void SetParentEnable()
	{
		transform.parent.gameObject.SetActive (true);
	}

	public void SetParentDisable()
	{
		transform.parent.gameObject.SetActive (false);
	}
}

/// <summary>
/// Attach this script to a Unit and it will automatically instantiate the appropriate HUD prefab and attach it to the Unit.
/// </summary>

[AddComponentMenu("NGUI/Examples/Add Unit HUD")]
public class AddUnitHUD : MonoBehaviour
{
	/// <summary>
	/// Prefab to create.
	/// </summary>

	public GameObject prefab;

	/// <summary>
	/// Create the HUD.
	/// </summary>

	void Start ()
	{
		// We must have a prefab to work with
		if (prefab != null)
		{
			// Find an appropriate camera for this object's layer
			UICamera cam = UICamera.FindCameraForLayer(prefab.layer);

			// Found a camera
			if (cam != null)
			{
				// Add this object to the camera's list of children
				GameObject parent = cam.gameObject;
				// Setting parent keeps the world pose, so the local transform is reset afterwards
				// to place the HUD at the camera's origin with unit scale.
				GameObject go = Instantiate(prefab) as GameObject;
				Transform t = go.transform;
				t.parent = parent.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;

				// Set this object's target
				UnitHUD unit = go.GetComponent<UnitHUD>();
				// A prefab without UnitHUD is still created, just with no target.
				if (unit != null) unit.target = transform;
			}
			else
			{
				Debug.LogWarning("No camera found for layer " + LayerMask.LayerToName(prefab.layer), gameObject);
			}
		}

		// Remove this script as it's no longer needed
		Destroy(this);
	}
}
