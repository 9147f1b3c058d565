using System.Linq;
using TorroVex.Shop;
using UnityEngine;
using Xunit;

public class ShopTests : World
{
	StrawberryDataLoader loader;
	StrawberryPersistentData wallet;
	StrawberryShopItemsManager shop;

	// The scene's data part after its first frame, when the shop manager has given the owned packs.
	void Play()
	{
		loader = Loader();
		wallet = StrawberryPersistentData.Instance;
		shop = StrawberryShopItemsManager.Instance;
	}

	T Item<T>(string id) where T : class
	{
		return loader.GetItemFromId(id) as T;
	}

	// What the shop UI does: pays from the wallet.
	void Buy(IShopItem item)
	{
		int coins = wallet.GetTotalCoins();
		item.Buy(ref coins);
		wallet.SetTotalCoins(coins);
	}

	static StrawberryShopItem ShopItem(string id, ItemType type)
	{
		StrawberryShopItem item = new GameObject(id).AddComponent<StrawberryShopItem>();
		item.id = id;
		item.type = type;
		return item;
	}

	[Fact]
	public void TheFirstRunWearsTheFreeDressAndABoughtDressReplacesIt()
	{
		Play();
		Dress basic = Item<Dress>("dress_strawberry_basic"), chef = Item<Dress>("dress_strawberry_chef");
		Assert.True(shop.IsFruitUnlocked(FruitType.Strawberry));
		Assert.False(shop.IsFruitUnlocked(FruitType.Blueberry));
		Assert.Same(basic, shop.GetSelectedDress());
		Assert.True(basic.owned);

		wallet.SetTotalCoins(600);
		Buy(chef);
		Assert.Equal(100, wallet.GetTotalCoins());
		Assert.True(chef.owned && chef.equipped);
		Assert.False(basic.equipped);
		Assert.Same(chef, shop.GetSelectedDress());
		// The BuyOutfit count for Strawberry (its prefs key is the event and fruit as four chars): the free dress, then this one.
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt("\0\u0004\0\0"));
	}

	[Fact]
	public void UnlockingAFruitGivesItsFreeDressAndFirstFruits()
	{
		Play();
		wallet.SetTotalCoins(1000);
		Buy(Item<UnlockFruit>("unlock_blueberry"));
		Dress dress = Item<Dress>("dress_blueberry_basic");
		Assert.Equal(0, wallet.GetTotalCoins());
		Assert.True(shop.IsFruitUnlocked(FruitType.Blueberry));
		Assert.True(dress.owned && dress.equipped);
		Assert.True(Item<Dress>("dress_strawberry_basic").equipped);
		Assert.Equal(FruitType.Blueberry, shop.GetSelectedCharacterFruit());
		Assert.Equal(10, wallet.GetFruitQuantity(FruitType.Blueberry));
		Assert.Equal((int)FruitType.Blueberry, EncryptedPlayerPrefs.GetInt("fju"));
		Assert.Equal(0b11, EncryptedPlayerPrefs.GetInt("ndf"));
	}

	[Fact]
	public void APackGivesItsItemsAndCurrenciesOnce()
	{
		Play();
		wallet.SetFruitQuantity(FruitType.Strawberry, 5);
		loader.GetPack("bundle_small").GiveToPlayer();
		Assert.Equal(1000, wallet.GetTotalCoins());
		Assert.Equal(25, wallet.GetFruitQuantity(FruitType.Strawberry));
		Pack cherry = loader.GetPack("cherry_pack");
		cherry.owned = true;
		loader.GivePacks();
		Assert.True(shop.IsFruitUnlocked(FruitType.Cherry));
		Assert.Equal(10, wallet.GetFruitQuantity(FruitType.Cherry));
		Dress[] equipped = null;
		loader.GetEquippedDresses(ref equipped);
		Assert.Equal(new[] { "dress_strawberry_basic", null, "dress_cherry_basic", null }, equipped.Select(d => d?.id).ToArray());

		// The next start gives the owned packs again: their fruits are not bought again, consumable packs not given.
		wallet.SetFruitQuantity(FruitType.Cherry, 3);
		loader.GivePacks();
		Assert.Equal(3, wallet.GetFruitQuantity(FruitType.Cherry));
		Assert.Equal(25, wallet.GetFruitQuantity(FruitType.Strawberry));
		Assert.Equal(1000, wallet.GetTotalCoins());
	}

	void Restart()
	{
		EngineHost.Reset();
		Play();
	}

	[Fact]
	public void ItemStateAndWalletSurviveARestart()
	{
		Play();
		wallet.SetFruitQuantity(FruitType.Strawberry, 7);
		wallet.SetTotalCoins(1400);
		Buy(Item<UnlockFruit>("unlock_blueberry"));
		// Without the save on pause: the unlock and the outfit were saved at once, so the starter pack is not given again.
		Restart();
		Assert.True(shop.IsFruitUnlocked(FruitType.Blueberry));
		Assert.Equal("dress_blueberry_basic", shop.GetSelectedDress().id);
		Assert.Equal(7, wallet.GetFruitQuantity(FruitType.Strawberry));
		Assert.Equal(10, wallet.GetFruitQuantity(FruitType.Blueberry));
		Assert.Equal(400, wallet.GetTotalCoins());

		PuppySkin puppy = Item<PuppySkin>("puppy_blueberry");
		puppy.Unlock();
		Buy(puppy);
		EngineHost.ApplicationPause(true);
		Restart();
		puppy = Item<PuppySkin>("puppy_blueberry");
		Assert.True(puppy.owned && puppy.equipped && !puppy.locked);
		Assert.Same(puppy, shop.GetSelectedPuppySkin());
		Assert.Equal(0, wallet.GetTotalCoins());
	}

	[Fact]
	public void TheRandomBuyableItemIsTheDearestAffordableOneOfAnUnlockedFruit()
	{
		Play();
		// Blueberry's free dress is not offered: Blueberry is locked.
		wallet.SetTotalCoins(100);
		Assert.Null(loader.GetRandomBuyableItem(ItemType.Dress));
		Assert.Equal("dress_strawberry_chef", loader.GetRandomBuyableItem(ItemType.Dress, 400).id);
		wallet.SetTotalCoins(500);
		Assert.Equal("dress_strawberry_chef", loader.GetRandomBuyableItem(ItemType.Dress).id);
	}

	[Fact]
	public void TheRunnerWearsTheSelectedDressAndPuppySkin()
	{
		Play();
		ShopItem("dress_strawberry_basic", ItemType.Dress).gameObject.AddComponent<StrawberryDress>();
		ShopItem("puppy_strawberry", ItemType.PuppySkin);
		GameObject runner = new GameObject("Player");
		runner.SetActive(false);
		StrawberryPlayer player = runner.AddComponent<StrawberryPlayer>();
		player.puppy = new GameObject("Puppy").AddComponent<StrawberryPuppy>();
		runner.SetActive(true);
		Frames(2);
		// The shop's dress is copied onto the runner; the puppy hides, its skin not bought.
		StrawberryDress worn = runner.GetComponentInChildren<StrawberryDress>();
		Assert.Equal("dress_strawberry_basic", worn.GetComponent<StrawberryShopItem>().id);
		Assert.Equal("dress_strawberry_basic(Clone)", worn.name);
		Assert.False(player.puppy.gameObject.activeSelf);

		// After shopping: the dress the shop does not show is loaded as its level, the puppy wears its skin.
		wallet.SetTotalCoins(800);
		Buy(Item<Dress>("dress_strawberry_chef"));
		Item<PuppySkin>("puppy_strawberry").Unlock();
		Buy(Item<PuppySkin>("puppy_strawberry"));
		player.ResetGraphics();
		Frames(2);
		StrawberryDress[] dresses = runner.GetComponentsInChildren<StrawberryDress>();
		Assert.Equal("dress_strawberry_chef", Assert.Single(dresses).GetComponent<StrawberryShopItem>().id);
		Assert.Equal(Vector3.zero, dresses[0].transform.localPosition);
		Assert.True(player.puppy.gameObject.activeSelf);
		Assert.Equal("puppy_strawberry", player.puppy.GetComponentInChildren<StrawberryShopItem>().id);
	}

	[Fact]
	public void AnItemShownInTheShopOrItsScrollerGetsItsTransformAndMaterialsBack()
	{
		Play();
		Camera camera = new GameObject("UICamera").AddComponent<Camera>();
		GameObject ui = new GameObject("UI");
		ui.SetActive(false);
		ui.AddComponent<UIManager>().UICamera = camera;
		StrawberryShopItem item = ShopItem("dress_strawberry_chef", ItemType.Dress);
		Material material = new Material();
		material.mainTexture = new Texture();
		material.SetColor("_RimColor", Color.red);
		item.gameObject.AddComponent<Renderer>().sharedMaterial = material;
		item.transform.localPosition = new Vector3(1f, 2f, 3f);
		item.transform.localScale = new Vector3(2f, 2f, 2f);
		StrawberryShopItemsManager.ShopDataPerItemType data = shop.GetShopDataByItemType(ItemType.Dress);

		item.PlaceInShop();
		Assert.Equal(camera.ViewportToWorldPoint(data.shopViewportPosition), item.transform.position);
		Assert.Equal(new Vector3(2f, 2f, 2f) * data.shopScaleFactor, item.transform.localScale);
		Assert.Equal(Color.black, material.GetColor("_RimColor"));
		Assert.Equal(-1f, material.mainTexture.mipMapBias);
		item.RemoveFromShop();
		Assert.Equal(new Vector3(1f, 2f, 3f), item.transform.localPosition);
		Assert.Equal(new Vector3(2f, 2f, 2f), item.transform.localScale);
		Assert.Equal(Color.red, material.GetColor("_RimColor"));
		Assert.Equal(0f, material.mainTexture.mipMapBias);
		Assert.False(loader.GetItemFromId("dress_strawberry_chef").isNew);

		// At the scroller's centre the item grows by the extra scaling; detached, its scale is back.
		UIScroller scroller = new GameObject("Scroller").AddComponent<UIScroller>();
		item.AttachToScroller(scroller, 0);
		Assert.Equal(new[] { item.transform }, scroller.elements);
		Frames(1);
		Assert.True(new Vector3(2f, 2f, 2f) * data.scrollerScaleFactor * (1f + data.extraScalingInScroller) == item.transform.localScale);
		item.DetachFromScroller();
		Assert.Equal(new Vector3(2f, 2f, 2f), item.transform.localScale);

		// Items other than dresses are also scaled for the aspect ratio: a camera wider than the 4:3 reference.
		camera.pixelRect = new Rect(0f, 0f, 1280f, 540f);
		StrawberryShopItem puppy = ShopItem("puppy_strawberry", ItemType.PuppySkin);
		puppy.PlaceInShop();
		Assert.True(Vector3.one * shop.GetShopDataByItemType(ItemType.PuppySkin).shopScaleFactor * (1280f / 540f) / (4f / 3f) == puppy.transform.localScale);
	}
}
