using System.Collections.Generic;
using DALTETEC.Core;
using TorroVex;
using UnityEngine;

/// <summary>
/// Bonuses on the track: the magnet target bonuses are pulled to, and the stripes of air bonuses laid for a butterfly
/// ride (the blocks they lie on are flagged with air bonuses for the ride).
/// </summary>
public class BonusesManager : Manager<BonusesManager>
{
	/// <summary>
	/// How near a bonus must be to be pulled, and how fast it moves then.
	/// </summary>
	public float magnetReach = 8f, magnetSpeed = 25f;
	/// <summary>
	/// Distance between the coins of a stripe, and their height over the track.
	/// </summary>
	public float stripeSpacing = 4f, stripeHeight = 4f;

	private Transform magnetTarget;
	private StrawberryPlayer magnetPlayer;
	private readonly List<GameObject> stripes = new List<GameObject>();
	private readonly List<StrawberryBlock> stripeBlocks = new List<StrawberryBlock>();

	public void SetMagnetTarget(Transform target)
	{
		magnetTarget = target;
		magnetPlayer = target == null ? null : target.GetComponent<StrawberryPlayer>();
	}

	/// <summary>
	/// Where a bonus of the type is pulled to: the magnet target while its player's magnet is on
	/// for the type, else null.
	/// </summary>
	public Transform GetMagnetTarget(StrawberryBonus.Type type)
	{
		return magnetPlayer != null && magnetPlayer.IsMagnetActiveFor(type) ? magnetTarget : null;
	}

	/// <summary>
	/// Flags with air bonuses the laid blocks that start within the next meters ahead of the runner (those without air
	/// bonuses of their own) and lays a stripe of coins along each, on the lanes in turn.
	/// </summary>
	public void LayButterflyStripes(TrackData runner, float meters)
	{
		float at = runner.TrackPosition;
		foreach (TrackToken token in runner.branch.tokens)
		{
			StrawberryBlock block = (StrawberryBlock)token.block;
			if (token.start <= at || token.start > at + meters || block.airBonuses)
				continue;
			block.airBonuses = true;
			float lane = StrawberryCharacter.laneTrasversals[stripeBlocks.Count % 3];
			stripeBlocks.Add(block);
			for (float z = stripeSpacing * 0.5f; z < token.length; z += stripeSpacing)
			{
				GameObject coin = ((Component)StrawberryTrack.Instance.Instantiate(StrawberryObjects.BonusCoin)).gameObject;
				Vector3 position, tangent;
				token.TrackBranch.EvaluateAt(token.start + z, lane, out position, out tangent);
				coin.transform.position = position + Vector3.up * stripeHeight;
				stripes.Add(coin);
			}
		}
	}

	/// <summary>
	/// Takes away the stripes' coins still there and the air-bonus flags they gave.
	/// </summary>
	public void RemoveButterflyStripes()
	{
		stripes.ForEach(coin => coin.SetActive(false));
		stripeBlocks.ForEach(block => block.airBonuses = false);
		stripes.Clear();
		stripeBlocks.Clear();
	}
}
