// Stand-in for the CRIWARE Unity plugin (CRI ADX2 / CRI File System; not rebuilt): the library's common class,
// its initializer component and its error handler, as the game uses them.
using UnityEngine;

public static class CriWare
{
	// Where CriFsUtility.Install puts downloaded files: the app's own storage.
	public static string installTargetPath { get { return Application.persistentDataPath; } }

	public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }
}

// The library's settings, as set on the initializer object of the scene.
public class CriWareInitializer : MonoBehaviour
{
	public CriFsConfig fileSystemConfig = new CriFsConfig();
}

public class CriFsConfig
{
	public int numberOfBinders = 16;
	public int numberOfInstallers = 2;
}

// Holds the last error the library reported ("E<code>:<text>"); the game clears and reads it.
public static class CriWareErrorHandler
{
	public static string lastErrorMessage;

	internal static void Report(int code, string text)
	{
		lastErrorMessage = "E" + code + ":" + text;
		Debug.LogError("[CRIWARE] " + lastErrorMessage);
	}
}
