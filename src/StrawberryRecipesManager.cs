using System.Collections.Generic;

/// <summary>
/// The recipes' cakes by cookbook type (each list in recipe order), the cake chosen for the cook lab, and the single
/// cake: the one the player is nearest to having the fruits for.
/// </summary>
public class StrawberryRecipesManager : Manager<StrawberryRecipesManager>
{
	/// <summary>Lower-cased names are the XML recipe types; values are the declaration positions.</summary>
	public enum CookbookTypes
	{
		Cupcakes,
		Cakes,
		Icecreams,
		GiantCakes,
	}

	/// <summary>The cake of the recipe chosen for the cook lab.</summary>
	public UICake chosenCake;

	readonly Dictionary<CookbookTypes, List<UICake>> cakes = new Dictionary<CookbookTypes, List<UICake>>();

	/// <summary>Adds an awoken cake to those of its recipe's type.</summary>
	public void AddCake(UICake cake)
	{
		List<UICake> list;
		if (!cakes.TryGetValue(cake.GetRecipeType(), out list))
			cakes[cake.GetRecipeType()] = list = new List<UICake>();
		list.Add(cake);
		list.Sort();
	}

	public IList<UICake> GetCakes(CookbookTypes type)
	{
		List<UICake> list;
		return cakes.TryGetValue(type, out list) ? list.AsReadOnly() : new List<UICake>().AsReadOnly();
	}

	/// <summary>
	/// The cake whose recipe the player is nearest to having the fruits for: the fewest fruits still missing (some
	/// are), the first found on a tie; null when none.
	/// </summary>
	public UICake GetSingleRecipe()
	{
		UICake nearest = null;
		int fewest = int.MaxValue;
		foreach (List<UICake> list in cakes.Values)
			foreach (UICake cake in list)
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

	/// <summary>Hides the single cake.</summary>
	public void UnloadSingleCake()
	{
		GetSingleRecipe().Hide();
	}
}
