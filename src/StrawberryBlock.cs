using TorroVex;
using UnityEngine;

/// <summary>
/// A block of the track: a stretch of it, starting at the block's position and going along its
/// forward.
/// </summary>
public class StrawberryBlock : MonoBehaviour
{
	public float length = 20f;
	public StrawberryEnv environment;
	/// <summary>
	/// Whether it holds bonuses in the air (reached riding the big butterfly).
	/// </summary>
	public bool airBonuses;

	public bool HasAirBonuses()
	{
		return airBonuses;
	}

	public StrawberryEnv GetActiveEnvironment()
	{
		return environment;
	}
}
