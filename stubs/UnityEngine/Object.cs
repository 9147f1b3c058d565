// Stand-in for the Unity engine (not rebuilt): Object base with "fake null", Instantiate, Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Dead;

		/// <summary>A component has its object's name.</summary>
		public string name { get { return Named().m_Name; } set { Named().m_Name = value; } }

		Object Named()
		{
			Component c = this as Component;
			return (object)c != null && (object)c.m_GameObject != null ? c.m_GameObject : this;
		}

		/// <summary>Unity's comparison: a destroyed object equals null.</summary>
		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null)
				return (object)y == null || y.m_Dead;
			if ((object)y == null)
				return x.m_Dead;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.m_Dead = false; return o; }

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Runtime.pendingDestroys.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }

		/// <summary>
		/// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Runtime.DestroyNow(obj); }

		/// <summary>
		/// Does nothing in this stub; Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType<T>(false); }

		public static T FindObjectOfType<T>(bool includeInactive) where T : Object
		{
			T[] all = FindObjectsOfType<T>(includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Runtime.objects)
			{
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				if (go is T)
					found.Add(go as T);
				foreach (Component c in go.components)
					if (c is T)
						found.Add(c as T);
			}
			return found.ToArray();
		}

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component)
				src = ((Component)original).m_GameObject;
			if ((object)src == null)
				return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			root.m_Name = src.m_Name + "(Clone)";
			Transform t = root.transform;
			t.m_LocalPosition = place ? position : src.transform.position;
			t.m_LocalRotation = place ? rotation : src.transform.rotation;
			t.m_LocalScale = src.transform.lossyScale;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			root.m_ActiveSelf = src.m_ActiveSelf;
			if (root.activeInHierarchy)
				Runtime.Activate(root);
			return map[original];
		}

		/// <summary>Copies objects and components without running any callback; the copies start inactive.</summary>
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.m_Name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			Transform s = src.transform, t = go.transform;
			map[s] = t;
			t.m_LocalPosition = s.m_LocalPosition;
			t.m_LocalRotation = s.m_LocalRotation;
			t.m_LocalScale = s.m_LocalScale;
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				go.m_ActiveSelf = src.m_ActiveSelf;
			}
			foreach (Component c in src.components)
				if (!(c is Transform))
					map[c] = Runtime.AddRaw(go, c.GetType());
			foreach (Transform child in s.m_Children)
				CloneTree(child.m_GameObject, t, map);
			return go;
		}

		/// <summary>Copies what Unity serializes: public fields of game classes, every field of engine classes.</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
				Copy(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), type.Namespace == "UnityEngine", from, to, map, 0);
		}

		/// <summary>Skips [NonSerialized] and readonly fields. Arrays, List&lt;T&gt; and [Serializable] classes are copied deeply,
		/// references into the copied hierarchy remapped, other references left as the copy's constructor made them.</summary>
		static void Copy(FieldInfo[] fields, bool all, object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in fields)
			{
				// Non-public fields of game classes are skipped even when marked [SerializeField],
				// though Unity copies those when instantiating.
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(all || f.IsPublic))
					continue;
				bool ok;
				object value = CopyValue(f.FieldType, f.GetValue(from), map, depth, out ok);
				if (ok)
					f.SetValue(to, value);
			}
		}

		static object CopyValue(Type type, object value, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object copy;
				return value is Object && map.TryGetValue((Object)value, out copy) ? copy : value;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && type.Namespace == "UnityEngine"))
				return value;
			bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			if ((type.IsArray && type.GetArrayRank() == 1) || list)
			{
				Type element = list ? type.GetGenericArguments()[0] : type.GetElementType();
				// A null array or list stays null in the copy; Unity's serializer would give an
				// empty one.
				if (value == null)
					return null;
				IList source = (IList)value;
				IList result = list ? (IList)Activator.CreateInstance(type) : Array.CreateInstance(element, source.Count);
				for (int i = 0; i < source.Count && ok; i++)
				{
					object item = CopyValue(element, source[i], map, depth + 1, out ok);
					if (list)
						result.Add(item);
					else
						result[i] = item;
				}
				return result;
			}
			bool system = type.Namespace != null && type.Namespace.StartsWith("System");
			if (depth < 8 && !system && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
			{
				// A null [Serializable] object stays null in the copy; Unity's serializer would
				// build a fresh instance.
				if (value == null)
					return null;
				object result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				Copy(type.GetFields(BindingFlags.Instance | BindingFlags.Public), false, value, result, map, depth + 1);
				return result;
			}
			ok = false;
			return null;
		}
	}
}
