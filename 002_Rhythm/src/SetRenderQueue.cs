/*
 * Gives this object's renderer its own copy of its material with the render queue set from
 * renderQueue, leaving the shared material untouched, and destroys that copy when the object is
 * destroyed; the renderer lookup falls back to the particle system's and then the mesh renderer's.
 */
using UnityEngine;

/// <summary>
/// レンダーキュー変更
/// </summary>
[RequireComponent(typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour
{
	public int renderQueue = 3000;
	
	Material	mMat;
	
	void Awake()
	{
		Renderer r = renderer;
		if( r == null )
		{
			ParticleSystem p = GetComponent<ParticleSystem>();
			if( p != null )
				r = p.renderer;
		}
		
		if( r == null )
		{
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			
			r = meshRenderer.renderer;
		}
		
		if( r != null )
		{
			mMat = new Material(r.sharedMaterial);
			mMat.renderQueue = renderQueue;
			r.material = mMat;
		}
	}
	
	void OnDestroy()
	{
		if (mMat != null) {
			Object.DestroyImmediate (mMat);
		}
	}

    public bool testReset = false;
}
