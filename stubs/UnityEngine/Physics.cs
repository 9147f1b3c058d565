// Stand-in for the Unity engine (not rebuilt): rigidbodies, colliders and physics queries (no simulation yet: queries hit nothing).
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	/// <summary>Position and rotation are the transform's; forces are only collected as a pending velocity change.</summary>
	public class Rigidbody : Component
	{
		internal Vector3 pendingVelocityChange;

		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange)
				pendingVelocityChange += force;
			else if (mode == ForceMode.Impulse)
				pendingVelocityChange += force / mass;
			else if (mode == ForceMode.Acceleration)
				pendingVelocityChange += force * Time.fixedDeltaTime;
			else
				pendingVelocityChange += force * Time.fixedDeltaTime / mass;
		}

		public void MovePosition(Vector3 position) { this.position = position; }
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
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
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

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool OverlapPoint(Vector2 point) { return false; }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];
	}

	public static class Physics2D
	{
		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask) { return 0; }
	}
}
