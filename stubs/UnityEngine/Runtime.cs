// Stand-in for the Unity engine (not rebuilt): object registry, lifecycle callbacks, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		static int stamps;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.m_Dead = true;
				foreach (Component c in go.components)
					c.m_Dead = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
		}

		internal static Component AddRaw(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour)
				behaviours.Add((MonoBehaviour)c);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if ((object)go.GetComponent(req.m_Type0) == null)
					AddComponent(go, req.m_Type0);
			Component c = AddRaw(go, type);
			if (go.activeInHierarchy)
				Awaken(c);
			return c;
		}

		static void Awaken(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.enabled && !b.live && !b.m_Dead && b.m_GameObject.activeInHierarchy)
			{
				b.live = true;
				Call(b, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now && !was)
				Activate(go);
			else if (was && !now)
				Deactivate(go);
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				Awaken(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
					Activate(child.m_GameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				Disable(c);
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf)
					Deactivate(child.m_GameObject);
		}

		static void Disable(Component c)
		{
			if (c.live)
			{
				c.live = false;
				Call(c, "OnDisable");
			}
			if (c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (comp is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
				return;
			}
			if ((object)go != null)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				CallOnDestroy(go);
				Transform parent = go.transform.m_Parent;
				if ((object)parent != null)
					parent.m_Children.Remove(go.transform);
				Kill(go);
			}
			else if ((object)comp != null)
			{
				Disable(comp);
				if (comp.awoken)
					Call(comp, "OnDestroy");
				comp.m_GameObject.components.Remove(comp);
				Bury(comp);
			}
			else
				obj.m_Dead = true;
		}

		static void CallOnDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c.awoken)
					Call(c, "OnDestroy");
			foreach (Transform child in go.transform.m_Children.ToArray())
				CallOnDestroy(child.m_GameObject);
		}

		static void Kill(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children)
				Kill(child.m_GameObject);
			foreach (Component c in go.components)
				Bury(c);
			go.m_Dead = true;
			objects.Remove(go);
		}

		static void Bury(Component c)
		{
			c.m_Dead = true;
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b != null)
			{
				behaviours.Remove(b);
				StopCoroutines(b);
			}
		}

		/// <summary>Finds an instance method by name with at most one parameter, on the type or its bases.</summary>
		static MethodInfo Method(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a MonoBehaviour method by name, as the engine does; exceptions are logged. False if there is no such method.</summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			if (!(c is MonoBehaviour))
				return false;
			MethodInfo m = Method(c.GetType(), name);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				IEnumerator routine = m.Invoke(c, args) as IEnumerator;
				if (routine != null)
					((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError(e);
			}
			return true;
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
					if (!c.m_Dead)
						received |= Call(c, name, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.m_Dead && b.m_GameObject.activeInHierarchy)
					Call(b, name, arg);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.started && !b.m_Dead)
				{
					b.started = true;
					Call(b, "Start");
				}
		}

		static void RunPhase(string name)
		{
			RunStarts();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started && !b.m_Dead)
					Call(b, name);
		}

		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex);
					Finish(c);
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
						Finish(c);
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				Coroutine inner = y as Coroutine;
				if (inner != null && inner.done)
					continue;
				c.wait = y;
				c.yieldFrame = Time.frameCount;
				c.stamp = ++stamps;
				return;
			}
		}

		/// <summary>Ends a coroutine (finished or stopped) and resumes those that yielded it.</summary>
		internal static void Finish(Coroutine c)
		{
			if (c.done)
				return;
			c.done = true;
			coroutines.Remove(c);
			foreach (Coroutine waiter in coroutines.ToArray())
				if (waiter.wait == c && !waiter.done)
					Step(waiter);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == owner)
					Finish(c);
		}

		static bool Ready(Coroutine c)
		{
			object y = c.wait;
			return !c.done && c.yieldFrame < Time.frameCount && !(y is WaitForEndOfFrame) && !(y is Coroutine) && (!(y is WWW) || ((WWW)y).isDone);
		}

		internal static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			float delta = Time.deltaTime = deltaTime * Time.timeScale;
			Time.now += delta;
			RunStarts();
			// The fixed-step loop has no cap here. Unity limits a frame's time to
			// Time.maximumDeltaTime, so after a long frame this stub runs more FixedUpdate steps
			// than Unity would.
			while (Time.fixedDeltaTime > 0f && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
			{
				Time.fixedNow += Time.fixedDeltaTime;
				// Time.deltaTime still holds the frame's scaled delta while FixedUpdate runs here,
				// whereas Unity returns fixedDeltaTime when it is read inside FixedUpdate.
				RunPhase("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			RunPhase("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (Ready(c))
					Step(c);
			Animator.UpdateAll(delta);
			RunPhase("LateUpdate");
			foreach (Camera cam in Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled))
				foreach (Component b in cam.m_GameObject.components.ToArray())
					if (b.live && !cam.m_Dead)
						Call(b, "OnPreRender");
			int stamp = stamps;
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.wait is WaitForEndOfFrame && c.stamp <= stamp)
					Step(c);
			Object[] due = pendingDestroys.ToArray();
			pendingDestroys.Clear();
			foreach (Object o in due)
				DestroyNow(o);
			Input.EndFrame();
		}
	}
}
