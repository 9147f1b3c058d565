using System.Collections.Generic;
using UnityEngine;

/// <summary>A scrolling row of elements, snapped every snapSpace.</summary>
public class UIScroller : MonoBehaviour
{
	public Vector2 snapSpace;
	/// <summary>The scrolling area in the scroller's local space.</summary>
	public Rect scrollArea;

	private readonly List<Transform> elements = new List<Transform>();

	public Rect ScrollArea
	{
		get { return scrollArea; }
	}

	public void AddElement(Transform element)
	{
		elements.Add(element);
	}
}
