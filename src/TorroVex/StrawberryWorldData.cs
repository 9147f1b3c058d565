/*
 * Applies the shop's selected character fruit to the world. It finds the matching WorldFruitData
 * entry, registers that fruit's bonus as a pool object, and swaps the textures on the structures
 * and trail materials. Setup runs this after the base setup, and BeforePlaying reruns it only when
 * the shop's selection differs from the cached one.
 */
using UnityEngine;
using System;
using TorroVex;
using TorroVex.Shop;
using DALTETEC.Neverending;
using DALTETEC.Core;

namespace TorroVex
{

  [Serializable]
  public class WorldFruitData
  {
    public FruitType fruitType;
    public StrawberryPoolObject fruitBonus;

    public Texture structuresTexture;
    public Texture trailTexture;
  }

  public class StrawberryWorldData : NeverendingWorldData<StrawberryWorld, StrawberryEnv, StrawberryObjects>
  {

    public Material structuresMaterial;
    public Material trailMaterial;

    public WorldFruitData[] fruitsData;
    protected FruitType selectedFruit;
    protected WorldFruitData selectedFruitData;
    
    protected void OnSelectedFruitChanged()
    {

      selectedFruit = StrawberryShopItemsManager.Instance.GetSelectedCharacterFruit();

      // Takes the first entry whose fruitType matches; if none matches, the result is null and the
      // assert rejects it.
      selectedFruitData = Array.Find(fruitsData, (data) => data.fruitType == selectedFruit);    
      Asserts.Assert ( ! (selectedFruitData == null ));

      SetOrAddPoolObject(selectedFruitData.fruitBonus);

      structuresMaterial.mainTexture = selectedFruitData.structuresTexture;
      trailMaterial.mainTexture = selectedFruitData.trailTexture;
    }
    
    public override void Setup()
    {
      base.Setup();
      OnSelectedFruitChanged();
    }
    
    public void BeforePlaying()
    {
      if(selectedFruit != StrawberryShopItemsManager.Instance.GetSelectedCharacterFruit())
      {
        OnSelectedFruitChanged();
      }
    }
  }

}
