using UnityEngine;

/// <summary>A scrolling row of elements, snapped every snapSpace.</summary>
public class UIScroller : MonoBehaviour
{
	public Vector2 snapSpace;

	public Rect ScrollArea
	{
		get { return new Rect(); }
	}

	public void AddElement(Transform element)
	{
	}
}
