// Stand-in for the Unity engine (not rebuilt): Bounds (axis-aligned box).
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 c;
		Vector3 e;

		public Bounds(Vector3 center, Vector3 size)
		{
			c = center;
			e = size * 0.5f;
		}

		public Vector3 center
		{
			get { return c; }
			set { c = value; }
		}

		public Vector3 size
		{
			get { return e * 2f; }
			set { e = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return e; }
			set { e = value; }
		}

		public Vector3 min
		{
			get { return c - e; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return c + e; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			e = (max - min) * 0.5f;
			c = min + e;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		/// <summary>Faces count as inside.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 a = min, b = max;
			return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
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
				float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z);
				float di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
				float lo = i == 0 ? a.x : (i == 1 ? a.y : a.z);
				float hi = i == 0 ? b.x : (i == 1 ? b.y : b.z);
				if (Math.Abs(di) < 1e-12f)
				{
					if (oi < lo || oi > hi)
						return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				tNear = Math.Max(tNear, t1);
				tFar = Math.Min(tFar, t2);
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
