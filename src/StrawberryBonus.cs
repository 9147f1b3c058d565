using UnityEngine;

/// <summary>
/// A bonus pickup on the track (a trigger collider on its object). When the runner's collider enters it, it sends
/// "OnBonusHit" to the runner and hides; while the runner's magnet is on for its type and it is within the magnet's
/// reach, it moves to the magnet target. A bonus on a block shows again, at its place, when the block is laid again.
/// </summary>
public class StrawberryBonus : MonoBehaviour
{
	/// <summary>
	/// Values are the declaration positions (parsed by index; used as bit index).
	/// </summary>
	public enum Type
	{
		Fruit,
		Coin,
		Butterfly,
		Rainbow,
		WateringCan,
		Forward,
		Color,
		Shield,
		CoinPower,
	}

	/// <summary>
	/// Sent with "OnBonusHit". Exactly these four fields: callers fill a local field by field.
	/// </summary>
	public struct BonusHit
	{
		public Type type;
		public int increment;
		public bool doubled;
		public bool fromMagnet;
	}

	public Type type;
	public int increment = 1;
	/// <summary>
	/// A doubled bonus counts twice its increment.
	/// </summary>
	public bool doubled;
	/// <summary>
	/// How fast and how long a bonus thrown up (StartGoingUp) rises before it hides.
	/// </summary>
	public float upSpeed = 6f, upTime = 0.5f;

	private Collider trigger;
	private Vector3 home;
	private bool pulled;
	private float upTimer;

	void Awake()
	{
		trigger = GetComponent<Collider>();
		home = transform.localPosition;
	}

	void OnEnable()
	{
		transform.localPosition = home;
		PoolObject_AfterPlacing();
	}

	/// <summary>
	/// Shown and takeable where the pool has just placed it.
	/// </summary>
	void PoolObject_AfterPlacing()
	{
		Show(true);
		pulled = false;
		upTimer = 0f;
	}

	/// <summary>
	/// Its place is where it has just been set up.
	/// </summary>
	void StrawberryBonus_AfterSetupBlockNode()
	{
		home = transform.localPosition;
	}

	/// <summary>
	/// Rises for upTime as a bonus of that type already counted (it cannot be taken), then hides.
	/// </summary>
	void StartGoingUp(Type bonusType)
	{
		type = bonusType;
		trigger.enabled = false;
		upTimer = upTime;
	}

	void Show(bool shown)
	{
		trigger.enabled = shown;
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = shown;
	}

	/// <summary>
	/// A bonus of its own (pooled) goes back to the pool; one on a block only hides.
	/// </summary>
	void Hide()
	{
		if (transform.parent == null)
			gameObject.SetActive(false);
		else
			Show(false);
	}

	void Update()
	{
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		if (upTimer > 0f)
		{
			transform.position += Vector3.up * upSpeed * dt;
			if ((upTimer -= dt) <= 0f)
				Hide();
			return;
		}
		BonusesManager bonuses = BonusesManager.Instance;
		Transform target = bonuses.GetMagnetTarget(type);
		if (!trigger.enabled || target == null || (!pulled && (target.position - transform.position).sqrMagnitude > bonuses.magnetReach * bonuses.magnetReach))
			return;
		pulled = true;
		transform.position = Vector3.MoveTowards(transform.position, target.position, bonuses.magnetSpeed * dt);
	}

	void OnTriggerEnter(Collider other)
	{
		StrawberryPlayer player = other.GetComponent<StrawberryPlayer>();
		if (player == null || !trigger.enabled)
			return;
		BonusHit hit;
		hit.type = type;
		hit.increment = doubled ? increment * 2 : increment;
		hit.doubled = doubled;
		hit.fromMagnet = pulled;
		player.SendMessage("OnBonusHit", hit);
		Hide();
	}
}
