using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TorroVex.Shop;
using UnityEngine;
using Xunit;

public class DataLoaderTests : World
{
	static readonly string Config = File.ReadAllText(Path.Combine(Scene.ResourcesPath, "config.xml"));
	static readonly string Localization = File.ReadAllText(Path.Combine(Scene.ResourcesPath, "localization.xml"));

	// config_v3.zip in the data folder: the shipped files at that version, with one value and one string changed.
	void WriteZip(int version, bool withLocalization)
	{
		using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
		{
			string v = "version=\"" + version + "\"";
			zip.AddEntry("config.xml", Encoding.UTF8.GetBytes(Config.Replace("version=\"1\"", v).Replace("timesToShow=\"3\"", "timesToShow=\"5\"")));
			if (withLocalization)
				zip.AddEntry("localization.xml", Encoding.UTF8.GetBytes(Localization.Replace("version=\"1\"", v).Replace("Are you sure?", "Really?")));
			zip.Save(Path.Combine(dataPath, "config_v3.zip"));
		}
	}

	// The loader object as the scene has it (or with the configuration given), left inactive: the first Instance read
	// loads from the zip, or from its own files when there is none.
	static StrawberryDataLoader LoadFromZip(string configuration = null)
	{
		GameObject loaderObject = new GameObject("DataLoader");
		loaderObject.SetActive(false);
		StrawberryDataLoader loader = loaderObject.AddComponent<StrawberryDataLoader>();
		loader.configuration = loader.configurationWeb = new TextAsset(configuration ?? Config);
		loader.localization = loader.localizationWeb = Scene.Resource("localization.xml");
		new GameObject("PushNotifications").AddComponent<PushNotificationsManager>();
		return StrawberryDataLoader.Instance;
	}

	[Fact]
	public void ShippedFilesParseAndTheQueriesAnswerFromThem()
	{
		StrawberryDataLoader loader = Loader();
		Assert.Equal("Are you sure?", loader.GetLocaleStringWithLocale("en", "popup_areyousure"));
		Assert.Equal(new[] { 100, 200, 400 }, loader.saveMeData.prices);
		Assert.Equal(80f, loader.puppyData.doublingLength);
		foreach (StrawberryBonus.Type type in new[] { StrawberryBonus.Type.Rainbow, StrawberryBonus.Type.Forward, StrawberryBonus.Type.Color, StrawberryBonus.Type.Shield, StrawberryBonus.Type.CoinPower })
			Assert.Equal(loader.GetBoost(type).upgradePrices.Length + 1, loader.GetBoost(type).values.Length);
		Assert.Equal(0, EngineHost.LogCount(LogType.Error));

		Assert.Equal(ItemType.PuppySkin, loader.GetItemFromId("puppy_strawberry").type);
		Assert.Null(loader.GetItemFromId("missing"));
		Assert.Equal(500, loader.GetDressFromId("dress_strawberry_chef").price);
		Assert.Null(loader.GetDressFromId("puppy_strawberry"));
		Assert.Equal("fruitbox_blueberry", loader.GetItemFromFruitype(FruitType.Blueberry, ItemType.FruitBox).id);
		List<Dress> dresses = null;
		loader.FillDressesList(FruitType.Strawberry, ref dresses);
		Assert.Equal(new[] { "dress_strawberry_basic", "dress_strawberry_chef" }, dresses.Select(d => d.id).ToArray());
		List<PuppySkin> puppies = null;
		loader.FillPuppiesList(ref puppies);
		Assert.Equal(new[] { FruitType.Strawberry, FruitType.Blueberry, FruitType.Cherry, FruitType.Lemon }, puppies.Select(p => p.fruitType).ToArray());
		List<FruitBox> boxes = null;
		loader.FillBoxesList(ref boxes);
		Assert.Equal(2, boxes.Count);
		Dictionary<FruitType, UnlockFruit> fruits = null;
		loader.FillUnlockedFruitsDict(ref fruits);
		Assert.Equal("cherry_pack", fruits[FruitType.Cherry].pack.id);
		Assert.Equal(4, loader.GetCharactersNumber());
		// Dresses start new; puppies start locked and not new.
		List<IShopItem> fresh = null;
		loader.FillUnlockedItemsList(ItemType.Dress, ref fresh);
		Assert.Equal(5, fresh.Count);
		loader.FillUnlockedItemsList(ItemType.PuppySkin, ref fresh);
		Assert.Empty(fresh);
		Assert.True(loader.GetPack("bundle_small").consumable);
		Assert.Equal("1.99", loader.GetPack("bundle_small").GetABTestPrice(1));
		Assert.Null(loader.GetPack("missing"));

		// Start defined the achievements and loaded their progress; a pause saves them and every item's state.
		StrawberryAchievements.Instance.TrackEvent(StrawberryAchievements.Event.GatherCurrency, 0, 500);
		EngineHost.ApplicationPause(true);
		Assert.Contains("achievement_coins", Enumerable.Range(0, EncryptedPlayerPrefs.GetInt("apc", 0)).Select(i => EncryptedPlayerPrefs.GetString("apid" + i, "")));
		Assert.Equal((int)ItemState.Locked, EncryptedPlayerPrefs.GetInt("puppy_blueberry_state", -1));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("dress_lemon_basic_isNew", -1));
	}

	[Fact]
	public void StringsFollowTheSystemLanguageOrEnglishAndTheChosenLanguage()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			StrawberryDataLoader loader = Loader();
			Assert.Equal("fr", loader.GetLocaleCode());
			Assert.Equal("Es-tu sûr ?", loader.GetLocaleString("popup_areyousure"));
			Assert.Equal("", loader.GetLocaleString("missing"));
			Assert.Equal("", loader.GetLocaleStringWithLocale("fr", "missing"));
			Assert.Equal("", loader.GetLocaleStringWithLocale("xx", "popup_areyousure"));
			loader.ChangeLanguage("en");
			Assert.Equal("Are you sure?", loader.GetLocaleString("popup_areyousure"));
			loader.ForceChangeLanguage("fr");
			Assert.Equal("fr", StrawberryDataLoader.CurrentLanguage);
			Assert.Equal("Es-tu sûr ?", loader.GetLocaleString("popup_areyousure"));

			EngineHost.Reset();
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			StrawberryDataLoader unknown = Loader();
			Assert.Equal("de", unknown.GetLocaleCode());
			Assert.Equal("Are you sure?", unknown.GetLocaleString("popup_areyousure"));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
			StrawberryDataLoader.CurrentLanguage = "en";
		}
	}

	[Fact]
	public void RecipesSortByIngredientHashThenByMostCounted()
	{
		StrawberryDataLoader loader = Loader();
		Assert.Equal(new[] { "cupcake_blueberry", "cupcake_strawberry_big", "cupcake_strawberry", "icecream_lemon", "cake_strawberry_cherry", "giantcake_mix" },
			loader.GetSortedRecipes().Select(r => r.id).ToArray());
		StrawberryDataLoader.Recipe recipe = default;
		int index = -1;
		Assert.True(loader.GetRecipe("icecream_lemon", ref recipe, ref index));
		Assert.Equal(3, index);
		Assert.Equal(FruitType.Blueberry, recipe.ingredients[0].type);
		Assert.False(loader.GetRecipe("missing", ref recipe, ref index));
	}

	[Fact]
	public void ProductIdsCarryTheABTestSuffixAndMapBack()
	{
		iOSUtils.BundleIdentifier = "com.example.berry";
		try
		{
			Loader();
			Assert.Equal("com.example.berry.bundle_small", InAppUtils.GetProductIdFromName("bundle_small"));
			StrawberryGame.Instance.abtestGroup = 1;
			Assert.Equal("com.example.berry.bundle_small__A", InAppUtils.GetProductIdFromName("bundle_small"));
			Assert.Equal("com.example.berry.cherry_pack", InAppUtils.GetProductIdFromName("cherry_pack"));
			Assert.Equal("bundle_small", InAppUtils.GetProductNameFromId("com.example.berry.bundle_small__A"));
			Assert.Equal("cherry_pack", InAppUtils.GetProductNameFromId("com.example.berry.cherry_pack"));
			Assert.Equal("", InAppUtils.GetProductNameFromId("nodot"));

			// With no abtest entry, an id maps back to its whole name.
			EngineHost.Reset();
			LoadFromZip(Config.Replace("<abtest active=\"true\" groups=\"2\" suffix=\"__@\"/>", ""));
			Assert.Equal("cherry_pack", InAppUtils.GetProductNameFromId("com.example.berry.cherry_pack"));
		}
		finally
		{
			iOSUtils.BundleIdentifier = string.Empty;
		}
	}

	[Fact]
	public void ChartboostWaitsOutTheDisableDaysAndKeepsToTheDailyLimit()
	{
		EncryptedPlayerPrefs.SetUtcDate("fd", DateTime.UtcNow.AddDays(-7));
		Assert.False(Loader().EnableChartboost());

		EngineHost.Reset();
		EncryptedPlayerPrefs.SetUtcDate("fd", DateTime.UtcNow.AddDays(-8));
		StrawberryDataLoader loader = Loader();
		int shown = ChartboostBinding.InterstitialsShown;
		Assert.True(loader.EnableChartboost());
		loader.ShowChartboostInterstitial();
		loader.ShowChartboostInterstitial();
		Assert.Equal(shown + 2, ChartboostBinding.InterstitialsShown);
		Assert.False(loader.EnableChartboost());
		EngineHost.ApplicationPause(true);

		// Same day: the saved counter holds; a new day resets it.
		EngineHost.Reset();
		Assert.False(Loader().EnableChartboost());
		EngineHost.Reset();
		EncryptedPlayerPrefs.SetUtcDate("cbd", DateTime.UtcNow.AddDays(-1));
		Assert.True(Loader().EnableChartboost());
	}

	[Fact]
	public async Task TheLoaderDownloadsTheZipFromItsURLAndSavesIt()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		byte[] served = Encoding.UTF8.GetBytes("zip bytes");
		using (HttpListener server = new HttpListener())
		{
			server.Prefixes.Add(url);
			server.Start();
			Task<string> request = Task.Run(() =>
			{
				HttpListenerContext context = server.GetContext();
				context.Response.OutputStream.Write(served, 0, served.Length);
				context.Response.Close();
				return context.Request.Url.AbsolutePath;
			});
			string sceneURL = Scene.ConfigurationZipURL;
			Scene.ConfigurationZipURL = url;
			try
			{
				Loader();
			}
			finally
			{
				Scene.ConfigurationZipURL = sceneURL;
			}
			for (int i = 0; i < 500 && !EngineHost.Logs.Any(l => l.Value.StartsWith("Download configuration")); i++)
			{
				Thread.Sleep(10);
				Frames(1);
			}
			Assert.Contains(EngineHost.Logs, l => l.Value.StartsWith("Download configuration OK"));
			Assert.Equal(served, File.ReadAllBytes(Path.Combine(dataPath, "config_v3.zip")));
			Assert.Equal("/config_v3.zip", await request);
		}
	}

	[Fact]
	public void AZipIsLoadedOnlyWhenNewerAndComplete()
	{
		WriteZip(2, true);
		StrawberryDataLoader loader = LoadFromZip();
		Assert.Equal(5, loader.GetTimesToShowStorePanel());
		Assert.Equal("Really?", loader.GetLocaleStringWithLocale("en", "popup_areyousure"));

		// Same version, an entry missing, no file: the built-in files.
		foreach (Action prepare in new Action[] { () => WriteZip(1, true), () => WriteZip(2, false), () => File.Delete(Path.Combine(dataPath, "config_v3.zip")) })
		{
			EngineHost.Reset();
			prepare();
			loader = LoadFromZip();
			Assert.Equal(3, loader.GetTimesToShowStorePanel());
			Assert.Equal("Are you sure?", loader.GetLocaleStringWithLocale("en", "popup_areyousure"));
		}
	}

	// Local time is set through the time zone, so the pushes land where the test wants them.
	static void LocalHour(int hour)
	{
		int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 36) % 24 - 12;
		Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
		TimeZoneInfo.ClearCachedData();
	}

	[Fact]
	public void PauseSchedulesThreePushesOutOfTheNightAndResumeCancelsThem()
	{
		WriteZip(2, true);
		StrawberryDataLoader loader = LoadFromZip();
		string[] texts = Enumerable.Range(1, 6).Select(i => loader.GetLocaleString("pushnotification_notification" + i)).ToArray();
		string tz = Environment.GetEnvironmentVariable("TZ");
		try
		{
			foreach (int hour in new[] { 12, 23 })
			{
				LocalHour(hour);
				EngineHost.ApplicationPause(true);
				DateTime now = DateTime.Now;
				Assert.Equal(hour, now.Hour);
				int[] days = { 1, 3, 10 };
				Assert.Equal(3, LocalNotifications.Scheduled.Count);
				for (int i = 0; i < 3; i++)
				{
					LocalNotifications.Notification push = LocalNotifications.Scheduled[i];
					DateTime due = now.AddDays(days[i]);
					// A push due at 23:xx moves to 07:00 the next day, the next one 30 minutes later, and so on.
					if (hour == 23)
						due = due.Date.AddDays(1).AddHours(7).AddMinutes(30 * i);
					Assert.InRange((now.AddSeconds(push.secondsFromNow) - due).TotalSeconds, -1, 2);
					Assert.Contains(push.text, texts);
				}
			}
			EngineHost.ApplicationPause(false);
			Assert.Empty(LocalNotifications.Scheduled);
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}
}
