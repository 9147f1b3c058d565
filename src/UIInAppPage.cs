/*
 * Holds the page's current in-app category; Characters is the only value.
 */
using UnityEngine;

public class UIInAppPage : MonoBehaviour
{
	public enum InAppCategories
	{
		Characters,
	}

	public InAppCategories currentCategory;
}
