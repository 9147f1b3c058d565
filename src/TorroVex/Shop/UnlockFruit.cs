/*
 * Represents a shop entry that unlocks a fruit type. It is read from XML attributes, bought
 * through Buy, and saved as an unlocked flag. Buying also grants the fruit's free dress, sets the
 * starting quantity, notifies the shop items manager and records the fruit in two encrypted
 * preference keys.
 */
using UnityEngine;
using DALTETEC;
using DALTETEC.Core;
using DALTETEC.XML;
using DALTETEC.Cloud;

namespace TorroVex.Shop {
	public class UnlockFruit : ShopItemBase {

		/*
		 * Constructor
		 */
		internal UnlockFruit () : base () {
			type = ItemType.UnlockFruit;
		}

		/*
		 * Properties
		 */

		public int firstAmount { get; internal set; }
		public string firstDress { get; internal set; }
		public bool unlocked { get; internal set; }
		public bool comingSoon { get; internal set; }
		public string packId { get; internal set; }

		/// <summary>
		/// A price of zero or below makes the entry not buyable.
		/// </summary>
		public bool buyable { get { return price > 0; } }
		/// <summary>
		/// ReadFromXml defaults the pack id to empty, which counts as no pack.
		/// </summary>
		public bool hasPack { get { return packId != null && packId.Length > 0; } }
		public Pack pack {
			get {
				DALTETEC.Core.Asserts.Assert(hasPack);
				return StrawberryDataLoader.Instance.GetPack(packId); 
			}
		}

		/*
		 * Initializers
		 */

		internal override void ReadFromXml(XMLNode xmlNode) {
			base.ReadFromXml(xmlNode);

			// firstAmount is required and must not be negative; comingSoon and pack fall back to
			// false and empty when the attributes are absent.
			firstAmount = xmlNode.GetAttributeAsInt("firstAmount");
			Asserts.Assert(firstAmount >= 0);
			firstDress = xmlNode.GetAttributeAsString("firstDress");
			comingSoon = xmlNode.GetAttributeAsBool("comingSoon", false);
			packId = xmlNode.GetAttributeAsString("pack", string.Empty);
		}

		/*
		 * Actions
		 */

		protected void AddFirstAmount() {
			StrawberryPersistentData dataMgr = StrawberryPersistentData.Instance;
			if (dataMgr != null) {
				// Sets, rather than adds to, the fruit quantity; nothing happens without a
				// persistent data instance.
				dataMgr.SetFruitQuantity(fruitType, firstAmount);
			}
		}

		public override void Buy(ref int currency) {
			base.Buy(ref currency);

			// The free dress
			Dress dress = null;
			StrawberryDataLoader sdl = StrawberryDataLoader.Instance;
			if (sdl != null) {
				dress = sdl.GetDressFromId(firstDress);
			}
			// The free dress must exist and cost zero. An owned dress is only equipped; otherwise
			// buying it takes nothing from currency.
			Asserts.Assert(dress != null && dress.price == 0);
			if (dress.owned) {
				if (!dress.equipped) {
					dress.Equip();
				}
			}
			else {	// dress not owned - buying it costs 0
				dress.Buy(ref currency);
			}

			// Give xFruits to start
			AddFirstAmount();

			// Set it unlocked
			unlocked = true;

			// Refresh shop fruits only
			StrawberryShopItemsManager sfsm = Manager<StrawberryShopItemsManager>.Get();
			if (sfsm != null) {
				sfsm.OnUnlockFruit(fruitType);
			}

			// Update new fruit unlocked tracker (fju)
			EncryptedPlayerPrefs.SetInt("fju", (int)fruitType);

			// Add to the set of yet-to-be-discovered fruits (ndf)
			int ndf = EncryptedPlayerPrefs.GetInt("ndf", 0);
			// Sets bit (fruitType & 31): value 3 sets bit 3, and 35 also maps to bit 3.
			ndf |= (1 << ((int)fruitType & 31));	// int32 only
			EncryptedPlayerPrefs.SetInt("ndf", ndf);
		}

		public void CheckDressOwnership() {
			Dress dress = null;
			StrawberryDataLoader sdl = StrawberryDataLoader.Instance;
			if (sdl != null) {
				dress = sdl.GetDressFromId(firstDress);
			}
			Asserts.Assert(dress != null && dress.price == 0);

			// not owned yet, let's purchase it!
			if (!dress.owned) {
				int val = 0;
				// Buys with a zero balance, which the zero-price assert above allows.
				dress.Buy(ref val);
			}
		}

		/*
		 * ItemBase override
		 */

		public override void LoadData() {
			base.LoadData();
			// A missing key reads as 0, so the fruit starts locked.
			unlocked = EncryptedPlayerPrefs.GetInt(this.id+"_unlocked", 0) > 0;
		}

		public override void SaveData() {
			base.SaveData();

			int unlockedInt = unlocked ? 1 : 0;
			EncryptedPlayerPrefs.SetInt(this.id+"_unlocked", unlockedInt);
		}
	}
}
