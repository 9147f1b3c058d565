/*
 * Confirmation popup. Each time it is enabled, the warning text is reloaded from the
 * popup_areyousure locale string. Its handlers either close it, or quit the running game and leave
 * for another page or a restart. Leaving pops two popups off the stack and then clears all
 * listeners from the pressed button's release event.
 */
using UnityEngine;

[AddComponentMenu("TorroVex/UI/UIWarningPopup")]
public class UIWarningPopup : MonoBehaviour {

	protected UIButton okButton;
    /// <summary>
    /// The OK button is cached once here; the resume handler later clears its release listeners.
    /// </summary>
    private void Awake()
    {
    	okButton = transform.FindChild("PopupElements/OkButton").gameObject.GetComponent<UIButton>();
    }

    void OnEnable()
    {
        UITextField warningText = transform.FindChild("PopupElements/WarningText").gameObject.GetComponent<UITextField>();

        warningText.text = StrawberryDataLoader.Instance.GetLocaleString("popup_areyousure");
		
    }

    /// <summary>
    /// Every listener on the OK button's release event is removed before the popup closes, so none
    /// stay attached for the next showing.
    /// </summary>
    void Signal_OnResumeButtonRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
		
		okButton.onReleaseEvent.RemoveAllTargets();
		
        Manager<UIManager>.Get().PopPopup();
    }

    /// <summary>
    /// The order is: unload a loaded single cake, quit the game, pop two popups, change page, clear
    /// the pressed button's listeners and switch to off-game music. The start-page and categories
    /// handlers follow the same steps.
    /// </summary>
    void Signal_OnGoToShop(UIButton button)
    {
		if( Manager<StrawberryRecipesManager>.Get().GetSingleRecipe() != null )
		{
			Manager<StrawberryRecipesManager>.Get().UnloadSingleCake();
		}
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<StrawberryGame>.Get().QuitGame();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().GoToPage("ShopPage");
		button.onReleaseEvent.RemoveAllTargets();
		Manager<UIRoot>.Get().gameObject.GetComponent<StrawberryInterfaceSounds>().PlayOffgameMusic();
    }

    void Signal_OnGoToStartPage(UIButton button)
    {
		if( Manager<StrawberryRecipesManager>.Get().GetSingleRecipe() != null )
		{
			Manager<StrawberryRecipesManager>.Get().UnloadSingleCake();
		}
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<StrawberryGame>.Get().QuitGame();
		
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().GoToPage("StartPage");
		
		button.onReleaseEvent.RemoveAllTargets();
		Manager<UIRoot>.Get().gameObject.GetComponent<StrawberryInterfaceSounds>().PlayOffgameMusic();
    }

    void Signal_OnGoToCategoriesPage(UIButton button)
    {
		if( Manager<StrawberryRecipesManager>.Get().GetSingleRecipe() != null )
		{
			Manager<StrawberryRecipesManager>.Get().UnloadSingleCake();
		}
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<StrawberryGame>.Get().QuitGame();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().GoToPage("CookCategoriesPage");
		button.onReleaseEvent.RemoveAllTargets();
		Manager<UIRoot>.Get().gameObject.GetComponent<StrawberryInterfaceSounds>().PlayOffgameMusic();
    }
	
	
    /// <summary>
    /// Same steps as the other exits, except there is no off-game music. The category is set after
    /// GoToPage, searching only the active children of UIManager.
    /// </summary>
    void Signal_OnGoToInAppPage(UIButton button)
    {
		if( Manager<StrawberryRecipesManager>.Get().GetSingleRecipe() != null )
		{
			Manager<StrawberryRecipesManager>.Get().UnloadSingleCake();
		}
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<StrawberryGame>.Get().QuitGame();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().GoToPage("InAppPage");
		
		Manager<UIManager>.Get().GetComponentInChildren<UIInAppPage>().currentCategory = UIInAppPage.InAppCategories.Characters;
		button.onReleaseEvent.RemoveAllTargets();
    }
	
    /// <summary>
    /// Restarting quits and starts again with false; it neither unloads a single cake nor changes
    /// the music. The cake restart below does exactly the same.
    /// </summary>
    void Signal_OnRestartGame(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<StrawberryGame>.Get().QuitGame();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().PopPopup();
        Manager<StrawberryGame>.Get().StartGame(false);
		button.onReleaseEvent.RemoveAllTargets();
    }
	
	
    void Signal_OnRestartCake(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<StrawberryGame>.Get().QuitGame();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().PopPopup();
        Manager<StrawberryGame>.Get().StartGame(false);
		button.onReleaseEvent.RemoveAllTargets();
    }

    /// <summary>
    /// Android back acts as resume, with no button passed.
    /// </summary>
    void OnAndroidBackButtonRelease()
    {
		Signal_OnResumeButtonRelease(null);
    }
}
