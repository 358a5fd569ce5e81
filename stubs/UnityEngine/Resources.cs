// Stand-in for the Unity engine (not rebuilt): Resources, loading by path from the folder Host.ResourcesPath
// (the game's 002_Rhythm/Resources, copied beside the program). Images load as Texture2D, a .prefab file as a
// blank prefab (the missing art: a blank object kept as an asset, one per path, which answers for what is asked of
// it as a blank scene object does), other files as TextAsset; a path with no file gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this(new byte[0]) { }

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Find(path);
			if (file == null) return null;
			Object asset;
			GameObject prefab;
			if (Path.GetExtension(file) == ".prefab")
			{
				if (!s_Prefabs.TryGetValue(file, out prefab) || prefab == null) s_Prefabs[file] = prefab = BlankPrefab(Path.GetFileNameWithoutExtension(file));
				asset = prefab;
			}
			else if (Array.IndexOf(s_ImageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				asset = tex;
			}
			else asset = new TextAsset(File.ReadAllBytes(file));
			if (!systemTypeInstance.IsInstanceOfType(asset)) return null;
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		// A blank prefab (an asset of the missing art): a blank object kept across scenes.
		internal static GameObject BlankPrefab(string name)
		{
			GameObject prefab = Host.NewBlank(name, null);
			Object.DontDestroyOnLoad(prefab);
			return prefab;
		}

		// The file whose path, without its extension, is the resource path.
		static string Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string full = Path.Combine(Host.ResourcesPath, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == name) return f;
			return null;
		}

		// Nothing is held that could be unloaded; the operation is done at once.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { m_IsDone = true };
		}
	}
}
