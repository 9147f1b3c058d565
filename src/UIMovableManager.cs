using UnityEngine;

/// <summary>
/// Drag-and-drop of UI sprites: knows the area they are to be dropped on.
/// </summary>
public class UIMovableManager : Manager<UIMovableManager>
{
	public PolygonCollider2D Destination { get; private set; }

	public void SetSpriteDestination(PolygonCollider2D destination)
	{
		Destination = destination;
	}
}
