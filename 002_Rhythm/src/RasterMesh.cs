/*
 * Builds and edits a vertical strip mesh of size quads. Pairs of vertices (left at x=-0.5, right
 * at x=0.5) are stacked downward from y=0 to y=-1, with UV v running from 0 to 1. One Init
 * overload must run first: it adds the MeshFilter and MeshRenderer, fills the vertex arrays and
 * uploads the mesh. The setters only edit the working copy vt and raise dirty flags. Update then
 * copies each dirty channel into the mesh and recalculates bounds at most once per frame. orgVt
 * keeps the positions and UVs as first built.
 */
using UnityEngine;

public class RasterMesh : MonoBehaviour
{
    public enum SURF
    {
        XZ,
        XY,
        YZ
    }

    public enum VT
    {
        UL,
        UR,
        DR,
        DL,
        MAX
    }

    struct VT_DAT
    {
        public Vector3 pos;
        public Vector2 uv;
        public Color color;
    }

    public const byte VT_UL = 0;
    public const byte VT_UR = 1;
    public const byte VT_DR = 2;
    public const byte VT_DL = 3;

    public int size = 1;
    public float ONE;
    public int VTX_NUM;
    public int TRI_NUM;

    public Material matr;
    private MeshFilter meshFilter;
    private MeshRenderer meshRender;
    private Mesh mesh;
    /// <summary>
    /// Working per-vertex data edited by the setters. Index 2r is the left vertex and 2r+1 the
    /// right vertex of row r.
    /// </summary>
    private VT_DAT[] vt;
    private VT_DAT[] orgVt;
    private Vector3[] vtPosList;
    private Vector2[] vtUvList;
    private Color[] vtColorList;
    private int[] triIndicesList;

    /// <summary>
    /// isBounds is raised by every setter and gates all work in Update, while the other three flags
    /// pick which channels are re-uploaded.
    /// </summary>
    private bool isRenewPos;
    private bool isRenewUv;
    private bool isRenewColor;
    private bool isBounds;

    public Vector2 defOfs = new Vector2(-0.5f, -0.5f);
    public Vector2 defSize = new Vector2(1f, 1f);
    public Rect defSpr = new Rect(-0.5f, -0.5f, 1f, 1f);
    Vector3[] ctVtx = new Vector3[]{
        new Vector3( -0.5f, 0f, -0.5f ),
        new Vector3( -0.5f, 0f,  0.5f ),
        new Vector3(  0.5f, 0f, -0.5f ),
        new Vector3(  0.5f, 0f,  0.5f )
    };

    private Rect sprRect;
    private Rect imgRect;

    public float GetONE()
    {
        return ONE;
    }

    public int GetSize()
    {
        return size;
    }

    public int GetVtxNum()
    {
        return VTX_NUM;
    }

    private void InitCore(int size_, Material mtl_)
    {
        size = size_;

        // A non-positive size returns before any component, array or mesh is created, so nothing
        // is built.
        if( size <= 0 )
        {
            return;
        }

        // There is one pair of vertices per row and size+1 rows. For example, size 64 gives 130
        // vertices, 128 triangles and ONE = 1/64.
        VTX_NUM = 4 + (size - 1) * 2;
        TRI_NUM = VTX_NUM - 2;

        ONE = 1f / (float)size;

        gameObject.AddComponent("MeshFilter");
        gameObject.AddComponent("MeshRenderer");

        meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
        meshRender = (MeshRenderer)GetComponent(typeof(MeshRenderer));
        meshRender.renderer.material = matr;
        meshRender.castShadows = false;
        meshRender.receiveShadows = false;
        mesh = meshFilter.mesh;

        vtPosList = new Vector3 [VTX_NUM];
        vtUvList = new Vector2 [VTX_NUM];
        vtColorList = new Color [VTX_NUM];
        triIndicesList = new int [TRI_NUM * 3];

        vt = new VT_DAT [VTX_NUM];
        orgVt = new VT_DAT [VTX_NUM];

        // The first two rows are set by hand. Each further row copies the entry two places back,
        // ONE lower in y and ONE further in v, so the last row ends at y=-1 and v=1.
        vt [0].pos = orgVt [0].pos = new Vector3(-0.5f, 0f, 0f);
        vt [1].pos = orgVt [1].pos = new Vector3(0.5f, 0f, 0f);
        vt [2].pos = orgVt [2].pos = new Vector3(-0.5f, -ONE, 0f);
        vt [3].pos = orgVt [3].pos = new Vector3(0.5f, -ONE, 0f);

        vt [0].uv = orgVt [0].uv = new Vector2(0f, 0f);
        vt [1].uv = orgVt [1].uv = new Vector2(1f, 0f);
        vt [2].uv = orgVt [2].uv = new Vector2(0f, ONE);
        vt [3].uv = orgVt [3].uv = new Vector2(1f, ONE);

        int cnt = 4;

        for( int idx = 0; idx < size - 1; idx++ )
        {
            vt [cnt].pos = orgVt [cnt].pos = vt [cnt - 2].pos + new Vector3(0f, -ONE, 0f);
            vt [cnt + 1].pos = orgVt [cnt + 1].pos = vt [cnt - 1].pos + new Vector3(0f, -ONE, 0f);

            vt [cnt].uv = orgVt [cnt].uv = vt [cnt-2].uv + new Vector2(0f, ONE);
            vt [cnt + 1].uv = orgVt [cnt + 1].uv = vt [cnt-1].uv + new Vector2(0f, ONE);
            cnt += 2;
        }

        RenewVtPosList();
        RenewVtUvList();
        RenewVtColorList();

        // Vertices are assigned before triangles because Unity rejects triangle indices beyond the
        // current vertex count.
        mesh.vertices = vtPosList;
        mesh.uv = vtUvList;
        mesh.colors = vtColorList;

        // Each step writes the two triangles of one quad, (i,i+1,i+2) and (i+2,i+1,i+3). For
        // example, i=2 gives 2,3,4 and 4,3,5, joining rows 1 and 2. TRI_NUM is even, so the loop
        // runs size times.
        for (int idx = 0; idx < TRI_NUM; idx += 2)
        {
            triIndicesList[ 0 + idx * 3 ] = 0 + idx;
            triIndicesList[ 1 + idx * 3 ] = 1 + idx;
            triIndicesList[ 2 + idx * 3 ] = 2 + idx;
            triIndicesList[ 3 + idx * 3 ] = 2 + idx;
            triIndicesList[ 4 + idx * 3 ] = 1 + idx;
            triIndicesList[ 5 + idx * 3 ] = 3 + idx;
        }
        mesh.triangles = triIndicesList;

        isRenewPos = false;
        isRenewUv = false;
        isRenewColor = false;
        isBounds = false;

        // A material passed to Init replaces the one taken from the inspector field above.
        if( mtl_ )
        {
            SetMaterial(mtl_);
        }
    }

    public void Init()
    {
        InitCore(64, null);
    }

    public void Init(int size_)
    {
        InitCore(size_, null);
    }

    public void Init(Material mtl_)
    {
        InitCore(64, mtl_);
    }

    public void Init(int size_, Material mtl_)
    {
        InitCore(size_, mtl_);
    }

    private void RenewVtPosList()
    {
        for (int idx = 0; idx < vt.Length; idx++)
        {
            vtPosList[idx] = vt[idx].pos;
        }
        mesh.vertices = vtPosList;
    }

    private void RenewVtUvList()
    {
        for (int idx = 0; idx < vt.Length; idx++)
        {
            vtUvList[idx] = vt[idx].uv;
        }
        mesh.uv = vtUvList;
    }

    private void RenewVtColorList()
    {
        for (int idx = 0; idx < vt.Length; idx++)
        {
            vtColorList[idx] = vt[idx].color;
        }
        mesh.colors = vtColorList;
    }

    public void SetMaterial(Material mtrl_)
    {
        matr = mtrl_;
        meshRender.renderer.material = matr;
    }

    /// <summary>
    /// The change reaches the mesh in the next Update, not immediately.
    /// </summary>
    public void SetVtxPos(int idx_, Vector3 pos_)
    {
        vt[idx_].pos = pos_;
        isRenewPos = true;
        isBounds = true;
    }

    /// <summary>
    /// Moves row line_: its left vertex goes to pos_ and its right vertex width_ further along x.
    /// </summary>
    public void SetLinePos(int line_, Vector3 pos_, float width_)
    {
        SetVtxPos(0 + line_ * 2, pos_);
        SetVtxPos(1 + line_ * 2, pos_ + new Vector3(width_, 0f, 0f));
    }

    public Vector3 GetVtxPos(int idx_)
    {
        return vt[idx_].pos;
    }

    public Vector3 GetOrgVtxPos(int idx_)
    {
        return orgVt[idx_].pos;
    }

    public void SetVtxUv(int idx_, Vector2 uv_)
    {
        vt[idx_].uv = uv_;
        isRenewUv = true;
        isBounds = true;
    }

    public void SetVtxColor(int idx_, Color color_)
    {
        vt[idx_].color = color_;
        isRenewColor = true;
        isBounds = true;
    }

    /// <summary>
    /// Colours every vertex at once; the upload still waits for Update.
    /// </summary>
    public void SetVtxColor(Color color_)
    {
        for(int idx=0; idx < VTX_NUM; idx++)
        {
            vt[idx].color = color_;
        }

        isRenewColor = true;
        isBounds = true;
    }

    public void SetLineColor(int line_, Color color_)
    {
        SetVtxColor(0 + line_ * 2, color_);
        SetVtxColor(1 + line_ * 2, color_);
    }

    public Color GetOrgVtxColor(int idx_)
    {
        return orgVt[idx_].color;
    }

    /// <summary>
    /// Forces every channel to be re-uploaded on the next Update even if no setter ran.
    /// </summary>
    public void OrderAllUpdate()
    {
        isRenewPos = true;
        isRenewUv = true;
        isRenewColor = true;
        isBounds = true;
    }

    /// <summary>
    /// Destroys only this component; the added MeshFilter and MeshRenderer stay on the GameObject.
    /// </summary>
    public void term()
    {
        Destroy(this);
    }

    /// <summary>
    /// Applies pending edits, then clears all flags so frames without edits do no work.
    /// </summary>
    void Update()
    {
        if (isBounds)
        {
            if (isRenewPos)
            {
                RenewVtPosList();
            }

            if (isRenewUv)
            {
                RenewVtUvList();
            }

            if (isRenewColor)
            {
                RenewVtColorList();
            }

            // Bounds are recomputed after any edit so that culling sees the moved vertices.
            mesh.RecalculateBounds();

            isRenewPos = false;
            isRenewUv = false;
            isRenewColor = false;
            isBounds = false;
        }
    }
}
