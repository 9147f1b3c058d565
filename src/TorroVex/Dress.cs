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
		public class Dress : ShopItemBase
		{
			public StrawberryDress dressReference;

			#region Public Methods

			///	<summary>
			///	Executes a 'buy' operation on this item.
			/// </summary>
			/// <param name="currency">Reference to the player's currency.</param>
			override public void Buy(ref int currency)
			{
				// Runs the base checks and deducts the price before tracking, so the achievement
				// event only fires after a valid purchase.
				base.Buy(ref currency);

				StrawberryAchievements.Instance.TrackEvent(StrawberryAchievements.Event.BuyOutfit, (int)fruitType);

				// A bought outfit is put on at once; the manager is told through Equip.
				Equip();				
			}

			override public void Equip()
			{
				base.Equip();

				// Communicate to the manager.
				StrawberryShopItemsManager manager = StrawberryShopItemsManager.Instance;
				// The manager may not exist yet, so equipping still works without it.
				if (null != manager)
				{
					manager.OnDressEquipped(this);
				}
			}

			#endregion // Public Methods

			#region Internal Methods

			// constructor
			internal Dress() 
			{
				type = ItemType.Dress;
			}

			#endregion // Internal Methods			
		}
	}
}
