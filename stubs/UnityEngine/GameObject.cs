// Stand-in for the Unity engine (not rebuilt): GameObject (components, activation, tags, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_ActiveSelf;
		internal string m_Tag = "Untagged";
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
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Runtime.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T)
					found.Add((T)c);
			return found.ToArray();
		}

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

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				T c = t.m_GameObject.activeInHierarchy ? t.m_GameObject.GetComponent<T>() : null;
				if ((object)c != null)
					return c;
			}
			return null;
		}

		public Component AddComponent(Type componentType) { return Runtime.AddComponent(this, componentType); }

		public T AddComponent<T>() where T : Component { return (T)Runtime.AddComponent(this, typeof(T)); }

		public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Runtime.SendMessage(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Runtime.SendMessage(this, methodName, value, options); }

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Runtime.objects)
				if (go.m_Name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Runtime.objects)
				if (go.m_Tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}
}
