namespace TorroVex
{
	/// <summary>
	/// Per-branch data of the runner track.
	/// </summary>
	public class StrawberryBranchData
	{
		public StrawberryEnvData currentEnvData = new StrawberryEnvData();
	}
}
