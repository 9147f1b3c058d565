/*
 * Holds the shared state and rules of a shop item. ReadFromXml sets the id, fruit, currency and
 * price and clears the flags. LoadData and SaveData store locked, owned and equipped as one
 * bit-flag int, plus an isNew int, in EncryptedPlayerPrefs. Unlock, Buy, Equip and Unequip change
 * those flags under assertions. The item type decides through ShopUtils whether an item is
 * consumable, equippable or locked at start, and sorting follows ShopUtils.fruitsOrder, which must
 * be loaded first.
 */
using DALTETEC;
using DALTETEC.Core;
using DALTETEC.XML;
using System;

namespace TorroVex
{
	namespace Shop
	{
		public class ShopItemBase : IShopItem, IComparable
		{
			public ShopItemBase()
			{
			}
			public string id { get; internal set; }
			public ItemType type { get; internal set; }
			public FruitType fruitType { get; internal set; }
			public CurrencyType currencyType { get; internal set; }
			public int price { get; internal set; }
			public bool owned { get; internal set; }
			public bool consumable { get { return ShopUtils.IsItemConsumable(type); } }
			public bool equipped { get; internal set; }
			public bool equippable { get { return ShopUtils.IsItemEquippable(type); } }
			public bool locked { get; internal set; }
			public bool isNew { get; internal set; }

			
			#region Comparison
			
			/// <summary>
			/// The other object must be a ShopItemBase or the cast throws; a fruit missing from the
			/// order gets index -1 and sorts first.
			/// </summary>
			public int CompareTo(object other)
			{
				Asserts.Assert(null != ShopUtils.fruitsOrder);

				int thisIndex = Array.IndexOf(ShopUtils.fruitsOrder, this.fruitType);
				int otherIndex = Array.IndexOf(ShopUtils.fruitsOrder, ((ShopItemBase)other).fruitType);

				return thisIndex.CompareTo(otherIndex);
			}

			/// <summary>
			///	Compares the fruit types based on the shop order.
			/// </summary>
			/// <param name="t0">Fruit type t0.</param>
			/// <param name="t1">Fruit type t1.</param>
			static public int CompareFruitTypes(FruitType t0, FruitType t1)
			{
				Asserts.Assert(null != ShopUtils.fruitsOrder);

				int t0Index = Array.IndexOf(ShopUtils.fruitsOrder, t0);
				int t1Index = Array.IndexOf(ShopUtils.fruitsOrder, t1);

				return t0Index.CompareTo(t1Index);
			}
			
			#endregion // Comparison			
			
			#region Data
			virtual public void LoadData()
			{
				// With no stored value, puppy skins and fruit boxes start locked and everything
				// else starts with no flags set.
				ItemState state = (ItemState)EncryptedPlayerPrefs.GetInt(id + "_state", ShopUtils.IsItemLockedAtStart(type) ? (int)ItemState.Locked : 0);

				// Each flag is tested on its own, so a stored value combining Owned and Equipped
				// gives owned and equipped true and locked false.
				locked = (ItemState.Locked == (state & ItemState.Locked));
				owned = (ItemState.Owned == (state & ItemState.Owned));
				equipped = (ItemState.Equipped == (state & ItemState.Equipped));
				// Items locked at start default to not new, and all others default to new.
				isNew = (EncryptedPlayerPrefs.GetInt(id + "_isNew", ShopUtils.IsItemLockedAtStart(type) ? 0 : 1) == 1);
			}

			virtual public void SaveData()
			{
				// Builds the same bit layout that LoadData reads back.
				ItemState state = 0;

				if (locked)
					state |= ItemState.Locked;
				if (owned)
					state |= ItemState.Owned;
				if (equipped)
					state |= ItemState.Equipped;

				EncryptedPlayerPrefs.SetInt(id + "_state", (int)state);
				EncryptedPlayerPrefs.SetInt(id + "_isNew", isNew ? 1 : 0);
			}
			#endregion // Data

			#region Public Methods

			virtual public void Unlock()
			{
				Asserts.Assert(locked);

				locked = false;
				// A freshly unlocked item is flagged new so that the shop can highlight it.
				isNew = true;
			}

			///	<summary>
			///	Exectutes a 'buy' operation for this item.
			/// </summary>
			/// <param name="currency">Reference to the player's currency.</param>
			virtual public void Buy(ref int currency)
			{
				Asserts.Assert(!locked);
				Asserts.Assert(!owned);

				// Subtracts the price from the caller's balance in place; Pack passes int.MaxValue
				// so the item comes free.
				currency -= price;

				// Consumables such as fruit boxes never become owned, so the not-owned assertion
				// allows buying them again.
				if (!consumable)
					owned = true;
			}

			///	<summary>
			///	Equips this item, setting the 'equipped' property to true.
			/// </summary>
			virtual public void Equip()
			{
				Asserts.Assert(equippable);
				Asserts.Assert((owned || consumable));
				Asserts.Assert(!equipped);

				equipped = true;
			}

			///	<summary>
			///	Unequips this item, setting the 'equipped' property to false.
			/// </summary>
			virtual public void Unequip()
			{
				Asserts.Assert(equippable);
				Asserts.Assert((owned || consumable));
				Asserts.Assert(equipped);

				equipped = false;
			}
			
			virtual public void OnRemovedFromShop()
			{
				// Called from StrawberryShopItem.RemoveFromShop, so an item stops being new once
				// its display is taken down.
				isNew = false;
			}

			#endregion // Public Methods

			#region Internal Methods

			virtual internal void ReadFromXml(XMLNode xmlNode)
			{
				id = xmlNode.GetAttributeAsString("id");
				fruitType = ShopUtils.ParseFruitType(xmlNode.GetAttributeAsString("fruitType", string.Empty));
				currencyType = ShopUtils.ParseCurrencyType(xmlNode.GetAttributeAsString("currencyType", string.Empty));
				price = xmlNode.GetAttributeAsInt("price");
				Asserts.Assert(price >= 0);

				// Clears the flags but leaves isNew unchanged.
				owned = false;
				equipped = false;
				locked = false;
			}

			#endregion // Internal Methods			
						
		}
	}
}
