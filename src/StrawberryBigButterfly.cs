using DALTETEC.Core;
using UnityEngine;

/// <summary>
/// The big butterfly the runner rides, placed by the player under the runner on its bonus. After boardTime the runner
/// gets on ("OnJumpsOnButterfly") and the stripes of air bonuses are laid for as long as the butterfly boost lasts at the
/// runner's speed; the player ends the ride at the first block without air bonuses. It lifts the runner to rideHeight
/// (climbing at climbSpeed) and carries it, leans into side steps, and flies off when the runner jumps off.
/// </summary>
public class StrawberryBigButterfly : MonoBehaviour
{
	public float boardTime = 0.3f, rideHeight = 3f, climbSpeed = 6f, lean = 20f, flyOffTime = 1f, flyOffSpeed = 5f;

	private StrawberryPlayer rider;
	private float timer, roll;
	private bool carrying, leaving;

	void OnEnable()
	{
		rider = FindObjectOfType<StrawberryPlayer>();
		timer = roll = 0f;
		carrying = leaving = false;
	}

	void Update()
	{
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		timer += dt;
		roll = Mathf.MoveTowards(roll, 0f, lean * 4f * dt);
		if (leaving)
		{
			transform.position += Vector3.up * flyOffSpeed * dt;
			if (timer >= flyOffTime)
				gameObject.SetActive(false);
		}
		else if (!carrying && timer >= boardTime)
		{
			carrying = true;
			rider.SendMessage("OnJumpsOnButterfly");
			float meters = StrawberryBoostsManager.Instance.GetBoostValue(StrawberryBonus.Type.Butterfly) * rider.GetSpeed();
			BonusesManager.Instance.LayButterflyStripes(rider.GetComponent<TrackData>(), meters);
		}
	}

	void FixedUpdate()
	{
		if (carrying && !leaving)
		{
			Vector3 position = rider.rigidbody.position;
			position.y = Mathf.MoveTowards(position.y, rideHeight, climbSpeed * Time.fixedDeltaTime);
			rider.rigidbody.position = position;
		}
	}

	void LateUpdate()
	{
		if (!leaving)
			transform.position = rider.transform.position;
		transform.rotation = rider.transform.rotation * Quaternion.Euler(0f, 0f, roll);
	}

	void OnEvadeLeft()
	{
		roll = lean;
	}

	void OnEvadeRight()
	{
		roll = -lean;
	}

	void OnPlayerJumpsOffButterfly()
	{
		leaving = true;
		timer = 0f;
	}

	/// <summary>
	/// The run is left: the butterfly goes back to the pool.
	/// </summary>
	public void OnQuitGame()
	{
		gameObject.SetActive(false);
	}
}
