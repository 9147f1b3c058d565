using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling row of elements, snapped every snapSpace; each element places itself
/// (StrawberryShopItem).
/// </summary>
public class UIScroller : MonoBehaviour
{
	public Vector2 snapSpace;
	/// <summary>
	/// The scrolling area in the scroller's local space.
	/// </summary>
	public Rect ScrollArea;

	/// <summary>
	/// The elements in the row, in the order they were added.
	/// </summary>
	public readonly List<Transform> elements = new List<Transform>();

	public void AddElement(Transform element)
	{
		elements.Add(element);
	}
}
