// Stand-in for NGUI (not rebuilt): UIWidget, the base of everything NGUI draws. It keeps its colour, size,
// depth and pivot; nothing is drawn, so it has no draw call.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>Whether NGUI sizes the object's box collider to the widget.</summary>
	public bool autoResizeBoxCollider = false;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Nothing is drawn, so no widget is in a draw call.</summary>
	public UIDrawCall drawCall { get { return null; } }

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
	}

	/// <summary>Asks for the widget to be drawn again; nothing is drawn.</summary>
	public void MarkAsChanged() { }

	/// <summary>Snaps the widget to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		cachedTransform.localPosition = pos;
	}

	/// <summary>The pivot as a fraction of the size, from the bottom-left corner.</summary>
	internal Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }
}

/// <summary>A batch of widgets sent to the GPU by NGUI; nothing is drawn here.</summary>
public class UIDrawCall : MonoBehaviour
{
	public int renderQueue;
}
