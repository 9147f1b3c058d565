// Stand-in for the Unity engine (not rebuilt): Ray value type.
namespace UnityEngine
{
	public struct Ray
	{
		/// <summary>The direction is normalized.</summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; }
		public Vector3 direction { get; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}
}
