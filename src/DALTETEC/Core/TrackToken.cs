namespace DALTETEC.Core
{
	/// <summary>A piece of track the runner can be on.</summary>
	public class TrackToken
	{
		public float width;

		public TrackBranch TrackBranch { get { return null; } }
	}
}
