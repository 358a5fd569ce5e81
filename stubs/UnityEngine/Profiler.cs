// Stand-in for the Unity engine (not rebuilt): Profiler, reporting the managed heap of this process.
namespace UnityEngine
{
	public static class Profiler
	{
		public static long usedHeapSize => System.GC.GetTotalMemory(false);
	}
}
