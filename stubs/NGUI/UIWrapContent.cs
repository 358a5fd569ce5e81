// Stand-in for NGUI (not rebuilt): UIWrapContent, an endless list under a scroll view: its children are set
// itemSize apart, and as the view scrolls, a child that falls more than half the list's length behind it is
// moved to the front, and onInitializeItem is told the child's new real index (its position / itemSize;
// going down a vertical list it is negative).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public OnInitializeItem onInitializeItem;

	UIPanel mPanel;
	UIScrollView mScroll;
	bool mHorizontal;
	bool mFirstTime = true;
	readonly List<Transform> mChildren = new List<Transform>();

	void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null) mPanel.onClipMove = OnMove;
		mFirstTime = false;
	}

	void OnMove(UIPanel panel) { WrapContent(); }

	bool CacheScrollView()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	/// <summary>Orders the children along the scroll direction and sets them itemSize apart from the first.</summary>
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		foreach (Transform t in transform) mChildren.Add(t);
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	/// <summary>Moves the children that fell behind the view to its other side.</summary>
	public void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0) return;
		Vector4 clip = mPanel.finalClipRegion;
		Vector3 center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
		float extents = itemSize * mChildren.Count * 0.5f;

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float move = distance < -extents ? extents * 2f : (distance > extents ? -extents * 2f : 0f);
			if (move != 0f)
			{
				if (mHorizontal) pos.x += move;
				else pos.y += move;
				t.localPosition = pos;
				UpdateItem(t, i);
			}
			else if (mFirstTime) UpdateItem(t, i);
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		float p = mHorizontal ? item.localPosition.x : item.localPosition.y;
		onInitializeItem(item.gameObject, index, Mathf.RoundToInt(p / itemSize));
	}
}
