using DALTETEC;
using DALTETEC.Core;
using DALTETEC.XML;
using System;

namespace TorroVex
{
	namespace Shop
	{
		static public class ShopItemsFactory
		{
			static private string[] itemNames;

			/// <summary>
			/// Tag names are matched against the lowercased ItemType names, so the enum order
			/// decides which index maps to which type.
			/// </summary>
			static ShopItemsFactory()
			{
				itemNames = Enum.GetNames(typeof(ItemType));
				for (int i = 0, length = itemNames.Length; i < length; ++i)
					itemNames[i] = itemNames[i].ToLower();
			}
			
			internal static ShopItemBase InternalCreate(XMLNode xmlNode)
			{
				// Get the actual item.
				int itemIndex = Array.IndexOf(itemNames, xmlNode.tagName);
				// An unknown tag gives -1; outside debug asserts the switch then falls to default
				// and returns null.
				Asserts.Assert(itemIndex > -1);

				ShopItemBase item = null;
				switch ((ItemType)itemIndex)
				{
					case ItemType.Dress:
						item = new Dress();
						break;

					case ItemType.FruitBox:
						item = new FruitBox();
						break;

					case ItemType.PuppySkin:
						item = new PuppySkin();
						break;

					case ItemType.UnlockFruit:
						item = new UnlockFruit();
						break;

					default:
						Asserts.Assert(false);
						break;
				}

				return item;
			}

			///	<summary>
			///	Creates an 'IShopItem' object from the specified XML node.
			/// </summary>
			/// <param name="xmlNode">XML node from which to retrieve the item data.</param>
			static public IShopItem Create(XMLNode xmlNode)
			{
				// Create returns the item with its XML data read but no saved state loaded.
				ShopItemBase item = InternalCreate(xmlNode);

				// Read the data from the xml.
				item.ReadFromXml(xmlNode);

				return item;
			}
		}
	}
}
