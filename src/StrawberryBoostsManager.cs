/// <summary>The current value of each upgradable bonus.</summary>
public class StrawberryBoostsManager : Manager<StrawberryBoostsManager>
{
	public float GetBoostValue(StrawberryBonus.Type type)
	{
		return 0f;
	}
}
