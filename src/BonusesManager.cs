using UnityEngine;

/// <summary>Bonuses on the track: magnet target, butterfly stripes.</summary>
public class BonusesManager : Manager<BonusesManager>
{
	public void SetMagnetTarget(Transform target)
	{
	}

	public void RemoveButterflyStripes()
	{
	}
}
