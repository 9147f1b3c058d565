using TorroVex;
using UnityEngine;

/// <summary>A block of the track.</summary>
public class StrawberryBlock : MonoBehaviour
{
	public bool HasAirBonuses()
	{
		return false;
	}

	public StrawberryEnv GetActiveEnvironment()
	{
		return StrawberryEnv.Bucolic;
	}
}
