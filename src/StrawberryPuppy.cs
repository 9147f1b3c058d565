using System.Collections;
using UnityEngine;

/// <summary>The puppy that follows the player.</summary>
public class StrawberryPuppy : MonoBehaviour
{
	/// <summary>Coroutine: shows the puppy with the given skin.</summary>
	public IEnumerator Enable(string skinId)
	{
		yield break;
	}
}
