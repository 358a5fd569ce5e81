// Stand-in for NGUI (not rebuilt): UITable, lays its active children out in a table of `columns` columns
// (0: one row), each cell as wide as its column's widest child and as high as its row's highest, measured
// from the children's widgets, going down from the table's origin. It does so at Start and, while enabled,
// in its next LateUpdate, then disables itself; repositionNow asks for it again.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 0;

	public bool repositionNow
	{
		set { if (value) enabled = true; }
	}

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void LateUpdate()
	{
		Reposition();
		enabled = false;
	}

	/// <summary>Places the children in the table's cells.</summary>
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) list.Add(t);
		if (list.Count == 0) return;

		int cols = columns > 0 ? columns : list.Count;
		int rows = (list.Count + cols - 1) / cols;
		Vector3[] mins = new Vector3[list.Count], maxs = new Vector3[list.Count];
		float[] colWidth = new float[cols], rowHeight = new float[rows];
		for (int i = 0; i < list.Count; ++i)
		{
			if (!NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i], out mins[i], out maxs[i]))
				mins[i] = maxs[i] = Vector3.zero;
			Vector3 scale = list[i].localScale;
			mins[i] = new Vector3(mins[i].x * scale.x, mins[i].y * scale.y, 0f);
			maxs[i] = new Vector3(maxs[i].x * scale.x, maxs[i].y * scale.y, 0f);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
		}

		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
			{
				int i = r * cols + c;
				Transform t = list[i];
				t.localPosition = new Vector3(x - mins[i].x, -y - maxs[i].y, t.localPosition.z);
				x += colWidth[c];
			}
			y += rowHeight[r];
		}
	}
}
