// Stand-in for the Unity engine (not rebuilt): rigidbodies, box/capsule colliders as world boxes, contacts, triggers and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionZ = 8,
		FreezeRotation = 112
	}

	/// <summary>Position and rotation are the transform's; forces and MovePosition wait for the next physics step. No rotation is simulated.</summary>
	public class Rigidbody : Component
	{
		internal Vector3 pendingVelocityChange, movePosition;
		internal bool moving;

		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } }

		/// <summary>The mass is 1: an impulse is a velocity change.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			pendingVelocityChange += mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
		}

		public void MovePosition(Vector3 position)
		{
			movePosition = position;
			moving = true;
		}

		/// <summary>MovePosition, then forces, gravity and frozen axes, then a move by velocity * dt.</summary>
		internal void Integrate(float dt)
		{
			if (moving)
				position = movePosition;
			moving = false;
			Vector3 v = velocity + pendingVelocityChange + (useGravity ? Physics.gravity * dt : Vector3.zero);
			pendingVelocityChange = Vector3.zero;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
				v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
				v.z = 0f;
			velocity = v;
			position += v * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
				{
					Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
					if ((object)rb != null)
						return rb;
				}
				return null;
			}
		}

		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }

		/// <summary>World axis-aligned box around the local box's eight transformed corners.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBox(), world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(Vector3.Scale(local.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)) + local.center));
				return world;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	/// <summary>Upright, radius 0.5: its box is the height (at least 1) along Y and 1 across.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;

		internal override Bounds LocalBox() { return new Bounds(center, new Vector3(1f, Math.Max(height, 1f), 1f)); }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return (object)collider == null ? null : collider.gameObject; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	/// <summary>
	/// Each fixed step (after FixedUpdate) moves the bodies, pushes each body's solid colliders out of static solid colliders
	/// along the axis of least overlap, then sends OnCollisionEnter/Exit (touching within 0.01 counts as contact) and
	/// OnTriggerEnter/Exit. Contacts with a collider that was destroyed, disabled or deactivated end without a message, as in Unity.
	/// </summary>
	public static class Physics
	{
		const float skin = 0.01f;
		static Dictionary<KeyValuePair<Collider, Collider>, Collision> touching = new Dictionary<KeyValuePair<Collider, Collider>, Collision>();
		static HashSet<KeyValuePair<Collider, Collider>> overlapping = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		/// <summary>Nearest solid collider box in the mask ahead of the origin (boxes holding the origin are skipped); the normal is the face's.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				float d;
				if (c.isTrigger || (layerMask & (1 << c.m_GameObject.layer)) == 0 || !b.IntersectRay(ray, out d) || d < 0f || d > distance
					|| ((object)hitInfo.collider != null && d >= hitInfo.distance))
					continue;
				Vector3 p = ray.GetPoint(d), n = Vector3.zero;
				float best = float.MaxValue;
				for (int k = 0; k < 3; k++)
				{
					float lo = Math.Abs(p[k] - b.min[k]), hi = Math.Abs(b.max[k] - p[k]);
					if (Math.Min(lo, hi) < best)
					{
						best = Math.Min(lo, hi);
						n = Axis(k, hi <= lo ? 1f : -1f);
					}
				}
				hitInfo = new RaycastHit { point = p, normal = n, distance = d, collider = c };
			}
			return (object)hitInfo.collider != null;
		}

		static List<Collider> Colliders() { return new List<Collider>(Object.FindObjectsOfType<Collider>()).FindAll(c => c.enabled); }

		static Vector3 Axis(int k, float s) { return new Vector3(k == 0 ? s : 0f, k == 1 ? s : 0f, k == 2 ? s : 0f); }

		/// <summary>The least overlap of box a with box b over the three axes (negative: apart), and the way to push a out.</summary>
		static float Overlap(Bounds a, Bounds b, out Vector3 normal)
		{
			float best = float.MaxValue;
			normal = Vector3.up;
			for (int k = 0; k < 3; k++)
			{
				float down = a.max[k] - b.min[k], up = b.max[k] - a.min[k];
				if (Math.Min(down, up) < best)
				{
					best = Math.Min(down, up);
					normal = Axis(k, up < down ? 1f : -1f);
				}
			}
			return best;
		}

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
				rb.Integrate(dt);
			List<Collider> all = Colliders();
			Rigidbody[] owners = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			Bounds[] boxes = all.ConvertAll(c => c.bounds).ToArray();
			List<int> statics = new List<int>();
			for (int i = 0; i < all.Count; i++)
				if ((object)owners[i] == null && !all[i].isTrigger)
					statics.Add(i);
			Dictionary<KeyValuePair<Collider, Collider>, Collision> nowTouching = new Dictionary<KeyValuePair<Collider, Collider>, Collision>();
			HashSet<KeyValuePair<Collider, Collider>> nowOverlapping = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				Collider a = all[i];
				Rigidbody body = owners[i];
				if ((object)body == null)
					continue;
				Vector3 v0 = body.velocity, n;
				if (!a.isTrigger)
				{
					Vector3 c0 = a.bounds.center;
					statics.Sort((x, y) => boxes[x].SqrDistance(c0).CompareTo(boxes[y].SqrDistance(c0)));
					foreach (int j in statics)
					{
						float depth = Overlap(a.bounds, boxes[j], out n);
						if (depth <= 0f)
							continue;
						body.position += n * depth;
						float vn = Vector3.Dot(body.velocity, n);
						if (vn < 0f)
							body.velocity -= n * vn;
					}
				}
				Bounds ab = a.bounds;
				for (int j = 0; j < all.Count; j++)
				{
					Collider b = all[j];
					if ((object)owners[j] == body || ((object)owners[j] != null && j < i))
						continue;
					Bounds bb = (object)owners[j] == null ? boxes[j] : b.bounds;
					if (a.isTrigger || b.isTrigger)
					{
						if (ab.Intersects(bb))
							nowOverlapping.Add(new KeyValuePair<Collider, Collider>(a, b));
					}
					else if ((object)owners[j] == null && Overlap(ab, bb, out n) > -skin)
						nowTouching[new KeyValuePair<Collider, Collider>(a, b)] = new Collision
						{
							collider = b,
							relativeVelocity = -v0,
							contacts = new ContactPoint[] { new ContactPoint { point = bb.ClosestPoint(ab.center), normal = n } }
						};
				}
			}
			foreach (KeyValuePair<KeyValuePair<Collider, Collider>, Collision> p in nowTouching)
				if (!touching.ContainsKey(p.Key))
					Collide(p.Key, "OnCollisionEnter", p.Value);
			foreach (KeyValuePair<KeyValuePair<Collider, Collider>, Collision> p in touching)
				if (!nowTouching.ContainsKey(p.Key) && Live(p.Key))
					Collide(p.Key, "OnCollisionExit", new Collision { collider = p.Key.Value, relativeVelocity = p.Value.relativeVelocity, contacts = new ContactPoint[0] });
			foreach (KeyValuePair<Collider, Collider> p in nowOverlapping)
				if (!overlapping.Contains(p))
					Trigger(p, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> p in overlapping)
				if (!nowOverlapping.Contains(p) && Live(p))
					Trigger(p, "OnTriggerExit");
			touching = nowTouching;
			overlapping = nowOverlapping;
		}

		static bool Live(KeyValuePair<Collider, Collider> p)
		{
			return !p.Key.m_Dead && !p.Value.m_Dead && p.Key.enabled && p.Value.enabled && p.Key.m_GameObject.activeInHierarchy && p.Value.m_GameObject.activeInHierarchy;
		}

		/// <summary>To the body's side as computed; to the other side with the collider, normals and relative velocity turned round.</summary>
		static void Collide(KeyValuePair<Collider, Collider> p, string message, Collision c)
		{
			ContactPoint[] back = Array.ConvertAll(c.contacts, k => new ContactPoint { point = k.point, normal = -k.normal });
			Send(p.Key, message, c);
			Send(p.Value, message, new Collision { collider = p.Key, relativeVelocity = -c.relativeVelocity, contacts = back });
		}

		static void Trigger(KeyValuePair<Collider, Collider> p, string message)
		{
			Send(p.Key, message, p.Value);
			Send(p.Value, message, p.Key);
		}

		/// <summary>To the collider's object and, if another, its rigidbody's object.</summary>
		static void Send(Collider c, string message, object arg)
		{
			Rigidbody rb = c.attachedRigidbody;
			Runtime.SendMessage(c.m_GameObject, message, arg, SendMessageOptions.DontRequireReceiver);
			if ((object)rb != null && rb.m_GameObject != c.m_GameObject)
				Runtime.SendMessage(rb.m_GameObject, message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>A 2D shape in its object's XY plane (local points through the transform); the base holds no shape.</summary>
	public class Collider2D : Behaviour
	{
		public bool OverlapPoint(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Contains(new Vector2(local.x, local.y));
		}

		internal virtual bool Contains(Vector2 local) { return false; }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		/// <summary>Even-odd rule: a ray to the right crosses the outline an odd number of times.</summary>
		internal override bool Contains(Vector2 p)
		{
			bool inside = false;
			Vector2[] v = points;
			for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
				if ((v[i].y > p.y) != (v[j].y > p.y) && p.x < (v[j].x - v[i].x) * (p.y - v[i].y) / (v[j].y - v[i].y) + v[i].x)
					inside = !inside;
			return inside;
		}
	}

	public static class Physics2D
	{
		/// <summary>Fills results with the enabled colliders on active objects of the mask's layers that contain the point.</summary>
		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
		{
			int n = 0;
			foreach (Collider2D col in Object.FindObjectsOfType<Collider2D>())
				if ((layerMask & (1 << col.m_GameObject.layer)) != 0 && col.enabled && n < results.Length && col.OverlapPoint(point))
					results[n++] = col;
			return n;
		}
	}
}
