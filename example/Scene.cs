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
		Shop(Add<StrawberryShopItemsManager>("ShopItemsManager"), loader);
		Add<StrawberryGame>("Game").gameObject.AddComponent<StrawberryIngameSounds>();
		return loader;
	}

	/// <summary>
	/// The shop manager's inspector values (how each item type shows in the shop and in its scroller), and each
	/// dress of the configuration as a level of the build: a "PlayerDress" object the runner loads to wear it.
	/// </summary>
	static void Shop(StrawberryShopItemsManager shop, StrawberryDataLoader loader)
	{
		shop.shopDataPerItemType = new StrawberryShopItemsManager.ShopDataPerItemType[Enum.GetValues(typeof(TorroVex.Shop.ItemType)).Length];
		for (int i = 0; i < shop.shopDataPerItemType.Length; i++)
			shop.shopDataPerItemType[i] = new StrawberryShopItemsManager.ShopDataPerItemType { shopScaleFactor = 2f, shopViewportPosition = new Vector3(0.5f, 0.4f, 10f), shopEulerRotation = new Vector3(0f, 180f, 0f), scrollerScaleFactor = 0.5f, scrollerEulerRotation = new Vector3(0f, 180f, 0f), extraScalingInScroller = 0.3f };
		foreach (TorroVex.Shop.FruitType fruit in Enum.GetValues(typeof(TorroVex.Shop.FruitType)))
		{
			System.Collections.Generic.List<TorroVex.Shop.Dress> dresses = null;
			loader.FillDressesList(fruit, ref dresses);
			foreach (TorroVex.Shop.Dress dress in dresses)
				EngineHost.RegisterLevel(dress.id, () =>
				{
					GameObject go = new GameObject("Dress");
					go.tag = "PlayerDress";
					go.AddComponent<StrawberryDress>();
					go.AddComponent<StrawberryShopItem>();
					go.AddComponent<Renderer>().sharedMaterials = new[] { new Material() };
					return go;
				});
		}
	}

	/// <summary>
	/// The whole scene: the data and managers, the platform objects, the world and its track, the player, its
	/// camera and the UI. Returns the player.
	/// </summary>
	public static StrawberryPlayer Build()
	{
		Data();
		iOSUtils.BundleIdentifier = "com.example.strawberry";
		GameObject api = Inactive("NorronorAPI");
		api.tag = "NorronorAPI";
		NorronorAPIManager apiManager = api.AddComponent<NorronorAPIManager>();
		apiManager.Url_Google = apiManager.Url_Amazon = apiManager.Url_IOS = apiManager.Url_Windows = "http://127.0.0.1/store";
		api.SetActive(true);
		Add<NorronorNewsManager>("NorronorNews");
		Add<TimeManager>("TimeManager");
		Add<StrawberryTutorialManager>("TutorialManager");
		Add<BonusesManager>("BonusesManager");
		Add<StrawberryBoostsManager>("BoostsManager");
		Add<RateItManager>("RateItManager");
		Add<StrawberryRecipesManager>("RecipesManager");
		Add<SoundsManager>("SoundsManager");
		Add<UIDatas>("UIDatas");
		World();

		StrawberryPlayer player = Player();
		StrawberryCamera camera = PlayerCamera(player);
		StrawberryGame.Instance.playerCamera = camera;
		GameObject ui = UI();
		player.gameObject.SetActive(true);
		camera.gameObject.SetActive(true);
		ui.SetActive(true);
		return player;
	}

	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>The object at the "a/b" path under parent, made with any missing parents.</summary>
	static GameObject Child(Transform parent, string path)
	{
		foreach (string part in path.Split('/'))
		{
			Transform next = parent.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				next.parent = parent;
			}
			parent = next;
		}
		return parent.gameObject;
	}

	static T Child<T>(Transform parent, string path) where T : Component
	{
		return Child(parent, path).AddComponent<T>();
	}

	/// <summary>Player: runner, track place, inputs, body, animator, its sounds (blank sources), shadow and puppy (inactive).</summary>
	static StrawberryPlayer Player()
	{
		GameObject go = Inactive("Player");
		go.tag = Tags.player;
		// StrawberryCharacter, its Rigidbody and CapsuleCollider come with the player (RequireComponent).
		StrawberryPlayer player = go.AddComponent<StrawberryPlayer>();
		go.AddComponent<DALTETEC.Core.TrackData>();
		go.AddComponent<StrawberryInputs>();
		go.GetComponent<CapsuleCollider>().center = Vector3.up;
		Animator animator = go.AddComponent<Animator>();
		animator.controller = PlayerAnimatorController();
		StrawberryCharacter character = go.GetComponent<StrawberryCharacter>();
		character.animator = animator;
		character.groundMask = LayerMask.GetMask("Ground");
		// Forces that drive the body without root motion, the side bounce and the pull to the ground.
		character.forces = new Vector2(250f, 2f);
		character.maxAccelerations = new Vector2(300f, 30f);
		character.lateralRebound = character.lateralBounce = 20f;
		character.extraGravity = -30f;
		StrawberryCharacterSounds sounds = go.AddComponent<StrawberryCharacterSounds>();
		sounds.landing = go.AddComponent<AudioSource>();
		sounds.jump = go.AddComponent<AudioSource>();
		sounds.flourishJump = go.AddComponent<AudioSource>();
		sounds.evade = go.AddComponent<AudioSource>();
		sounds.evadeDown = go.AddComponent<AudioSource>();
		player.shadow = Child(go.transform, "Shadow").transform;
		player.puppy = Child<StrawberryPuppy>(go.transform, "Puppy");
		return player;
	}

	/// <summary>
	/// The runner's animator states and transitions as StrawberryCharacter expects them; the evades drive
	/// LateralMovement from 0 to 1 over the first 60% of their clip. The runner steps aside from the first frame of the
	/// start scene's fade to Running, and a trigger waits for a fade to end: that fade is as short as a step's.
	/// </summary>
	public static AnimatorController PlayerAnimatorController()
	{
		AnimatorController c = new AnimatorController();
		c.AddState("Idle", 1f);
		c.AddState("StartScene1", 3f);
		c.AddState("Running", 0.7f);
		c.AddState("EvadeLeft", 0.5f, "Running");
		c.AddState("EvadeRight", 0.5f, "Running");
		c.AddState("EvadeDown", 0.8f, "Running");
		c.AddState("Airborne", 1f);
		c.AddState("ObstacleHit", 1f);
		c.AddState("ButterflyStart", 0.5f, "ButterflyLoop");
		c.AddState("ButterflyLoop", 1f);
		c.AddState("ButterflyEnd", 0.5f, "Running");
		Func<float, float> lateral = t => { float x = Mathf.Clamp01(t / 0.6f); return x * x * (3f - 2f * x); };
		c.AddCurve("EvadeLeft", "LateralMovement", lateral);
		c.AddCurve("EvadeRight", "LateralMovement", lateral);
		c.AddTransition(null, "ObstacleHitTrigger", "ObstacleHit", 0.1f);
		c.AddTransition("Idle", "StartRunning", "Running", 0.2f);
		c.AddTransition("StartScene1", "StartRunning", "Running", 0.05f);
		foreach (string from in new[] { "Running", "EvadeDown" })
		{
			c.AddTransition(from, "EvadeLeftTrigger", "EvadeLeft", 0.05f);
			c.AddTransition(from, "EvadeRightTrigger", "EvadeRight", 0.05f);
		}
		foreach (string from in new[] { "Running", "EvadeLeft", "EvadeRight" })
			c.AddTransition(from, "EvadeDownTrigger", "EvadeDown", 0.05f);
		c.AddTransition("ButterflyLoop", "JumpOffButterflyTrigger", "ButterflyEnd", 0.1f);
		c.AddBoolTransition("Running", "OnGround", false, "Airborne", 0.1f);
		c.AddBoolTransition("EvadeDown", "OnGround", false, "Airborne", 0.1f);
		c.AddBoolTransition("Airborne", "OnGround", true, "Running", 0.1f);
		return c;
	}

	/// <summary>The camera following the player, with a dust system per dust type (inactive).</summary>
	static StrawberryCamera PlayerCamera(StrawberryPlayer player)
	{
		GameObject go = Inactive("PlayerCamera");
		go.AddComponent<Camera>();
		StrawberryCamera camera = go.AddComponent<StrawberryCamera>();
		camera.player = player;
		CameraDustEffect dust = go.AddComponent<CameraDustEffect>();
		dust.dusts = new ParticleSystem[Enum.GetValues(typeof(CameraDustEffect.DustType)).Length];
		for (int i = 1; i < dust.dusts.Length; i++)
		{
			dust.dusts[i] = Child<ParticleSystem>(go.transform, "Dust" + (CameraDustEffect.DustType)i);
			dust.dusts[i].gameObject.SetActive(false);
		}
		return camera;
	}

	/// <summary>The languages offered, each with its logo.</summary>
	static readonly string[] Languages = { "en", "fr" };

	/// <summary>
	/// The UI root (inactive): its pages and popups are its named children. Also the analytics manager (its events
	/// dropped), the UI's sprites (blank placeholders per fruit and per language) and layer 10 "UI_DALTETEC", where
	/// the shop shows its items.
	/// </summary>
	static GameObject UI()
	{
		EngineHost.SetLayerName(10, "UI_DALTETEC");
		Add<StrawberryOmniataManager>("Omniata").gameObject.AddComponent<VoidOmniataImplementation>();
		UIDatas datas = UIDatas.Instance;
		datas.fruitSprites = Array.ConvertAll(Enum.GetNames(typeof(TorroVex.Shop.FruitType)), fruit => new Sprite { name = "fruit_" + fruit });
		datas.logoLanguages = Languages;
		datas.gameLogos = Array.ConvertAll(Languages, language => new Sprite { name = "logo_" + language });

		GameObject root = Inactive("UIRoot");
		root.AddComponent<UIRoot>();
		UIManager manager = root.AddComponent<UIManager>();
		manager.UICamera = Child<Camera>(root.transform, "UICamera");
		manager.UICamera.orthographic = true;
		StrawberryInterfaceSounds sounds = root.AddComponent<StrawberryInterfaceSounds>();
		sounds.click = root.AddComponent<AudioSource>();
		sounds.popBerry = root.AddComponent<AudioSource>();
		sounds.swishTitle = root.AddComponent<AudioSource>();
		sounds.offgameMusic = root.AddComponent<AudioSource>();
		sounds.offgameMusic.loop = true;

		StartPage(Page(root, "StartPage"));
		GameObject ingame = Page(root, "IngamePageWEB");
		UIIngamePage ingamePage = ingame.AddComponent<UIIngamePage>();
		ingamePage.countdown = Child(ingame.transform, "Countdown").transform;
		ingamePage.countdown.gameObject.SetActive(false);
		Button(ingame.transform, "PauseButton", "Signal_OnPauseRelease");
		Page(root, "RewardPageWEB");
		Page(root, "ShopPage");
		Page(root, "InAppPage").AddComponent<UIInAppPage>();
		Category(Page(root, "CookCategoriesPage").transform);
		foreach (string popup in new[] { "HelpPopup", "OptionsPopupWeb", "NotifySaveMe", "SaveMeInAppPopup" })
			Popup(root, popup);
		Transform pause = Popup(root, "PausePopup").transform;
		pause.gameObject.AddComponent<UIPausePopup>();
		Button(pause, "ResumeGameButton", "Signal_OnResumeRelease");
		foreach (string answer in new[] { "GoToShop", "GoToStartPage", "GoToCategoriesPage", "GoToInAppPage", "RestartGame", "RestartCake" })
			Button(pause, answer, "Signal_OnAnswerRelease");
		Transform warning = Popup(root, "WarningPopup").transform;
		Child<UIButton>(warning, "PopupElements/OkButton");
		Child<UITextField>(warning, "PopupElements/WarningText");
		Button(warning, "PopupElements/ResumeButton", "Signal_OnResumeButtonRelease");
		warning.gameObject.AddComponent<UIWarningPopup>();
		Transform unlocked = Popup(root, "UnlockedPopup").transform;
		UIUnlockedPopup unlockedPopup = unlocked.gameObject.AddComponent<UIUnlockedPopup>();
		unlockedPopup.cakeButton = Button(unlocked, "CakeButton", "Signal_OnCookbookRelease");
		unlockedPopup.resumeButton = Button(unlocked, "CloseButton", "Signal_OnCloseRelease");
		GameObject almost = Popup(root, "NotifyCakeAlmostAvail");
		almost.AddComponent<UICakePopup>();
		UICakeAlmostAvail notice = almost.AddComponent<UICakeAlmostAvail>();
		notice.counter = Child<UITextField>(almost.transform, "Counter");
		notice.fruitIcon = Child<SpriteRenderer>(almost.transform, "FruitIcon");
		Popup(root, "NotifyCakeAvail").AddComponent<UICakePopup>();
		Child<UISaveMeFlash>(root.transform, "SaveMeFlash").gameObject.SetActive(false);
		return root;
	}

	static GameObject Page(GameObject root, string name)
	{
		GameObject page = Child<UIPage>(root.transform, name).gameObject;
		page.SetActive(false);
		return page;
	}

	static GameObject Popup(GameObject root, string name)
	{
		GameObject popup = Child<UIPopup>(root.transform, name).gameObject;
		popup.SetActive(false);
		return popup;
	}

	/// <summary>A cookbook category button: its choose and disable buttons, texts, icons and rays.</summary>
	static void Category(Transform page)
	{
		Transform t = Child(page, "Category").transform;
		foreach (string path in new[] { "DisableButton", "ChooseButton" })
			Child<UIButton>(t, path);
		foreach (string path in new[] { "Texts/CategoryName", "Texts/CategoryDescription" })
			Child<UITextField>(t, path);
		foreach (string path in new[] { "Icons/IcoNormal", "Icons/IcoGhost" })
			Child<SpriteRenderer>(t, path);
		Child(t, "Rays");
		t.gameObject.AddComponent<UICategoryButton>();
	}

	/// <summary>
	/// The start page's layers, title (its animation events heard), stars, logos, language selector, store panel and
	/// buttons, each button wired to its handler (the language button to the selector, then the page).
	/// </summary>
	static void StartPage(GameObject page)
	{
		Transform t = page.transform;
		UIStartPage start = page.AddComponent<UIStartPage>();
		Child(t, "SpotsBG");
		GameObject title = Child<Animation>(t, "TopCenterAnchor/Background/animation_title").gameObject;
		title.AddComponent<StrawberryAnimEvents>();
		title.SetActive(false);
		Child<SpriteRenderer>(t, "CenterAnchor/Characters").sortingOrder = 10;
		start.gameLogoSpriteRenderer = Child<SpriteRenderer>(t, "CenterAnchor/Logo");
		start.AGLogo = Child(t, "CenterAnchor/AGLogo");
		start.rightBerry = Child(t, "CenterAnchor/RightBerry");
		start.leftBerry = Child(t, "CenterAnchor/LeftBerry");
		start.languageSelector = Child<UILanguageSelector>(t, "TopRightAnchor/LanguageSelector");
		start.languageSelector.languages = Languages;
		UIButton language = Child<UIButton>(t, "TopRightAnchor/LanguageSelector/LanguageButton");
		language.onReleaseEvent.AddTarget(start.languageSelector.gameObject, "Signal_OnLanguageRelease");
		language.onReleaseEvent.AddTarget(page, "OnLanguageChanged");
		start.fxStarsRight = Stars(t, "FxStarsRight");
		start.fxStarsLeft = Stars(t, "FxStarsLeft");
		start.fxStarsBottomRight = Stars(t, "FxStarsBottomRight");
		start.fxStarsBottomLeft = Stars(t, "FxStarsBottomLeft");

		Button(t, "CenterAnchor/PlayButton", "Signal_OnPlayRelease");
		start.norronorButton = Button(t, "TopLeftAnchor/NorronorButton", "Signal_OnNorronorButtonRelease");
		Child(t, "TopLeftAnchor/NorronorButton/icon_moregames");
		Child(t, "TopLeftAnchor/NorronorButton/icon_norronor");
		start.optionsButton = Button(t, "TopRightAnchor/OptionsButton", "Signal_OnOptionsButtonRelease");
		start.helpButton = Button(t, "TopRightAnchor/HelpButton", "Signal_OnHelpRelease");
		start.highscoresButton = Button(t, "BottomLeftAnchor/HighscoresButton", "Signal_OnHighscoresButtonRelease");
		start.cookbookButton = Button(t, "BottomLeftAnchor/CookbookButton", "Signal_OnCakesButtonRelease");
		start.newsButton = Button(t, "BottomLeftAnchor/NewsButton", "Signal_OnNewsButtonRelease");
		Child<UITextField>(t, "BottomLeftAnchor/NewsButton/notificationsBadge/text");
		start.shopButton = Button(t, "BottomRightAnchor/ShopButton", "Signal_OnShopButtonRelease");
		start.inAppButton = Button(t, "BottomRightAnchor/InAppButton", "Signal_OnInAppButtonRelease");
		StorePanel(t);
	}

	/// <summary>The store panel on the start page: texts, title over its particles, a button per store and more games.</summary>
	public static void StorePanel(Transform page)
	{
		UIStorePanel store = Child<UIStorePanel>(page, "StorePanel");
		Transform t = store.transform;
		store.tfTitle = Child<UITextField>(t, "Title");
		store.tfDescription = Child<UITextField>(t, "Description");
		store.rays = Child(t, "Rays").transform;
		store.graphicsAnchor = Child(t, "GraphicsAnchor").transform;
		store.BerryRushTitle = Child<SpriteRenderer>(store.graphicsAnchor, "GameTitle");
		store.BerryRushTitle.sortingOrder = 5;
		Child<ParticleSystem>(store.graphicsAnchor, "Sparkles").gameObject.AddComponent<Renderer>();
		Button(t, "MoreGamesButton", "Signal_OnNorronorButtonRelease");
		foreach (string storeName in new[] { "Android", "Amazon", "IOS", "WP8" })
			Button(t, storeName + "Button", "Signal_" + storeName + "ButtonRelease");
	}

	static ParticleSystem Stars(Transform page, string name)
	{
		ParticleSystem stars = Child<ParticleSystem>(page, name);
		stars.gameObject.AddComponent<Renderer>();
		stars.gameObject.SetActive(false);
		return stars;
	}

	static UIButton Button(Transform page, string path, string handler)
	{
		UIButton button = Child<UIButton>(page, path);
		button.onReleaseEvent.AddTarget(page.gameObject, handler);
		return button;
	}

	/// <summary>
	/// The world and its track (after Data(); the runner's groundMask must hold layer 8, named "Ground" here): three
	/// blank 20 m ground blocks, a blank fruit bonus per fruit, and the track laying the blocks ahead of the runner.
	/// </summary>
	public static StrawberryTrack World()
	{
		EngineHost.SetLayerName(8, "Ground");
		GameObject go = Inactive("WorldData");
		TorroVex.StrawberryWorldData world = go.AddComponent<TorroVex.StrawberryWorldData>();
		world.structuresMaterial = new Material();
		world.trailMaterial = new Material();
		Array fruits = Enum.GetValues(typeof(TorroVex.Shop.FruitType));
		world.fruitsData = new TorroVex.WorldFruitData[fruits.Length];
		for (int i = 0; i < fruits.Length; i++)
		{
			StrawberryPoolObject bonus = Child<StrawberryPoolObject>(go.transform, "Bonus" + fruits.GetValue(i));
			bonus.gameObject.SetActive(false);
			world.fruitsData[i] = new TorroVex.WorldFruitData { fruitType = (TorroVex.Shop.FruitType)fruits.GetValue(i), fruitBonus = bonus, structuresTexture = new Texture(), trailTexture = new Texture() };
		}
		for (int i = 1; i <= 3; i++)
		{
			GameObject block = Child(go.transform, "Block" + i);
			block.layer = 8;
			block.AddComponent<StrawberryBlock>();
			BoxCollider ground = block.AddComponent<BoxCollider>();
			ground.size = new Vector3(8f, 1f, 20f);
			ground.center = new Vector3(0f, -0.5f, 10f);
			block.SetActive(false);
			world.blocks.Add(block);
		}
		go.SetActive(true);
		GameObject trackObject = Inactive("Track");
		StrawberryTrack track = trackObject.AddComponent<StrawberryTrack>();
		track.world = world;
		trackObject.SetActive(true);
		return track;
	}

	/// <summary>
	/// The cook lab (after Build()): the "CookLabPage" with its undo, confirm and back buttons, and the cake of the
	/// "cupcake_strawberry" recipe, chosen for the lab: a plate, a cake (two textures) and a frosting over the cake's
	/// top, with sprinkles and candle pools at placeholders left and right of it. Parts are square polygons.
	/// </summary>
	public static UICake CookLab()
	{
		Add<UIDecorationsManager>("DecorationsManager");
		GameObject page = Page(UIManager.Instance.gameObject, "CookLabPage");
		page.AddComponent<UICookLabPage>();
		Button(page.transform, "UndoButton", "Signal_OnUndoRelease");
		Button(page.transform, "ConfirmButton", "Signal_OnConfirmRelease");
		Button(page.transform, "BackButton", "Signal_OnBackRelease");

		Transform prefabs = Inactive("CookLabPrefabs").transform;
		GameObject go = Inactive("cupcake_strawberry");
		UICake cake = go.AddComponent<UICake>();
		cake.sndChangeColor = new AudioClip();
		cake.sndTakeDecoration = cake.sndReleaseDecorationIn = cake.sndReleaseDecorationOut = new AudioClip();
		Vector2[] Square(float hx, float hy)
		{
			return new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) };
		}
		UICakePart Part(UICakePart.Type type, float y, float hx, float hy, int order, params Color[] colors)
		{
			UICakeColors c = Child<UICakeColors>(go.transform, type.ToString());
			c.colors = colors;
			c.transform.localPosition = new Vector3(0f, y, 0f);
			c.GetComponent<PolygonCollider2D>().points = Square(hx, hy);
			c.GetComponent<SpriteRenderer>().sortingOrder = order;
			c.GetComponent<SpriteRenderer>().sharedMaterial = new Material();
			UICakePart part = c.GetComponent<UICakePart>();
			part.type = type;
			return part;
		}
		Part(UICakePart.Type.Plate, -2f, 3f, 0.5f, 0, Color.white, Color.gray);
		Part(UICakePart.Type.Cake, 0f, 2f, 1.5f, 1, Color.white, Color.red, Color.yellow).gameObject.AddComponent<UICakeTextures>().textures = new[] { new Texture(), new Texture() };
		Part(UICakePart.Type.Frosting, 1.5f, 2f, 0.5f, 2, Color.white, Color.blue);
		UIDecorationPool Pool(string name, float x)
		{
			GameObject d = Child(prefabs, name);
			d.AddComponent<SpriteRenderer>().sortingOrder = 10;
			d.AddComponent<UIDecoration>();
			if (name == "Candle")
			{
				Child<SpriteRenderer>(d.transform, "flame");
				d.AddComponent<UICandle>();
			}
			UIDecorationPool pool = Child<UIDecorationPool>(prefabs, name + "Pool");
			pool.decoration = d.GetComponent<UIDecoration>();
			pool.gameObject.AddComponent<PolygonCollider2D>().points = Square(0.5f, 0.5f);
			Child(go.transform, name + "Placeholder").transform.localPosition = new Vector3(x, 3f, 0f);
			return pool;
		}
		cake.decorations = new[] { Pool("Sprinkles", -5f), Pool("Candle", 5f) };
		cake.decorationsPlaceholder = new[] { go.transform.Find("SprinklesPlaceholder"), go.transform.Find("CandlePlaceholder") };
		cake.decorationsColor = new[] { Color.red, Color.white };
		go.transform.parent = StrawberryRecipesManager.Instance.transform;
		go.SetActive(true);
		StrawberryRecipesManager.Instance.AddCake(cake);
		StrawberryRecipesManager.Instance.chosenCake = cake;
		return cake;
	}

	/// <summary>
	/// Obstacles (after Build()): layer 9 "Obstacles" joins the runner's obstaclesMask, and the world gets four more blank
	/// ground blocks carrying, clear of their middle (where the runner waits for a run), 16 m in: a rock on the middle lane
	/// (passed with a side step or a jump), a mushroom on it (jumped on, it bounces the runner) or a bar across the track at
	/// 1.2 m to duck under (with its down trigger); or, in a 40 m block from 12 m to 28 m, a slide plant: a trigger over its
	/// slide surface, on the ground layer.
	/// </summary>
	public static void Obstacles()
	{
		EngineHost.SetLayerName(9, "Obstacles");
		StrawberryGame.Instance.playerCamera.player.obstaclesMask = LayerMask.GetMask("Obstacles");
		TorroVex.StrawberryWorldData world = StrawberryTrack.Instance.world;
		BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = center;
			box.size = size;
			return box;
		}
		GameObject Block(string name, string part, int layer, float length, float z)
		{
			GameObject block = Child(world.transform, name);
			block.SetActive(false);
			block.layer = 8;
			block.AddComponent<StrawberryBlock>().length = length;
			Box(block, new Vector3(0f, -0.5f, length * 0.5f), new Vector3(8f, 1f, length));
			world.blocks.Add(block);
			GameObject go = Child(block.transform, part);
			go.layer = layer;
			go.transform.localPosition = new Vector3(0f, 0f, z);
			return go;
		}
		StrawberryCharacter.Evade[] sideOrUp = { StrawberryCharacter.Evade.Left, StrawberryCharacter.Evade.Right, StrawberryCharacter.Evade.Up };

		GameObject rock = Block("BlockRock", "Rock", 9, 20f, 16f);
		Box(rock, new Vector3(0f, 0.5f, 0f), Vector3.one);
		rock.AddComponent<StrawberryObstacle>().validEvadeMoves = sideOrUp;
		rock.AddComponent<StrawberryObstacleFx>().obstacleFx = Child<ParticleSystem>(rock.transform, "Fx");

		GameObject mushroom = Block("BlockMushroom", "Mushroom", 9, 20f, 16f);
		Box(mushroom, new Vector3(0f, 0.25f, 0f), new Vector3(1f, 0.5f, 2f));
		mushroom.AddComponent<StrawberryObstacle>().validEvadeMoves = sideOrUp;
		StrawberryMushroom bounce = mushroom.AddComponent<StrawberryMushroom>();
		bounce.mushroomAnimation = mushroom.AddComponent<Animation>();
		bounce.mushroomAnimation[StrawberryMushroom.jumpUpAnimation].length = 0.5f;
		bounce.mushroomFx = Child<ParticleSystem>(mushroom.transform, "Fx");

		GameObject plant = Block("BlockSlidePlant", "SlidePlant", 8, 40f, 12f);
		Box(plant, new Vector3(0f, 1f, 8f), new Vector3(2f, 2f, 16f)).isTrigger = true;
		Box(plant, new Vector3(0f, -0.05f, 8f), new Vector3(2f, 0.1f, 16f));
		plant.AddComponent<StrawberrySlidePlant>();

		GameObject bar = Block("BlockBar", "Bar", 9, 20f, 16f);
		Box(bar, new Vector3(0f, 1.6f, 0f), new Vector3(8f, 0.8f, 0.5f));
		bar.AddComponent<StrawberryObstacle>().validEvadeMoves = new[] { StrawberryCharacter.Evade.Down };
		Box(bar, new Vector3(0f, 0.6f, 0f), new Vector3(8f, 1.2f, 1.5f)).isTrigger = true;
		bar.AddComponent<ObstacleDownTrigger>();
	}

	/// <summary>
	/// The pickups' placeholder content (after Build()): blank 20 m ground blocks carrying fruits, coins and each ride's
	/// bonus, one flagged with air bonuses carrying its coins, and the pool objects the player asks the track for: the
	/// coin (thrown up on a mushroom), the big butterfly, the rainbow bridge and the spring flower with its head. A bonus
	/// is a blank 1 m trigger 1 m over its lane (the air bonuses 4 m, where the butterfly carries the runner); a block's
	/// rows are 4 m apart from 4 m in (none in the middle, where the runner waits for a run), a letter per lane from
	/// the left: f fruit, c coin, b butterfly, r rainbow, w watering can, . none. The in-game tutorial runs on blank blocks.
	/// </summary>
	public static void Pickups()
	{
		TorroVex.StrawberryWorldData world = StrawberryTrack.Instance.world;
		Transform parent = world.transform;
		for (int i = 0; i < 12; i++)
			world.tutorialBlocks.Add(world.blocks[i % 3]);
		void Bonus(GameObject go, StrawberryBonus.Type type)
		{
			go.AddComponent<BoxCollider>().isTrigger = true;
			go.AddComponent<StrawberryBonus>().type = type;
		}
		void Block(string name, bool airBonuses, string rows)
		{
			GameObject block = Child(parent, name);
			block.SetActive(false);
			block.layer = 8;
			block.AddComponent<StrawberryBlock>().airBonuses = airBonuses;
			BoxCollider ground = block.AddComponent<BoxCollider>();
			ground.size = new Vector3(8f, 1f, 20f);
			ground.center = new Vector3(0f, -0.5f, 10f);
			string[] row = rows.Split(' ');
			for (int z = 0; z < row.Length; z++)
				for (int lane = 0; lane < 3; lane++)
				{
					int type = "fcbrw".IndexOf(row[z][lane]);
					if (type < 0)
						continue;
					GameObject bonus = new GameObject(((StrawberryBonus.Type)type).ToString());
					bonus.transform.parent = block.transform;
					bonus.transform.localPosition = new Vector3(StrawberryCharacter.laneTrasversals[lane] * StrawberryTrack.Instance.width * 0.5f, airBonuses ? 4f : 1f, 4f + 4f * z);
					Bonus(bonus, (StrawberryBonus.Type)type);
				}
			world.blocks.Add(block);
		}
		Block("BlockFruits", false, "cf. cf. cf. cf.");
		Block("BlockCoins", false, ".cf .cf .cf .cf");
		Block("BlockButterfly", false, "c.. cb. c.. c..");
		Block("BlockRainbow", false, ".f. .r. ... ...");
		Block("BlockWateringCan", false, ".f. .w. ... ...");
		Block("BlockAirBonuses", true, ".c. .c. .c. .c.");

		GameObject Pooled(TorroVex.StrawberryObjects type)
		{
			GameObject go = Child(parent, type.ToString());
			go.SetActive(false);
			StrawberryPoolObject pooled = go.AddComponent<StrawberryPoolObject>();
			pooled.objectType = type;
			world.poolObjects.Add(pooled);
			return go;
		}
		Bonus(Pooled(TorroVex.StrawberryObjects.BonusCoin), StrawberryBonus.Type.Coin);
		Pooled(TorroVex.StrawberryObjects.BigButterfly).AddComponent<StrawberryBigButterfly>();
		Pooled(TorroVex.StrawberryObjects.RainbowBridge).AddComponent<StrawberryRainbowBridge>();
		GameObject flower = Pooled(TorroVex.StrawberryObjects.SpringFlower);
		flower.AddComponent<StrawberrySpringFlower>().head = Child(flower.transform, "Head").transform;
	}
}
