/// <summary>Asks the player to rate the game.</summary>
public class RateItManager : Manager<RateItManager>
{
	public void OnRunFinished()
	{
	}
}
