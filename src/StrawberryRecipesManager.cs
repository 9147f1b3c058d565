using System.Collections.Generic;

/// <summary>
/// The recipes' cakes in recipe order, the cake chosen for the cook lab, and the single cake: the one the player is
/// nearest to having the fruits for.
/// </summary>
public class StrawberryRecipesManager : Manager<StrawberryRecipesManager>
{
	/// <summary>
	/// Lower-cased names are the XML recipe types; values are the declaration positions.
	/// </summary>
	public enum CookbookTypes
	{
		Cupcakes,
		Cakes,
		Icecreams,
		GiantCakes,
	}

	/// <summary>
	/// The cake of the recipe chosen for the cook lab.
	/// </summary>
	public UICake chosenCake;

	readonly List<UICake> cakes = new List<UICake>();

	/// <summary>
	/// Adds a cake, keeping the recipe order.
	/// </summary>
	public void AddCake(UICake cake)
	{
		cakes.Add(cake);
		cakes.Sort();
	}

	/// <summary>
	/// The cake whose recipe the player is nearest to having the fruits for: the fewest fruits still missing (some
	/// are), the first in recipe order on a tie; null when none.
	/// </summary>
	public UICake GetSingleRecipe()
	{
		UICake nearest = null;
		int fewest = int.MaxValue;
		foreach (UICake cake in cakes)
		{
			int missing = 0;
			foreach (StrawberryDataLoader.RecipeIngredient ing in cake.GetIngredients())
				missing += System.Math.Max(0, ing.count - StrawberryPersistentData.Instance.GetFruitQuantity(ing.type));
			if (missing > 0 && missing < fewest)
			{
				fewest = missing;
				nearest = cake;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Hides the single cake.
	/// </summary>
	public void UnloadSingleCake()
	{
		GetSingleRecipe().Hide();
	}
}
