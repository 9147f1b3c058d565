using UnityEngine;

/// <summary>
/// The rainbow bridge the runner runs on: an arch of a circle from its spawn point along its forward, as long as the
/// runner at base speed runs in the play time and height high, rising from flat to full height in the spawn's last
/// argument (seconds). Positions along it are given by the distance along the arch ("space").
/// </summary>
public class StrawberryRainbowBridge : MonoBehaviour
{
	public float height = 6f, baseSpeed = 12f;

	private float radius, halfAngle, riseTime, age;

	public void Spawn(Vector3 position, Quaternion rotation, float playTime, float riseTime)
	{
		transform.position = position;
		transform.rotation = rotation;
		float halfSpan = playTime * baseSpeed * 0.5f;
		radius = (halfSpan * halfSpan + height * height) / (2f * height);
		halfAngle = Mathf.Atan2(halfSpan, radius - height);
		this.riseTime = riseTime;
		age = 0f;
	}

	void Update()
	{
		age += TimeManager.Instance.MasterSource.DeltaTime;
	}

	float Rise()
	{
		return riseTime > 0f ? Mathf.Clamp01(age / riseTime) : 1f;
	}

	public Vector3 GetPositionAtSpace(float space)
	{
		float a = space / radius - halfAngle;
		return transform.TransformPoint(new Vector3(0f, (radius * Mathf.Cos(a) - radius + height) * Rise(), radius * (Mathf.Sin(a) + Mathf.Sin(halfAngle))));
	}

	public Vector3 GetTangentAtSpace(float space)
	{
		float a = space / radius - halfAngle;
		return transform.TransformDirection(new Vector3(0f, -Mathf.Sin(a) * Rise(), Mathf.Cos(a)).normalized);
	}

	public float GetLength()
	{
		return 2f * radius * halfAngle;
	}

	/// <summary>
	/// The runner is off it: it goes back to the pool.
	/// </summary>
	void OnRainbowBridgeEnd()
	{
		gameObject.SetActive(false);
	}
}
