// Stand-in for NGUI (not rebuilt): UIDragScrollView, on an item of a scroll view: touches on it drag that
// scroll view. Touch input does nothing here; it keeps which scroll view it belongs to.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
