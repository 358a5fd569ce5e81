// Stand-in for the Unity engine (not rebuilt): Random, a seeded generator.
namespace UnityEngine
{
	public static class Random
	{
		static int s_seed = System.Environment.TickCount;
		static System.Random s_rng = new System.Random(s_seed);

		public static int seed
		{
			get => s_seed;
			set { s_seed = value; s_rng = new System.Random(value); }
		}

		// In [0, 1], both ends included.
		public static float value => (float)(s_rng.Next(0, 16777217) / 16777216.0);

		// Min inclusive, max exclusive; min when they are equal (or max is lower, towards it).
		public static int Range(int min, int max)
		{
			if (min < max) return s_rng.Next(min, max);
			if (min > max) return min - s_rng.Next(0, min - max);
			return min;
		}

		// Both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
