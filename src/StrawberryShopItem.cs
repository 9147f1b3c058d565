/*
 * Moves a scene object into a shop display and back again. PlaceInShop poses it in front of the UI
 * camera, AttachToScroller lines it up in a UIScroller, and RemoveFromShop and DetachFromScroller
 * put back what was saved. Both paths use SetupMaterialsForShop to record and override shared
 * material values and SetupMaterialsForGame to restore them, with renderers and materialsData as
 * their shared state, so each setup must be undone before the next one. Awake picks the layout
 * data, Start registers with the manager, and OnDestroy unregisters and unwinds any display.
 */
using DALTETEC.Core;
using DALTETEC.Shop;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using TorroVex.Shop;

[AddComponentMenu("TorroVex/Shop/StrawberryShopItem")]
public class StrawberryShopItem : IntrusiveListNode<StrawberryShopItem>
{
	#region Public Members
	
	/// <summary>
	/// Picks the layout data in Awake and chooses the branches for materials, scaling and
	/// animation.
	/// </summary>
	public ItemType type;
	/// <summary>
	/// Not serialized, so Clone copies it by hand; RemoveFromShop notifies the data item only when
	/// it is non-empty.
	/// </summary>
	[System.NonSerialized] public string id = string.Empty;
	
	#endregion // Public Members
	
	#region Protected Members
	
	/// <summary>
	/// Taken from the manager for this type in Awake, or from a ShopItemDataOverride on the same
	/// object.
	/// </summary>
	protected StrawberryShopItemsManager.ShopDataPerItemType shopData;
	protected bool inShop = false;
	/// <summary>
	/// PlaceInShop saves the full local transform; AttachToScroller saves only the scale.
	/// </summary>
	protected Vector3 prevLocalPos;
	protected Quaternion prevLocalRot;
	protected Vector3 prevLocalScale;

	protected UIScroller scroller = null;
	/// <summary>
	/// A value of -1 means not in a scroller; IsInScroller and Update rely on it.
	/// </summary>
	protected int indexInScroller = -1;

	/// <summary>
	/// Null whenever no shop setup is active, which SetupMaterialsForGame uses as its early exit.
	/// </summary>
	protected Renderer[] renderers;

	/// <summary>
	/// Keyed by shared material, so the override reaches every object using that material, and this
	/// record is the only way to undo it.
	/// </summary>
	protected Dictionary<Material, MaterialData> materialsData = new Dictionary<Material, MaterialData>();
	protected struct MaterialData
	{
		public bool hasTexture;
		public bool hasRimColor;
		public float mipmapBias;
		public Color rimColor;
	}

	/// <summary>
	/// Asserts that no earlier setup is still active, then records the original texture bias and
	/// rim colour of each material and overrides them; changeLayer also moves every renderer to the
	/// shop layer.
	/// </summary>
	protected void SetupMaterialsForShop(bool changeLayer)
	{
		Asserts.Assert(null == renderers);
		Asserts.Assert(0 == materialsData.Count);

		int shopLayer = LayerMask.NameToLayer("UI_DALTETEC");

		// The true argument includes inactive children, so they are restored later as well.
		renderers = gameObject.GetComponentsInChildren<Renderer>(true);

		materialsData.Clear();
		foreach (Renderer rend in renderers)
		{
			// Fruit boxes keep their materials untouched; only their layer may change.
			if (type != ItemType.FruitBox)
			{
				Material[] mats = rend.sharedMaterials;
				foreach (Material mat in mats)
				{
					// A material shared by several renderers is recorded once, before it is
					// changed, so the stored values stay the originals.
					if (materialsData.ContainsKey(mat))
						continue;

					// A texture that an earlier material already changed keeps that one's record,
					// so its original bias is restored.
					bool hasTexture = (null != mat.mainTexture) && !materialsData.Keys.Any(m => m.mainTexture == mat.mainTexture);
					bool hasRimColor = mat.HasProperty("_RimColor");
					materialsData.Add(mat, new MaterialData() {
						hasTexture = hasTexture,
						hasRimColor = hasRimColor,
						mipmapBias = (hasTexture ? mat.mainTexture.mipMapBias : 0.0f),
						rimColor = (hasRimColor ? mat.GetColor("_RimColor") : Color.white)
					});

					// A bias of -1 makes the GPU sample sharper mip levels while the item is on
					// show.
					if (hasTexture)
						mat.mainTexture.mipMapBias = -1.0f;
					if (hasRimColor)
						mat.SetColor("_RimColor", Color.black);
				}
			}

			if (changeLayer)
			{
				rend.gameObject.layer = shopLayer;
			}
		}
	}

	/// <summary>
	/// Returns early when no setup is active, so a second call does nothing.
	/// </summary>
	protected void SetupMaterialsForGame(bool resetMaterials)
	{
		if (null == renderers)
			return;

		foreach (Renderer rend in renderers)
		{
			// A renderer destroyed since setup compares equal to null in Unity and is skipped.
			if (null == rend)
				continue;
			// Every renderer goes to layer 0 whatever its layer was before, including after
			// SetupForStartScene, which never changed it.
			rend.gameObject.layer = 0;
		}

		// When false, shared materials keep their shop values, but the records below are still
		// dropped.
		if (resetMaterials)
		{
			foreach (KeyValuePair<Material, MaterialData> matData in materialsData)
			{
				if (null == matData.Key)
					continue;
	
				// The texture is checked again because it may have been removed from the material
				// since setup.
				if (matData.Value.hasTexture && (null != matData.Key.mainTexture))
					matData.Key.mainTexture.mipMapBias = matData.Value.mipmapBias;
				if (matData.Value.hasRimColor)
					matData.Key.SetColor("_RimColor", matData.Value.rimColor);
			}
		}

		// Clearing both fields lets the assertions in the next SetupMaterialsForShop pass and
		// makes IsSetuppedForStartScene false.
		materialsData.Clear();
		renderers = null;
	}

	protected void SetupMaterialsForGame ()
	{
		SetupMaterialsForGame(true);
	}

	#endregion // Protected Members

	#region Public Interfaces

	#region StrawberryShopItem

	public float GetShopScaleFactor ()
	{
		return shopData.shopScaleFactor;		
	}

	public void SetupForStartScene()
	{
		SetupMaterialsForShop(false);
	}

	/// <summary>
	/// Also false for a fruit box during setup, because its materials are never recorded.
	/// </summary>
	public bool IsSetuppedForStartScene()
	{
		return (null != renderers && materialsData.Count > 0);
	}

	public void EndStartScene()
	{
		SetupMaterialsForGame();
	}

	public void PlaceInShop()
	{
		Asserts.Assert(!IsInShop());
		Asserts.Assert(!IsInScroller());

		Debug.Log("Placing in shop " + id);

		Asserts.Assert(!inShop);
		inShop = true;
		
		prevLocalPos = transform.localPosition;
		prevLocalRot = transform.localRotation;
		prevLocalScale = transform.localScale;

		SetupMaterialsForShop(true);

		// A viewport position of (0.5, 0.5, 5) puts the item at the centre of the UI camera, 5
		// units in front of it.
		transform.position = UIManager.Instance.UICamera.ViewportToWorldPoint(shopData.shopViewportPosition);
		transform.rotation = Quaternion.Euler(shopData.shopEulerRotation);

		// A local scale of (1,1,1) with a factor of 2 gives (2,2,2), and every item type except
		// dresses is then scaled per axis by the aspect-ratio scaling.
		Vector3 finalScale = prevLocalScale * shopData.shopScaleFactor;
		if (type != ItemType.Dress)
		{
			finalScale.Scale(
				UIManager.Instance.GetScaling(UILayoutAndScaling.ScalingType.AspectRatioScalingLocal)
			);
		}
		transform.localScale = finalScale;
		if (null != gameObject.GetComponent<Animator>())
		{
			gameObject.GetComponent<Animator>().speed = 1.0f;
		}
	}
	
	public bool IsInShop()
	{
		return inShop;
	}
	
	/// <summary>
	/// Restores materials before the transform and then calls the data item's OnRemovedFromShop,
	/// which clears its isNew flag.
	/// </summary>
	public void RemoveFromShop (bool resetMaterials)
	{
		Debug.Log("Removing from shop " + id);

		Asserts.Assert(inShop);
		inShop = false;
		
		SetupMaterialsForGame(resetMaterials);

		transform.localPosition = prevLocalPos;
		transform.localRotation = prevLocalRot;
		transform.localScale = prevLocalScale;

		if (!string.IsNullOrEmpty(id) &&
			StrawberryDataLoader.Instance != null)
		{
			StrawberryDataLoader.Instance.GetItemFromId(id).OnRemovedFromShop();
		}
	}

	public void RemoveFromShop ()
	{
		RemoveFromShop(true);
	}
		
	public void AttachToScroller(UIScroller _scroller, int index)
	{
		Asserts.Assert(!IsInShop());
		Asserts.Assert(!IsInScroller());
		
		scroller = _scroller;
		indexInScroller = index;
		// Only the scale is saved, because DetachFromScroller restores nothing else.
		prevLocalScale = transform.localScale;

		SetupMaterialsForShop(true);

		// Index 3 with a snapSpace.x of 2 gives a local x of 6; the offset is given as a world
		// direction and is turned into local space first.
		transform.position = scroller.transform.TransformPoint(
			new Vector3(
				indexInScroller * scroller.snapSpace.x,
				scroller.ScrollArea.center.y,
				0.0f) +
			scroller.transform.InverseTransformDirection(shopData.scrollerPositionOffset)
			);
		transform.rotation = Quaternion.Euler(shopData.scrollerEulerRotation);
		transform.localScale = prevLocalScale * shopData.scrollerScaleFactor;

		Animator anim = gameObject.GetComponent<Animator>();
		if (null != anim)
		{
			if (type == ItemType.Dress)
			{
				anim.Play(Animator.StringToHash("Base Layer.Idle Enter"), 0, 0.0f);
			}
			else
			{
				anim.SetLayerWeight(1, 0.0f);
				anim.Play(Animator.StringToHash("Base Layer.Idle"), 0, 0.0f);
			}

			// Evaluate the animation (resolves problems with unwanted materials and objects visible on shopping).
			AnimatorCullingMode oldCullingMode = anim.cullingMode;
			// AlwaysAnimate makes the zero-time Update evaluate even off screen; after recording
			// that one frame, StartPlayback leaves the animator in playback mode until
			// DetachFromScroller stops it.
			anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			anim.StartRecording(1);
			anim.Update(0.0f);
			anim.StopRecording();
			anim.StartPlayback();
			anim.cullingMode = oldCullingMode;
		}

		scroller.AddElement(transform);
	}

	public bool IsInScroller()
	{
		return (indexInScroller >= 0);
	}

	public int GetScrollerIndex()
	{
		return indexInScroller;
	}

	public void DetachFromScroller(bool resetMaterials)
	{
		// Restores the scale before the materials and resets the index, which stops Update from
		// rescaling the item.
		Asserts.Assert(indexInScroller >= 0);

		transform.localScale = prevLocalScale;
		SetupMaterialsForGame(resetMaterials);

		indexInScroller = -1;

		Animator anim = gameObject.GetComponent<Animator>();
		if (null != anim)
		{
			anim.StopPlayback();
		}

		scroller = null;
	}

	public void DetachFromScroller ()
	{
		DetachFromScroller(true);
	}

	#endregion // StrawberryShopItem
	#region MonoBehaviour

	public StrawberryShopItem Clone ()
	{
		// Instantiate does not copy fields that Unity does not serialize, so the display state
		// below is copied by hand and then unwound. The clone ends up at the source's saved
		// transform with normal layers, while the source stays on display.
		StrawberryShopItem clone = (StrawberryShopItem)Instantiate(this);

		clone.id = id;
		if (inShop)
		{
			clone.inShop = true;
			clone.prevLocalPos = prevLocalPos;
			clone.prevLocalRot = prevLocalRot;
			clone.prevLocalScale = prevLocalScale;

			clone.renderers = clone.gameObject.GetComponentsInChildren<Renderer>(true);

			// False because the clone's material records are empty; this call still notifies the
			// data item.
			clone.RemoveFromShop(false);
		}

		if (null != scroller)
		{
			clone.scroller = scroller;
			clone.indexInScroller = indexInScroller;
			clone.prevLocalScale = prevLocalScale;

			clone.renderers = clone.gameObject.GetComponentsInChildren<Renderer>(true);
			
			clone.DetachFromScroller(false);
		}

		return clone;
	}

	void Awake ()
	{
		shopData = StrawberryShopItemsManager.Instance.GetShopDataByItemType(type);
		ShopItemDataOverride dataOverride = gameObject.GetComponent<ShopItemDataOverride>();
		if (null != dataOverride)
		{
			shopData = dataOverride.dataOverride;
		}
	}

	void Start ()
	{
		StrawberryShopItemsManager.Instance.AddShopItem(this);
	}

	/// <summary>
	/// Grows the item near the scroller's local x of 0: at x 0.25 with an extra of 0.5 the factor
	/// is 1 + 0.75 × 0.5 = 1.375, and at |x| ≥ 1 it is 1.
	/// </summary>
	void Update ()
	{		
		if (indexInScroller < 0)
			return;

		Vector3 localPos = scroller.transform.InverseTransformPoint(transform.position);
		transform.localScale = prevLocalScale * shopData.scrollerScaleFactor * (1.0f + (Mathf.Clamp01(1.0f - Mathf.Abs(localPos.x)) * shopData.extraScalingInScroller));
	}

	void OnDestroy ()
	{
		if (null != StrawberryShopItemsManager.Instance)
		{
			StrawberryShopItemsManager.Instance.RemoveShopItem(this);
		}

		// Restores materials first, so the calls below find renderers null and only restore the
		// transform and notify.
		SetupMaterialsForGame();

		if (inShop)
			RemoveFromShop();
		if (null != scroller)
			DetachFromScroller();
	}
	#endregion // MonoBehaviour

	#endregion // Public Interfaces
}
