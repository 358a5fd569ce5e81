/*
 * Builds and drives a textured quad mesh on its own GameObject: Init adds a MeshFilter and
 * MeshRenderer and lays out either four vertices (one face) or eight (front plus a back face).
 * Setters only write into the per-vertex vt array and raise dirty flags. Update copies the changed
 * channels into the Mesh once per frame and recalculates bounds. Sprite rectangles are in world
 * units and texture regions in pixels, scaled to UV by the shared ONE texel size, and an optional
 * frame list swaps UV and size on a per-Update countdown.
 */
using UnityEngine;

public class MeshBase : MonoBehaviour
{
	/// <summary>
	/// Chooses the layout in Init (true: one face, false: two); SetVtxPos and SetVtxColor read it
	/// on every call, so it has to keep the value Init used.
	/// </summary>
	public bool isBackCulling = true;

	/// <summary>
	/// Texel size of a 1024x1024 texture; UV conversions multiply pixel rectangles by it.
	/// </summary>
	public static Vector2	ONE_DEF	= new Vector2(1.0f/1024,  1.0f/1024);
	/// <summary>
	/// Static, so SetMaterial on any instance changes the pixel-to-UV scale for every MeshBase and
	/// for the static ConvUVList helpers.
	/// </summary>
	public static Vector2	ONE		= ONE_DEF;
	
	public Vector2 defOfs	= new Vector2(-0.5f, -0.5f);
	public Vector2 defSize	= new Vector2( 1.0f,  1.0f);
	public Rect    defSpr	= new Rect(-0.5f, -0.5f, 1.0f, 1.0f);

	// ２次元平面で使用される４頂点
	private Vector3[] ctVtx = new Vector3[4] 
	{
		new Vector3( -0.5f, 0.0f, -0.5f),
		new Vector3( -0.5f, 0.0f,  0.5f),
		new Vector3(  0.5f, 0.0f, -0.5f),
		new Vector3(  0.5f, 0.0f,  0.5f),
	};

	//	頂点番号
	public const byte VT_UL		= 0;
	public const byte VT_UR		= 1;
	public const byte VT_DR		= 2;
	public const byte VT_DL		= 3;
	public const byte VT_RUL	= 4;
	public const byte VT_RUR	= 5;
	public const byte VT_RDR	= 6;
	public const byte VT_RDL	= 7;
	
	//	８頂点
	public enum VT : int
	{
		/// <summary>
		/// UL..DL index the front face and RUL..RDL the back face; MAX equals the vertex count of
		/// eight.
		/// </summary>
		UL = 0,
		UR,
		DR,
		DL,
		RUL,
		RUR,
		RDR,
		RDL,
		MAX
	}
	
	//	対向を作成する検索用テーブル（０．１互換用）
	VT[] convReverseVt = 
	{
		VT.RUL, VT.RUR, VT.RDR, VT.RDL
	};

	//　１頂点のデータ
    struct VT_DAT
	{
		public Vector3 pos;	//	頂点位置
		public Vector2 uv;	//	UV座標
		public Color	color;	//	頂点カラー
	};
    
	public Material			matr;		//	元マテリアル
	private MeshFilter		meshFilter;	//	メッシュフィルタ
	private MeshRenderer	meshRender;	//	メッシュレンダラ
	private Mesh			mesh;		//	メッシュデータ

	/// <summary>
	/// Working copy of every vertex, four or eight long; VT_DAT is a struct, so setters write
	/// through vt[i] in place, and the Renew methods copy it into the parallel arrays below.
	/// </summary>
	private VT_DAT[]	vt;				//	頂点専用リスト
	private Vector3[]	vtPosList;		//	頂点（位置）
	private Vector2[]	vtUvList;		//	頂点（UV）
	private Color[]		vtColorList;	//	頂点（色）
	private int[]		triIndicesList;	//	頂点インデックス

	private bool		isRenewPos;		//	位置情報更新
	private bool		isRenewUv;		//	情報更新
	private bool		isRenewColor;	//	情報更新
	/// <summary>
	/// Set by every setter along with a channel flag; Update does nothing unless it is true.
	/// </summary>
	private bool		isBounds;		//	情報更新

	//	スプライトの情報
	private Rect		sprRect;
	/// <summary>
	/// One slot after InitF and two after InitW, so the two-rect SetSprite needs the two-sided
	/// layout.
	/// </summary>
	private Rect[]		imgRect;
	private SURF		surf;
	private float		setZ;

	//	アニメーション情報
	private AnimInfo[]	animInfoList;
	/// <summary>
	/// Counts down once per Update; the frame changes when it drops below zero.
	/// </summary>
	private int			animTime = 0;
	private int			animIdx  = 0;
	private bool		isAnim		= false;
	/// <summary>
	/// Remaining passes through the frame list; negative means endless looping.
	/// </summary>
	private int			animNum;	//	アニメ表示回数
	private bool		isAnimEnd	= false;
	
	public enum SURF : int
	{
		XZ,		// ２次元平面として使用（XZ平面）
		XY,		// ２次元平面として使用（XY平面）
		YZ,		// ２次元平面として使用（YZ平面）
	}

	//
	//	アニメーション設定
	//
	public class AnimInfo
	{
		/// <summary>
		/// Region in texture pixels, converted to UV by SetSprUV; its width and height also set the
		/// quad's aspect ratio, and time counts Update calls.
		/// </summary>
		public	Rect	uvRect;	//	表示用UVの情報
		public	int		time;	//	表示時間
		
		//	コンストラクタ
		public AnimInfo(Rect uv_, int time_)
		{
			uvRect	= uv_;
			time	= time_;
		}
	}
	
	//	縦横比に合わせたスプライト位置の設定
	public void SetSprPosAspect(Vector2 wh_)
	{
		Rect r = GetSprPosAspect(wh_);
		SetSprPos(r);
	}

	/// <summary>
	/// Fits the longer side to 1 and centres the rect on the origin: (200, 100) gives width 1,
	/// height 0.5, x -0.5, y -0.25. Equal sides give the unit square; (0, 0) takes the else branch
	/// and yields NaN from 0/0.
	/// </summary>
	public static Rect GetSprPosAspect(Vector2 wh_)
	{
	Rect r;
	
		r = new Rect();
		//	縦横比に合わせてスプライトの表示エリアのサイズを作成
		if (wh_.x > wh_.y) {
			r.width  = 1.0f;
			r.height = wh_.y / wh_.x;
		}
		else {
			r.width  = wh_.x / wh_.y;
			r.height = 1.0f;
		}
		r.x		= -(r.width  / 2.0f);
		r.y		= -(r.height / 2.0f);
	
		return r;
	}
	
	public const int	ANIM_LOOP	= -1;
	
	
	//	アニメーション情報の設定
	public void SetAnimInfo(AnimInfo[] list_, int animNum_)
	{
		// The list must hold at least one frame; frame 0 is shown at once rather than on the next
		// Update.
		animInfoList	= list_;
		animIdx			= 0;
		
		SetSprPosAspect(new Vector2(animInfoList[0].uvRect.width, animInfoList[0].uvRect.height));
		SetSprUV(animInfoList[animIdx].uvRect);
		
		animTime		= animInfoList[animIdx].time;
		animNum			= animNum_;
		isAnim			= true;
		isAnimEnd		= false;
	}
	
	public bool IsAnimEnd()
	{
		return isAnimEnd;
	}
    
	/**
	*	２次元平面の初期化
	*/
    private void InitF()
    {
		// One-face layout: four vertices and two triangles sharing the UR-DL diagonal.
		vtPosList         = new Vector3[4];
		vtUvList          = new Vector2[4];
		vtColorList       = new Color[4];
		triIndicesList    = new int[6];
		
		imgRect			  = new Rect[1];

		//	各上下左右の点の初期値をセット
		vt    = new VT_DAT[4];
		// Placeholder square with zero UVs and colour alpha 0 until SetSprite or the setters
		// replace them.
		vt[0].pos   = new Vector3(0, 0, 0);
		vt[0].uv    = new Vector2(0,0);
		vt[0].color = new Color(1,1,1,0);
		vt[1].pos   = new Vector3(1, 0, 0);
		vt[1].uv    = new Vector2(0,0);
		vt[1].color = new Color(1,1,1,0);
		vt[2].pos   = new Vector3(1,-1, 0);
		vt[2].uv    = new Vector2(0,0);
		vt[2].color = new Color(1,1,1,0);
		vt[3].pos   = new Vector3(0,-1, 0);
		vt[3].uv    = new Vector2(0,0);
		vt[3].color = new Color(1,1,1,0);

		RenewVtPosList();
		RenewVtUvList();
		RenewVtColorList();

		// Vertices go in before triangles, since Unity rejects triangle indices beyond the current
		// vertex count.
		mesh.vertices	= vtPosList;
		mesh.uv			= vtUvList;
		mesh.colors		= vtColorList;
		
		triIndicesList[0] = 0; triIndicesList[1] = 1; triIndicesList[2] = 3;
		triIndicesList[3] = 1; triIndicesList[4] = 2; triIndicesList[5] = 3;
		
		mesh.triangles	= triIndicesList;

		isRenewPos		= false;
		isRenewUv		= false;
		isRenewColor	= false;
		isBounds		= false;
    }
    
	/**
	*	３次元平面の初期化
	*/
	private void InitW()
    {
		// Like InitF, but vertices 4-7 duplicate 0-3 and get their own triangles.
		vtPosList         = new Vector3[8];
		vtUvList          = new Vector2[8];
		vtColorList       = new Color[8];
		triIndicesList    = new int[12];

		imgRect			  = new Rect[2];

		//	各上下左右の点の初期値をセット
		vt    = new VT_DAT[8];
		vt[0].pos   = vt[4].pos   = new Vector3(0, 0, 0);
		vt[0].uv    = vt[4].uv    = new Vector2(0,0);
		vt[0].color = vt[4].color = new Color(1,1,1,0);
		vt[1].pos   = vt[5].pos   = new Vector3(1, 0, 0);
		vt[1].uv    = vt[5].uv    = new Vector2(0,0);
		vt[1].color = vt[5].color = new Color(1,1,1,0);
		vt[2].pos   = vt[6].pos   = new Vector3(1,-1, 0);
		vt[2].uv    = vt[6].uv    = new Vector2(0,0);
		vt[2].color = vt[6].color = new Color(1,1,1,0);
		vt[3].pos   = vt[7].pos   = new Vector3(0,-1, 0);
		vt[3].uv    = vt[7].uv    = new Vector2(0,0);
		vt[3].color = vt[7].color = new Color(1,1,1,0);

		imgRect			= new Rect[2];

		RenewVtPosList();
		RenewVtUvList();
		RenewVtColorList();

		mesh.vertices	= vtPosList;
		mesh.uv			= vtUvList;
		mesh.colors		= vtColorList;
		
		triIndicesList[0] = 0; triIndicesList[1] = 1; triIndicesList[2] = 3;
		triIndicesList[3] = 1; triIndicesList[4] = 2; triIndicesList[5] = 3;
			
		// These list the same corners in reverse winding, so the back triangles face the opposite
		// side and the quad shows from both sides under back-face culling.
		triIndicesList[6] = 4; triIndicesList[7] = 7; triIndicesList[8]  = 6;
		triIndicesList[9] = 6; triIndicesList[10]= 5; triIndicesList[11] = 4;

		mesh.triangles	= triIndicesList;

		isRenewPos		= false;
		isRenewUv		= false;
		isRenewColor	= false;
		isBounds		= false;
    }

	//
	//	初期化
	//
    public void Init(bool isBackCulling_ = true)
    {
    	// Must run before any setter; until then vt and mesh are null.
    	isBackCulling = isBackCulling_;
    	
		// メッシュのコンポーネントを追加
		gameObject.AddComponent("MeshFilter");
		gameObject.AddComponent("MeshRenderer");
		// メッシュ情報の取得
		meshFilter	= (MeshFilter)	 GetComponent(typeof(MeshFilter));
		meshRender	= (MeshRenderer) GetComponent(typeof(MeshRenderer));

		// Uses the public matr field, so it has to be assigned before Init; SetMaterial replaces
		// it later.
		meshRender.renderer.material	= matr;
		//	影の作用を設定
		meshRender.castShadows		= false;
		meshRender.receiveShadows	= false;
		
		// メッシュの設定
		mesh	        = meshFilter.mesh;
		
		//	初期化
		if (isBackCulling) InitF();
		else               InitW();
    }

	//
	//	Vtx情報を配列に流しこみ
	//
    void RenewVtPosList()
    {
    	// Loops over vt.Length, so it serves both layouts; InitF and InitW size the arrays to
    	// match.
    	for (int i = 0; i < vt.Length; i ++) {
	    	vtPosList[i] = vt[i].pos;
    	}
        mesh.vertices = vtPosList;
    }
    
	void RenewVtUvList()
    {
    	for (int i = 0; i < vt.Length; i ++) {
        	vtUvList[i] = vt[i].uv;
        }
        mesh.uv = vtUvList;
    }

    void RenewVtColorList()
    {
    	for (int i = 0; i < vt.Length; i ++) {
        	vtColorList[i] = vt[i].color;
        }
        mesh.colors = vtColorList;
    }

	//
	//	マテリアルの変更
	//
    public void SetMaterial(Material mtrl_)
    {
    	matr					= mtrl_;
        meshRender.renderer.material	= matr;
        Texture tex = matr.mainTexture;
        // Texel size from the new main texture, e.g. 512x256 gives (1/512, 1/256), for all
        // instances.
        ONE = new Vector2(1.0f / tex.width, 1.0f / tex.height);
    }
    
	//
	//	スプライトの設定
	//
	public void SetSprite(Rect spr_, Rect img_, SURF surf_, float z_, Color color_)
	{
	    // Stored so SetSprPos(Rect) and SetSprPosAspect can later reposition with the same surface
	    // and depth.
	    sprRect	= spr_;
	    imgRect[0]	= img_;
	    surf	= surf_;
	    setZ	= z_;
	    
	    SetSprPos(spr_, surf_, setZ);
	    SetSprUV(img_);
	    SetVtxColor(color_);
	}
	
	//
	//	スプライトの設定
	//
	public void SetSprite(Rect spr_, Rect imgA_, Rect imgB_, SURF surf_, float z_, Color color_)
	{
	    sprRect	      = spr_;
	    imgRect[0]    = imgA_;
	    imgRect[1]    = imgB_;
	    surf	      = surf_;
	    setZ	      = z_;

	    SetSprPos(spr_, surf_, z_);
	    SetSprUV(imgA_, imgB_);
	    SetVtxColor(color_);
	}
	
	//
	//	位置情報の書き換え
	//
	public void SetSprPos(Rect spr_, SURF surf_, float z_)
	{
		// Maps the 2D rect onto the chosen plane with z_ as the remaining axis: XZ puts z_ in Y,
		// XY in Z, YZ in X (rect x to Y, rect y to Z). Rect y is the lower edge (DL, DR) and y +
		// height the upper (UL, UR).
		switch (surf_) {
		case SURF.XZ:
		    SetVtxPos(VT.DL, new Vector3(spr_.x,          z_, spr_.y));
		    SetVtxPos(VT.UL, new Vector3(spr_.x,          z_, spr_.y + spr_.height));
		    SetVtxPos(VT.DR, new Vector3(spr_.x + spr_.width, z_, spr_.y));
		    SetVtxPos(VT.UR, new Vector3(spr_.x + spr_.width, z_, spr_.y + spr_.height));
			break;
		case SURF.XY:
		    SetVtxPos(VT.DL, new Vector3(spr_.x,          spr_.y, z_));
		    SetVtxPos(VT.UL, new Vector3(spr_.x,          spr_.y + spr_.height, z_));
		    SetVtxPos(VT.DR, new Vector3(spr_.x + spr_.width, spr_.y, z_));
		    SetVtxPos(VT.UR, new Vector3(spr_.x + spr_.width, spr_.y + spr_.height, z_));
			break;
		case SURF.YZ:
		    SetVtxPos(VT.DL, new Vector3( z_, spr_.x,          spr_.y));
		    SetVtxPos(VT.UL, new Vector3( z_, spr_.x,          spr_.y + spr_.height));
		    SetVtxPos(VT.DR, new Vector3( z_, spr_.x + spr_.width, spr_.y));
		    SetVtxPos(VT.UR, new Vector3( z_, spr_.x + spr_.width, spr_.y + spr_.height));
			break;
		}
	}

	//
	//	スプライトの位置情報の設定
	//
	public void SetSprPos(Rect spr_)
	{
		// Before any SetSprite call this uses SURF.XZ and depth 0, the field defaults.
		SetSprPos(spr_, surf, setZ);
	}

	//
	//　頂点の位置を指定
	//
	//	pos_	:	頂点位置
	//
	public void SetVtxPos( VT vtx_, Vector3 pos_ )
	{
		vt[(int) vtx_].pos = pos_;
		
		//	頂点反転のチェック
		if (!isBackCulling) {
			// The back-face partner (UL to RUL, UR to RUR, DR to RDR, DL to RDL) gets the same
			// position so both faces move together.
			vt[(int) convReverseVt[(int) vtx_]].pos = pos_;
		}		
		
		isRenewPos = true;
		isBounds = true;
	}
	
	//
	//	頂点の位置を取得
	//
	//	vt_	:	頂点
	//
	public Vector3 GetVtxPos(VT vtx_)
	{
		return vt[(int) vtx_].pos;
	}

	/// <summary>
	/// img_ is in texture pixels: with ONE at 1/1024, x 256 and width 128 give U from 0.25 to
	/// 0.375. Only front vertices change, since SetVtxUv does not mirror to the back face.
	/// </summary>
	public void SetSprUV(Rect img_)
	{
	Rect rtm;
	
		rtm  = img_;
	
		rtm.x		*= ONE.x;
		rtm.y		*= ONE.y;
		rtm.width	*= ONE.x;
		rtm.height	*= ONE.y;
	
	    SetVtxUv(VT.DL, new Vector2(rtm.x, rtm.y));
	    SetVtxUv(VT.UL, new Vector2(rtm.x, rtm.y + rtm.height));
	    SetVtxUv(VT.DR, new Vector2(rtm.x + rtm.width, rtm.y));
	    SetVtxUv(VT.UR, new Vector2(rtm.x + rtm.width, rtm.y + rtm.height));
	}
	
	public void SetSprUV(Rect imgA_, Rect imgB_)
	{
	Rect rtm;
	
		rtm  = imgA_;
	
		rtm.x		*= ONE.x;
		rtm.y		*= ONE.y;
		rtm.width	*= ONE.x;
		rtm.height	*= ONE.y;
	
    	SetVtxUv(VT.DL, new Vector2(rtm.x,            rtm.y));
    	SetVtxUv(VT.UL, new Vector2(rtm.x,            rtm.y + rtm.height));
    	SetVtxUv(VT.DR, new Vector2(rtm.x + rtm.width, rtm.y));
    	SetVtxUv(VT.UR, new Vector2(rtm.x + rtm.width, rtm.y + rtm.height));

		rtm  = imgB_;

		rtm.x		*= ONE.x;
		rtm.y		*= ONE.y;
		rtm.width	*= ONE.x;
		rtm.height	*= ONE.y;

    	SetVtxUv(VT.RDL, new Vector2(rtm.x,            rtm.y));
    	SetVtxUv(VT.RUL, new Vector2(rtm.x,            rtm.y + rtm.height));
    	SetVtxUv(VT.RDR, new Vector2(rtm.x + rtm.width, rtm.y));
    	SetVtxUv(VT.RUR, new Vector2(rtm.x + rtm.width, rtm.y + rtm.height));
	}

	//	UV変換用の作業領域
	public static Rect wkRect;

	//	２次元平面のUV座標変換
	public static void ConvUVListF(Vector2[] list_, Rect img_)
	{
		// Writes the UVs into a caller-owned list in vertex order (0 UL, 1 UR, 2 DR, 3 DL) without
		// touching any instance; the list needs four entries, and wkRect is a static scratch
		// shared by both helpers.
		wkRect		= img_;
	
		wkRect.x		*= ONE.x;
		wkRect.y		*= ONE.y;
		wkRect.width	*= ONE.x;
		wkRect.height	*= ONE.y;

		list_[3] = new Vector2(wkRect.x,               wkRect.y );
		list_[0] = new Vector2(wkRect.x,               wkRect.y + wkRect.height);
		list_[2] = new Vector2(wkRect.x + wkRect.width, wkRect.y );
		list_[1] = new Vector2(wkRect.x + wkRect.width, wkRect.y + wkRect.height);

	}

	//	３次元平面のUV座標変換
	public static void ConvUVListW(Vector2[] list_, Rect img_)
	{
		wkRect		= img_;
	
		wkRect.x		*= ONE.x;
		wkRect.y		*= ONE.y;
		wkRect.width	*= ONE.x;
		wkRect.height	*= ONE.y;
		
		list_[3] = new Vector2(wkRect.x,               wkRect.y );
		list_[0] = new Vector2(wkRect.x,               wkRect.y + wkRect.height);
		list_[2] = new Vector2(wkRect.x + wkRect.width, wkRect.y );
		list_[1] = new Vector2(wkRect.x + wkRect.width, wkRect.y + wkRect.height);
		
		//	Rの設定を作成
		list_[7] = new Vector2(wkRect.x,               wkRect.y );
		// Back face (indices 4-7, so the list needs eight entries) repeats the front UVs.
		list_[4] = new Vector2(wkRect.x,               wkRect.y + wkRect.height);
		list_[6] = new Vector2(wkRect.x + wkRect.width, wkRect.y );
		list_[5] = new Vector2(wkRect.x + wkRect.width, wkRect.y + wkRect.height);
	}

	//
	//	頂点のUV座標を変更
	//
	//	vt_		:	変更したい頂点
	//	uv_		:	変更する値
	//
	public void SetVtxUv( VT vtx_, Vector2 uv_ )
	{
	    vt[(int)(vtx_)].uv = uv_;
	    isRenewUv = true;
		isBounds = true;
	}

	//
	//	頂点色の設定
	//
	public void SetVtxColor( VT vtx_, Color color_ )
	{
		vt[(int)(vtx_)].color = color_;
		isRenewColor = true;
		isBounds = true;
	}
	
	//
	//	頂点色の設定
	//	
	public void SetVtxColor( Color color_ )
	{
		if (isBackCulling) SetVtxColorF(color_);
		else               SetVtxColorW(color_);
	}
	
	public void SetVtxColorF( Color color_ )
	{
		vt[ 0].color = color_;
		vt[ 1].color = color_;
		vt[ 3].color = color_;
		vt[ 2].color = color_;

		isRenewColor = true;
		isBounds = true;
	}
	
	public void SetVtxColorR( Color color_ )
	{
		// Back face only; needs the eight-vertex layout, as vt has four entries otherwise.
		vt[ 4].color = color_;
		vt[ 5].color = color_;
		vt[ 7].color = color_;
		vt[ 6].color = color_;
	
		isRenewColor = true;
		isBounds = true;
	}

	public void SetVtxColorW( Color color_ )
	{
		vt[ 0].color = color_;
		vt[ 1].color = color_;
		vt[ 3].color = color_;
		vt[ 2].color = color_;

		vt[ 4].color = color_;
		vt[ 5].color = color_;
		vt[ 7].color = color_;
		vt[ 6].color = color_;
		
		isRenewColor = true;
		isBounds = true;
	}

	public void OrderAllUpdate()
	{
		isRenewPos		= true;
		isRenewUv		= true;
		isRenewColor	= true;
		isBounds		= true;
	}
	
	public void term()
	{
		// Destroys only this component; the MeshFilter and MeshRenderer added by Init stay on the
		// GameObject.
		Destroy(this);
	}
	
	private void updateAnim()
	{
		// A frame with time t lasts t + 1 Update calls: t 2 counts 1, 0, -1 and advances on the
		// third.
		animTime--;
		if (animTime >= 0) return;
		
		animIdx++;
		if (animIdx >= animInfoList.Length) {
			if (animNum < 0) {
				//	無限ループ
				animIdx = 0;
				SetSprPosAspect(new Vector2(animInfoList[animIdx].uvRect.width, animInfoList[animIdx].uvRect.height));
				SetSprUV(animInfoList[animIdx].uvRect);
				animTime	= animInfoList[animIdx].time;
				return;
			}
			
			// End of a pass: from 1 this reaches 0 and stops with the last frame still shown; from
			// 0 it becomes -1, so later passes loop like ANIM_LOOP.
			animNum--;
			if (animNum == 0) {
				isAnimEnd	= true;
				isAnim		= false;
				return;
			}

			animIdx = 0;
		}
		
		// Re-fits the quad to the new frame's aspect, keeping the surface and depth from
		// SetSprite.
		SetSprPosAspect(new Vector2(animInfoList[animIdx].uvRect.width, animInfoList[animIdx].uvRect.height));
		SetSprUV(animInfoList[animIdx].uvRect);
		animTime	= animInfoList[animIdx].time;
	}
	
	//
	//	 メインループ
	//
    void Update ()
    {
    	// Runs first so the animation's setter calls are flushed in the same frame.
    	if(isAnim)	updateAnim();
    
    	//	項目が変更された
        if ( isBounds ) {
        	if(isRenewPos ) RenewVtPosList();
        	if(isRenewUv)   RenewVtUvList();
        	if(isRenewColor) RenewVtColorList();
        	// Bounds are recalculated whenever anything changed, even UV or colour alone.
        	mesh.RecalculateBounds();
        	
        	isRenewPos		= false;
        	isRenewUv		= false;
        	isRenewColor	= false;
        	
        	isBounds	= false;
        }
    }
}
