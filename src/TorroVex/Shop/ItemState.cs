namespace TorroVex.Shop
{
	/// <summary>
	/// Saved item state bits (stored as int under "&lt;id&gt;_state").
	/// </summary>
	[System.Flags]
	public enum ItemState
	{
		Locked = 1,
		Owned = 2,
		Equipped = 4,
	}
}
