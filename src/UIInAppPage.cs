using UnityEngine;

/// <summary>The in-app purchase page.</summary>
public class UIInAppPage : MonoBehaviour
{
	public enum InAppCategories
	{
		Characters,
	}

	public InAppCategories currentCategory;
}
