using TorroVex.Shop;
using UnityEngine;

/// <summary>Sprite tables of the UI.</summary>
public class UIDatas : Manager<UIDatas>
{
	public Sprite GetFruitSprite(FruitType type)
	{
		return null;
	}

	public Sprite GetGameLogoLocalizedSprite(string language)
	{
		return null;
	}
}
