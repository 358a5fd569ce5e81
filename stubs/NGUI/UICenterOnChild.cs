// Stand-in for NGUI (not rebuilt): UICenterOnChild, on the content of a scroll view: when enabled, and on
// Recenter, springs the view to the child nearest to its centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	void OnEnable() { Recenter(); }

	public void Recenter()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		UIScrollView sv = panel != null ? panel.GetComponent<UIScrollView>() : null;
		if (sv == null) return;
		Transform pt = panel.transform;
		Vector4 clip = panel.finalClipRegion;
		Vector3 center = pt.TransformPoint(new Vector3(clip.x, clip.y, 0f));

		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest == null) return;

		Vector3 offset = pt.InverseTransformPoint(closest.position) - pt.InverseTransformPoint(center);
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength);
	}
}
