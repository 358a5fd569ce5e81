// Stand-in for the Unity engine (not rebuilt): Application, as an Android player sees it.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_PersistentDataPath;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static int targetFrameRate { get; set; } = -1;

		// The Player points this at its save folder by the environment variable PERSISTENT_DATA_PATH (read once);
		// without it, a folder under the user's local application data.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(p))
						p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Rhythm", "files");
					Directory.CreateDirectory(p);
					s_PersistentDataPath = p;
				}
				return s_PersistentDataPath;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		// On Android the streaming assets live inside the apk; here, a folder beside the program.
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void LoadLevel(string name) { Host.LoadScene(name); }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// Ends the player at the end of the frame, after OnApplicationQuit.
		public static void Quit() { Host.RequestQuit(); }
	}
}
