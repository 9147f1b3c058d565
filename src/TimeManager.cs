using UnityEngine;

/// <summary>
/// Owns the game's master clock (slowed, paused and frozen by the game) and the UI clock (always
/// real time).
/// </summary>
public class TimeManager : Manager<TimeManager>
{
	private readonly TimeSource masterSource = new TimeSource();
	private readonly TimeSource uiSource = new TimeSource();

	public TimeSource MasterSource
	{
		get { return masterSource; }
	}

	public TimeSource UISource
	{
		get { return uiSource; }
	}

	/// <summary>
	/// Both clocks go by real time; from the next frame the engine's time scale and fixed step
	/// follow the master clock (0 while it is paused or its multiplier is 0).
	/// </summary>
	void Update()
	{
		UISource.Advance(Time.unscaledDeltaTime);
		MasterSource.Advance(Time.unscaledDeltaTime);
		Time.timeScale = MasterSource.IsPaused ? 0f : MasterSource.TimeMultiplier;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
