using UnityEngine;

/// <summary>Owns the game's master clock (slowed, paused and frozen by the game) and the UI clock (always real time).</summary>
public class TimeManager : Manager<TimeManager>
{
	public TimeSource MasterSource { get; } = new TimeSource();
	public TimeSource UISource { get; } = new TimeSource();

	/// <summary>The clocks go by real time; the engine's time (physics, animators, timers) follows the master clock
	/// from the next frame, its fixed step too, so that step is 0 while frozen, as the game's FixedUpdate and camera check.</summary>
	void Update()
	{
		UISource.Advance(Time.unscaledDeltaTime);
		MasterSource.Advance(Time.unscaledDeltaTime);
		Time.timeScale = MasterSource.IsPaused ? 0f : MasterSource.TimeMultiplier;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
