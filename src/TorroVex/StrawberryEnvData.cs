namespace TorroVex
{
	/// <summary>
	/// Per-environment settings of a track branch.
	/// </summary>
	public class StrawberryEnvData
	{
		public CameraDustEffect.DustType dustType;
	}
}
