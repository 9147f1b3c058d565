using System.Collections.Generic;
using DALTETEC.Core;
using TorroVex;
using UnityEngine;

/// <summary>
/// Lays the world data's blocks one after another along a straight branch (from this object's position along its
/// forward) ahead of the runner, recycles those left behind, and hands out pooled copies of the world's objects.
/// </summary>
public class StrawberryTrack : Manager<StrawberryTrack>
{
	public StrawberryWorldData world;
	public float width = 5f;
	/// <summary>
	/// Blocks cover the track from this far behind the runner to this far ahead of it.
	/// </summary>
	public float behind = 30f, ahead = 150f;

	private readonly TrackBranch branch = new TrackBranch();
	private readonly StrawberryBranchData rootBranchData = new StrawberryBranchData();
	private readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	private TrackData runner;
	private int laid;
	private bool tutorialEnded;

	public StrawberryBranchData GetRootBranchData()
	{
		return rootBranchData;
	}

	/// <summary>
	/// An active copy of the object type's prefab, reusing an inactive one.
	/// </summary>
	public Object Instantiate(StrawberryObjects objectType)
	{
		Component prefab = world.GetPoolObject(objectType);
		return Spawn(prefab.gameObject, prefab.transform.position, prefab.transform.rotation).GetComponent(prefab.GetType());
	}

	/// <summary>
	/// The tutorial blocks laid ahead of the runner's block give way to regular ones.
	/// </summary>
	public void OnTutorialEnd()
	{
		tutorialEnded = true;
		float at = RunnerPosition();
		branch.tokens.RemoveAll(t => t.start > at && Recycle(t));
		Lay();
	}

	void Start()
	{
		branch.origin = transform.position;
		branch.direction = transform.forward;
		branch.width = width;
		runner = FindObjectOfType<TrackData>();
		runner.branch = branch;
		world.Setup();
		Lay();
	}

	void Update()
	{
		Lay();
	}

	float RunnerPosition()
	{
		return Vector3.Dot(runner.transform.position - branch.origin, branch.direction);
	}

	bool Recycle(TrackToken token)
	{
		token.block.gameObject.SetActive(false);
		return true;
	}

	void Lay()
	{
		List<TrackToken> tokens = branch.tokens;
		float at = RunnerPosition();
		// A runner put back before the first block (a new run) has the track laid again from its start.
		if (tokens.Count > 0 && at < tokens[0].start)
		{
			tokens.RemoveAll(Recycle);
			laid = 0;
		}
		tokens.RemoveAll(t => t.start + t.length < at - behind && Recycle(t));
		float end = tokens.Count == 0 ? -behind : tokens[tokens.Count - 1].start + tokens[tokens.Count - 1].length;
		while (end < at + ahead)
		{
			bool tutorial = !tutorialEnded && laid < world.tutorialBlocks.Count && StrawberryTutorialManager.Instance.ingameTutorialActive;
			GameObject prefab = tutorial ? world.tutorialBlocks[laid] : world.blocks[Random.Range(0, world.blocks.Count)];
			StrawberryBlock block = Spawn(prefab, branch.origin + branch.direction * end, Quaternion.LookRotation(branch.direction)).GetComponent<StrawberryBlock>();
			tokens.Add(new TrackToken { start = end, length = block.length, width = width, block = block, TrackBranch = branch });
			end += block.length;
			laid++;
		}
	}

	GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
			pools[prefab] = pool = new List<GameObject>();
		GameObject copy = pool.Find(c => c != null && !c.activeSelf);
		if (copy == null)
		{
			copy = (GameObject)Object.Instantiate(prefab);
			pool.Add(copy);
		}
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		copy.SetActive(true);
		return copy;
	}
}
