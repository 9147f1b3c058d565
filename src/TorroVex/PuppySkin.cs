/*
 * Equips a bought puppy skin at once after logging the purchase, and copies isNew when the shop
 * opens so the session keeps its starting value.
 */
using DALTETEC;
using DALTETEC.Core;
using DALTETEC.XML;
using TorroVex;

namespace TorroVex
{
	namespace Shop
	{
		public class PuppySkin : ShopItemBase
		{
			public bool isNewShopSession { get; protected set; }

			override public void Buy(ref int currency)
			{
				// After base.Buy this non-consumable item is owned, which Equip asserts.
				base.Buy(ref currency);

				StrawberryAchievements.Instance.TrackEvent(StrawberryAchievements.Event.BuyPuppy, (int)fruitType);

				Equip();
			}

			public void OnEnterShop()
			{
				isNewShopSession = isNew;	
			}

			// constructor
			internal PuppySkin() 
			{
				type = ItemType.PuppySkin;
			}
		}
	}
}
