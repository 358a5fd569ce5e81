using UnityEngine;


/// <summary>
/// Instantiates a prefab as a child on Awake and merges it into the parent's NGUI drawing order.
/// Panel and widget depths are offset by the parent's depths, and the parent's layer is applied to
/// the whole instance.
/// </summary>
public class NguiPrefabWrapper : MonoBehaviour
{
	[SerializeField] private GameObject prefabObj = null;
	private GameObject instanceObj = null;
	
	public UIPanel parentPanel = null;
	public UIWidget parentWidget = null;
	
	
	protected void Awake()
	{
		Create();
	}
	
	public void Create()
	{
		// The null check makes Create callable again without making a second instance.
		if(instanceObj == null)
		{
			instanceObj = (GameObject)Instantiate(prefabObj);
			instanceObj.transform.parent = this.transform;
			instanceObj.transform.localScale = Vector3.one;
			instanceObj.transform.localPosition = Vector3.zero;
			instanceObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
			
			// An explicit parentPanel wins over a UIPanel on this object. Each panel in the
			// instance, inactive ones included, gains the parent's depth; for example, parent 10
			// plus child 2 gives 12.
			UIPanel p = (parentPanel != null) ? parentPanel : transform.GetComponent<UIPanel>();
			if(p != null)
			{
				int depth =p.depth;
				foreach(UIPanel pa in instanceObj.transform.GetComponentsInChildren<UIPanel>(true))
				{
					pa.depth+=depth;
				}
			}
			
			UIWidget w = (parentWidget != null) ? parentWidget : transform.GetComponent<UIWidget>();
			if(w != null)
			{
				int depth = w.depth;
				foreach(UIWidget wi in instanceObj.transform.GetComponentsInChildren<UIWidget>(true))
				{
					wi.depth+=depth;
				}
			}
			
			// Copies this object's layer to every descendant so the instance draws with the same
			// cameras.
			SetLayerByRecursive(instanceObj, gameObject.layer);
		}
	}
	
	private static void SetLayerByRecursive(GameObject go, int layer)
	{
		go.layer = layer;
		for(var i = 0; i < go.transform.childCount; i++)
		{
			SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
		}
	}
}
