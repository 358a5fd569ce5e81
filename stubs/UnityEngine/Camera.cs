// Stand-in for the Unity engine (not rebuilt): Camera keeps its settings and maps screen, viewport and world points
// from its transform and its projection: perspective (Unity's default) or orthographic, as the scene sets it; nothing is
// drawn. A scene holds a main camera.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
	}

	public class Camera : Behaviour
	{
		const float FieldOfView = 60f; // Unity's default vertical field of view

		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth => (int)(rect.width * Screen.width);
		public int pixelHeight => (int)(rect.height * Screen.height);

		// The enabled cameras of active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled) list.Add(c);
				if (list.Count == 0 && Host.SceneOpen) list.Add(NewMain());   // a scene has its main camera
				return list.ToArray();
			}
		}

		// The first enabled camera tagged "MainCamera"; with none while a scene is open, the one the missing scene
		// held, on a blank scene root object (see Host).
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return Host.SceneOpen ? NewMain() : null;
			}
		}

		static Camera NewMain()
		{
			GameObject g = Host.NewBlank("Main Camera", null);
			g.tag = "MainCamera";
			return g.GetComponent<Camera>();
		}

		// Half the view's height at distance z in front of the camera.
		float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)System.Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);

		float Aspect => (float)pixelWidth / pixelHeight;

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * h * Aspect, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (h * Aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
		}
	}
}
