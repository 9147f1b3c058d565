/*
 * Currency kinds, and a value pairing a kind, a fruit type and a quantity.
 */
using UnityEngine;

namespace TorroVex.Shop
{
	public enum CurrencyType
	{
		Coins,
		Fruits
	}

	public struct Currency
	{
		public CurrencyType type;
		public FruitType fruitType;
		public int quantity;
	}
}
