// Stand-in for the Unity engine (not rebuilt): Random number source (one shared System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		/// <summary>min inclusive, max exclusive; min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = (float)(rng.NextDouble() * 2.0 - 1.0);
				double t = rng.NextDouble() * 2.0 * Math.PI;
				float r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * (float)Math.Cos(t), r * (float)Math.Sin(t), z);
			}
		}
	}
}
