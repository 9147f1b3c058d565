using TorroVex.Shop;

/// <summary>The player's wallet: coins and fruit quantities.</summary>
public class StrawberryPersistentData : Manager<StrawberryPersistentData>
{
	public int GetFruitQuantity(FruitType type)
	{
		return 0;
	}

	public void SetFruitQuantity(FruitType type, int quantity)
	{
	}

	public int GetTotalCoins()
	{
		return 0;
	}

	public void SetTotalCoins(int coins)
	{
	}
}
