// Stand-in for the Unity engine (not rebuilt): AssetBundle. The engine's bundle format is not read here: any bundle
// is a blank placeholder (missing art), whose main asset is blank and named after the bundle: a blank prefab when
// the bundle's bytes name the type GameObject (the text of a placeholder bundle), else a blank texture, as most of
// the game's bundles hold a picture.
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		bool m_Prefab;
		Object m_MainAsset;

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			return new AssetBundle { m_Prefab = Encoding.UTF8.GetString(binary ?? new byte[0]).Trim() == "GameObject" };
		}

		public Object mainAsset
		{
			get
			{
				if (m_MainAsset == null)
					m_MainAsset = m_Prefab ? Resources.BlankPrefab(name) : new Texture2D(0, 0) { name = name };
				return m_MainAsset;
			}
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
