/*
 * Popup with a resume button and a cookbook button. On enable, the cake button is hidden and the
 * resume button is placed at world x 0. Close, Android back and cookbook all pop the popup, and
 * cookbook then opens the categories page.
 */
using UnityEngine;

[AddComponentMenu("TorroVex/UI/UIUnlockedPopup")]
public class UIUnlockedPopup : MonoBehaviour {
		
    public UIButton cakeButton;
    public UIButton resumeButton;
	

	
	void OnEnable()
	{
		cakeButton.gameObject.SetActive(false);
        resumeButton.transform.position = new Vector3(0, resumeButton.transform.position.y, 0);
	}
	
	
	void Signal_OnCloseRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PopPopup();
	}
    void Signal_OnCookbookRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PopPopup();
        Manager<UIManager>.Get().GoToPage("CookCategoriesPage");
        
    }
	

	void OnAndroidBackButtonRelease()
    {
		Signal_OnCloseRelease(null);
    }

}
