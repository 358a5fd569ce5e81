// Stand-in for the Unity engine (not rebuilt): the host that Unity is. It keeps the objects, runs the frame loop
// (Start, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, Destroy, scene load), loads scenes from a table of
// scene names to controller classes, and bridges Java calls. Player, tests and plugin stand-ins drive it.
// Scene files are not written: a scene is its controller on a root object named after the controller's class,
// with blank objects for its serialized fields (an array of objects that the code did not size holds one) and the
// scripts that only the scene holds. These blank scene objects stand for what the missing scene held under them:
// a child looked up by name (Transform), a component asked for (GameObject), an object looked up by name while the
// scene is open (GameObject.Find, Camera.main) is made, blank, when first asked for. Objects the game makes stay
// ordinary.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// The Java side of a class or object reached through AndroidJavaClass / AndroidJavaObject.
	public interface IJavaObject
	{
		object Call(string method, object[] args);
	}

	public static class Host
	{
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<string, (Type controller, Action<MonoBehaviour> setup)> s_Scenes = new Dictionary<string, (Type, Action<MonoBehaviour>)>();
		static FillContext s_SceneFill;   // the open scene's fill (null: no scene open)
		internal static readonly Dictionary<string, IJavaObject> s_JavaClasses = new Dictionary<string, IJavaObject>();
		static readonly object s_PostLock = new object();
		static List<Action> s_Posts = new List<Action>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
		static string s_PendingScene;
		static bool s_InFrame;
		static bool s_Loading;   // a scene load is running (a load it asks for waits for the next frame's end)
		internal static bool s_InEndOfFrame;
		internal static bool s_QuitRequested;

		// ================= public host API =================

		// setup: the settings the scene file would hold, run on the controller after the fill and before Awake.
		public static void RegisterScene(string name, Type controller, Action<MonoBehaviour> setup = null)
		{
			s_Scenes[name] = (controller, setup);
		}

		public static void RegisterJavaClass(string className, IJavaObject statics)
		{
			s_JavaClasses[className] = statics;
		}

		// Thread-safe: the action runs on the main loop at the start of the next frame.
		public static void Post(Action action)
		{
			lock (s_PostLock) s_Posts.Add(action);
		}

		// As Java's UnityPlayer.UnitySendMessage: delivered on the main loop to the named object.
		public static void UnitySendMessage(string objectName, string method, string message)
		{
			Post(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go == null) { Debug.LogError("UnitySendMessage: object " + objectName + " not found"); return; }
				go.SendMessage(method, message);
			});
		}

		public static string ResourcesPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// As Application.LoadLevel: inside a frame the load happens at its end; outside a frame, at once.
		public static void LoadScene(string name)
		{
			if (s_InFrame || s_Loading) s_PendingScene = name;
			else DoLoadScene(name);
		}

		// As the device's click on an immediate-mode GUI button (its text), or its typing into the text field drawn after a
		// label: done on the next OnGUI pass.
		public static void ClickGui(string text) { GUI.s_Click = text; }

		public static void TypeGui(string label, string text)
		{
			GUI.s_TypeAfter = label;
			GUI.s_Typed = text;
		}

		// One frame: posts, Start, Update, coroutines, Invoke, LateUpdate, OnGUI, end-of-frame coroutines, Destroy, scene
		// load.
		public static void Step(float deltaTime = 1f / 60f)
		{
			s_InFrame = true;
			try
			{
				Time.BeginFrame(deltaTime);
				Input.NextFrame();
				RunPosts();
				for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
				{
					if (Time.time < s_TimedDestroys[i].Value) continue;
					s_DestroyQueue.Add(s_TimedDestroys[i].Key);
					s_TimedDestroys.RemoveAt(i);
				}

				MonoBehaviour[] list = s_Behaviours.ToArray();
				foreach (MonoBehaviour mb in System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Where(list, b => !b.m_Started), b => b.m_EnableOrder))   // those not started, as first enabled
				{
					if (!mb.m_EnableCalled || mb.m_Destroyed || mb.m_Started) continue;
					mb.m_Started = true;
					CallMessage(mb, "Start");
				}
				foreach (MonoBehaviour mb in list)
					if (mb.m_EnableCalled && !mb.m_Destroyed && mb.m_Started) CallMessage(mb, "Update");
				Coroutines.Resume(false);
				Invocations.Run();
				foreach (MonoBehaviour mb in list)   // one added since has not started
					if (mb.m_EnableCalled && !mb.m_Destroyed && mb.m_Started) CallMessage(mb, "LateUpdate");
				foreach (MonoBehaviour mb in list)
					if (mb.m_EnableCalled && !mb.m_Destroyed && mb.m_Started) CallMessage(mb, "OnGUI");
				GUI.EndPass();

				s_InEndOfFrame = true;
				Coroutines.Resume(true);
				s_InEndOfFrame = false;

				while (s_DestroyQueue.Count > 0)
				{
					Object[] q = s_DestroyQueue.ToArray();
					s_DestroyQueue.Clear();
					foreach (Object o in q) DestroyNow(o);
				}
				if (s_PendingScene != null)
				{
					string name = s_PendingScene;
					s_PendingScene = null;
					DoLoadScene(name);
				}
			}
			finally
			{
				s_InFrame = false;
				s_InEndOfFrame = false;
			}
			if (s_QuitRequested) Quit();
		}

		// For tests: destroy every object and clear the loop, Time, posts, scene and the scene table.
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			Coroutines.Clear();
			Invocations.Clear();
			lock (s_PostLock) s_Posts.Clear();
			s_DestroyQueue.Clear();
			s_TimedDestroys.Clear();
			s_PendingScene = null;
			s_Scenes.Clear();
			s_SceneFill = null;
			s_InFrame = false;
			s_InEndOfFrame = false;
			s_Loading = false;
			s_Deferring = false;
			s_Deferred.Clear();
			s_Chain.Clear();
			s_QuitRequested = false;
			Time.Reset();
			Input.Reset();
			GUI.EndPass();
			PlayerPrefs.Forget();
		}

		// ================= internals =================

		static void RunPosts()
		{
			List<Action> posts;
			lock (s_PostLock)
			{
				posts = s_Posts;
				s_Posts = new List<Action>();
			}
			foreach (Action a in posts)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void Quit()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken) CallMessage(mb, "OnApplicationQuit");
			Debug.Log("Application.Quit");
			Environment.Exit(0);
		}

		internal static void RequestQuit()
		{
			s_QuitRequested = true;
			if (!s_InFrame) Quit();
		}

		internal static void Register(GameObject go) { s_GameObjects.Add(go); }

		internal static IEnumerable<GameObject> AllGameObjects() { return s_GameObjects.ToArray(); }

		// The object and all its descendants, parents first.
		internal static List<GameObject> Hierarchy(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			CollectHierarchy(root, list);
			return list;
		}

		static void CollectHierarchy(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform c in g.m_Transform.m_Children.ToArray()) CollectHierarchy(c.m_GameObject, list);
		}

		internal static IEnumerable<Component> ComponentsInChildren(GameObject g, Type type, bool includeInactive)
		{
			if (!includeInactive && !g.activeInHierarchy) yield break;
			foreach (Component c in g.m_Components.ToArray())
				if (type.IsInstanceOfType(c)) yield return c;
			foreach (Transform t in g.m_Transform.m_Children.ToArray())
				foreach (Component c in ComponentsInChildren(t.m_GameObject, type, includeInactive))
					yield return c;
		}

		// Active objects of a type (GameObjects or components), as FindObject(s)OfType sees them.
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components)
				{
					if (!type.IsInstanceOfType(c)) continue;
					yield return c;
				}
			}
		}

		// ---------- components and their life cycle ----------

		static bool s_Deferring;
		static int s_Enables;
		static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				s_Behaviours.Add(mb);
				if (s_Deferring) s_Deferred.Add(mb);
				else if (go.activeInHierarchy) Activate(mb);
			}
			return c;
		}

		// Awake (once) and OnEnable, when the behaviour becomes part of an active hierarchy.
		static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				CallMessage(mb, "Awake");
			}
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_EnableCalled)
			{
				mb.m_EnableCalled = true;
				if (mb.m_EnableOrder == 0) mb.m_EnableOrder = ++s_Enables;
				CallMessage(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled) return;
			mb.m_EnableCalled = false;
			CallMessage(mb, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled) Activate(mb); else Disable(mb);
		}

		// Called when a GameObject's activeInHierarchy changed (SetActive, or a new parent).
		internal static void HierarchyActiveChanged(GameObject g, bool active)
		{
			if (g.activeInHierarchy != active) return;
			foreach (Component c in g.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed || g.activeInHierarchy != active) continue;
				if (active) Activate(mb);
				else
				{
					Disable(mb);
					Coroutines.Stop(mb, co => true);
				}
			}
			foreach (Transform t in g.m_Transform.m_Children.ToArray())
				if (t.m_GameObject.m_ActiveSelf) HierarchyActiveChanged(t.m_GameObject, active);
		}

		// ---------- destroy ----------

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Please destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
					Forget(mb);
				}
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = Hierarchy(go);
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed) Disable(mb);
				}
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && mb.m_Awoken) CallMessage(mb, "OnDestroy");
				}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) Forget(mb);
					c.m_Destroyed = true;
				}
				g.m_Destroyed = true;
				s_GameObjects.Remove(g);
			}
			Transform p = go.m_Transform.m_Parent;
			if (p != null) p.m_Children.Remove(go.m_Transform);
		}

		static void Forget(MonoBehaviour mb)
		{
			Coroutines.Stop(mb, co => true);
			Invocations.Cancel(mb);
			s_Behaviours.Remove(mb);
		}

		// ---------- reflection: messages ----------

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Callbacks = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A parameterless message method (Awake, Update…), public or private, declared on the type or a base class.
		static MethodInfo Callback(Type type, string name)
		{
			Dictionary<string, MethodInfo> table;
			if (!s_Callbacks.TryGetValue(type, out table)) s_Callbacks[type] = table = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!table.TryGetValue(name, out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
				table[name] = m;
			}
			return m;
		}

		static void CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = Callback(mb.GetType(), name);
			if (m == null) return;
			s_Chain.Add(mb);
			try { Call(mb, m, null); }
			finally { s_Chain.RemoveAt(s_Chain.Count - 1); }
		}

		// Calls a game method; an exception is logged and the loop goes on, as in Unity.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e)
			{
				Debug.LogException(e, target as Object);
				return null;
			}
		}

		// A method for SendMessage / StartCoroutine(string) / Invoke: by name; with a value, one whose single
		// parameter takes it (else a parameterless one, the value ignored); without a value, a parameterless one.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo none = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) return m;
					if (ps.Length == 0 && none == null) none = m;
				}
			return none;
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (Object.IsNull(go) || !go.activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				found = true;
				Call(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			return found;
		}

		// ---------- Instantiate ----------

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).m_GameObject;
			if (srcGo == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(srcGo, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);
			root.name = srcGo.name + "(Clone)";
			Transform rt = root.m_Transform, st = srcGo.m_Transform;
			if (placed) { rt.position = position; rt.rotation = rotation; }
			else { rt.position = st.position; rt.rotation = st.rotation; }
			if (root.activeInHierarchy)
				foreach (KeyValuePair<Component, Component> p in pairs)
				{
					MonoBehaviour mb = p.Value as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Activate(mb);
				}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(src.name);
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.m_Blank = src.m_Blank;
			g.tag = src.tag;
			g.layer = src.layer;
			map[src] = g;
			map[src.m_Transform] = g.m_Transform;
			g.m_Transform.CopyLocal(src.m_Transform);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = g;
				g.m_Components.Add(n);
				Behaviour b = n as Behaviour;
				if (b != null) b.m_Enabled = ((Behaviour)c).m_Enabled;
				if (n is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.m_Transform.m_Children)
				CloneTree(child.m_GameObject, map, pairs).m_Transform.AttachRaw(g.m_Transform);
			return g;
		}

		// Unity copies serialized fields; engine components (not scripts) keep all their state but what is marked
		// [NonSerialized] (run-time bookkeeping).
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly && !typeof(MonoBehaviour).IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t);
				foreach (FieldInfo f in t.GetFields(AnyInstance))
				{
					if (f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engine && !IsSerialized(f)) continue;
					object v = f.GetValue(src);
					bool ok;
					object nv = CloneValue(v, map, depth, engine, out ok);
					if (ok) f.SetValue(dst, nv);
				}
			}
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth, bool engine, out bool ok)
		{
			ok = true;
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > MaxDepth) { ok = false; return null; }
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { bool eok; na.SetValue(CloneValue(a.GetValue(i), map, depth + 1, engine, out eok), i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, nl = (IList)Activator.CreateInstance(t);
				foreach (object e in l) { bool eok; nl.Add(CloneValue(e, map, depth + 1, engine, out eok)); }
				return nl;
			}
			if (IsSerializableClass(t))
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			ok = engine;
			return v;
		}

		const int MaxDepth = 4;

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		// ---------- scenes ----------

		static void DoLoadScene(string name)
		{
			(Type controller, Action<MonoBehaviour> setup) scene;
			if (name == null || !s_Scenes.TryGetValue(name, out scene))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
			s_DestroyQueue.RemoveAll(Object.IsNull);

			s_Loading = true;
			try
			{
				s_SceneFill = new FillContext { game = scene.controller.Assembly };
				AddBlank(NewBlank(scene.controller.Name, null), scene.controller, c =>
				{
					scene.setup?.Invoke((MonoBehaviour)c);
					foreach (Type t in SceneScripts(scene.controller)) AddBlank(NewBlank(t.Name, c.transform), t);
				});
			}
			finally { s_Loading = false; }
		}

		internal static bool SceneOpen { get { return s_SceneFill != null; } }

		// Scripts that only a scene file holds: wired to its controller by a serialized field, and held by no field of
		// the code (so nothing finds them). The scene is loaded with them, on blank children of its root.
		static readonly Dictionary<Assembly, HashSet<Type>> s_Held = new Dictionary<Assembly, HashSet<Type>>();   // by the controller's assembly
		static readonly Dictionary<Type, List<Type>> s_ScriptsOf = new Dictionary<Type, List<Type>>();
		static List<Type> SceneScripts(Type controller)
		{
			List<Type> list;
			if (s_ScriptsOf.TryGetValue(controller, out list)) return list;
			HashSet<Type> held;
			if (!s_Held.TryGetValue(controller.Assembly, out held))
			{
				s_Held[controller.Assembly] = held = new HashSet<Type>();
				foreach (Type t in controller.Assembly.GetTypes())
					if (!t.IsDefined(typeof(CompilerGeneratedAttribute), false) && !(t.DeclaringType?.IsDefined(typeof(CompilerGeneratedAttribute), false) ?? false))
						foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.Static))
							held.Add(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType);
			}
			s_ScriptsOf[controller] = list = new List<Type>();
			foreach (Type t in controller.Assembly.GetTypes())
				if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !held.Contains(t)
					&& Array.Exists(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => IsSerialized(f) && f.FieldType == controller))
					list.Add(t);
			return list;
		}

		// A controller's object exists only while its scene is open (the code tests GameObject.Find("AlbumController")).
		internal static bool IsControllerName(string name)
		{
			foreach (var scene in s_Scenes.Values)
				if (scene.controller.Name == name) return true;
			return false;
		}

		// A blank scene object: it stands for what the missing scene held there.
		internal static GameObject NewBlank(string name, Transform parent)
		{
			GameObject g = new GameObject(name) { m_Blank = true };
			g.m_Transform.AttachRaw(parent);
			return g;
		}

		// How the scenes hold a blank component of an outside product (e.g. their tweens at rest), run after its fill.
		public static Action<Component> BlankSetup;

		// What a blank of an abstract component type is: the concrete type that its product names (in the abstract
		// type's class constructor), e.g. NGUI's plainest tween for a UITweener.
		public static readonly Dictionary<Type, Type> BlankTypes = new Dictionary<Type, Type>();

		static Type Concrete(Type t)
		{
			if (!t.IsAbstract) return t;
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			Type c;
			return BlankTypes.TryGetValue(t, out c) ? c : t;
		}

		// The component a blank scene object was asked for and lacks: added with its serialized fields filled as the
		// scene's are (then BlankSetup and setup), then Awake and OnEnable, the fill's objects first. Else null. The
		// scene held it on an object active when it loaded, so it has woken even where the game has hidden the object
		// since (Awake; OnEnable only while active); but what the loading scene holds under a hidden object wakes when
		// that is shown, as in Unity.
		internal static Component AddBlank(GameObject go, Type type, Action<Component> setup = null, int depth = 1)
		{
			if (Object.IsNull(go) || !go.m_Blank || s_SceneFill == null) return null;
			type = Concrete(type);
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract
				|| type == typeof(Transform) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
				return null;
			bool outer = s_Deferring;
			int from = s_Deferred.Count;
			s_Deferring = true;
			int had = go.m_Components.Count;
			Component c = null;
			try
			{
				c = AddComponent(go, type);
				if (c == null) return null;
				s_SceneFill.root = s_SceneFill.root ?? c;
				s_Chain.Add(c);
				foreach (Component added in go.m_Components.GetRange(had, go.m_Components.Count - had))
				{
					Fill(added, go, s_SceneFill, depth);
					BlankSetup?.Invoke(added);
				}
				setup?.Invoke(c);
			}
			finally
			{
				s_Deferring = outer;
				if ((object)c != null) s_Chain.Remove(c);
			}
			if (outer) return c;
			List<MonoBehaviour> order = s_Deferred.GetRange(from, s_Deferred.Count - from);
			s_Deferred.RemoveRange(from, order.Count);
			if (c is MonoBehaviour) { order.Remove((MonoBehaviour)c); order.Add((MonoBehaviour)c); }
			foreach (MonoBehaviour mb in order)
				if (!mb.m_Destroyed && (!s_Loading || mb.m_GameObject.activeInHierarchy)) Activate(mb);
			return c;
		}

		sealed class FillContext
		{
			public Assembly game;
			public Component root;   // the scene's controller, which every field of its type in the scene holds
		}

		// The components being filled, or whose Awake, Start, Update… the loop is running, outermost first.
		static readonly List<Component> s_Chain = new List<Component>();

		// What the missing scene would have set: blank objects for serialized fields that are still null, and for the
		// empty places of arrays of objects.
		static void Fill(object target, GameObject owner, FillContext ctx, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AnyInstance))
				{
					if (!IsSerialized(f)) continue;
					object v = f.GetValue(target);
					try
					{
						if (v == null) v = Blank(f.FieldType, f.Name, owner, ctx, depth);
						else if (v is Array a && a.Rank == 1 && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) FillArray(a, f.Name, owner, ctx, depth);
						if (v != null) f.SetValue(target, v);
					}
					catch (Exception e) { Debug.LogException(e); }
				}
		}

		// Each place of its own blank object.
		static void FillArray(Array a, string name, GameObject owner, FillContext ctx, int depth)
		{
			for (int i = 0; i < a.Length; i++)
				if (a.GetValue(i) == null) a.SetValue(Blank(a.GetType().GetElementType(), name, owner, ctx, depth, false), i);
		}

		static object Blank(Type t, string name, GameObject owner, FillContext ctx, int depth, bool reuse = true)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray)
			{
				// An array of objects that the code did not size holds one blank; other arrays are empty.
				if (t.GetArrayRank() != 1) return null;
				Type e = t.GetElementType();
				Array a = Array.CreateInstance(e, typeof(Object).IsAssignableFrom(e) && !Concrete(e).IsAbstract ? 1 : 0);
				FillArray(a, name, owner, ctx, depth);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject)) return NewBlank(name, owner.m_Transform);
			if (typeof(Component).IsAssignableFrom(t))
			{
				// Each field its own blank; but a field of the type of one up the chain (being filled, or running the
				// code that asked for this blank) or of the scene's controller holds that one, which ends the cycle.
				Component c = !reuse || t.Assembly != ctx.game ? null : s_Chain.FindLast(t.IsInstanceOfType) ?? (t.IsInstanceOfType(ctx.root) ? ctx.root : null);
				if ((object)c != null) return c;
				if (depth > MaxDepth) return null;
				GameObject g = NewBlank(name, owner.m_Transform);
				return t == typeof(Transform) ? g.m_Transform : AddBlank(g, t, null, depth + 1);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				if (t == typeof(Texture)) t = typeof(Texture2D);   // a texture a scene holds is of a kind: blank, a 2D one
				// Unity's serializer makes assets without a script constructor: so here, where there is none to call.
				Object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? (Object)Activator.CreateInstance(t, true) : (Object)RuntimeHelpers.GetUninitializedObject(t);
				o.NewIdentity();
				o.name = name;
				return o;
			}
			if (IsSerializableClass(t) && depth <= MaxDepth)
			{
				object o = Activator.CreateInstance(t, true);
				Fill(o, owner, ctx, depth + 1);
				return o;
			}
			return null;
		}
	}
}
