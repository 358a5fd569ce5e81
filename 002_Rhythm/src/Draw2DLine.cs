/*
 * Draws a polyline with thickness from point each frame: segments become quads in a mesh, which
 * Graphics.DrawMesh renders on the GUI layer with a material whose render queue follows an NGUI
 * widget.
 */
using UnityEngine;

public class Draw2DLine : MonoBehaviour {
	public Vector3[]		point;
	public Color					color;
	/// <summary>
	/// Full line thickness; the mesh uses half of it on each side of the centre line.
	/// </summary>
	public int width = 1;
	//
	public enum RenderType
	{
		FRONT,
		BACK,
		EQUAL,
	}
	public UIWidget sorttarget;
	/// <summary>
	/// FRONT sets the queue one above sorttarget, BACK one below, and EQUAL the same.
	/// </summary>
	public RenderType sorttype;

	private int							_lastQueue;
	private Mesh						m_Mesh;
	private Material				m_LineMaterial;

	void Awake () {
		m_LineMaterial = createLineMaterial(color);
		if ( m_Mesh == null ) {
			m_Mesh = new Mesh();
		}
	}
	void OnDestroy()
	{
		// MeshEraser
		if ( m_Mesh != null ) {
			Destroy( m_Mesh );
			m_Mesh = null;
		}
		// MaterialEraser
		if ( m_LineMaterial != null ) {
			Destroy( m_LineMaterial );
			m_LineMaterial = null;
		}
	}

	void Update(){
		// At least two points are needed to form a segment.
		if( point.Length > 1 ) {
			if( sorttarget != null && sorttarget.drawCall != null ) {
				int q = sorttarget.drawCall.renderQueue;
				if( sorttype != RenderType.EQUAL ) {
					// For example, a target queue of 3000 with FRONT gives 3001.
					q += ( sorttype == RenderType.FRONT ) ? 1 : -1;
				}
				// The material is only written when the queue changes.
				if( _lastQueue != q ) {
					_lastQueue = q;
					m_LineMaterial.renderQueue = _lastQueue;
				}
			}
			m_LineMaterial.color = color;
			// Scales the half-width by camera scale over own scale so the on-screen thickness
			// stays steady.
			float width = UICamera.mainCamera.transform.lossyScale.magnitude / transform.lossyScale.magnitude * this.width * 0.5f;
			CreateMeshLineWidth( point, width );
			// 描画
			Graphics.DrawMesh(
				m_Mesh,
				transform.localToWorldMatrix,
				m_LineMaterial,
				LayerMask.NameToLayer("GUI")
			);
		}
	}

	void CreateMeshLineWidth( Vector3[] _point, float _width )
	{
		// Each segment gets 4 vertices and 6 indices, so 3 points give 8 vertices and 12 indices.
		int faces = point.Length - 1;
		Vector3[]	vertices = new Vector3[faces * 4];
		int[]		tris = new int[faces * 6];

		int cnt = 0;
		for( int i=0; i < point.Length-1; i++ ) {
			Vector3 p0 = point[ i ];
			Vector3 p1 = point[ i+1 ];
			//法線（ベクトルの90°回転）
			Vector3 n = ( new Vector3( p1.y, p0.x ) - new Vector3( p0.y, p1.x ) ).normalized * _width;
			//頂点
			vertices[ cnt*4+0 ] = new Vector3( p0.x - n.x, p0.y - n.y );
			vertices[ cnt*4+1 ] = new Vector3( p0.x + n.x, p0.y + n.y );
			vertices[ cnt*4+2 ] = new Vector3( p1.x + n.x, p1.y + n.y );
			vertices[ cnt*4+3 ] = new Vector3( p1.x - n.x, p1.y - n.y );
			//ポリゴン
			tris[ cnt*6+0 ] = cnt * 4 + 0;
			tris[ cnt*6+1 ] = cnt * 4 + 2;
			tris[ cnt*6+2 ] = cnt * 4 + 1;
			tris[ cnt*6+3 ] = cnt * 4 + 2;
			tris[ cnt*6+4 ] = cnt * 4 + 0;
			tris[ cnt*6+5 ] = cnt * 4 + 3;

			cnt++;
		}

		m_Mesh.Clear();
		m_Mesh.vertices = vertices;
		m_Mesh.triangles = tris;
	}
	
	private Material createLineMaterial(Color color) {
		
		// The colour put into the shader is only the starting value; Update sets material.color
		// every frame.
		var material = new Material("Shader \"Lines/Background\" { Properties { _Color (\"Main Color\", Color) = (" + color.r + "," + color.g + "," + color.b + "," + color.a + ") } SubShader { Pass { Cull [_Cull] ZWrite on Blend SrcAlpha OneMinusSrcAlpha Colormask RGBA Lighting Off Offset 1, 1 Color[_Color] }}}");
		
		return material;
	}
}
