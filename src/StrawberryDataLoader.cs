/*
 * Loads the game's configuration and localization XML into lookup tables and serves them to the
 * rest of the game as a persistent singleton. Awake parses the web-asset XML, then starts a
 * coroutine that downloads a zip, saves it under the persistent data path and, if data is not yet
 * loaded, reparses from it. A downloaded file is used only when its root "version" attribute is
 * higher than that of the builtin asset. The shared flags dataLoaded, dataParsing, downloadingZip
 * and stopDownloading coordinate the Instance getter, the coroutine and the parsers. Lifecycle
 * hooks also register achievements, track a daily interstitial quota and persist item state on
 * pause.
 */
using UnityEngine;
using System.Collections;
using TorroVex.Shop; 
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class StrawberryDataLoader : Manager<StrawberryDataLoader> {

	private const string configurationZipFile = "config_v3.zip";
	private const string configurationFile = "config.xml";
	private const string localizationFile = "localization.xml";

	/// <summary>
	/// Passed through OBFS once at field initialization; TryLoadingXMLsFromZip assigns the result
	/// as the zip password before any entry is read.
	/// </summary>
	private string configurationZipPwd = OBFS("");
    /// <summary>
    /// Base location that DownloadZip joins with the zip file name and a cache-busting query.
    /// </summary>
    public  string configurationZipURL = "http://www.studio.example/test/";

	/// <summary>
	/// Builtin configuration used as the fallback when no usable zip exists, and as the version
	/// baseline a downloaded config must beat.
	/// </summary>
	public TextAsset configuration;
	public TextAsset localization;	
	/// <summary>
	/// Parsed by Awake at startup, before any download is attempted.
	/// </summary>
	public TextAsset configurationWeb;
	public TextAsset localizationWeb;
	
	/// <summary>
	/// dataLoaded turns true only at the end of ParseConfigXML; dataParsing is true while it runs,
	/// so the Instance getter does not start a second parse partway through.
	/// </summary>
	protected bool dataLoaded; 
	/// <summary>
	/// downloadingZip is true while DownloadZip runs; stopDownloading asks a running download to
	/// not load its result.
	/// </summary>
	protected bool downloadingZip; 
	protected bool stopDownloading;
	protected bool dataParsing;
	
	/// <summary>
	/// Shop items keyed by id; items.Add throws on a duplicate id, so ids must be unique across the
	/// items node.
	/// </summary>
	protected Dictionary<string,IShopItem> items = new Dictionary<string,IShopItem>();
	protected Dictionary<string,Pack> packs = new Dictionary<string,Pack>();
	
	protected string localeCode;
	
	
	protected FruitType[] fruitsOrder;
	
	protected string[] recipeTypeNames;
	/// <summary>
	/// Outer key is each locale node's "id" attribute; inner dictionary maps a child tag name to
	/// its text content.
	/// </summary>
	protected Dictionary<string,Dictionary<string,string>> stringsHash = new Dictionary<string,Dictionary<string,string>>();
	/// <summary>
	/// Points at one entry of stringsHash and is what GetLocaleString reads.
	/// </summary>
	protected Dictionary<string,string> localeHash;
	
	/// <summary>
	/// Maps a recipe id to its position in sortedRecipes; EndParseRecipes rebuilds it after
	/// sorting, so positions stay valid only until the next sort.
	/// </summary>
	protected Dictionary<string,int> recipesIndices = new Dictionary<string, int>();
	protected Recipe[] sortedRecipes;
	protected int nextRecipeIndex;
	
	protected Dictionary<StrawberryBonus.Type, Boost> boosts = new Dictionary<StrawberryBonus.Type, Boost>();
	
	
	[System.NonSerialized]
	public ShopEnforcingData shopEnforcing;
	[System.NonSerialized]
	public CookbookEnforcingData cookbookEnforcing;
	[System.NonSerialized]
	public BoostEnforcingData boostEnforcingData;
	[System.NonSerialized]
	public SaveMeData saveMeData;
	[System.NonSerialized]
	public PuppyData puppyData;
	[System.NonSerialized]
	public ABTestData abtestData;
	
	
	/// <summary>
	/// Default of 3 used unless a storeNotification node supplies timesToShow.
	/// </summary>
	protected int timesToShowStorePanel = 3;
	
	
	/// <summary>
	/// When non-null, ChangeLanguage ignores its argument and uses this language instead.
	/// </summary>
	public static string ForcedLang;
	
	
	static public string CurrentLanguage = "en";
	
	// Singleton property
	new public static StrawberryDataLoader Instance 
	{
		get {
			// Any access can trigger a reload: if data is neither loaded nor being parsed, a
			// running download is told to stop and data is parsed straight from the saved zip or
			// the builtin assets.
			StrawberryDataLoader inst = Manager<StrawberryDataLoader>.Get();
			
			if (inst == null)
				return null;
			
			// Fist time access or data is not already loaded
			if (!inst.dataLoaded && !inst.dataParsing)
			{
				// Break old downloads
				if (inst.downloadingZip)
					inst.stopDownloading = true;
				
				// Force updated data
				inst.TryLoadingXMLsFromZip();
			}
			
			return inst;
		}
	}
	
	// Obfuscate
	static string OBFS(string str)
	{
		// The string's length is the key. Each char's low byte is XORed with (length - i) and its
		// high byte with i, so output length always equals input length.
		int key = str.Length;
		char[] buffer = new char[key];
		for (int i=0; i<buffer.Length; ++i)
		{
			char c = str[i];
			byte a = (byte)(c ^ (key - i));
			byte b = (byte)((c >> 8) ^ i);
			buffer[i] = (char)((b << 8) | (a));
		}
		return new string(buffer);
	}
	
	
	#region DOWNLOAD_ZIP
	
	IEnumerator DownloadZip()
	{	
		DALTETEC.Core.Asserts.Assert(!downloadingZip);
		
		downloadingZip = true;
		
		// Environment.TickCount in the query makes every request URL differ, so caches don't serve
		// an older zip.
		WWW zipLoader = new WWW(configurationZipURL + configurationZipFile + "?nocache=" + Environment.TickCount);
		
		while (!zipLoader.isDone)
		{
			// A stop request clears both flags but keeps waiting for the transfer. The file is
			// still saved afterwards; only the reload below is skipped.
			if (stopDownloading)
			{
				downloadingZip = false;
				stopDownloading = false;
				Debug.Log("Download configuration will continue, previous configurations will be used!");
			}
			// Yields once per frame until the request finishes.
			yield return new WaitForEndOfFrame();
		}
		
		if (zipLoader.isDone && String.IsNullOrEmpty(zipLoader.error))
		{
			// FileMode.Create truncates any earlier zip, so a shorter download leaves no trailing
			// bytes from the old file.
			using (FileStream fs = new FileStream(Path.Combine(Application.persistentDataPath, configurationZipFile), FileMode.Create))
			{
				fs.Seek(0, SeekOrigin.Begin);
				fs.Write(zipLoader.bytes, 0, zipLoader.bytes.Length);
				fs.Flush();
			}
			zipLoader.Dispose();
			
			// downloadingZip is false here only when a stop was requested during the download. The
			// new zip is kept on disk for the next TryLoadingXMLsFromZip call but not parsed now.
			if (!downloadingZip)
			{
				Debug.Log("Download configuration OK!");
		        yield break;
			}
			
			Debug.Log("Download configuration OK, configurations will be loaded from new zip!");
		}
		else
		{
			// On failure the previously saved zip, if any, is left untouched.
			Debug.Log("Download configuration error:\n" + zipLoader.error);
			zipLoader.Dispose();

			downloadingZip = false;
			stopDownloading = false;
		    yield break;
		}
		
		// The reparse runs only when nothing is loaded yet; because Awake parses before starting
		// this coroutine, the new zip is normally picked up on a later load.
		if (!dataLoaded && !stopDownloading)
			TryLoadingXMLsFromZip();
		
		downloadingZip = false;
		stopDownloading = false;
	}
	
	// New configuration code
	protected void TryLoadingXMLsFromZip()
	{
		// Falls back to the builtin configuration and localization assets in two cases: the zip
		// file is missing, or it lacks either entry.
		string zipPath = Path.Combine(Application.persistentDataPath, configurationZipFile);
		
		if (!File.Exists(zipPath))
		{
			Debug.Log("Configuration not found!");
			ParseConfigXML(configuration.text, false);
			ParseLocalizationXML(localization.text, false);
		    return;
		}
		
		using (var zip = new Ionic.Zip.ZipFile(zipPath, System.Text.Encoding.UTF8))
		{
			zip.Password = configurationZipPwd;
			// Both entries are looked up by exact file name inside the archive.
			Ionic.Zip.ZipEntry entryConfig = zip[configurationFile];
			Ionic.Zip.ZipEntry entryLocalization = zip[localizationFile];
		
			if (entryConfig == null || entryLocalization == null)
			{
				Debug.Log("Downloaded configuration INVALID!");
			
				ParseConfigXML(configuration.text, false);
				ParseLocalizationXML(localization.text, false);
				return;
			}
		
			using (MemoryStream ms = new MemoryStream())
			{
				entryConfig.Extract(ms);
				
				// GetBuffer returns the whole backing array, which can be larger than the data, so
				// only the first Position bytes are decoded.
				byte[] ba = ms.GetBuffer();
				string data = Encoding.UTF8.GetString(ba, 0, (int)ms.Position);
				ParseConfigXML(data, true);

				// The stream is rewound and reused. The localization bytes overwrite the config
				// bytes from offset 0, and Position again marks where the new data ends, so
				// leftover config bytes past it are never decoded.
				ms.Seek(0, SeekOrigin.Begin);
				entryLocalization.Extract(ms);
				
				ba = ms.GetBuffer();
				data = Encoding.UTF8.GetString(ba, 0, (int)ms.Position);
				ParseLocalizationXML(data, true);
			}
		}

        // Reached only after both entries were parsed from the zip; the fallback paths return
        // before this call.
        PushNotificationsManager.Instance.Init();
	}
	
	#endregion
	#region BOOSTS

	/// <summary>
	/// Limits read from the items node, with defaults 5, 50, 3 and 2 when an attribute is absent.
	/// </summary>
	public struct ShopEnforcingData
	{
		public int sessionsForInactivity;
		public int meetingQuotaDelta;
		public int maxCount;
		public int sessionsInBetween;
	}

	public struct BoostEnforcingData
	{
		public int sessionsForInactivity;
		public int maxCount;
		public int sessionsInBetween;
	}
	
	/// <summary>
	/// Filled from the saveme node; prices always has exactly maxCount entries.
	/// </summary>
	public struct SaveMeData
	{
		public int maxCount;
		public int[] prices;
		public float waitTime;
	}
	#endregion
	
	#region RECIPES
	
	public struct RecipeIngredient
	{
		public FruitType type;
		public int count;
	}
	
	public struct Recipe
	{
		public string id;
		public StrawberryRecipesManager.CookbookTypes type;
		public RecipeIngredient[] ingredients;
		public int prize;
		/// <summary>
		/// Packs the ingredient fruit types into one int; see CreateRecipeHashCode.
		/// </summary>
		public int hashCode;
	}
	
	public struct CookbookEnforcingData
	{
		public int sessionsForInactivity;
		public int meetingQuotaDelta;
		public int maxCount;
		public int sessionsInBetween;
	}

	protected StrawberryRecipesManager.CookbookTypes ParseRecipeType(string strRecipeType)
	{
		// Lower-cased enum names are built once and cached. The matched position is cast straight
		// to the enum, which works only while its values run 0, 1, 2… in declaration order.
		if (recipeTypeNames == null)
		{
			recipeTypeNames = Enum.GetNames(typeof(StrawberryRecipesManager.CookbookTypes));
			for (int i = 0, e = recipeTypeNames.Length; i < e; ++i)
				recipeTypeNames[i] = recipeTypeNames[i].ToLower();
		}
		
		// Matching ignores case, so "Cakes" and "cakes" give the same value; an unknown name gives
		// -1 and fails the assert.
		int res = Array.IndexOf(recipeTypeNames, strRecipeType.ToLower());
		DALTETEC.Core.Asserts.Assert(res > -1);
		return (StrawberryRecipesManager.CookbookTypes)res;		
	}
	
	protected int CreateRecipeHashCode(RecipeIngredient[] ingredients)
	{
		// create a hash from count of all ingredient in order
		int hashCode = 0;		
		// Each ingredient fills one byte, highest byte first, holding (fruitsCount - 1 -
		// fruitIndex); counts are not included. With 4 fruits and ingredient indices 0 and 2:
		// first (3-0)<<8 = 768, then (3-2)<<0 = 1, so the hash is 769.
		for (int i = 0, e = ingredients.Length - 1, n = ingredients.Length; i < n; ++i, --e)
			hashCode |= ((ShopUtils.GetFruitsCount() - 1 - ShopUtils.GetIndexFromFruitType(ingredients[i].type) & 0xFF) << (e*8));
		return hashCode;
	}
	
	protected void BeginParseRecipes(int recipesCount)
	{
		// Preallocates exactly one slot per child node; ParseRecipe fills the slots in order and
		// EndParseRecipes checks that every slot was used.
		sortedRecipes = new Recipe[recipesCount];
		nextRecipeIndex = 0;
	}

	/// <summary>
	/// Reads one recipe node. "ingredients" alternates fruit type and count, for example
	/// "Apple,2,Pear,1", giving two ingredients; an odd token count fails the assert.
	/// </summary>
	protected void ParseRecipe(DALTETEC.XML.XMLNode node)
	{
		DALTETEC.Core.Asserts.Assert(node.tagName.Equals("recipe"));
		
		// all attribute are required
		string id = node.GetAttributeAsString("id");
		string strIngredients = node.GetAttributeAsString("ingredients");
		int prize = node.GetAttributeAsInt("prize");
		DALTETEC.Core.Asserts.Assert(prize > 0);
		
		// parse ingredients
		string[] tokens = strIngredients.Split(new char[] { ',' });
		DALTETEC.Core.Asserts.Assert(0 == (tokens.Length % 2));
		int ingredientsCount = tokens.Length / 2;
		RecipeIngredient[] ingredients = new RecipeIngredient[ingredientsCount];
		
		for (int i = 0; i < ingredientsCount; ++i)
		{
			ingredients[i] = new RecipeIngredient() {
				type = ShopUtils.ParseFruitType(tokens[i*2].Trim()),
				count = int.Parse(tokens[i*2 + 1].Trim(), System.Globalization.CultureInfo.InvariantCulture)
			};
		}
		
		// sort ingredients by increasing type value
		System.Array.Sort<RecipeIngredient>(ingredients, (RecipeIngredient i0, RecipeIngredient i1) => {
			return i0.type.CompareTo(i1.type);
			});
		
		// register as sorted recipe
		DALTETEC.Core.Asserts.Assert(nextRecipeIndex < sortedRecipes.Length);
		sortedRecipes[nextRecipeIndex++] = new Recipe() {
			id = id,
			type = ParseRecipeType(node.GetAttributeAsString("type")),
			ingredients = ingredients,
			prize = prize,
			hashCode = CreateRecipeHashCode(ingredients)	
		};
	}
	
	protected void EndParseRecipes()
	{
		// The assert requires that every preallocated slot was filled, i.e. every cookbook child
		// was a recipe.
		DALTETEC.Core.Asserts.Assert(nextRecipeIndex == sortedRecipes.Length);
		
		// sort recipes by hash and ingredients count
		System.Array.Sort<Recipe>(sortedRecipes, (Recipe r0, Recipe r1) => 
			{
				if (r0.hashCode > r1.hashCode) return 1;
				if (r0.hashCode < r1.hashCode) return -1;
			
				RecipeIngredient[] i0 = r0.ingredients;
				RecipeIngredient[] i1 = r1.ingredients;
				DALTETEC.Core.Asserts.Assert(i0.Length == i1.Length);
				for (int i = 0; i < i0.Length; ++i)
				{
					int cmp = (i0[i].count - i1[i].count);
					if (cmp > 0) return -1;
					if (cmp < 0) return 1;
				}
				return 0;
			});
		
		// update external identification table
		int index = 0;
		// Ids are indexed only after sorting, so GetRecipe's index matches the sorted array.
		foreach (Recipe recipe in sortedRecipes)
			recipesIndices[recipe.id] = index++;
	}
	#endregion


	#region XML_PARSING
	
	public struct Boost
	{
		public string name;
		public string desc;
		public int[] upgradePrices;
		public float[] values;		
	}
	
	public struct PuppyData
	{
		public float activationDistance;
		public float doublingLength;
		public float minDeltaTime;
	}
	
	public struct ABTestData
	{
		public bool active;
		public int groups;
		public string suffix;
	}
	
	
	/// <summary>
	/// "values" must hold one more entry than "upgradePrices", for example prices "100,200" with
	/// values "1,1.5,2": one value per level, starting with the base. A later boost of the same
	/// type replaces an earlier one.
	/// </summary>
	protected void ParseBoost(DALTETEC.XML.XMLNode node)
	{
		DALTETEC.Core.Asserts.Assert(node.tagName.Equals("boost"));
		
		StrawberryBonus.Type type = ShopUtils.ParseBonusType(node.GetAttributeAsString("type"));
		string name = node.GetAttributeAsString("name");
		string desc = node.GetAttributeAsString("desc");
		string strPrices = node.GetAttributeAsString("upgradePrices");
		string strValues = node.GetAttributeAsString("values");
		
		string[] tokens = strPrices.Split(new char[] { ',' });
		int prcCount = tokens.Length;
		int[] iPrices = new int[prcCount];
		// Numbers are parsed with the invariant culture, so a comma in the data is always a
		// separator and never a decimal mark.
		for (int i = 0; i < prcCount; ++i)
			iPrices[i] = int.Parse(tokens[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		
		tokens = strValues.Split(new char[] { ',' });
		int valCount = tokens.Length;
		float[] iValues = new float[valCount];
		for (int i = 0; i < valCount; ++i)
			iValues[i] = float.Parse(tokens[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		
		DALTETEC.Core.Asserts.Assert(valCount == prcCount + 1);
		
		boosts[type] = new Boost() {
			name = name,
			desc = desc,
			upgradePrices = iPrices,
			values = iValues
		};
	}
	
	/// <summary>
	/// When checkVersion is set, the given text is used only if its root "version" is strictly
	/// greater than the builtin configuration's. Otherwise the builtin root is parsed instead, and
	/// a warning is logged when the downloaded one is older. A missing version counts as 0.
	/// </summary>
	protected void ParseConfigXML(string dataText, bool checkVersion)
	{
		DALTETEC.Core.Asserts.Assert(!dataLoaded && !dataParsing);
		
		dataParsing = true;
		
		DALTETEC.XML.XMLReader reader = new DALTETEC.XML.XMLReader();
		DALTETEC.XML.XMLNode rootNode = reader.read(dataText).children[0];
		
		if (checkVersion)
		{
			int recVersion = rootNode.GetAttributeAsInt("version", 0);
			
			DALTETEC.XML.XMLNode oldNode = reader.read(configuration.text).children[0];
			int oldVersion = oldNode.GetAttributeAsInt("version", 0);
			
			if (oldVersion >= recVersion)
			{
				if (oldVersion > recVersion)
					Debug.LogWarning("Configuration out of date!");
				
				rootNode = oldNode;
				Debug.Log("Switching to builtin configuration");
			}
		}
		
		// get fruits order
		ShopUtils.LoadFruitsOrder(rootNode.GetAttributeAsString("fruitsOrder", string.Empty));
		
		// get Chartboost values 
		enableChartboost = rootNode.GetAttributeAsBool("enableChartboost", false);
		chartboostLimitPerDay = rootNode.GetAttributeAsInt("chartboostLimitPerDay", 2);
		chartboostDisableDays = rootNode.GetAttributeAsInt("chartboostDisableDays", 7);
		
		// get child node
		foreach (DALTETEC.XML.XMLNode cnode in rootNode.children)
		{
			// parse metadata items
			if (cnode.tagName.Equals("storeNotification"))
				timesToShowStorePanel = cnode.GetAttributeAsInt("timesToShow", 3);
			if (cnode.tagName.Equals("saveme"))
			{
				saveMeData.maxCount = cnode.GetAttributeAsInt("maxCount", 2);
				saveMeData.prices = new int[saveMeData.maxCount];
				
				string strPrices = cnode.GetAttributeAsString("prices");
				string[] tokens = strPrices.Split(new char[] { ',' });

				int i = 0;
				// Fills prices from the token list, then pads any remaining slots with the last
				// listed price. Example: maxCount 4 and "5,10" give [5,10,10,10].
				for (int e = tokens.Length; i < e && i < saveMeData.maxCount; ++i)
					saveMeData.prices[i] = int.Parse(tokens[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				for (; i < saveMeData.maxCount; ++i)
					saveMeData.prices[i] = saveMeData.prices[tokens.Length-1];
				
				saveMeData.waitTime = cnode.GetAttributeAsFloat("waitTime", 2.5f);
			}
			if (cnode.tagName.Equals("puppy"))
			{
				puppyData.activationDistance = cnode.GetAttributeAsFloat("activationDistance", 20f);
				puppyData.doublingLength = cnode.GetAttributeAsFloat("doublingLength", 80f);
				puppyData.minDeltaTime = cnode.GetAttributeAsFloat("minDeltaTime", 20f);
			}
			
			// parse items
			if (cnode.tagName.Equals("items"))
			{
				shopEnforcing.sessionsForInactivity = cnode.GetAttributeAsInt("sessionsForInactivity", 5);
				shopEnforcing.meetingQuotaDelta = cnode.GetAttributeAsInt("meetingQuotaDelta", 50);
				shopEnforcing.maxCount = cnode.GetAttributeAsInt("shopenforcingCount", 3);
				shopEnforcing.sessionsInBetween = cnode.GetAttributeAsInt("sessionsInBetween", 2);
				
				foreach (DALTETEC.XML.XMLNode item in cnode.children)
				{
					// The factory picks the item type from the node; LoadData restores that item's
					// stored state before it is registered.
					IShopItem i = ShopItemsFactory.Create(item);
					// load data frot storage
					i.LoadData();
					items.Add(i.id, i);
				}
			}
			
			// parse recipes
			if (cnode.tagName.Equals("cookbook"))
			{
				cookbookEnforcing.sessionsForInactivity = cnode.GetAttributeAsInt("sessionsForInactivity", 5);
				cookbookEnforcing.meetingQuotaDelta = cnode.GetAttributeAsInt("meetingQuotaDelta", 50);
				cookbookEnforcing.maxCount = cnode.GetAttributeAsInt("cookenforcingCount", 3);
				cookbookEnforcing.sessionsInBetween = cnode.GetAttributeAsInt("sessionsInBetween", 2);
					
				// Begin, one ParseRecipe per child, then End must run in this order, since End
				// sorts the array Begin allocated.
				BeginParseRecipes(cnode.children.Count);
				foreach (DALTETEC.XML.XMLNode item in cnode.children)
					ParseRecipe(item);
				EndParseRecipes();
			}
			
			// parse boosts
			if (cnode.tagName.Equals("boosts"))
			{
				boostEnforcingData.sessionsForInactivity = cnode.GetAttributeAsInt("sessionsForInactivity", 5);
				boostEnforcingData.maxCount = cnode.GetAttributeAsInt("boostsenforcingCount", 3);
				boostEnforcingData.sessionsInBetween = cnode.GetAttributeAsInt("sessionsInBetween", 4);
				
				foreach (DALTETEC.XML.XMLNode item in cnode.children)
				{
					ParseBoost(item);
				}
			}
		}
		
		// parse purchasable items in separate step - needs items from previous steps
		abtestData.active = false;
		int ppc = 0;
		
		foreach (DALTETEC.XML.XMLNode nodec in rootNode.children)
		{
			if (nodec.tagName.Equals("packs"))
			{
				foreach (DALTETEC.XML.XMLNode nodep in nodec.children)
				{
					// An abtest node among the packs configures the test and is not itself a pack.
					// When active, it needs at least 2 groups and an '@' in the suffix, which
					// GetProductIdFromName replaces with a group letter.
					if (nodep.tagName.Equals("abtest"))
					{
						abtestData.active = nodep.GetAttributeAsBool("active", false);
						abtestData.groups = nodep.GetAttributeAsInt("groups", 2);
						abtestData.suffix = nodep.GetAttributeAsString("suffix", "__@");
						
						DALTETEC.Core.Asserts.Assert(!abtestData.active || (abtestData.groups >= 2 && abtestData.suffix.IndexOf('@') > -1));
						
						continue;
					}
					
					Pack nodePack = Pack.Create(nodep);
					// packs.Add throws on a duplicate pack id.
					packs.Add(nodePack.id, nodePack);
					++ppc;
				}
			}
		}

        ///////////////////////////////////////////////////////////////////////////////////////////
        // GET PRODUCT ID FROM PACKAGE NAME
        InAppUtils.GetProductIdFromName = GetProductIdFromName;
        InAppUtils.GetProductNameFromId = GetProductNameFromId;

        List<string> productIds = new List<string>();
        foreach (Pack p in packs.Values)
		{
			// Packs given at start and ids beginning with "__demo" get no product id.
			if (p.giveAtStart || p.id.IndexOf("__demo") == 0)
				continue;
			
			if (abtestData.active && p.abtestActive)
			{
				// Group 0 uses the plain id and group t uses the suffix with '@' replaced by
				// 'A'+t-1. With suffix "__@" and 3 groups: pack1, pack1__A, pack1__B.
				for (int t = 0; t < abtestData.groups; t++)
				{
					string pid = p.id;
					if (t > 0)
						pid += abtestData.suffix.Replace('@', (char)('A' + t - 1));
					
					productIds.Add(Internal_GetProductIdFromName(pid));
				}				
			}
			else
			{
				productIds.Add(Internal_GetProductIdFromName(p.id));
			}
		}

		// Clearing dataParsing before setting dataLoaded ends the parse; the Instance getter
		// checks both flags.
		dataParsing = false;
		dataLoaded = true;
	}
	
	/// <summary>
	/// Uses the same version rule as ParseConfigXML, comparing against the builtin localization
	/// asset. stringsHash.Add throws if a locale id is already present.
	/// </summary>
	protected void ParseLocalizationXML(string localeText, bool checkVersion)
	{
		DALTETEC.XML.XMLReader reader 		= new DALTETEC.XML.XMLReader();		
		DALTETEC.XML.XMLNode localeNode 	= reader.read(localeText).children[0];
		
		if (checkVersion)
		{
			int recVersion = localeNode.GetAttributeAsInt("version", 0);
			
			DALTETEC.XML.XMLNode oldNode = reader.read(localization.text).children[0];
			int oldVersion = oldNode.GetAttributeAsInt("version", 0);
			
			if (oldVersion >= recVersion)
			{
				if (oldVersion > recVersion)
					Debug.LogWarning("Localization out of date!");
				
				Debug.Log("Switching to builtin localization");
				localeNode = oldNode;
			}
		}
		
		foreach (DALTETEC.XML.XMLNode node in localeNode.children)
		{
			Dictionary<string,string> localesHash = new Dictionary<string,string>();
			
			foreach (DALTETEC.XML.XMLNode cnode in node.children)
			{
				localesHash.Add(cnode.tagName, cnode.cdata);
			}
			
			stringsHash.Add(node.attributes["id"], localesHash);			
		}
		
		// try to take the current locale
		localeCode = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
		Debug.Log("localeCode: " + localeCode);
		
		// try this or take the english if not found
		if (!stringsHash.TryGetValue(localeCode, out localeHash))
		{
			if (localeCode.Length <= 2 || !stringsHash.TryGetValue(localeCode.Substring(0, 2), out localeHash))
				localeHash = stringsHash["en"];
		}			
	}
	#endregion
	
	/// <summary>
	/// Ignores the player's A/B group and always builds "bundleId.name".
	/// </summary>
	public string Internal_GetProductIdFromName(string name)
	{
		return iOSUtils.GetBundleIdentifier() + "." + name;
	}

    public string GetProductIdFromName(string name)
	{
		// Group 0 means no test variant. In another group, a pack with abtestActive gets the group
		// letter. Example: group 2 and suffix "__@" turn "pack1" into "bundleId.pack1__B".
		int t = StrawberryGame.Instance.abtestGroup;
		if (t == 0) 
			return iOSUtils.GetBundleIdentifier() + "." + name;
		
		Pack p = GetPack(name);
		if (p != null && p.abtestActive)
		{
			string pid = iOSUtils.GetBundleIdentifier() + "." + name;
			pid += abtestData.suffix.Replace('@', (char)('A' + t - 1));			
			return pid;
		}
		else
		{
			return iOSUtils.GetBundleIdentifier() + "." + name;
		}
    }

    public string GetProductNameFromId(string id)
    {
        // Takes the text after the last '.' and cuts it at the last occurrence of the suffix part
        // before '@'. Example: "bundle.pack1__A" with suffix "__@" gives "pack1". An id with no
        // '.', or one ending in '.', gives an empty string.
        int i = id.LastIndexOf('.');
        if (i > -1 && i < id.Length - 1)
		{
			string sfx = abtestData.suffix;
			// The suffix is null when no abtest node was read, so the name is returned unchanged.
			if (sfx == null)
				return id.Substring(i+1);
			string sfp = sfx.Substring(0, sfx.IndexOf('@'));
			
			string name = id.Substring(i+1);
			int j = name.LastIndexOf(sfp);
			return j >= 0 ? name.Substring(0, j) : name;
		}
        return string.Empty;
    }
	
	public string GetLocaleCode()
	{
		return localeCode;
	}
	
	public int GetTimesToShowStorePanel() 
	{ 
		return timesToShowStorePanel; 
	}
	
	public void ForceChangeLanguage(string strLang)
	{
		CurrentLanguage = strLang;
		Debug.Log("ForceChangeLanguage strLang " + strLang);
		// Unlike ChangeLanguage, this ignores ForcedLang. An unknown language throws
		// KeyNotFoundException from the indexer.
		localeHash = stringsHash[CurrentLanguage];
	}
	
	public void ChangeLanguage(string strLang)
	{
		CurrentLanguage = strLang;		
		
		// ForcedLang takes priority over the requested language, but CurrentLanguage is still
		// assigned the request first.
		if (ForcedLang != null)
		{
			CurrentLanguage = ForcedLang;
		}
		localeHash = stringsHash[CurrentLanguage];
	}

	#region CHARTBOOST
	
	/// <summary>
	/// firstDay is the first launch date, persisted under "fd". chartboostDay and chartboostCounter
	/// track today's shown interstitials and are persisted under "cbd" and "cbc".
	/// </summary>
	protected DateTime firstDay;
	protected bool enableChartboost;
	protected int chartboostLimitPerDay;
	protected int chartboostDisableDays;	
	protected DateTime chartboostDay;
	protected int chartboostCounter;
		
	public bool EnableChartboost()
	{
		// disable also first day
		if (enableChartboost && Mathf.FloorToInt((float)(chartboostDay - firstDay).TotalDays) > chartboostDisableDays)
			return chartboostCounter < chartboostLimitPerDay;
		return false;
	}
	
	public void ShowChartboostInterstitial()
	{
	    // The count goes up before the interstitial is requested, so each call uses up quota
	    // whatever the outcome.
	    chartboostCounter ++;
	    ChartboostBinding.ShowInterstitial();
	}

	#endregion
	
	/// <summary>
	/// Looks up any loaded locale rather than the current one; a missing locale or key gives an
	/// empty string.
	/// </summary>
	public string GetLocaleStringWithLocale(string locale, string str)
	{
		Dictionary<string,string> locales; 
		string value;
		if (stringsHash.TryGetValue(locale, out locales))
		{
			if (locales.TryGetValue(str, out value))
				return value;
		}
		return string.Empty;
	}
	
	
	// Return localized string for current locale
	public string GetLocaleString(string str)
	{
		string value;
		// Works only after localeHash is set by a localization parse or a language change.
		if (localeHash.TryGetValue(str, out value))
			return value;
		return string.Empty;
	}
	
	
	public Boost GetBoost(StrawberryBonus.Type type)
	{
		Boost value;
		if (boosts.TryGetValue(type, out value))
			return value;
		
		Debug.LogError("Boost \"" + type + "\" not found in configuration!");
		// A missing boost gives a default struct whose name, desc and arrays are null.
		return new StrawberryDataLoader.Boost();
	}
	
	/// <summary>
	/// On success both ref arguments are overwritten; on failure they keep their previous values.
	/// </summary>
	public bool GetRecipe(string id, ref Recipe recipe, ref int recipeIndex)
	{
		int index;
		if (recipesIndices.TryGetValue(id, out index))
		{
			recipe = sortedRecipes[index];
			recipeIndex = index;
			return true;
		}
		
		Debug.LogError("Recipe \"" + id + "\" not found in configuration!");
		return false;
	}
	
	public Recipe[] GetSortedRecipes()
	{
		return sortedRecipes;
	}
	
	public IShopItem GetItemFromId(string id)
	{
		IShopItem value;
		if (items.TryGetValue(id, out value))
			return value;
		return null;
	}
	
	public Dress GetDressFromId(string id)
	{
		IShopItem shopItem;
		if (items.TryGetValue(id, out shopItem) && shopItem.type == ItemType.Dress)
			return (Dress)shopItem;
		return null;
	}
	
	/// <summary>
	/// Every item is checked, so when several match, the last one enumerated is returned.
	/// </summary>
	public IShopItem GetItemFromFruitype(FruitType type, ItemType itemType) 
	{
		IShopItem res = null;
		foreach (IShopItem item in items.Values) 
		{
            if (itemType == item.type && type == item.fruitType) 
			{
                res = item;
            }
        }
		return res;
	}
	
	/// <summary>
	/// Eligible items have the given type, an unlocked fruit, are neither locked nor owned, and fit
	/// the budget. With coinsExtra 0 the price must be within the player's coins; otherwise it must
	/// exceed them by at most coinsExtra. The most expensive eligible item wins, so with 100 coins
	/// and coinsExtra 50, items priced 101–150 qualify.
	/// </summary>
	public IShopItem GetRandomBuyableItem(ItemType itemType, int coinsExtra)
	{
		int playerCoins = StrawberryPersistentData.Instance.GetTotalCoins();
		StrawberryShopItemsManager sm = StrawberryShopItemsManager.Instance;
		IShopItem ret = null;
		foreach (IShopItem item in items.Values)
		{
			if (itemType == item.type && sm.IsFruitUnlocked(item.fruitType) && !item.locked && !item.owned)
			{
				if ((coinsExtra == 0 && item.price <= playerCoins) || 
					(item.price > playerCoins && item.price <= playerCoins + coinsExtra))
				{
					if (ret == null || ret.price < item.price)
						ret = item;
				}
			}
		}
		return ret;
	}
	public IShopItem GetRandomBuyableItem(ItemType itemType)
	{
		return GetRandomBuyableItem(itemType, 0);
	}
	/// <summary>
	/// A null list is created and an existing one is cleared and reused. The result is sorted by
	/// ascending price.
	/// </summary>
	public void FillDressesList(FruitType fruitType, ref List<Dress> list)
	{
		if (list == null)
			list = new List<Dress>();
		
		list.Clear();
		
        foreach (IShopItem item in items.Values)
		{
			if (item.type == ItemType.Dress && fruitType == item.fruitType)
				list.Add((Dress)item);
		}
		
		list.Sort((Dress d0, Dress d1) => { return d0.price.CompareTo(d1.price); });
	}
	
	public void GetEquippedDresses(ref Dress[] selectedDresses)
	{
		// A null array is allocated with one slot per FruitType name; a passed-in array is reused
		// and its first fruitsCount slots are cleared.
		int fruitsCount = Enum.GetNames(typeof(FruitType)).Length;
		if (selectedDresses == null)
			selectedDresses = new Dress[fruitsCount];
		
		for (int i = 0; i < fruitsCount; ++i)
			selectedDresses[i] = null;
		
        foreach (IShopItem item in items.Values)
		{
			if (item.type == ItemType.Dress && item.equipped)
			{
				int index = ShopUtils.GetIndexFromFruitType(item.fruitType);
				// Each fruit may have at most one equipped dress; a second one fails the assert.
				DALTETEC.Core.Asserts.Assert(null == selectedDresses[index]);
				selectedDresses[index] = (Dress)item;
			}
		}
	}
	
	public void FillPuppiesList(ref List<PuppySkin> list)
	{
		if (list == null)
			list = new List<PuppySkin>();
		
		list.Clear();
		
        foreach (IShopItem item in items.Values)
		{
			if (item.type == ItemType.PuppySkin)
				list.Add((PuppySkin)item);
		}
		
		// Sorted with the item type's default comparison.
		list.Sort();
	}
	
	public void FillUnlockedItemsList(ItemType type, ref List<IShopItem> list)
	{
		if (list == null)
			list = new List<IShopItem>();
		
		list.Clear();
		
        foreach (IShopItem item in items.Values)
		{
			// Selects items flagged isNew, not items that are merely unlocked.
			if (type == item.type && item.isNew)
				list.Add(item);
		}
		
		list.Sort();
	}
	
	public void FillBoxesList(ref List<FruitBox> list)
	{
		if (list == null)
			list = new List<FruitBox>();
		
		list.Clear();
		
		foreach (IShopItem item in items.Values)
		{
			if (item.type == ItemType.FruitBox)
				list.Add((FruitBox)item);
		}
		
		list.Sort();
	}
	
	public void FillUnlockedFruitsDict(ref Dictionary<FruitType, UnlockFruit> dict)
	{
		if (dict == null)
			dict = new Dictionary<FruitType, UnlockFruit>();
		
		dict.Clear();
		
        foreach (IShopItem item in items.Values)
		{
			if (item.type == ItemType.UnlockFruit)
				dict.Add(item.fruitType, (UnlockFruit)item);
		}
	}
	
	/// <summary>
	/// Counts the distinct fruit types that have at least one dress.
	/// </summary>
	public int GetCharactersNumber()
	{
		Dictionary<FruitType,int> fdict = new Dictionary<FruitType, int>();
		foreach (IShopItem item in items.Values)
		{
			if (item.type == ItemType.Dress && !fdict.ContainsKey(item.fruitType))
				fdict.Add(item.fruitType, 0);
		}
		return fdict.Count;
	}
	
	public Pack GetPack(string id)
	{
		Pack pack; 
		if (packs.TryGetValue(id, out pack))
			return pack;
		return null;
	}
	
	public void GivePacks()
	{
		// For consumable packs, GiveToPlayer will be called when user buys pack in store.
		// Mark non-consumable packs as owned on play.
		foreach (Pack value in packs.Values)
		{
			// Consumable packs are skipped; of the rest, only owned ones are handed to the player
			// again.
			if (value.consumable)
				continue;
			
			if (value.owned)
			{
				value.GiveToPlayer();
			}
		}
	}
	void Awake()
	{
		// The flags are reset before the first parse, because ParseConfigXML asserts that nothing
		// is loaded or parsing.
		dataLoaded = false;
		downloadingZip = false;
		stopDownloading = false;
		
		base.Awake();
		
		// loads all metadata and generate strings
		ParseConfigXML(configurationWeb.text, false);
		ParseLocalizationXML(localizationWeb.text, false);

		DontDestroyOnLoad(gameObject);
		
		// load data for "Enable Chartboost"
		firstDay = EncryptedPlayerPrefs.GetUtcDate("fd");
		// A zero tick count means no first day was stored, so the current date is saved as the
		// first day.
		if (firstDay.Ticks == 0)
		{
			firstDay = DateTime.UtcNow;
			EncryptedPlayerPrefs.SetUtcDate("fd", firstDay);
			EncryptedPlayerPrefs.Save();
		}
		
		chartboostDay = EncryptedPlayerPrefs.GetUtcDate("cbd");
		chartboostCounter = EncryptedPlayerPrefs.GetInt("cbc", 0);
		DateTime now = DateTime.UtcNow;
		// if its new day, then reset counter
		if (now.DayOfYear > chartboostDay.DayOfYear || now.Year > chartboostDay.Year)
		{
			chartboostDay = now;
			chartboostCounter = 0;
		}
		
		// The download starts last, after the builtin data is loaded, so a failed download still
		// leaves usable data.
		StartCoroutine(DownloadZip());
	}

	void Start()
	{
		/////////////////////////////////////////////////////////////////////////////////////
		// ach: first cupcake
		StrawberryAchievements ach = StrawberryAchievements.Instance;
		
		// Each achievement follows the sequence Begin, one or more condition groups with
		// conditions, End.
		ach.BeginAchievement("achievement_first_cupcake");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.Bake, (int)StrawberryRecipesManager.CookbookTypes.Cupcakes, 1);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: 500 coins
		ach.BeginAchievement("achievement_coins");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.GatherCurrency, 0, 500);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: Take 5 photos
		ach.BeginAchievement("achievement_photos");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum, 5);
		ach.AddCondition(StrawberryAchievements.Event.TakePhoto, 0);
		ach.AddCondition(StrawberryAchievements.Event.TakePhoto, 1);
		ach.AddCondition(StrawberryAchievements.Event.TakePhoto, 2);
		ach.AddCondition(StrawberryAchievements.Event.TakePhoto, 3);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: Plenty Of Buterflies
		ach.BeginAchievement("achievement_butterfly");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.TakeBoost, (int)StrawberryBonus.Type.Forward, 5);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: Rainbow!
		ach.BeginAchievement("achievement_rainbow");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.TakeBoost, (int)StrawberryBonus.Type.Color, 10);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: Buy first outfit
		ach.BeginAchievement("achievement_buy_first_outfit");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.OrOrMax, 2);
		foreach (var v in Enum.GetValues(typeof(FruitType)))
		{
			ach.AddCondition(StrawberryAchievements.Event.BuyOutfit, (int)v);
		}
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: jump 20 mushrooms/clouds
		ach.BeginAchievement("achievement_mushrooms_jump");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum, 20);
		ach.AddCondition(StrawberryAchievements.Event.JumpOnObstacle, (int)FlyObjectType.Umbrella);
		ach.AddCondition(StrawberryAchievements.Event.JumpOnObstacle, (int)FlyObjectType.Cloud);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: maxout Any boost
		ach.BeginAchievement("achievement_maxout_any_boost");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.OrOrMax, 1);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.Forward);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.Color);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.Shield);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.CoinPower);
		ach.EndConditionGroup();
		ach.EndAchievement();

		// ach: buy first puppy
		ach.BeginAchievement("achievement_buy_first_puppy");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.OrOrMax, 1);
		foreach (var v in Enum.GetValues(typeof(FruitType)))
		{
			ach.AddCondition(StrawberryAchievements.Event.BuyPuppy, (int)v);
		}
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: first cake
		ach.BeginAchievement("achievement_first_cake");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.Bake, (int)StrawberryRecipesManager.CookbookTypes.Cakes, 1);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: buy_all_outfits_one_char
		ach.BeginAchievement("achievement_buy_all_outfits_one_char");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.OrOrMax);
		foreach (var v in Enum.GetValues(typeof(FruitType)))
		{
			ach.AddCondition(StrawberryAchievements.Event.BuyOutfit, (int)v, 10);
		}
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: first Icecream
		ach.BeginAchievement("achievement_first_icecream");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.Bake, (int)StrawberryRecipesManager.CookbookTypes.Icecreams, 1);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: first supercake
		ach.BeginAchievement("achievement_first_supercake");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.Bake, (int)StrawberryRecipesManager.CookbookTypes.GiantCakes, 1);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: maxout_four_boosts
		ach.BeginAchievement("achievement_maxout_four_boosts");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.Forward, 1);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.Color, 1);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.Shield, 1);
		ach.AddCondition(StrawberryAchievements.Event.MaxOutBoost, (int)StrawberryBonus.Type.CoinPower, 1);
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		// ach: Buy 4 puppies and 4 characters
		ach.BeginAchievement("achievement_buy_four_chars_and_puppies");
		ach.BeginConditionGroup(StrawberryAchievements.ConditionGroupType.AndOrSum, 4);
		foreach (var v in Enum.GetValues(typeof(FruitType)))
		{
			ach.AddCondition(StrawberryAchievements.Event.BuyPuppy, (int)v);
		}
		ach.EndConditionGroup();
		ach.EndAchievement();
		
		
		// Progress is loaded only after every achievement is defined, so saved progress has
		// definitions to attach to.
		ach.LoadProgress();
	}
	
	void OnApplicationPause(bool paused) 
	{ 
		// Item state is saved only when data is loaded, so a half-built items table is never
		// written.
		if (paused && dataLoaded)
		{
			foreach (IShopItem item in items.Values)
			{
				item.SaveData();
			}
		}
		
		// data for Chartboost
		if (paused)
		{
			// The quota state, achievement progress and item data are written first; a single Save
			// then commits them.
			EncryptedPlayerPrefs.SetUtcDate("cbd", chartboostDay);
			EncryptedPlayerPrefs.SetInt("cbc", chartboostCounter);
			
			// save achievements
			StrawberryAchievements.Instance.SaveProgress();
			
			EncryptedPlayerPrefs.Save();
		}
		else
		{
			// On resume the same new-day rule as in Awake resets the daily quota.
			DateTime now = DateTime.UtcNow;
			if (now.DayOfYear > chartboostDay.DayOfYear || now.Year > chartboostDay.Year)
			{
				chartboostDay = now;
				chartboostCounter = 0;
			}
		}
	}
}
