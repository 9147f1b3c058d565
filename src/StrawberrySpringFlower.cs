using UnityEngine;

/// <summary>
/// The watering-can spring flower: spawned under the runner, its head rises height high in riseTime carrying the
/// runner, and at the top it tells the runner to jump ("OnWateringCanJump"). The runner removes it on landing.
/// </summary>
public class StrawberrySpringFlower : MonoBehaviour
{
	public Transform head;
	public float height = 6f, riseTime = 0.8f;

	private float age;
	private bool jumped;

	public void Spawn(Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;
		head.localPosition = Vector3.zero;
		age = 0f;
		jumped = false;
	}

	void Update()
	{
		if (jumped)
			return;
		age += TimeManager.Instance.MasterSource.DeltaTime;
		head.localPosition = Vector3.up * height * Mathf.Clamp01(age / riseTime);
		if (age >= riseTime)
		{
			jumped = true;
			FindObjectOfType<StrawberryPlayer>().SendMessage("OnWateringCanJump");
		}
	}

	/// <summary>
	/// Back to the pool.
	/// </summary>
	public void Remove()
	{
		gameObject.SetActive(false);
	}
}
