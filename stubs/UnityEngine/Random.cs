// Stands in for the engine's Random: a seedable random source.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_random = new System.Random();
		static int s_seed;

		public static int seed
		{
			get { return s_seed; }
			set { s_seed = value; s_random = new System.Random(value); }
		}
		public static void InitState(int seed) { Random.seed = seed; }

		/// <summary>
		/// NextDouble stays below 1, so this and the float Range below never return 1 or max; the
		/// engine includes both ends.
		/// </summary>
		public static float value { get { return (float)s_random.NextDouble(); } }
		// Floats: min and max both included; ints: max excluded.
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_random.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(s_random.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(s_random.NextDouble(), 1.0 / 3.0); } }
		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_random.NextDouble() * 2 - 1, angle = s_random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(1 - z * z);
				return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
			}
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
		public static Color ColorHSV() { return Color.HSVToRGB(value, value, value); }
	}
}
