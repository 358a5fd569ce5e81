// Stand-in for the Unity engine (not rebuilt): colliders keep their settings; there is no physics world, so a 3D
// query finds nothing, and a 2D query answers from the active 2D colliders at its point, in the order they were made
// (as NGUI's colliders are hit), a single raycast meeting the last made of them (a child's, over its parent's).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public virtual bool OverlapPoint(Vector2 point) => false;
	}

	// Its box, centred on its object and scaled with it (rotation aside), holds a point while it is enabled and shown.
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 at = transform.position, scale = transform.lossyScale;
			return isActiveAndEnabled && Mathf.Abs(point.x - at.x) * 2f <= Mathf.Abs(size.x * scale.x) && Mathf.Abs(point.y - at.y) * 2f <= Mathf.Abs(size.y * scale.y);
		}
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; }
		public Vector3 direction { get; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; }
	}

	public struct RaycastHit2D
	{
		public RaycastHit2D(Collider2D collider) { this.collider = collider; }

		public Collider2D collider { get; }
		public Transform transform => collider != null ? collider.transform : null;

		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public static class Physics2D
	{
		static IEnumerable<Collider2D> At(Vector2 point) => Object.FindObjectsOfType<Collider2D>().Where(c => c.OverlapPoint(point));
		public static Collider2D OverlapPoint(Vector2 point) => At(point).FirstOrDefault();
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D(At(origin).LastOrDefault());
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => At(origin).Select(c => new RaycastHit2D(c)).ToArray();
	}

	// Layer names are project settings, which are not part of the source: Unity's built-in layers keep their
	// numbers, and each other name the code asks for gets the next free user layer (8..31), as the project defined it.
	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			int i = s_Names.IndexOf(layerName);
			if (i >= 0 && layerName != "") return i;
			if (s_Names.Count == 32) return -1;
			s_Names.Add(layerName);
			return s_Names.Count - 1;
		}

		public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Count ? s_Names[layer] : "";
	}
}
