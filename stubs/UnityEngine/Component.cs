// Stand-in for the Unity engine (not rebuilt): Component, Behaviour, MonoBehaviour and coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Component, this stub has no tag or CompareTag, so tags are read through
	/// gameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool awoken, live, started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (!awoken || m_Dead || !m_GameObject.activeInHierarchy)
					return;
				if (value && !live)
				{
					live = true;
					Runtime.Call(this, "OnEnable");
				}
				else if (!value && live)
				{
					live = false;
					Runtime.Call(this, "OnDisable");
				}
			}
		}
	}

	/// <summary>
	/// Unlike Unity's MonoBehaviour, this stub offers only StartCoroutine with an IEnumerator, with
	/// no StopCoroutine, StopAllCoroutines or Invoke.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this);
			c.stack.Push(routine);
			Runtime.coroutines.Add(c);
			Runtime.Step(c);
			return c;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int yieldFrame, stamp;
		internal bool done;

		internal Coroutine(MonoBehaviour owner) { this.owner = owner; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
