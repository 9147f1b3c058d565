/// <summary>
/// Counts the finished runs.
/// </summary>
public class RateItManager : Manager<RateItManager>
{
	public int RunsFinished { get; private set; }

	public void OnRunFinished()
	{
		RunsFinished++;
	}
}
