// Stand-in for Unity's UnityEngine.Random (engine not available here); seeded from GUTTERBALL_SEED (default 1234).
using System;

namespace UnityEngine {
	public static class Random {
		static System.Random rng;

		// EngineHost.Reset seeds it again, so each run starts from the same numbers
		internal static void Seed() {
			int seed;
			rng = new System.Random(int.TryParse(Environment.GetEnvironmentVariable("GUTTERBALL_SEED"), out seed) ? seed : 1234);
		}

		static Random() {
			Seed();
		}

		public static float value { get { return (float)rng.NextDouble(); } }

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		// max exclusive; with max < min the result lies in (max, min], as Unity's does
		public static int Range(int min, int max) {
			if (min < max) {
				return min + rng.Next(max - min);
			}
			if (min > max) {
				return min - rng.Next(min - max);
			}
			return min;
		}
	}
}
