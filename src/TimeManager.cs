/// <summary>Owns the game's master clock.</summary>
public class TimeManager : Manager<TimeManager>
{
	public TimeSource MasterSource { get; } = new TimeSource();
}
