/*
 * Holds shop layout data that replaces the per-type default.
 */
using UnityEngine;

[AddComponentMenu("TorroVex/Shop/ShopItemDataOverride")]
public class ShopItemDataOverride : MonoBehaviour {

	public StrawberryShopItemsManager.ShopDataPerItemType dataOverride;
}
