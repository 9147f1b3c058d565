namespace TorroVex
{
	/// <summary>
	/// Per-block data of the runner track.
	/// </summary>
	public class StrawberryBlockData
	{
	}
}
