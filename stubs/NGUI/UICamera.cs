// Stand-in for NGUI (not rebuilt): UICamera, on a camera that sees NGUI widgets: it turns touches into event
// messages (OnClick, OnPress…) for the object hit. Touch input and physics do nothing here, so no touch comes
// and a raycast hits nothing; the statics keep what was last set.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	/// <summary>One touch (or the mouse): how far it has moved since it went down.</summary>
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
	}

	static readonly List<UICamera> sList = new List<UICamera>();

	/// <summary>The object under the touch being handled.</summary>
	public static GameObject hoveredObject;

	/// <summary>The object that gets the events that hit nothing.</summary>
	public static GameObject fallThrough;

	/// <summary>The touch being handled, if any.</summary>
	public static MouseOrTouch currentTouch;

	public static ControlScheme currentScheme = ControlScheme.Touch;

	/// <summary>What the last Raycast hit, and where.</summary>
	public static RaycastHit lastHit;
	public static Vector3 lastWorldPosition = Vector3.zero;

	/// <summary>The camera of the first UICamera.</summary>
	public static Camera mainCamera { get { return sList.Count > 0 ? sList[0].GetComponent<Camera>() : null; } }

	void OnEnable() { sList.Add(this); }

	void OnDisable() { sList.Remove(this); }

	/// <summary>Whether a widget collider is under that screen point; there is no physics, so none is.</summary>
	public static bool Raycast(Vector3 inPos)
	{
		return false;
	}

	/// <summary>The enabled UICamera whose camera draws that layer.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera cam in sList)
		{
			Camera c = cam.GetComponent<Camera>();
			if (c != null && (c.cullingMask & mask) != 0) return cam;
		}
		return null;
	}
}
