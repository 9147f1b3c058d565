using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>Base of the world description: prefabs and pools used to build the track.</summary>
	public class NeverendingWorldData<TWorld, TEnv, TObjects> : MonoBehaviour
	{
		public virtual void Setup()
		{
		}

		protected void SetOrAddPoolObject(MonoBehaviour poolObject)
		{
		}
	}
}
