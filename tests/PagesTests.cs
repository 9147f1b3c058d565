using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The start page and its buttons, the store panel, the popups and the back key, the cake notices, language, sounds and analytics.</summary>
public class PagesTests : World
{
	/// <summary>Keeps the events it is handed.</summary>
	class Recorder : MonoBehaviour, OmniataImplementation
	{
		public readonly List<string> events = new List<string>();
		public bool ProcessEvents { get; set; }
		public void Initialize(string apiKey, string userId) { }
		public void TrackSessionBegin() { }
		public void TrackEvent(string name, Dictionary<string, string> parameters) { events.Add(name + " " + string.Join(",", parameters)); }
	}

	static void Open(bool tutorialDone = true)
	{
		Build(tutorialDone);
		Frames(2);
	}

	static bool Shown(string name) { return Button(name).gameObject.activeInHierarchy; }
	static string Popups { get { return string.Join(",", UIManager.Instance.PopupStack.Select(p => p.name)); } }
	static string LastLog { get { return EngineHost.Logs.Last().Value; } }
	static StrawberryInterfaceSounds Sounds { get { return UIRoot.Instance.GetComponent<StrawberryInterfaceSounds>(); } }
	static Transform UI(string path) { return UIManager.Instance.transform.Find(path); }
	static string Text(string path) { return UI(path).GetComponent<UITextField>().text; }

	static UICake Cake(string recipe)
	{
		GameObject go = new GameObject(recipe), part = new GameObject("Part");
		go.SetActive(false);
		part.transform.parent = go.transform;
		part.AddComponent<SpriteRenderer>();
		UICake cake = go.AddComponent<UICake>();
		cake.decorations = new UIDecorationPool[0];
		cake.decorationsPlaceholder = new Transform[0];
		go.SetActive(true);
		StrawberryRecipesManager.Instance.AddCake(cake);
		return cake;
	}

	[Fact]
	public void StartPageButtonsHiddenDuringTheFirstTimeTutorialThenEachDoesItsJob()
	{
		Open(false);
		Assert.True(Shown("PlayButton"));
		Assert.DoesNotContain(new[] { "OptionsButton", "NorronorButton", "ShopButton", "HighscoresButton", "HelpButton", "CookbookButton", "NewsButton", "InAppButton" }, Shown);
		Assert.False(UI("StartPage/TopRightAnchor/LanguageSelector").gameObject.activeSelf);

		EncryptedPlayerPrefs.SetInt("firstTimeTutorial", 1);
		GameObject analytics = StrawberryOmniataManager.Instance.gameObject;
		Object.DestroyImmediate(analytics.GetComponent<VoidOmniataImplementation>());
		Recorder recorder = analytics.AddComponent<Recorder>();
		UIManager.Instance.GoToPage("StartPage");
		Assert.All(new[] { "OptionsButton", "NorronorButton", "ShopButton", "HighscoresButton", "HelpButton" }, b => Assert.True(Shown(b)));
		Assert.Equal("mc_ui_menu [menu, start_page]", recorder.events.Single());

		Click("OptionsButton");
		Assert.Equal("mc_ui_popup [popup, options]", recorder.events.Last());
		Click("HelpButton");
		Assert.Equal("OptionsPopupWeb,HelpPopup", Popups);
		Assert.True(Sounds.click.isPlaying);
		int moreGames = MCUtilsBindings.MoreGamesShown;
		Click("NorronorButton");
		Assert.Equal("Application.ExternalEval: window.open('http://www.moregames.example','_blank')", LastLog);
		Assert.Equal(moreGames + 1, MCUtilsBindings.MoreGamesShown);
		Click("HighscoresButton");
		Assert.Equal(1, GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>().HighscoresShown);
		foreach (var (button, page) in new[] { ("CookbookButton", "CookCategoriesPage"), ("ShopButton", "ShopPage"), ("InAppButton", "InAppPage"), ("PlayButton", "IngamePageWEB") })
		{
			UIManager.Instance.GoToPage("StartPage");
			Click(button);
			Assert.Equal(page, Page);
		}
		Frames(10);
		Assert.Equal(StrawberryCharacter.State.StartScene, Object.FindObjectOfType<StrawberryCharacter>().GetState());
	}

	[Fact]
	public void NewsBadgeShowsTheUnreadCountOnlyWhenThereIsUnreadNews()
	{
		Open();
		UIButton news = Button("NewsButton");
		GameObject badge = news.transform.Find("notificationsBadge").gameObject;
		Assert.Equal(UIButton.StateType.Desactive, news.State);
		Assert.False(badge.activeSelf);
		NorronorNewsManager.Instance.totalNews = 3;
		NorronorNewsManager.Instance.unreadNews = 2;
		news.State = UIButton.StateType.Active;
		Click("NewsButton");
		Assert.True(badge.activeSelf);
		Assert.Equal("2", badge.transform.Find("text").GetComponent<UITextField>().text);
		NorronorNewsManager.Instance.unreadNews = 0;
		UIManager.Instance.GoToPage("StartPage");
		Assert.Equal(UIButton.StateType.Active, news.State);
		Assert.False(badge.activeSelf);
	}

	[Fact]
	public void ALockedRootIgnoresClicks()
	{
		Open();
		UIRoot.Instance.inputLocked = true;
		foreach (string button in new[] { "PlayButton", "HelpButton", "NorronorButton", "MoreGamesButton" })
			Click(button);
		Assert.Equal("StartPage", Page);
		Assert.Equal("", Popups);
		Assert.False(Sounds.click.isPlaying);
	}

	[Fact]
	public void TheDeviceLanguageIsTakenAtStartAndTheSelectorChangesItAndTheLogo()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			Open();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		SpriteRenderer logo = UI("StartPage/CenterAnchor/Logo").GetComponent<SpriteRenderer>();
		Assert.Equal("fr", StrawberryDataLoader.CurrentLanguage);
		Assert.Equal("logo_fr", logo.sprite.name);
		Assert.Equal("Joue sur ton mobile dès maintenant !", Text("StartPage/StorePanel/Title"));
		Assert.True(Shown("LanguageButton"));
		Click("LanguageButton");
		Assert.Equal("en", StrawberryDataLoader.CurrentLanguage);
		Assert.Equal("logo_en", logo.sprite.name);
		Assert.Equal("en", PlayerPrefs.GetString("language"));
	}

	[Fact]
	public void StartPageLayersFollowTheAxes()
	{
		Open();
		EngineHost.KeyDown(KeyCode.RightArrow);
		Frames(60);
		Assert.Equal(-0.2f, UI("StartPage/SpotsBG").localPosition.x, 3);
		Assert.Equal(0.1f, UI("StartPage/TopCenterAnchor").localPosition.x, 3);
		Assert.Equal(0.2f, UI("StartPage/CenterAnchor").localPosition.x, 3);
	}

	[Fact]
	public void StoreLinksAreEscapedIntoTheScript()
	{
		Open();
		NorronorAPIManager api = GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>();
		api.Url_Google = "g";
		api.Url_Amazon = "a'b";
		api.Url_IOS = "i\\'j";
		api.Url_Windows = null;
		foreach (var (button, url) in new[] { ("AndroidButton", "g"), ("AmazonButton", "a\\'b"), ("IOSButton", "i\\\\\\'j"), ("WP8Button", "") })
		{
			Click(button);
			Assert.Equal("Application.ExternalEval: window.open('" + url + "','_blank')", LastLog);
		}
		Assert.Equal("Play the full game on your phone or tablet.", Text("StartPage/StorePanel/Description"));
	}

	/// <summary>The meters run in half a second, from the next frame (the engine's time scale follows the clock a frame late).</summary>
	static float Ran(StrawberryPlayer player)
	{
		Frames(1);
		float meters = player.GetMeters();
		Frames(30);
		return player.GetMeters() - meters;
	}

	[Fact]
	public void PausePopupHoldsTheRunUntilResumeTheBackKeyOrAWarningAnswer()
	{
		Open();
		UICake cake = Cake("cupcake_strawberry");
		StrawberryPlayer player = Object.FindObjectOfType<StrawberryPlayer>();
		foreach (var (answer, page) in new[] { ("GoToShop", "ShopPage"), ("GoToStartPage", "StartPage"), ("GoToCategoriesPage", "CookCategoriesPage"), ("GoToInAppPage", "InAppPage"), ("RestartGame", "IngamePageWEB"), ("RestartCake", "IngamePageWEB") })
		{
			if (Page != "IngamePageWEB")
			{
				UIManager.Instance.GoToPage("StartPage");
				Click("PlayButton");
			}
			Frames(200);
			cake.Show();
			Click("PauseButton");
			Click(answer);
			Assert.Equal(0f, Ran(player));
			Assert.Equal("Are you sure?", Text("WarningPopup/PopupElements/WarningText"));
			Click("OkButton");
			Assert.Equal(page, Page);
			Assert.Equal("", Popups);
			Assert.False(TimeManager.Instance.MasterSource.IsPaused);
			Assert.Equal(!answer.StartsWith("Restart"), !cake.GetComponentInChildren<SpriteRenderer>().enabled);
		}
		Assert.True(Sounds.offgameMusic.isPlaying);
		Assert.True(Ran(player) > 0f);

		Click("PauseButton");
		Assert.Equal(0f, Ran(player));
		Click("ResumeGameButton");
		Assert.True(Ran(player) > 0f);
		Click("PauseButton");
		Click("GoToShop");
		Click("ResumeButton");
		Assert.Equal("PausePopup", Popups);
		Click("GoToShop");
		EngineHost.KeyDown(KeyCode.Escape);
		Frames(1);
		Assert.Equal("PausePopup,WarningPopup", Popups);
		EngineHost.KeyUp(KeyCode.Escape);
		Frames(1);
		Assert.Equal("PausePopup", Popups);
		Assert.Equal(0f, Ran(player));
		Press(KeyCode.Escape);
		Assert.Equal("", Popups);
		Assert.True(Ran(player) > 0f);
	}

	[Fact]
	public void UnlockedPopupClosesOrGoesToTheCookbook()
	{
		Open();
		UIManager.Instance.PushPopup("UnlockedPopup");
		Assert.False(Shown("CakeButton"));
		Assert.Equal(0f, Button("CloseButton").transform.position.x);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.KeyUp(KeyCode.Escape);
		Frames(1);
		Assert.Equal("", Popups);
		UIManager.Instance.PushPopup("UnlockedPopup");
		Click("CakeButton");
		Assert.Equal("", Popups);
		Assert.Equal("CookCategoriesPage", Page);
	}

	[Fact]
	public void CategoryButtonShowsItsState()
	{
		Open();
		UIManager.Instance.GoToPage("CookCategoriesPage");
		UICategoryButton category = UI("CookCategoriesPage/Category").GetComponent<UICategoryButton>();
		Transform t = category.transform;
		foreach (bool enabled in new[] { false, true })
		{
			category.SetState(enabled, "unlock_cherry_name", "unlock_cherry_desc");
			UITextField name = t.Find("Texts/CategoryName").GetComponent<UITextField>();
			Assert.Equal("Cherry", name.text);
			Assert.Equal(enabled ? new Color(1f, 233f / 255f, 0f) : new Color(241f / 255f, 207f / 255f, 221f / 255f), name.color);
			Assert.Equal(enabled ? UIButton.StateType.Normal : UIButton.StateType.Ghost, category.button.State);
			Assert.Equal(!enabled, category.disabledButton.gameObject.activeSelf);
			Assert.Equal(enabled, t.Find("Icons/IcoNormal").gameObject.activeSelf && t.Find("Rays").gameObject.activeSelf && !t.Find("Icons/IcoGhost").gameObject.activeSelf);
		}

		// The ghost icon is optional.
		Object.DestroyImmediate(t.Find("Icons/IcoGhost").gameObject);
		UICategoryButton noGhost = ((GameObject)Object.Instantiate(category.gameObject)).GetComponent<UICategoryButton>();
		noGhost.SetState(false, "unlock_cherry_name", "unlock_cherry_desc");
		Assert.False(noGhost.transform.Find("Icons/IcoNormal").gameObject.activeSelf);
	}

	[Fact]
	public void StorePanelStartsWithoutTheDataLoader()
	{
		Transform page = new GameObject("StartPage").transform;
		Scene.StorePanel(page);
		Frames(1);
		Assert.True(page.Find("StorePanel/GraphicsAnchor/Sparkles").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(0, EngineHost.LogCount(LogType.Error));
	}

	[Fact]
	public void CakePopupHoldsTheGameForThreeSecondsThenCloses()
	{
		Open();
		UIManager.Instance.PushPopup("NotifyCakeAvail");
		Frames(178);
		Assert.Equal("NotifyCakeAvail", Popups);
		Assert.True(TimeManager.Instance.MasterSource.IsPaused);
		Frames(4);
		Assert.Equal("", Popups);
		Assert.False(TimeManager.Instance.MasterSource.IsPaused);
	}

	[Fact]
	public void AlmostAvailableNoticeShowsTheFruitsStillMissingForTheNearestCake()
	{
		Open();
		UICake cupcake = Cake("cupcake_strawberry");
		UICake cake = Cake("cake_strawberry_cherry");
		var fruits = StrawberryPersistentData.Instance;
		foreach (var (strawberries, nearest, missing) in new[] { (4, cake, "1"), (1, cupcake, "2") })
		{
			fruits.SetFruitQuantity(TorroVex.Shop.FruitType.Strawberry, strawberries);
			Assert.Same(nearest, StrawberryRecipesManager.Instance.GetSingleRecipe());
			UIManager.Instance.PushPopup("NotifyCakeAlmostAvail");
			Assert.Equal(missing, Text("NotifyCakeAlmostAvail/Counter"));
			Assert.Equal("fruit_Strawberry", UI("NotifyCakeAlmostAvail/FruitIcon").GetComponent<SpriteRenderer>().sprite.name);
			UIManager.Instance.PopPopup();
		}
		fruits.SetFruitQuantity(TorroVex.Shop.FruitType.Strawberry, 9);
		fruits.SetFruitQuantity(TorroVex.Shop.FruitType.Cherry, 9);
		Assert.Null(StrawberryRecipesManager.Instance.GetSingleRecipe());
	}

	[Fact]
	public void TitleAnimationEventsPlayTheirSounds()
	{
		Open();
		Transform title = UI("StartPage/TopCenterAnchor/Background/animation_title");
		title.SendMessage("BerryPopEvent");
		title.SendMessage("SwishTitleEvent");
		Assert.True(Sounds.popBerry.isPlaying && Sounds.swishTitle.isPlaying);
	}

	[Fact]
	public void AppsFlyerAdapterForwardsToTheSdk()
	{
		AppsFlyerImplementation sdk = new GameObject().AddComponent<UnitySdkAppsFlyerImplementation>();
		int launches = AppsFlyer.LaunchesTracked;
		sdk.Initialize("key", "app");
		sdk.TrackEvent("run", "1");
		Assert.Equal(new[] { "key", "app" }, new[] { AppsFlyer.AppsFlyerKey, AppsFlyer.AppId });
		Assert.Equal(launches + 1, AppsFlyer.LaunchesTracked);
		Assert.Equal(new KeyValuePair<string, string>("run", "1"), AppsFlyer.TrackedEvents.Last());
	}
}
