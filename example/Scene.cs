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

	/// <summary>Player: runner, track place, inputs, body, animator, shadow and puppy (inactive).</summary>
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
		player.shadow = Child(go.transform, "Shadow").transform;
		player.puppy = Child<StrawberryPuppy>(go.transform, "Puppy");
		return player;
	}

	/// <summary>
	/// The runner's animator states and transitions as StrawberryCharacter expects them; the evades drive
	/// LateralMovement from 0 to 1 over the first 60% of their clip.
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
		c.AddTransition("StartScene1", "StartRunning", "Running", 0.3f);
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

	/// <summary>The UI root (inactive): its pages and popups are its named children.</summary>
	static GameObject UI()
	{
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
		Page(root, "RewardPageWEB");
		Page(root, "ShopPage");
		Page(root, "InAppPage").AddComponent<UIInAppPage>();
		Page(root, "CookCategoriesPage");
		foreach (string popup in new[] { "HelpPopup", "OptionsPopupWeb", "NotifySaveMe", "SaveMeInAppPopup", "NotifyCakeAlmostAvail", "NotifyCakeAvail" })
			Child<UIPopup>(root.transform, popup).gameObject.SetActive(false);
		Child<UISaveMeFlash>(root.transform, "SaveMeFlash").gameObject.SetActive(false);
		return root;
	}

	static GameObject Page(GameObject root, string name)
	{
		GameObject page = Child<UIPage>(root.transform, name).gameObject;
		page.SetActive(false);
		return page;
	}

	/// <summary>The start page's layers, title, stars, logos and buttons, each button wired to its handler.</summary>
	static void StartPage(GameObject page)
	{
		Transform t = page.transform;
		UIStartPage start = page.AddComponent<UIStartPage>();
		Child(t, "SpotsBG");
		Child<Animation>(t, "TopCenterAnchor/Background/animation_title").gameObject.SetActive(false);
		Child<SpriteRenderer>(t, "CenterAnchor/Characters").sortingOrder = 10;
		start.gameLogoSpriteRenderer = Child<SpriteRenderer>(t, "CenterAnchor/Logo");
		start.AGLogo = Child(t, "CenterAnchor/AGLogo");
		start.rightBerry = Child(t, "CenterAnchor/RightBerry");
		start.leftBerry = Child(t, "CenterAnchor/LeftBerry");
		start.languageSelector = Child<UILanguageSelector>(t, "TopRightAnchor/LanguageSelector");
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
}
