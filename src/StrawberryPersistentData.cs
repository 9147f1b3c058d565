using TorroVex.Shop;

/// <summary>
/// The player's wallet: coins and fruit quantities, kept in EncryptedPlayerPrefs.
/// </summary>
public class StrawberryPersistentData : Manager<StrawberryPersistentData>
{
	public int GetFruitQuantity(FruitType type)
	{
		return EncryptedPlayerPrefs.GetInt("fq" + (int)type, 0);
	}

	public void SetFruitQuantity(FruitType type, int quantity)
	{
		EncryptedPlayerPrefs.SetInt("fq" + (int)type, quantity);
	}

	public int GetTotalCoins()
	{
		return EncryptedPlayerPrefs.GetInt("tc", 0);
	}

	public void SetTotalCoins(int coins)
	{
		EncryptedPlayerPrefs.SetInt("tc", coins);
	}
}
