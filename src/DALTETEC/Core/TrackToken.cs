using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>
	/// A piece of track the runner can be on: a block's stretch of its branch.
	/// </summary>
	public class TrackToken
	{
		public float width;
		public float start, length;
		public MonoBehaviour block;

		public TrackBranch TrackBranch { get; internal set; }
	}
}
