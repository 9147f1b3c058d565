using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// Base of the world description: the block prefabs the track is laid with, and the prefabs it
	/// pools, one per object type.
	/// </summary>
	public class NeverendingWorldData<TWorld, TEnv, TObjects> : MonoBehaviour
	{
		public List<GameObject> blocks = new List<GameObject>();
		/// <summary>
		/// Laid first, in order, while the in-game tutorial runs.
		/// </summary>
		public List<GameObject> tutorialBlocks = new List<GameObject>();
		public List<NeverendingPoolObject<TObjects>> poolObjects = new List<NeverendingPoolObject<TObjects>>();

		public virtual void Setup()
		{
		}

		public NeverendingPoolObject<TObjects> GetPoolObject(TObjects objectType)
		{
			return poolObjects.Find(p => EqualityComparer<TObjects>.Default.Equals(p.objectType, objectType));
		}

		/// <summary>
		/// Replaces the prefab of the same object type, or adds it.
		/// </summary>
		protected void SetOrAddPoolObject(MonoBehaviour poolObject)
		{
			NeverendingPoolObject<TObjects> added = (NeverendingPoolObject<TObjects>)poolObject;
			int index = poolObjects.IndexOf(GetPoolObject(added.objectType));
			if (index < 0)
				poolObjects.Add(added);
			else
				poolObjects[index] = added;
		}
	}
}
