/*
 * Places and scales the "Chara" child over the quad of this object's mesh. Start sorts the mesh
 * vertices into four corners with Vertices2Square. It then sets the child at a corner shifted by
 * half the quad's size, with z = 1, and chooses the child sprite's scale from type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rhythm;

namespace Rhythm
{
public class RhythmTextureController : MonoBehaviour {
	public const int SP_TOP_LEFT		 = 0;
	public const int SP_TOP_RIGHT	= 1;
	public const int SP_BOTTOM_LEFT	 = 2;
	public const int SP_BOTTOM_RIGHT = 3;
	public int type  = 0; //SPのタイプで４隅の位置が変わるので

	public GameObject charaSpr;
	private MeshFilter meshFilter;

	void Awake() {
		meshFilter = this.GetComponent<MeshFilter>();
		charaSpr = transform.FindChild("BackLayer").FindChild("Chara").gameObject;

	}

	void Start () {
		VerticesInfo[] vi = Vertices2Square(meshFilter.mesh.vertices);
		// vi[2] and vi[3] are the bottom-left and bottom-right corners and vi[1] is top-right. For
		// a quad from (0,0) to (2,2), midPoint is (-1,1). The default branch puts the child at
		// (2,0)+(-1,1) = (1,1), the centre; type 1 puts it at (2,2)+(-1,1) = (1,3).
		Vector2 midPoint = new Vector2((vi[2].vert.x-vi[3].vert.x)/2 , (vi[1].vert.y-vi[3].vert.y)/2);
		if( type == 1 ){
			charaSpr.transform.localPosition = new Vector3( vi[3].vert.x , vi[1].vert.y , 1);
		}else{
			charaSpr.transform.localPosition = RhythmController.SetVectorZ(vi[3].vert, 1);
		}
		charaSpr.transform.localPosition += new Vector3(midPoint.x,midPoint.y,0);

		switch( type ){
		// Type 0 scales the sprite to 1.3; every other type uses 1.5.
		case SP_TOP_LEFT: 
			charaSpr.transform.FindChild("Spr").localScale = new Vector3(1.3f,1.3f,1);
			break;
		default: 
			charaSpr.transform.FindChild("Spr").localScale = new Vector3(1.5f,1.5f,1);
			break;
		}
	}
	private static int CompareVec(VerticesInfo a, VerticesInfo b) {
		if(a.vert.y == b.vert.y)
		{
			return 0;
		}else{
			// Returns 1 when a is lower, so sorting puts higher y first.
			return a.vert.y < b.vert.y?1: -1;
		}
	}

	/// <summary>
	/// After the y sort, each pair is ordered by x, giving [top-left, top-right, bottom-left,
	/// bottom-right]. It needs at least four vertices; vertices past the fourth are ignored.
	/// </summary>
	public VerticesInfo[] Vertices2Square(Vector3[] vert)
	{
		List<VerticesInfo> info = new List<VerticesInfo>();
		for(int i = 0; i < vert.Length; i++){
			VerticesInfo vertTmp = new VerticesInfo();
			vertTmp.vert = vert[i];
			vertTmp.baseIndex = i;
			info.Add(vertTmp);
		}
		info.Sort(CompareVec);
		VerticesInfo[] sorted = info.ToArray();
		VerticesInfo[] ret = new VerticesInfo[4];
		
		// y==0が同じだったらx==0を比較する
		if (sorted[0].vert.x < sorted[1].vert.x) {
			ret[0] = sorted[0];
			ret[1] = sorted[1];
		}else{
			ret[0] = sorted[1];
			ret[1] = sorted[0];
		}
		
		// y==1が同じだったら比較する
		if (sorted[2].vert.x < sorted[3].vert.x) {
			ret[2] = sorted[2];
			ret[3] = sorted[3];
		}else{
			ret[2] = sorted[3];
			ret[3] = sorted[2];
		}
		return ret;
	}

	void Update () {
	}
	
	public struct VerticesInfo {
		public Vector3 vert;
		public int baseIndex;
	}
}
}
