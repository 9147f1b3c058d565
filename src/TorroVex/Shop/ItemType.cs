namespace TorroVex.Shop
{
	/// <summary>
	/// Lower-cased names are the XML item tags; values are the declaration positions.
	/// </summary>
	public enum ItemType
	{
		Dress,
		FruitBox,
		PuppySkin,
		UnlockFruit,
	}
}
