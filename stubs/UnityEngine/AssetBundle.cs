// Stand-in for the Unity engine (not rebuilt): AssetBundle. The engine's bundle format is not read here: a
// bundle holds no assets, so mainAsset is null.
namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
