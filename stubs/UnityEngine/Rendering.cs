// Stand-in for the Unity engine (not rebuilt): sprites, materials, shaders, meshes, renderers and particle systems
// keep the state the code reads back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D m_Texture;

		// A sprite the missing scene held (a blank placeholder) has a blank texture.
		public Texture2D texture { get { return m_Texture ?? (m_Texture = new Texture2D(0, 0)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0) => new Sprite { m_Texture = texture };
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// The project's shaders are not part of the source; each name stands for one shader object.
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		// A material made from shader source text, as Draw2DLine does.
		public Material(string contents) { }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000; // Unity's Geometry queue
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		// Bounds serve culling only, and nothing is drawn.
		public void RecalculateBounds() { }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// A filter of the missing scene (a blank object) held that scene's mesh: a blank placeholder, Unity's built-in
		// quad (corners at ±0.5). Another filter with no mesh gets a new, empty one.
		public Mesh mesh
		{
			get => sharedMesh ?? (sharedMesh = !gameObject.m_Blank ? new Mesh() : new Mesh
			{
				vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
				uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) },
				triangles = new[] { 0, 3, 1, 3, 0, 2 },
			});
			set => sharedMesh = value;
		}
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}

	public class Renderer : Component
	{
		Material m_Material;
		bool m_Instanced;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial
		{
			get => m_Material;
			set { m_Material = value; m_Instanced = false; }
		}

		// The renderer's own copy of its material, made on first use (a blank one when it has none).
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_Material = m_Material != null ? new Material(m_Material) : new Material("");
					m_Instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_Instanced = true; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
		public void SetColors(Color start, Color end) { }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	// A particle system of the missing art is blank: it has no particles and no duration, so a Play lasts the frame
	// it is made in.
	public sealed class ParticleSystem : Component
	{
		int m_PlayFrame = -1;

		public bool isPaused { get; private set; }
		public bool isPlaying => !isPaused && m_PlayFrame == Time.frameCount;

		public void Play(bool withChildren)
		{
			m_PlayFrame = Time.frameCount;
			isPaused = false;
		}

		public void Pause() { isPaused = m_PlayFrame == Time.frameCount; }

		public void Stop()
		{
			m_PlayFrame = -1;
			isPaused = false;
		}

		public void Clear() { }
		public void Clear(bool withChildren) { }
	}
}
