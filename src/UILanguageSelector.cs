using UnityEngine;

/// <summary>Lets the player choose the language.</summary>
public class UILanguageSelector : MonoBehaviour
{
	public string EmbeddedLanguage
	{
		get { return "en"; }
	}

	public string DefaultLanguage
	{
		get { return "en"; }
	}

	public void Initialize()
	{
	}
}
