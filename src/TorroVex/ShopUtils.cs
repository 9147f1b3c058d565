/*
 * Turns text from shop data into enum values and holds the rules for each item type. The static
 * constructor builds lowercase name tables for FruitType, CurrencyType and StrawberryBonus.Type,
 * and each Parse method looks a lowercased string up in its table. LoadFruitsOrder builds the
 * fruit display order that the index helpers and the ShopItemBase comparisons read.
 */
using DALTETEC;
using DALTETEC.Core;
using DALTETEC.XML;
using System;

namespace TorroVex
{
	namespace Shop
	{
		static public class ShopUtils
		{
			static internal string[] fruitNames;
			static internal string[] currencyNames;
			static internal string[] bonusNames;
			/// <summary>
			/// Null until LoadFruitsOrder runs; the helpers below and the ShopItemBase comparisons
			/// assert or rely on it.
			/// </summary>
			static internal FruitType[] fruitsOrder;
			
			#region Internal Members
			
			static ShopUtils()
			{
				// Each table keeps the declaration order of its enum, so a name's position maps
				// straight back to a member.
				ShopUtils.fruitNames = Enum.GetNames(typeof(FruitType));
				ShopUtils.currencyNames = Enum.GetNames(typeof(CurrencyType));
				ShopUtils.bonusNames = Enum.GetNames(typeof(StrawberryBonus.Type));

				int i = 0, length = fruitNames.Length;
				for (; i < length; ++i)
				{
					fruitNames[i] = fruitNames[i].ToLower();
				}

				i = 0;
				length = currencyNames.Length;
				for (; i < length; ++i)
				{
					currencyNames[i] = currencyNames[i].ToLower();
				}

				i = 0;
				length = bonusNames.Length;
				for (; i < length; ++i)
				{
					bonusNames[i] = bonusNames[i].ToLower();
				}
			}

			static internal FruitType ParseFruitType(string strFruitType)
			{
				// A string such as "Strawberry" is lowercased before lookup, so matching ignores
				// case; the index is cast to the enum, which relies on members holding their
				// declaration positions as values.
				int fruitTypeIdx = Array.IndexOf(fruitNames, strFruitType.ToLower());
				Asserts.Assert(fruitTypeIdx > -1);

				return (FruitType)fruitTypeIdx;
			}

			static internal CurrencyType ParseCurrencyType(string strCurrencyType)
			{
				int currencyTypeIdx = Array.IndexOf(currencyNames, strCurrencyType.ToLower());
				Asserts.Assert(currencyTypeIdx > -1);

				return (CurrencyType)currencyTypeIdx;	
			}

			static internal StrawberryBonus.Type ParseBonusType(string strBonusType)
			{
				int bonusTypeIdx = Array.IndexOf(bonusNames, strBonusType.ToLower());
				Asserts.Assert(bonusTypeIdx > -1);

				return (StrawberryBonus.Type)bonusTypeIdx;	
			}

			/// <summary>
			/// Only fruit boxes are consumable, so they never become owned.
			/// </summary>
			static internal bool IsItemConsumable(ItemType type)
			{
				return (ItemType.FruitBox == type);
			}

			static internal bool IsItemEquippable(ItemType type)
			{
				return (
					(ItemType.Dress == type) || (ItemType.PuppySkin == type)
					);
			}
			
			/// <summary>
			/// Puppy skins and fruit boxes start locked and, by default, not new.
			/// </summary>
			static internal bool IsItemLockedAtStart(ItemType type)
			{
				return ((type == ItemType.PuppySkin) || (ItemType.FruitBox == type));
			}
			
			#endregion // Internal Members
			
			static public void LoadFruitsOrder(string order)
			{
				// Entries are trimmed and lowercased, so " Strawberry" matches; the array has one
				// slot per comma-separated entry.
				string[] fruits = order.Split(',');
				fruitsOrder = new FruitType[fruits.Length];
				int fruitCount = 0;
				foreach (string fruit in fruits)
				{
					int fruitIdx = Array.IndexOf(fruitNames, fruit.Trim().ToLower());
					Asserts.Assert(fruitIdx > -1);
					
					fruitsOrder[fruitCount++] = (FruitType)fruitIdx;
				}
			}

			static public bool IsFruitTypeIndexValid(int index)
			{
				return (index >= 0) && (index < fruitsOrder.Length);
			}

			static public FruitType GetFruitTypeByIndex(int index)
			{
				Asserts.Assert(null != fruitsOrder);
				Asserts.Assert( (index >= 0) && (index < fruitsOrder.Length) );
				return fruitsOrder[index];
			}

			static public int GetIndexFromFruitType(FruitType fruitType)
			{
				Asserts.Assert(null != fruitsOrder);
				// Returns -1 for a fruit that is not in the loaded order.
				return Array.IndexOf(fruitsOrder, fruitType);
			}

			static public int GetFruitsCount()
			{
				return fruitsOrder.Length;
			}
		}
	}
}
