using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A game clock that can be paused, slowed (TimeMultiplier) and given slow-motion steps.
/// </summary>
public class TimeSource
{
	// Slow-motion steps: x is the multiplier to reach, y the duration (unscaled seconds) of the ease.
	private readonly List<Vector2> steps = new List<Vector2>();
	private float stepFrom, stepTime;
	private float multiplier = 1f;

	public float TotalTime { get; private set; }
	public float DeltaTime { get; private set; }
	public bool IsPaused { get; private set; }
	public float TimeMultiplier
	{
		get { return multiplier; }
		set { multiplier = value; }
	}

	public void Pause()
	{
		IsPaused = true;
	}

	public void Resume()
	{
		IsPaused = false;
	}

	/// <summary>
	/// Eases TimeMultiplier from its value now to timeMultiplier over duration; drops the queued
	/// steps.
	/// </summary>
	public void PlaySloMo(float timeMultiplier, float duration)
	{
		steps.Clear();
		QueueSloMo(timeMultiplier, duration);
	}

	/// <summary>
	/// Adds an ease that starts when the ones before it end.
	/// </summary>
	public void QueueSloMo(float timeMultiplier, float duration)
	{
		if (steps.Count == 0)
		{
			stepFrom = TimeMultiplier;
			stepTime = 0f;
		}
		steps.Add(new Vector2(timeMultiplier, duration));
	}

	/// <summary>
	/// Drops the steps; TimeMultiplier stays where it is.
	/// </summary>
	public void StopSloMo()
	{
		steps.Clear();
	}

	/// <summary>
	/// One frame: the slow-motion ease goes by the unscaled delta, the clock by delta *
	/// TimeMultiplier (nothing while paused).
	/// </summary>
	internal void Advance(float unscaledDelta)
	{
		DeltaTime = 0f;
		if (IsPaused)
			return;
		if (steps.Count > 0)
		{
			stepTime += unscaledDelta;
			Vector2 step = steps[0];
			float k = step.y > 0f ? Mathf.Clamp01(stepTime / step.y) : 1f;
			TimeMultiplier = Mathf.Lerp(stepFrom, step.x, k);
			if (k >= 1f)
			{
				steps.RemoveAt(0);
				stepFrom = TimeMultiplier;
				stepTime = 0f;
			}
		}
		DeltaTime = unscaledDelta * TimeMultiplier;
		TotalTime += DeltaTime;
	}
}
