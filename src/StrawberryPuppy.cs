using System.Collections;
using UnityEngine;

/// <summary>
/// The puppy that follows the player, wearing a puppy skin held by the shop.
/// </summary>
public class StrawberryPuppy : MonoBehaviour
{
	/// <summary>
	/// Coroutine: a frame later (shop items register at Start) wears a copy of the shop's skin;
	/// hides if the shop has none.
	/// </summary>
	public IEnumerator Enable(string skinId)
	{
		yield return null;
		StrawberryShopItem skin = GetComponentInChildren<StrawberryShopItem>(true);
		if (skin != null && skin.id == skinId)
			yield break;
		if (skin != null)
			DestroyImmediate(skin.gameObject);
		if (!StrawberryShopItemsManager.Instance.TryGetShopItem(skinId, out skin))
		{
			gameObject.SetActive(false);
			yield break;
		}
		skin = skin.Clone();
		skin.transform.SetParent(transform, false);
		skin.transform.localPosition = Vector3.zero;
		skin.transform.localRotation = Quaternion.identity;
		skin.gameObject.SetActive(true);
	}

	// The player's messages set the animator trigger of the same name on the worn skin.
	void OnEndStartScene()
	{
		Trigger("OnEndStartScene");
	}

	void OnPlayerJump()
	{
		Trigger("OnPlayerJump");
	}

	void OnPlayerObstacleHit()
	{
		Trigger("OnPlayerObstacleHit");
	}

	void OnJumpOnMushroom()
	{
		Trigger("OnJumpOnMushroom");
	}

	void OnSlidePlantStart()
	{
		Trigger("OnSlidePlantStart");
	}

	void OnSlidePlantJump()
	{
		Trigger("OnSlidePlantJump");
	}

	void Trigger(string trigger)
	{
		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null)
			animator.SetTrigger(Animator.StringToHash(trigger));
	}
}
