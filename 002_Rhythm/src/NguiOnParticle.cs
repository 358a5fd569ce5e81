/*
 * Keeps a particle system placed over an NGUI element. Awake finds the UI camera by path, Start
 * applies a render queue to every renderer in the hierarchy, and Update maps the object's UI-space
 * position into the main camera's world.
 */
using UnityEngine;

/// <summary>
/// UI(Nguiのtkview2dかorthographicのカメラ)上にパーティクルだす
///
/// パーティクルの大きさは
/// パーティクスのマテリアルの大きさに依存する
/// </summary>
public class NguiOnParticle : MonoBehaviour
{
	
	public float _posZ = 0; //パーティクルの位置 。基本的にはカメラから見たベクトル
	[SerializeField]
	private int _RenderQueue = 4000;
	[SerializeField]
	private string _CameraPath = "UI Root/Camera";
	private ParticleSystem m_target;
	/////////////参照
	private Camera uiCamera;
	private bool isFirst = true;
	void Awake()
	{
		m_target = GetComponent<ParticleSystem>();
		transform.hasChanged = false;
		uiCamera = GameObject.Find(_CameraPath).GetComponent<Camera>();
	}
	
	void Start()
	{
		
		//レンダ設定
		SetRenderQueue(this, _RenderQueue);
	}

	/// <summary>
	/// Recurses through all children so nested particle renderers share the same queue.
	/// </summary>
	private static void SetRenderQueue(Component comp, int rq)
	{
		if(comp.renderer != null)
			comp.renderer.material.renderQueue = rq;
		
		Transform thisTransform = comp.transform;
		for(int i = 0; i < thisTransform.childCount; i++)
		{
			SetRenderQueue(thisTransform.GetChild(i), rq);
		}
	}
	
	
	public ParticleSystem particleSystem {
		get{ 
			return m_target;
		}
	}
	
	
	
	/// <summary>
	/// Update
	/// </summary>
	void Update ()
	{
		// Runs on the first frame and again only after something moves the transform.
		if(this.transform.hasChanged || isFirst){
			// Resets to the parent's origin, so the mapping always starts from the parent's
			// position rather than the previous result.
			this.transform.localPosition = new Vector3 (0, 0, 0);
			Vector3 pos = Camera.main.ViewportToWorldPoint(uiCamera.WorldToViewportPoint(this.transform.position));
	        this.transform.position = pos;
			//カメラからのベクトル変更
			pos = this.transform.localPosition;
			// Dividing by the world z scale makes _posZ a world-space distance rather than a local
			// one.
			pos.z = _posZ/this.transform.lossyScale.z;
			this.transform.localPosition = pos;
			//終わり
			isFirst = false;
			// The writes above set hasChanged themselves, so it is cleared last to avoid
			// repositioning every frame.
			this.transform.hasChanged = false;

		}	
	}
}
