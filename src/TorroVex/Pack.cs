/*
 * Describes a purchasable bundle read from a pack XML node. Create builds a Pack and ReadFromXML
 * fills in its attributes, optional A/B-test prices, the shop items it grants and its currency
 * amounts. Items are looked up by id through StrawberryDataLoader, and unknown ids are dropped.
 * GiveToPlayer buys each unowned item at no cost and adds each currency amount to
 * StrawberryPersistentData, while ownership of non-consumable packs is kept in
 * EncryptedPlayerPrefs.
 */
using DALTETEC;
using DALTETEC.Core;
using DALTETEC.XML;
using TorroVex.ContentAngels;
using System.Collections.Generic;

namespace TorroVex
{
	namespace Shop
	{
		public class Pack
		{
			#region Private Members
			/// <summary>
			/// Scratch lists shared by every Pack; ReadFromXML fills them and clears them at its
			/// end, so one parse must finish before another begins.
			/// </summary>
			static private List<IShopItem> tmpItems = new List<IShopItem>(8);
			static private List<Currency> tmpCurrencies = new List<Currency>(8);
			private string[] abtestPrices;
			#endregion // Private Members
			/// <summary>
			/// Starts true and is only ever set to true.
			/// </summary>
			static public bool hasDonePurchase = true;
			public string id { get; internal set; }
			public bool giveAtStart { get; internal set; }
			public bool consumable { get; internal set; }
			public string price { get; internal set; }
			public bool comingSoon { get; internal set; }
			/// <summary>
			/// Group 0, or a pack without an active test, gets the base price; group 1 gets the
			/// first entry of the prices list.
			/// </summary>
			public string GetABTestPrice(int group)
			{
                if (!abtestActive || group == 0){ return price; }
				{
		            return abtestPrices[group - 1];
				}
			}
			/// <summary>
			/// Asserted only for non-consumable packs; packs given at start always count as owned.
			/// </summary>
			public bool owned
			{ 
				get 
				{ 
					Asserts.Assert(!consumable);

					if (giveAtStart)
						return true;

					// For id starter the key is pack_starter_owned, and only a stored 1 counts as
					// owned.
					return (EncryptedPlayerPrefs.GetInt("pack_" + id + "_owned", 0) == 1);
				}
				set 
				{
					Asserts.Assert(!consumable);
					Asserts.Assert(!giveAtStart);

					// Stores 1 under the same key; the get accessor reads it back.
					EncryptedPlayerPrefs.SetInt("pack_" + id + "_owned", 1);
				}
			}
			public bool abtestActive { get; internal set; }
			internal IShopItem[] items;
			internal Currency[] currencies;

			// constructor
			internal Pack()
			{
			}
			
			internal void ReadFromXML(XMLNode xmlNode)
			{
				Asserts.Assert(xmlNode.tagName.Equals("pack"));

				id = xmlNode.GetAttributeAsString("id");
				giveAtStart = xmlNode.GetAttributeAsBool("giveAtStart");
				consumable = xmlNode.GetAttributeAsBool("consumable");
				// Kept as a string with a default of 0.0 and never parsed here.
				price = xmlNode.GetAttributeAsString("price", "0.0");
				comingSoon = xmlNode.GetAttributeAsBool("comingSoon", false);
                abtestActive = false;
				
				StrawberryDataLoader dataLoader = StrawberryDataLoader.Instance;
				foreach (XMLNode child in xmlNode.children)
				{
                    // Any other child tag leaves abtestActive false, so GetABTestPrice falls back
                    // to the base price.
                    if(child.tagName.Equals("abtest"))
                    {
                        abtestActive = child.GetAttributeAsBool("active", false);
                        if (abtestActive)
                        {
                            // A value of "0.99, 1.99" becomes ["0.99", "1.99"] after trimming, for
                            // groups 1 and 2.
                            abtestPrices = child.GetAttributeAsString("prices", string.Empty).Split(',');
                            for (int i = 0, length = abtestPrices.Length; i < length; i++)
                            {
                                abtestPrices[i] = abtestPrices[i].Trim();
                            }
                        }
                    }
					if (child.tagName.Equals("item"))
					{
						IShopItem item = dataLoader.GetItemFromId(child.GetAttributeAsString("id"));
						if (null != item)
							tmpItems.Add(item);
					}
					else if (child.tagName.Equals("currency"))
					{
						Currency currency = new Currency();
						
						currency.type = ShopUtils.ParseCurrencyType(child.GetAttributeAsString("type", string.Empty));
						// The fruit type is read only for fruit currency; every other currency
						// records Strawberry as a placeholder.
						currency.fruitType = (currency.type == CurrencyType.Fruits ? ShopUtils.ParseFruitType(child.GetAttributeAsString("fruitType", string.Empty)) : FruitType.Strawberry);
						currency.quantity = child.GetAttributeAsInt("quantity");
						Asserts.Assert(currency.quantity > 0);
						
						tmpCurrencies.Add(currency);
					}
				}
				
				// The arrays are copied out before the shared lists are cleared.
				items = tmpItems.ToArray();
				currencies = tmpCurrencies.ToArray();
				
				tmpItems.Clear();
				tmpCurrencies.Clear();
			}

			public void GiveToPlayer()
			{
				Asserts.Assert(consumable || owned);
				if (!hasDonePurchase)
				{
					hasDonePurchase = true;
				}
				// A balance of int.MaxValue lets each item's Buy subtract its price without the
				// player paying anything.
				int unlimitedCurrency = int.MaxValue;
				foreach (IShopItem item in items)
				{
					// Skips owned items, because ShopItemBase.Buy asserts that the item is not
					// owned.
					if (item.owned)
						continue;
					
					item.Buy(ref unlimitedCurrency);
				}
				
				// Returns early so that the persistent data is not fetched when there is nothing
				// to add.
				if (0 == currencies.Length)
					return;
				
				StrawberryPersistentData persistentState = StrawberryPersistentData.Instance;
				foreach (Currency currency in currencies)
				{
					switch (currency.type)
					{
						case CurrencyType.Coins:
							int playerCoins = persistentState.GetTotalCoins();
							// With 250 coins and a currency of 100, the stored total becomes 350.
							playerCoins += currency.quantity;
							persistentState.SetTotalCoins(playerCoins);
							break;
							
						case CurrencyType.Fruits:
							int playerFruitQuantity = persistentState.GetFruitQuantity(currency.fruitType); 
							playerFruitQuantity += currency.quantity;
							persistentState.SetFruitQuantity(currency.fruitType, playerFruitQuantity);
							break;
					}
				}				
			}
						
			static public Pack Create(XMLNode xmlNode)
			{
				Pack pack = new Pack();
				pack.ReadFromXML(xmlNode);
				
				return pack;
			}			
		}
	}
}
