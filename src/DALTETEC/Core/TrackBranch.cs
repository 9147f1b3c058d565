using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>
	/// A straight run of track from origin along direction, paved by tokens laid one after another.
	/// </summary>
	public class TrackBranch
	{
		public Vector3 origin;
		public Vector3 direction = Vector3.forward;
		public float width = 5f;
		/// <summary>
		/// In track order, without gaps.
		/// </summary>
		public readonly List<TrackToken> tokens = new List<TrackToken>();

		/// <summary>
		/// Unit vector to the side where trasversal is positive.
		/// </summary>
		public Vector3 Right
		{
			get { return Vector3.Cross(Vector3.up, direction); }
		}

		public TrackToken TokenAt(float trackPosition)
		{
			return tokens.Find(t => trackPosition >= t.start && trackPosition < t.start + t.length);
		}

		/// <summary>
		/// The point at trackPosition along and trasversal (-1..1) across the width, and the
		/// direction there.
		/// </summary>
		public void EvaluateAt(float trackPosition, float trasversal, out Vector3 position, out Vector3 tangent)
		{
			position = origin + direction * trackPosition + Right * (trasversal * width * 0.5f);
			tangent = direction;
		}
	}
}
