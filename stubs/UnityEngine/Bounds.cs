// Stand-in for the Unity engine (not rebuilt): Bounds (axis-aligned box).
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		/// <summary>
		/// Unlike Unity's Bounds, whose center, extents, min and max all have public setters, this
		/// stub lets only its own methods change them.
		/// </summary>
		public Vector3 center { get; private set; }
		public Vector3 extents { get; private set; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point), hi = Vector3.Max(max, point);
			extents = (hi - lo) * 0.5f;
			center = lo + extents;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 a = min, b = max, oa = bounds.min, ob = bounds.max;
			return a.x <= ob.x && b.x >= oa.x && a.y <= ob.y && b.y >= oa.y && a.z <= ob.z && b.z >= oa.z;
		}

		/// <summary>Slab test; distance is where the ray enters the box (negative when the origin is inside).</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin, d = ray.direction, a = min, b = max;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i], lo = a[i], hi = b[i];
				if (Math.Abs(di) < 1e-12f)
				{
					if (oi < lo || oi > hi)
						return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				tNear = Math.Max(tNear, Math.Min(t1, t2));
				tFar = Math.Min(tFar, Math.Max(t1, t2));
				if (tNear > tFar || tFar < 0f)
					return false;
			}
			distance = tNear;
			return true;
		}

		public Vector3 ClosestPoint(Vector3 point) { return Vector3.Max(min, Vector3.Min(max, point)); }

		public float SqrDistance(Vector3 point) { return (ClosestPoint(point) - point).sqrMagnitude; }
	}
}
