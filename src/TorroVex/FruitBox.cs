/*
 * Adds a non-negative quantity read from XML to a consumable shop item. OnEnterShop copies isNew
 * into isNewShopSession so the shop keeps the flag's value from entry after isNew is later
 * cleared.
 */
using DALTETEC;
using DALTETEC.Core;
using DALTETEC.Graphics;
using DALTETEC.XML;
using TorroVex;
using TorroVex.Graphics;
using UnityEngine;

namespace TorroVex
{
	namespace Shop
	{
		public class FruitBox : ShopItemBase
		{
			public int quantity { get; internal set; }
			public bool isNewShopSession { get; protected set; }

			#region Internal Methods

			internal override void ReadFromXml(XMLNode xmlNode)
			{
				base.ReadFromXml(xmlNode);

				quantity = xmlNode.GetAttributeAsInt("quantity");

				Asserts.Assert(quantity >= 0);
			}

			public void OnEnterShop()
			{
				isNewShopSession = isNew;	
			}

			// constructor
			internal FruitBox() 
			{
				type = ItemType.FruitBox;
			}

			#endregion // Internal Methods
		}
	}		
}
