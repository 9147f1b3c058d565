using System;
using System.Collections.Generic;
using TorroVex.Shop;
using UnityEngine;

/// <summary>
/// The shop's scene items and the player's current selection.
/// </summary>
public class StrawberryShopItemsManager : Manager<StrawberryShopItemsManager>
{
	/// <summary>
	/// How items of one type are placed in the shop view and in the scroller.
	/// </summary>
	[Serializable]
	public class ShopDataPerItemType
	{
		public float shopScaleFactor;
		public Vector3 shopViewportPosition;
		public Vector3 shopEulerRotation;
		public float scrollerScaleFactor;
		public Vector3 scrollerPositionOffset;
		public Vector3 scrollerEulerRotation;
		public float extraScalingInScroller;
	}

	/// <summary>
	/// One entry per ItemType, indexed by its value.
	/// </summary>
	public ShopDataPerItemType[] shopDataPerItemType;

	private readonly List<StrawberryShopItem> shopItems = new List<StrawberryShopItem>();

	void Start()
	{
		// Owned packs are given on play; the starter pack (given at start) unlocks the free fruit on the first run.
		StrawberryDataLoader.Instance.GivePacks();
	}

	public ShopDataPerItemType GetShopDataByItemType(ItemType type)
	{
		return shopDataPerItemType[(int)type];
	}

	public void AddShopItem(StrawberryShopItem item)
	{
		shopItems.Add(item);
	}

	public void RemoveShopItem(StrawberryShopItem item)
	{
		shopItems.Remove(item);
	}

	/// <summary>
	/// The first registered item of that id (clones register after their original).
	/// </summary>
	public bool TryGetShopItem(string id, out StrawberryShopItem item)
	{
		item = shopItems.Find(i => i.id == id);
		return item != null;
	}

	public FruitType GetSelectedCharacterFruit()
	{
		return (FruitType)EncryptedPlayerPrefs.GetInt("scf", (int)FruitType.Strawberry);
	}

	/// <summary>
	/// The equipped dress of the selected fruit.
	/// </summary>
	public Dress GetSelectedDress()
	{
		Dress[] equipped = null;
		StrawberryDataLoader.Instance.GetEquippedDresses(ref equipped);
		return equipped[ShopUtils.GetIndexFromFruitType(GetSelectedCharacterFruit())];
	}

	/// <summary>
	/// The selected fruit's puppy skin, owned or not.
	/// </summary>
	public PuppySkin GetSelectedPuppySkin()
	{
		return (PuppySkin)StrawberryDataLoader.Instance.GetItemFromFruitype(GetSelectedCharacterFruit(), ItemType.PuppySkin);
	}

	public bool IsFruitUnlocked(FruitType type)
	{
		return ((UnlockFruit)StrawberryDataLoader.Instance.GetItemFromFruitype(type, ItemType.UnlockFruit)).unlocked;
	}

	/// <summary>
	/// The fruit's other dresses come off and the fruit becomes the selected character; both are
	/// saved.
	/// </summary>
	public void OnDressEquipped(Dress dress)
	{
		List<Dress> dresses = null;
		StrawberryDataLoader.Instance.FillDressesList(dress.fruitType, ref dresses);
		foreach (Dress other in dresses)
		{
			if (other != dress && other.equipped)
				other.Unequip();
			other.SaveData();
		}
		EncryptedPlayerPrefs.SetInt("scf", (int)dress.fruitType);
	}

	/// <summary>
	/// Saves the unlock at once: a start without the save on pause would give the fruit again,
	/// resetting its fruits.
	/// </summary>
	public void OnUnlockFruit(FruitType type)
	{
		StrawberryDataLoader.Instance.GetItemFromFruitype(type, ItemType.UnlockFruit).SaveData();
	}
}
