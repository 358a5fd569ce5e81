// Stand-in for the Unity engine (not rebuilt): Time, advanced by Host.Step once per frame.
using System.Diagnostics;

namespace UnityEngine
{
	/// <summary>
	/// Clocks advance only through BeginFrame, deltaTime being its step times timeScale; Reset
	/// zeroes them and restores scale 1.
	/// </summary>
	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static float s_TimeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		// Real seconds since the program started.
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * s_TimeScale;
			unscaledTime += dt;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
