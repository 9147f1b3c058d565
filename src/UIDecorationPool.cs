using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The button a cake places at a decoration placeholder. A press on it takes a decoration from the pool, which
/// follows the pointer; released inside the cake it stays there, outside it goes back to the pool.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class UIDecorationPool : MonoBehaviour
{
	/// <summary>
	/// Sent with "OnSpawn" to a decoration taken from the pool, once its colour and sorting order
	/// are set.
	/// </summary>
	public struct SpawnData
	{
	}

	public UIDecoration decoration;
	/// <summary>
	/// The colour its copies take.
	/// </summary>
	public Color color;

	UICake cake;
	UIDecoration held;
	readonly Stack<UIDecoration> free = new Stack<UIDecoration>();

	public void SetCake(UICake cake)
	{
		this.cake = cake;
	}

	void Update()
	{
		Vector3 p = UIManager.Instance.UICamera.ScreenToWorldPoint(Input.mousePosition);
		p.z = transform.position.z;
		if (held == null)
		{
			if (Input.GetMouseButtonDown(0) && GetComponent<UIButton>().Pressable
				&& UIManager.Instance.ActivePage.GetComponent<UICookLabPage>().labInputEnabled && GetComponent<Collider2D>().OverlapPoint(p))
				Take(p);
			return;
		}
		held.transform.position = p;
		if (!Input.GetMouseButtonUp(0))
			return;
		UIDecoration d = held;
		held = null;
		if (cake.IsInValidArea(p))
		{
			cake.SendMessage("OnDecorationReleasedInside", d);
			return;
		}
		Free(d);
		cake.sortingOrderCounter--;
		cake.SendMessage("OnDecorationReleasedOutside", d);
	}

	void Take(Vector3 position)
	{
		held = free.Count > 0 ? free.Pop() : (UIDecoration)Instantiate(decoration);
		held.Pool = this;
		held.transform.parent = transform;
		held.transform.position = position;
		SpriteRenderer r = held.GetComponent<SpriteRenderer>();
		r.color = color;
		// Each decoration is drawn over those placed before it.
		r.sortingOrder = decoration.GetComponent<SpriteRenderer>().sortingOrder + ++cake.sortingOrderCounter;
		held.gameObject.SetActive(true);
		held.SendMessage("OnSpawn", new SpawnData(), SendMessageOptions.DontRequireReceiver);
		cake.SendMessage("OnDecorationTaken");
	}

	/// <summary>
	/// Puts every decoration of the pool back.
	/// </summary>
	public void Reset()
	{
		foreach (UIDecoration d in GetComponentsInChildren<UIDecoration>())
			Free(d);
		held = null;
	}

	/// <summary>
	/// Passes the confirm on to the decorations on the cake.
	/// </summary>
	public void OnConfirmCookLab()
	{
		foreach (UIDecoration d in GetComponentsInChildren<UIDecoration>())
			d.SendMessage("OnConfirmCookLab", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// An undo took one of its decorations off the cake: the next one takes its sorting order.
	/// </summary>
	public void OnDecorationUndo()
	{
		cake.sortingOrderCounter--;
	}

	public void Free(UIDecoration decoration)
	{
		decoration.gameObject.SetActive(false);
		free.Push(decoration);
	}
}
