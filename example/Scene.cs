using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds in code the scene the scripts expect (the engine's part). Each part is built inactive,
/// given its inspector values, then activated, as a loaded scene would be.
/// </summary>
public static class Scene
{
	public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

	/// <summary>Where the loader downloads its configuration zip: a setting pointing at this machine.</summary>
	public static string ConfigurationZipURL = "http://127.0.0.1:8765/";

	public static TextAsset Resource(string fileName)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(ResourcesPath, fileName)));
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>The data loader first (its files from src/Resources), then the managers that keep the player's data.</summary>
	public static StrawberryDataLoader Data()
	{
		GameObject loaderObject = new GameObject("DataLoader");
		loaderObject.SetActive(false);
		StrawberryDataLoader loader = loaderObject.AddComponent<StrawberryDataLoader>();
		loader.configuration = loader.configurationWeb = Resource("config.xml");
		loader.localization = loader.localizationWeb = Resource("localization.xml");
		loader.configurationZipURL = ConfigurationZipURL;
		loaderObject.SetActive(true);

		Add<StrawberryAchievements>("Achievements");
		Add<PushNotificationsManager>("PushNotifications");
		Add<StrawberryPersistentData>("PersistentData");
		Add<StrawberryShopItemsManager>("ShopItemsManager");
		Add<StrawberryGame>("Game").gameObject.AddComponent<StrawberryIngameSounds>();
		return loader;
	}
}
