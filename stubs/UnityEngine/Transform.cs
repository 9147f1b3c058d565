// Stand-in for the Unity engine (not rebuilt): Transform hierarchy and local/world conversions.
using System;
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

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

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
				m_LocalScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			Runtime.ActiveChanged(m_GameObject, was);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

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
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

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
				Transform next = null;
				foreach (Transform child in t.m_Children)
					if (child.m_GameObject.m_Name == part)
					{
						next = child;
						break;
					}
				if ((object)next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
	}
}
