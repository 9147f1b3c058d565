using UnityEngine;

/// <summary>
/// The current value of each upgradable bonus: its configuration value at the player's upgrade
/// level.
/// </summary>
public class StrawberryBoostsManager : Manager<StrawberryBoostsManager>
{
	/// <summary>
	/// The level is kept in EncryptedPlayerPrefs as "boost_&lt;Type&gt;_level" (0: not upgraded).
	/// </summary>
	public float GetBoostValue(StrawberryBonus.Type type)
	{
		float[] values = StrawberryDataLoader.Instance.GetBoost(type).values;
		return values[Mathf.Clamp(EncryptedPlayerPrefs.GetInt("boost_" + type + "_level", 0), 0, values.Length - 1)];
	}
}
