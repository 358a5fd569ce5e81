// Stand-in for NGUI (not rebuilt): TweenPosition, tweens the object's local position; an anchored widget is
// moved with its anchors.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	UIRect mRect;
	bool mRectCached;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set
		{
			if (!mRectCached) { mRect = GetComponent<UIRect>(); mRectCached = true; }
			if (mRect != null && mRect.isAnchored)
			{
				Vector3 d = value - transform.localPosition;
				NGUIMath.MoveRect(mRect, d.x, d.y);
			}
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public override void SetStartToCurrentValue() { from = value; }
}
