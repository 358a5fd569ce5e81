// Stand-in for NGUI (not rebuilt): UIScrollBar, a slider whose handle's size (barSize, 0 to 1) is the share
// of the content that is visible. Its value is the scroll position.
using UnityEngine;

public class UIScrollBar : UISlider
{
	[SerializeField] float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}
}
