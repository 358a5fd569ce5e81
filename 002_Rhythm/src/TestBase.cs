/*
 * Splits one map image into a grid of cutNumW by cutNumH quad meshes on the XZ surface, then
 * builds IK node chains along every grid row and every grid column from the quads' corner
 * vertices. Each frame Update pulls every row chain and column chain toward the marker's local
 * position. RenewMapMesh then averages the row node and column node of each grid point and writes
 * the result into the corners of the quads around it, so neighbouring quads keep shared corners
 * and the grid bends as one sheet. Awake builds the meshes and nodes that Update and RenewMapMesh
 * depend on.
 */
using UnityEngine;
using System.Collections.Generic;

//==============================================================================
//[TestBase]マップオブジェクトの上下左右に移動できる，ボーンをマウスで動かす様なテストができるテストベース
//
//==============================================================================
public class TestBase : MonoBehaviour {
	//マップ画像のサイズ
	private const float IMG_W = 1024f;
	/// <summary>
	/// Pixel size of the map image, divided among the quads for their image rectangles.
	/// </summary>
	private const float IMG_H = 585f;
	//マップメッシュのサイズ
	private const float SPR_W = 10.24f;
	/// <summary>
	/// World size of the whole map, centred on the origin; 1024 pixels over 10.24 units gives 100
	/// pixels per unit.
	/// </summary>
	private const float SPR_H = 5.85f;

	public GameObject meshBase;

	public GameObject pointWBase;
	public GameObject pointHBase;

	//IKによるグリッド補正として
	//MapObjの上下左右にnode作る
	//補正したいグリッドのサイズに応じて1つ増やして配置

	public int cutNumW;
	/// <summary>
	/// Quads across and down; the grid has one more point than quads in each direction.
	/// </summary>
	public int cutNumH;

	public Material mapMtl;

	//マーカーとマップオブジェクトの差分
	public GameObject marker;
	//マップオブジェクトの数
	private int m_objNum;
	//マップオブジェクト
	private GameObject[] m_mapObj;
	//マップオブジェクトのメッシュを制御するクラス
	private MeshBase[] m_mapMesh;
	//マップオブジェクト頂点のノード
	private YmGameLib.IK.Node[] m_nodesList;
	/// <summary>
	/// One chain per grid row, cutNumH + 1 chains of cutNumW + 1 nodes; m_nodesHList holds one per
	/// column, cutNumW + 1 chains of cutNumH + 1 nodes.
	/// </summary>
	private List<YmGameLib.IK.Node[]> m_nodesWList;
	private List<YmGameLib.IK.Node[]> m_nodesHList;

	private Dictionary<string, GameObject> m_pointDic;

	private Vector3 markerCt;

	private float m_rad;

	//------------------------------------------------------------------------
	//初期化
	//========================================================================
	void Awake()
	{
		// Quad i sits in column i % cutNumW and row i / cutNumW.
		m_objNum = cutNumW * cutNumH;

		m_mapObj = new GameObject[m_objNum];
		m_mapMesh = new MeshBase[m_objNum];

		//spriteのサイズと含有をセット
		var sprR = new Rect(-SPR_W * 0.5f, -SPR_H * 0.5f, SPR_W, SPR_H);
		var imgR = new Rect(0f, 0f, IMG_W, IMG_H);

		//マップオブジェクトを初期化
		for (int i = 0; i < m_mapObj.Length; i++)
		{
			//メッシュ生成
			m_mapObj[i] = (GameObject)Instantiate(meshBase);
			m_mapObj[i].gameObject.SetActive(true);
			Singleton<YmCmnLib>.GetInstance().AttachObj(transform.gameObject, m_mapObj[i]);

			//メッシュ調整クラスにコンポ
			m_mapMesh[i] = m_mapObj[i].GetComponent<MeshBase>();
			//メッシュ初期化
			m_mapMesh[i].Init(false);

			//マテリアルセット
			m_mapMesh[i].SetMaterial(mapMtl);

			//sprに分割した
			var cutSprR = new Rect(-SPR_W * 0.5f, -SPR_H * 0.5f, SPR_W / cutNumW, SPR_H / cutNumH);
			// e.g. cutNumW 4, cutNumH 3, i 6: column 2, row 1, so x = -5.12 + 2 * 2.56 = 0 and y =
			// -2.925 + 1 * 1.95 = -0.975.
			cutSprR.x += (i % cutNumW) * cutSprR.width;
			cutSprR.y += (i / cutNumW) * cutSprR.height;

			//imgに分割した比率がどうなるか
			var cutImgR = new Rect(0f, 0f, IMG_W / cutNumW, IMG_H / cutNumH);
			// The same i 6 in image space: width 256, height 195, so x = 512 and y = 195.
			cutImgR.x += (i % cutNumW) * cutImgR.width;
			cutImgR.y += (i / cutNumW) * cutImgR.height;

			//スプライトの設定
			m_mapMesh[i].SetSprite(cutSprR, cutImgR, cutImgR, MeshBase.SURF.XZ, 0f, Color.grey);
			//頂点を暗く
			m_mapMesh[i].SetVtxColorR(new Color(0.8f, 0.8f, 0.8f, 1f));
		}


		//グリッドを形成しているノードを作成.
		m_nodesWList = new List<YmGameLib.IK.Node[]>();
		m_nodesHList = new List<YmGameLib.IK.Node[]>();

		for (int h = 0; h < cutNumH + 1; h++)
		{
			m_nodesWList.Add(new YmGameLib.IK.Node[cutNumW + 1]);
		}
		for (int h = 0; h < cutNumW + 1; h++)
		{
			m_nodesHList.Add(new YmGameLib.IK.Node[cutNumH + 1]);
		}

		//頂点情報のポジションを基にノードを２次元リストを作る
		Vector3 pos = Vector3.zero;

		for (int h = 0; h < cutNumH + 1; h++)
		{
			var nodes = m_nodesWList[h];
			for (int w = 0; w < cutNumW + 1; w++)
			{
				// Grid point (h, w) takes the DL corner of quad (h, w); the last column uses DR of
				// the quad to its left, the last row uses UL of the quad below, and the far corner
				// uses UR.
				if (h < cutNumH)
				{
					if (w < cutNumW)
					{
						pos = m_mapMesh[h * cutNumW + (w + 0)].GetVtxPos(MeshBase.VT.DL);
					}
					else
					{
						pos = m_mapMesh[h * cutNumW + (w - 1)].GetVtxPos(MeshBase.VT.DR);
					}
				}
				else
				{
					if (w < cutNumW)
					{
						pos = m_mapMesh[(h - 1) * cutNumW + (w + 0)].GetVtxPos(MeshBase.VT.UL);
					}
					else
					{
						pos = m_mapMesh[(h - 1) * cutNumW + (w - 1)].GetVtxPos(MeshBase.VT.UR);
					}
				}

				nodes[w] = new YmGameLib.IK.Node(pos);
			}
			m_nodesWList[h] = nodes;
		}

		// Same corner lookup, walked column by column.
		for (int w = 0; w < cutNumW + 1; w++)
		{
			var nodes = m_nodesHList[w];
			for (int h = 0; h < cutNumH + 1; h++)
			{
				if (w < cutNumW)
				{
					if (h < cutNumH)
					{
						pos = m_mapMesh[h * cutNumW + (w + 0)].GetVtxPos(MeshBase.VT.DL);
					}
					else
					{
						pos = m_mapMesh[(h - 1) * cutNumW + w].GetVtxPos(MeshBase.VT.UL);
					}
				}
				else
				{
					if (h < cutNumH)
					{
						pos = m_mapMesh[h * cutNumW + (w - 1)].GetVtxPos(MeshBase.VT.DR);
					}
					else
					{
						pos = m_mapMesh[(h - 1) * cutNumW + (w - 1)].GetVtxPos(MeshBase.VT.UR);
					}
				}

				nodes[h] = new YmGameLib.IK.Node(pos);
			}
			m_nodesHList[w] = nodes;
		}

		// Applies the node layout once before the first frame.
		RenewMapMesh();

		// The marker starts on the UR corner of the last quad, the far corner of the grid.
		marker.transform.localPosition = m_mapMesh[m_objNum - 1].GetVtxPos(MeshBase.VT.UR);
		markerCt = marker.transform.localPosition;
		markerCt.x += 2.0f;

	}

	//ノードのポジションを基にグリッド補正を再現
	private void RenewMapMesh()
	{
		// Every grid point has one row node and one column node; the mesh uses their midpoint,
		// e.g. (1,0,0) and (1,0,2) give (1,0,1).
		var pos_list = new Vector3[cutNumH + 1, cutNumW + 1];

		//格子点のノードの平均地点を格子点にする
		for (int h = 0; h < cutNumH + 1; h++)
		{
			for (int w = 0; w < cutNumW + 1; w++)
			{
				var nodes_w = m_nodesWList[h];
				var nodes_h = m_nodesHList[w];

				Vector3 pos_w = nodes_w[w].pos;
				Vector3 pos_h = nodes_h[h].pos;

				pos_list[h, w] = (pos_w + pos_h) * 0.5f;
			}
		}

		//表示調整
		for (int h = 0; h < cutNumH; h++)
		{
			for (int w = 0; w < cutNumW; w++)
			{
				// Quad idx takes its four corners from grid points (h, w) to (h + 1, w + 1), so
				// adjacent quads share edge points.
				int idx = h * cutNumW + w;

				//左下
				var vt = pos_list[h, w];
				m_mapMesh[idx].SetVtxPos(MeshBase.VT.DL, vt);
				//右下
				vt = pos_list[h, w + 1];
				m_mapMesh[idx].SetVtxPos(MeshBase.VT.DR, vt);
				//左上
				vt = pos_list[h + 1, w];
				m_mapMesh[idx].SetVtxPos(MeshBase.VT.UL, vt);
				//右上
				vt = pos_list[h + 1, w + 1];
				m_mapMesh[idx].SetVtxPos(MeshBase.VT.UR, vt);
			}
		}



	}



	private void Update()
	{
		//sprのサイズ
		var sprR = new Rect(-SPR_W * 0.5f, -SPR_H * 0.5f, SPR_W, SPR_H);

		//グリッド補正を再現させるために
		//ノードのポジションを移動
		var markerMovePos = marker.transform.localPosition;
		for (int i = 0; i < m_nodesWList.Count; i++)
		{
			// Row chains use one quad width as their spacing, e.g. 10.24 / 4 = 2.56.
			YmGameLib.IK.MoveJointsXY(m_nodesWList[i], 1f, 30f, sprR.width / cutNumW, markerMovePos);
		}

		var markerMovePos2 = marker.transform.localPosition;
		for (int i = 0; i < m_nodesHList.Count; i++)
		{
			// Column chains use one quad height as their spacing, e.g. 5.85 / 3 = 1.95.
			YmGameLib.IK.MoveJointsYZ(m_nodesHList[i], 1f, 30f, sprR.height / cutNumH, markerMovePos2);
		}

		// Writes the moved nodes back into the meshes each frame.
		RenewMapMesh();
	}
}
