using UnityEngine;

/// <summary>
/// Forces chosen axes of a BoxCollider to fixed sizes on every frame, so a size set by other code
/// lasts at most until this component's next Update.
/// </summary>
public class BoxColliderForceSize : MonoBehaviour {
	public BoxCollider boxCollider;
	

	public Vector3 boxSize;


	void Awake(){
		if(boxCollider == null)
		{
			//get BoxCollider from self gameobject
			boxCollider = gameObject.GetComponent<BoxCollider>();
		}
	
	}


	/// <summary>
	/// Each axis is overridden only when its boxSize component is above zero; zero or negative
	/// keeps the collider's own value.
	/// </summary>
	void Update () {
		if(boxCollider != null)
		{
			//override values if size is valid
			Vector3 size = boxCollider.size;
			if (boxSize.x > 0)
				size.x = boxSize.x;
			if (boxSize.y > 0)
				size.y = boxSize.y;
			if (boxSize.z > 0)
				size.z = boxSize.z;
			
			boxCollider.size = size;
		}
	}
}
