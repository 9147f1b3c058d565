// Stand-in for the Unity engine (not rebuilt): Transform hierarchy and local/world conversions.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
				if (t == this)
				{
					Debug.LogError("Cannot make a transform a child of itself or of its own children.");
					return;
				}
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = m_GameObject.activeInHierarchy;
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if ((object)parent != null)
				parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = Div(s, ps);
			}
			Runtime.ActiveChanged(m_GameObject, was);
		}

		/// <summary>Per axis a / b, 0 where b is 0.</summary>
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			for (Transform t = this; (object)t != null; t = t.m_Parent)
				position = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position) + t.m_LocalPosition;
			return position;
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return Div(p, m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		/// <summary>Finds a descendant by a "a/b" path of direct child names (inactive ones too).</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.m_Children.Find(c => c.m_GameObject.m_Name == part);
				if ((object)t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
	}
}
