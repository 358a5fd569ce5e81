// Stand-in for NGUI (not rebuilt): UIPanel, the root of a group of widgets, with its own alpha and depth and
// an optional clipping region (baseClipRegion: centre x, y and size z, w) shifted by clipOffset. Scrolling
// moves the panel's transform one way and clipOffset the other. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	/// <summary>Called when clipOffset changes.</summary>
	public OnClippingMoved onClipMove;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	/// <summary>Whether the panel clips its widgets to a region.</summary>
	internal bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	/// <summary>The clipping region in the panel's local space, with the offset applied.</summary>
	internal Vector4 finalClipRegion
	{
		get
		{
			if (hasClipping) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width, Screen.height);
		}
	}

	public float height { get { return finalClipRegion.w; } }

	/// <summary>Places the panel's clipping rectangle: its centre at (x, y), and its size.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x, y, width, height);
	}

	/// <summary>Redraws the panel's widgets at once; nothing is drawn.</summary>
	public void Refresh() { }
}
