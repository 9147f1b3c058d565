/*
 * Shop item contract: id, type, fruit, price and state flags, with load, save and buy.
 */
namespace TorroVex.Shop
{
	public interface IShopItem
	{
		string id { get; }
		ItemType type { get; }
		FruitType fruitType { get; }
		int price { get; }
		bool locked { get; }
		bool owned { get; }
		bool equipped { get; }
		bool isNew { get; }

		void LoadData();
		void SaveData();
		void Buy(ref int currency);
		void OnRemovedFromShop();
	}
}
