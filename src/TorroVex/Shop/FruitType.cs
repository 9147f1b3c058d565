namespace TorroVex.Shop
{
	/// <summary>
	/// Values are the declaration positions: parsers index Enum.GetNames by value.
	/// </summary>
	public enum FruitType
	{
		Strawberry,
		Blueberry,
		Cherry,
		Lemon,
	}
}
