using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// A prefab the track pools, keyed by the object type it stands for.
	/// </summary>
	public class NeverendingPoolObject<TObjects> : MonoBehaviour
	{
		public TObjects objectType;
	}
}
