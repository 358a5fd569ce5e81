using UnityEngine;

/// <summary>
/// Copies text to the device clipboard through the native plugin.
/// </summary>
public class CopyClipBoardPlugin
{
	private const string JAVA_CLASS_NAME = "com.example.app.CopyClipBoardPlugin";

	public static void SetClipBoard(string text_)
	{
#if UNITY_ANDROID
		AndroidJavaClass plugin = new AndroidJavaClass(JAVA_CLASS_NAME);
		plugin.CallStatic("setClipBoard", text_);
#endif
	}
}
