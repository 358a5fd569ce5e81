// Stand-in for the Unity engine (not rebuilt): SystemInfo, QualitySettings and Caching of the device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem => "Android OS (stand-in)";
		public static string deviceModel => "UnityEngine stand-in";
		public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
	}

	public static class QualitySettings
	{
		// Nothing is drawn, so the level changes nothing.
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public static class Caching
	{
		// Nothing is cached by this host, so cleaning always succeeds.
		public static bool CleanCache() => true;
	}
}
