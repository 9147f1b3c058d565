using System;
using TorroVex.Shop;
using UnityEngine;

/// <summary>The shop's scene items and the player's current selection.</summary>
public class StrawberryShopItemsManager : Manager<StrawberryShopItemsManager>
{
	/// <summary>How items of one type are placed in the shop view and in the scroller.</summary>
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

	public ShopDataPerItemType GetShopDataByItemType(ItemType type)
	{
		return null;
	}

	public void AddShopItem(StrawberryShopItem item)
	{
	}

	public void RemoveShopItem(StrawberryShopItem item)
	{
	}

	public bool TryGetShopItem(string id, out StrawberryShopItem item)
	{
		item = null;
		return false;
	}

	public FruitType GetSelectedCharacterFruit()
	{
		return FruitType.Strawberry;
	}

	public Dress GetSelectedDress()
	{
		return null;
	}

	public PuppySkin GetSelectedPuppySkin()
	{
		return null;
	}

	public bool IsFruitUnlocked(FruitType type)
	{
		return false;
	}

	public void OnDressEquipped(Dress dress)
	{
	}

	public void OnUnlockFruit(FruitType type)
	{
	}
}
