// Stand-in for NGUI (not rebuilt): UIRect, the base of widgets and panels: a rectangle on a transform with
// an alpha and four anchors. Anchors keep the values set on them; nothing is laid out from them.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// A blank asked for as any rect (see the engine's Host) is the plainest, a widget.
	static UIRect() { Host.BlankTypes[typeof(UIRect)] = typeof(UIWidget); }

	/// <summary>One side's anchor: the target it follows, and the offset from it.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public abstract float alpha { get; set; }

	/// <summary>The nearest rect above this one.</summary>
	public UIRect parent { get { return NGUITools.FindInParents<UIRect>(cachedTransform.parent); } }

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}
}
