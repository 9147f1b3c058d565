using System;
using TorroVex.Shop;
using UnityEngine;

/// <summary>
/// Sprite tables of the UI: an icon per fruit, a game logo per language.
/// </summary>
public class UIDatas : Manager<UIDatas>
{
	/// <summary>
	/// In FruitType order.
	/// </summary>
	public Sprite[] fruitSprites;
	/// <summary>
	/// gameLogos[i] is the logo for logoLanguages[i]; the first serves any other language.
	/// </summary>
	public string[] logoLanguages;
	public Sprite[] gameLogos;

	public Sprite GetFruitSprite(FruitType type)
	{
		return fruitSprites[(int)type];
	}

	public Sprite GetGameLogoLocalizedSprite(string language)
	{
		return gameLogos[Math.Max(0, Array.IndexOf(logoLanguages, language))];
	}
}
