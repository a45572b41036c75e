// Stands in for the Unity engine's UnityEngine.Random: seeded once from UNITY_RANDOM_SEED, else from the clock.
using System;

namespace UnityEngine {

public static class Random {
	static readonly System.Random rng = int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out int seed) ? new System.Random(seed) : new System.Random();
	// The int form excludes max (min when the range is empty); the float form includes both ends.
	public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
	public static float Range(float min, float max) => min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);
}

}
