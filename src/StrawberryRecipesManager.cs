using System.Collections.Generic;

/// <summary>
/// The recipes' cakes by cookbook type (each list in recipe order), the cake chosen for the cook lab, and the single
/// cake loaded on its own.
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
	UICake singleCake;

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

	public void SetSingleRecipe(UICake cake)
	{
		singleCake = cake;
	}

	public UICake GetSingleRecipe()
	{
		return singleCake;
	}

	/// <summary>Destroys the single cake.</summary>
	public void UnloadSingleCake()
	{
		Destroy(singleCake.gameObject);
		singleCake = null;
	}
}
