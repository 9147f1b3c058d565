/// <summary>A game clock that can be paused, slowed (TimeMultiplier) and given slow-motion phases.</summary>
public class TimeSource
{
	public float TotalTime { get { return 0f; } }
	public float DeltaTime { get { return 0f; } }
	public bool IsPaused { get; private set; }
	public float TimeMultiplier { get; set; } = 1f;

	public void Pause()
	{
		IsPaused = true;
	}

	public void Resume()
	{
		IsPaused = false;
	}

	public void PlaySloMo(float timeMultiplier, float duration)
	{
	}

	public void QueueSloMo(float timeMultiplier, float duration)
	{
	}

	public void StopSloMo()
	{
	}
}
