// Stand-in for the Unity engine (not rebuilt): GameObject (components, activation, tags, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_ActiveSelf;
		Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool active)
		{
			m_Name = name;
			m_ActiveSelf = active;
			Runtime.objects.Add(this);
			m_Transform = (Transform)Runtime.AddRaw(this, typeof(Transform));
		}

		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any int is accepted here, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
		/// defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Runtime.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) where T : Component
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T)
					found.Add((T)c);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, includeInactive, found);
		}

		public T AddComponent<T>() where T : Component { return (T)Runtime.AddComponent(this, typeof(T)); }

		public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Runtime.SendMessage(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Runtime.SendMessage(this, methodName, value, options); }

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Array.Find(FindObjectsOfType<GameObject>(), go => go.tag == tag); }
	}
}
