using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>
	/// The runner's place on the track: how far along, how far across, and the token it is on.
	/// </summary>
	public class TrackData : MonoBehaviour
	{
		/// <summary>
		/// The track this object runs on (set by the track).
		/// </summary>
		public TrackBranch branch;

		/// <summary>
		/// -1 (left edge) to 1 (right edge) across the track width.
		/// </summary>
		public float Trasversal { get; private set; }
		public float TrackPosition { get; private set; }
		/// <summary>
		/// The track point under the object (at its trasversal) and the track's direction there.
		/// </summary>
		public Vector3 TokenPosition { get; private set; }
		public Vector3 TokenTangent { get; private set; }
		public bool IsOnTrack { get; private set; }
		public bool IsOnToken { get { return Token != null; } }
		public TrackToken Token { get; private set; }

		public void ResetData()
		{
			Trasversal = TrackPosition = 0f;
			TokenPosition = TokenTangent = Vector3.zero;
			IsOnTrack = false;
			Token = null;
		}

		/// <summary>
		/// Recomputes the data from the object's position.
		/// </summary>
		public void Refresh()
		{
			ResetData();
			if (branch == null)
				return;
			Vector3 offset = transform.position - branch.origin;
			IsOnTrack = true;
			TrackPosition = Vector3.Dot(offset, branch.direction);
			Trasversal = Mathf.Clamp(Vector3.Dot(offset, branch.Right) / (branch.width * 0.5f), -1f, 1f);
			Token = branch.TokenAt(TrackPosition);
			Vector3 position, tangent;
			branch.EvaluateAt(TrackPosition, Trasversal, out position, out tangent);
			TokenPosition = position;
			TokenTangent = tangent;
		}
	}
}
