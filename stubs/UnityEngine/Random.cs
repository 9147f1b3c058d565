// Stand-in for the Unity engine (not rebuilt): Random number source (one shared System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }

		/// <summary>Uniform in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(rng.Next(16777217) / 16777216.0); } }

		/// <summary>min inclusive, max exclusive; min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

		/// <summary>Both ends inclusive.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				double t = rng.NextDouble() * 2.0 * Math.PI;
				float r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * (float)Math.Cos(t), r * (float)Math.Sin(t), z);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); } }
	}
}
