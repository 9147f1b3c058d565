using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>A run of track tokens; gives the point and direction at a track position.</summary>
	public class TrackBranch
	{
		public void EvaluateAt(float trackPosition, float trasversal, out Vector3 position, out Vector3 tangent)
		{
			position = Vector3.zero;
			tangent = Vector3.zero;
		}
	}
}
