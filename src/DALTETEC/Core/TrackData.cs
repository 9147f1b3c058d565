using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>The runner's position on the track: the token it is on and where on it.</summary>
	public class TrackData : MonoBehaviour
	{
		public float Trasversal { get { return 0f; } }
		public float TrackPosition { get { return 0f; } }
		public Vector3 TokenPosition { get { return Vector3.zero; } }
		public Vector3 TokenTangent { get { return Vector3.zero; } }
		public bool IsOnTrack { get { return false; } }
		public bool IsOnToken { get { return false; } }
		public TrackToken Token { get { return null; } }

		public void ResetData()
		{
		}
	}
}
