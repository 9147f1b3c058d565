using System.Globalization;
using DALTETECApp;
using DALTETEC.Core;
using UnityEngine;

/// <summary>
/// Displays the "almost avail" recipe for the home screen
/// </summary>
[AddComponentMenu("TorroVex/UI/UICakeAlmostAvail")]
[RequireComponent(typeof(UINotification))]
public class UICakeAlmostAvail: MonoBehaviour
{
    public UITextField counter;
    public SpriteRenderer fruitIcon;

    /// <summary> Executes when object is enabled</summary>
    void OnEnable()
    {
        // get the almost activated recipe
        UICake recipe = StrawberryRecipesManager.Instance.GetSingleRecipe();
        // Nothing is changed when there is no almost-available recipe, so the previous counter and
        // icon stay.
        if (null == recipe)
            return;

        // get the missing fruits
        StrawberryDataLoader.RecipeIngredient[] recipeIng = recipe.GetIngredients();
        foreach (StrawberryDataLoader.RecipeIngredient ing in recipeIng)
        {
            int ownedFruits = StrawberryPersistentData.Instance.GetFruitQuantity(ing.type);
            // Only the first ingredient still short is shown, as the number of fruits missing,
            // e.g. needing 5 and having 2 shows 3.
            if (ownedFruits < ing.count)
            {
                // set the counter and the fruit icon
                counter.text = (ing.count - ownedFruits).ToString(CultureInfo.InvariantCulture);
                fruitIcon.sprite = Manager<UIDatas>.Get().GetFruitSprite(ing.type);
                break;
            }// End if
        }// End foreach
    }
}
