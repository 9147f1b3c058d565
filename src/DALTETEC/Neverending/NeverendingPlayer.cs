using DALTETEC.Core;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// Base of an endless-runner player: its place on the track and the block it is in.
	/// </summary>
	public class NeverendingPlayer<TWorld, TEnv, TBlockData, TBranchData, TObjects> : MonoBehaviour
	{
		protected TrackData trackData;
		protected MonoBehaviour activeBlock;
		/// <summary>
		/// Sent (with the player's GameObject) when the player enters another block.
		/// </summary>
		protected MessageSignal onBlockChanged = new MessageSignal();

		public virtual int GetDifficulty()
		{
			return 0;
		}

		public float GetTrackPosition()
		{
			return trackData.TrackPosition;
		}

		protected void Awake()
		{
			trackData = GetComponent<TrackData>();
		}

		/// <summary>
		/// Refreshes the track data from the player's position and follows the block it is in.
		/// </summary>
		protected void LateUpdate()
		{
			trackData.Refresh();
			MonoBehaviour block = trackData.IsOnToken ? trackData.Token.block : null;
			if (block != null && block != activeBlock)
			{
				activeBlock = block;
				onBlockChanged.Send(gameObject);
			}
		}
	}
}
