using UnityEngine;

/// <summary>
/// Raises the render queue of this renderer and its direct children only; grandchildren are not
/// touched.
/// </summary>
public class RenderFrontThanNGUI : MonoBehaviour {

	[SerializeField]
	private int _RenderQueue = 4000;

	// Use this for initialization
	void Start () {
		if( renderer != null ){
			renderer.material.renderQueue = _RenderQueue;
		}
		Transform _tpSelf = transform;
		for (int ii = 0; ii < _tpSelf.childCount; ++ii){
			Transform _tpChild = _tpSelf.GetChild( ii );
			// Direct children without a renderer are skipped.
			if( _tpChild.gameObject.renderer != null ){ _tpChild.gameObject.renderer.material.renderQueue = _RenderQueue; }
		}
	}
}
