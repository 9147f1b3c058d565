/// <summary>Shows recipes (cakes) of the cookbook.</summary>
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

	public UICake GetSingleRecipe()
	{
		return null;
	}

	public void UnloadSingleCake()
	{
	}
}
