using System;
using DALTETECApp;
using DALTETEC.Core;
using UnityEngine;

/// <summary>
/// Button class attached to a category
/// </summary>
[AddComponentMenu("TorroVex/UI/UICategoryButton")]
public class UICategoryButton : MonoBehaviour
{
    [NonSerialized] public UIButton button;
    [NonSerialized] public UIButton disabledButton;

    protected UITextField categoryName;
    protected UITextField categoryDescription;
    protected GameObject iconNormal;
    protected GameObject iconGhost;
    protected GameObject rays;

    //	BUILT-IN CALLBACKS
    void Awake()
    {
        disabledButton = transform.FindChild ("DisableButton").GetComponent<UIButton> ();
        button = transform.FindChild ("ChooseButton").GetComponent<UIButton> ();
		// TT11540 - some of the category items (Fresh Fruit Cake and Cookies) do not have labels in the title
		if( transform.FindChild("Texts/CategoryName") != null ){
			categoryName = transform.FindChild ("Texts/CategoryName").GetComponent<UITextField> ();
		}
        categoryDescription = transform.FindChild ("Texts/CategoryDescription").GetComponent<UITextField> ();
        iconNormal = transform.FindChild ("Icons/IcoNormal").gameObject;
        // The ghost icon is optional; SetState and SetIconGh skip it when it is missing.
        if( transform.FindChild("Icons/IcoGhost") != null ){
            iconGhost = transform.FindChild ("Icons/IcoGhost").gameObject;
        }
        rays = transform.FindChild ("Rays").gameObject;
    }// End of Awake.


    //	PUBLIC METHODS
    /// <summary>
    /// Sets the sprite of the normal icon.
    /// </summary>
    public void SetIcon(Sprite icon)
    {
        iconNormal.GetComponent<SpriteRenderer>().sprite = icon;
    }

    /// <summary>
    /// Sets the sprite of the ghost icon.
    /// </summary>
    public void SetIconGh(Sprite iconGh)
    {
        if (iconGhost != null)
            iconGhost.GetComponent<SpriteRenderer>().sprite = iconGh;
    }

    /// <summary>
    /// Activates or deactives the category either from the icons and the rays and the state of the buttons.
    /// </summary>
    public void SetState(bool enabled, String nameText, String descrText)
    {
        disabledButton.gameObject.SetActive(!enabled);
        // Disabled categories keep the choose button ghosted and show a separate disable button
        // above it.
        button.State = enabled ? UIButton.StateType.Normal : UIButton.StateType.Ghost;

		// TT11540 - some of the category items (Fresh Fruit Cake and Cookies) do not have labels in the title
		if( categoryName != null ){
	        categoryName.text = StrawberryDataLoader.Instance.GetLocaleString(nameText);
	        categoryName.color = enabled ? new Color(1f, 233f/255f, 0f) : new Color(241f/255f, 207f/255f, 221f/255f);
	        categoryName.ApplyParameters();
		}

        categoryDescription.text = StrawberryDataLoader.Instance.GetLocaleString(descrText);
        categoryDescription.color = enabled ? Color.white : new Color(113f/255f, 55f/255f, 35f/255f);
        categoryDescription.ApplyParameters();

        if (iconGhost != null)
            iconGhost.SetActive(!enabled);
        iconNormal.SetActive(enabled);
        rays.SetActive(enabled);
    }
}// End of UICategoryButton.
