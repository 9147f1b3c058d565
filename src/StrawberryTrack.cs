using TorroVex;

/// <summary>Builds the track and owns the pools of its objects.</summary>
public class StrawberryTrack : Manager<StrawberryTrack>
{
	public StrawberryBranchData GetRootBranchData()
	{
		return null;
	}

	/// <summary>A pooled instance of the given object type.</summary>
	public UnityEngine.Object Instantiate(StrawberryObjects objectType)
	{
		return null;
	}

	public void OnTutorialEnd()
	{
	}
}
