using System;
using UnityEngine;

/// <summary>
/// The start page's language choice: its button steps through the languages offered and keeps the
/// choice.
/// </summary>
public class UILanguageSelector : MonoBehaviour
{
	/// <summary>
	/// The languages offered (each a locale of the localization), the one embedded in the build
	/// first.
	/// </summary>
	public string[] languages = { "en" };

	public string EmbeddedLanguage
	{
		get { return languages[0]; }
	}

	/// <summary>
	/// The device's language when offered, else the embedded one.
	/// </summary>
	public string DefaultLanguage
	{
		get
		{
			string device = StrawberryDataLoader.Instance.GetLocaleCode();
			return Array.IndexOf(languages, device) < 0 ? EmbeddedLanguage : device;
		}
	}

	/// <summary>
	/// Makes the language chosen before, else the default one, the current language.
	/// </summary>
	public void Initialize()
	{
		StrawberryDataLoader.CurrentLanguage = PlayerPrefs.GetString("language", DefaultLanguage);
	}

	/// <summary>
	/// Changes to the next language offered and keeps it; the page hears OnLanguageChanged from the
	/// same button.
	/// </summary>
	void Signal_OnLanguageRelease(UIButton button)
	{
		string next = languages[(Array.IndexOf(languages, StrawberryDataLoader.CurrentLanguage) + 1) % languages.Length];
		StrawberryDataLoader.Instance.ChangeLanguage(next);
		PlayerPrefs.SetString("language", StrawberryDataLoader.CurrentLanguage);
	}
}
