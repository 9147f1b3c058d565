/*
 * Links a scene object to its fruit type and box data.
 */
using UnityEngine;
using TorroVex.Shop;

[AddComponentMenu("TorroVex/Shop/StrawberryFruitBox")]
public class StrawberryFruitBox : MonoBehaviour {

	public FruitType fruitType;
	public FruitBox boxData;
}
