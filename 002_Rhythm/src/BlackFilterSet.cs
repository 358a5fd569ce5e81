/*
 * Fades a band of raster lines. Each frame, every RasterMesh line is painted black at defAlpha,
 * except lines startIdx through startIdx+size-1, which are fully transparent.
 */
using UnityEngine;

public class BlackFilterSet : MonoBehaviour {

	public int lineNum = 64;
	public float defAlpha = 0.8f;
	
	public int startIdx = -1;
	public int size;
	
	private RasterMesh m_rasterMesh;
	
	void OnEnable()
	{
		m_rasterMesh = GetComponent<RasterMesh>();
		m_rasterMesh.Init(lineNum);
		
		renderer.material.renderQueue = 4000;
	}
	
	void Update()
	{
		for(int i =0;i < m_rasterMesh.GetSize();++i)
		{
			float a;
			if(i >= startIdx && i < startIdx+size)
				a = 0;
			else
				a = defAlpha;
		
			m_rasterMesh.SetLineColor(i,new Color(0,0,0,a));
		}
	}
	
}
