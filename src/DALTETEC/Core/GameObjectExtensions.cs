using UnityEngine;

namespace DALTETEC.Core
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// First T on the object itself, then on each parent up to the root; null if none.
		/// </summary>
		public static T GetComponentInParents<T>(this GameObject go) where T : Component
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				T component = t.GetComponent<T>();
				if (component != null)
					return component;
			}
			return null;
		}
	}
}
