using UnityEngine;

/// <summary>Owns the game's master clock (slowed, paused and frozen by the game) and the UI clock (always real time).</summary>
public class TimeManager : Manager<TimeManager>
{
	public TimeSource MasterSource { get; } = new TimeSource();
	public TimeSource UISource { get; } = new TimeSource();

	void Update()
	{
		UISource.Advance(Time.deltaTime);
		MasterSource.Advance(Time.deltaTime);
	}
}
