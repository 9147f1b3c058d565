using UnityEngine;

/// <summary>A bonus pickup on the track.</summary>
public class StrawberryBonus : MonoBehaviour
{
	/// <summary>Values are the declaration positions (parsed by index; used as bit index).</summary>
	public enum Type
	{
		Fruit,
		Coin,
		Butterfly,
		Rainbow,
		WateringCan,
		Forward,
		Color,
		Shield,
		CoinPower,
	}

	/// <summary>Sent with "OnBonusHit". Exactly these four fields: callers fill a local field by field.</summary>
	public struct BonusHit
	{
		public Type type;
		public int increment;
		public bool doubled;
		public bool fromMagnet;
	}
}
