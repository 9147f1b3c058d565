using DALTETEC.Neverending;
using TorroVex;

/// <summary>A pooled track object prefab.</summary>
public class StrawberryPoolObject : NeverendingPoolObject<StrawberryObjects>
{
}
