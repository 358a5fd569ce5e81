// Stand-in for the Unity engine (not rebuilt): GameObject, a named node of the scene holding components.
// A blank scene object (see Host) given a lookup that finds nothing makes what the missing scene held: the
// component asked for, or, for GameObject.Find while a scene is open, a blank root object; objects the game
// makes itself answer null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_Blank;   // made by the scene fill or from a blank object: stands for the missing scene's content

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Host.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool CompareTag(string tag) { return this.tag == tag; }

		// Unity 4 shortcuts to a component of the object.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || value == m_ActiveSelf) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (activeInHierarchy != was) Host.HierarchyActiveChanged(this, !was);
		}

		// ---- components ----

		public Component AddComponent(Type componentType)
		{
			return Host.AddComponent(this, componentType);
		}

		// Unity 4: by class name, an engine or game component.
		public Component AddComponent(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic) continue;
				foreach (Type t in a.GetExportedTypes())
					if (t.Name == className && typeof(Component).IsAssignableFrom(t)) return Host.AddComponent(this, t);
			}
			Debug.LogError("AddComponent asking for invalid type " + className);
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Host.AddComponent(this, typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return Host.AddBlank(this, type);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T) return (T)(object)c;
			return (T)(object)Host.AddBlank(this, typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (Component c in Host.ComponentsInChildren(this, typeof(T), includeInactive)) return (T)(object)c;
			return (T)(object)Host.AddBlank(this, typeof(T));
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Component c in Host.ComponentsInChildren(this, typeof(T), includeInactive)) list.Add((T)(object)c);
			return list.ToArray();
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = Host.SendMessageTo(this, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		// By name, or by path "a/b" (a leading '/' anchors at a root); active objects only, as in Unity. Not found
		// while a scene is open: a blank object of that name (path), but for a controller of another scene; a root
		// when the name is anchored, else under a blank parent, as the scene held it somewhere.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			GameObject found = Search(parts, rooted);
			if (found != null || !Host.SceneOpen || Array.Exists(parts, Host.IsControllerName)) return found;
			GameObject top = Search(new[] { parts[0] }, rooted);
			Transform t = (top != null && top.m_Blank ? top : Host.NewBlank(parts[0], rooted ? null : Host.NewBlank("", null).m_Transform)).m_Transform;
			return parts.Length == 1 ? t.m_GameObject : t.Find(string.Join("/", parts, 1, parts.Length - 1)).m_GameObject;
		}

		static GameObject Search(string[] parts, bool rooted)
		{
			foreach (GameObject go in Host.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform;
				int i = parts.Length - 1;
				while (i > 0 && t.m_Parent != null && t.m_Parent.m_GameObject.name == parts[i - 1]) { t = t.m_Parent; i--; }
				if (i == 0 && (!rooted || t.m_Parent == null)) return go;
			}
			return null;
		}
	}
}
