using UnityEngine;

namespace Dorbetor
{
	/// <summary>
	/// Scene changes of the Dorbetor framework: objects kept across scene loads, and loading a scene by name.
	/// </summary>
	public class Scene
	{
		public delegate void LoadedCallback(string level_name);

		private static LoadedCallback mLoaded = null;

		/// <summary>
		/// loaded is told the name of each scene that LoadLevel loads (null: nobody).
		/// </summary>
		public static void Init(LoadedCallback loaded)
		{
			mLoaded = loaded;
		}

		/// <summary>
		/// Loads the scene; with is_unload the assets no longer in use are unloaded first.
		/// </summary>
		public static void LoadLevel(string level_name, bool is_unload)
		{
			if (is_unload)
			{
				Resources.UnloadUnusedAssets();
			}
			Application.LoadLevel(level_name);
			if (mLoaded != null)
			{
				mLoaded(level_name);
			}
		}

		public static void DontDestroyOnLoad(GameObject obj)
		{
			Object.DontDestroyOnLoad(obj);
		}
	}
}
