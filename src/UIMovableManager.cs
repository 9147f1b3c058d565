using UnityEngine;

/// <summary>Drag-and-drop of UI sprites.</summary>
public class UIMovableManager : Manager<UIMovableManager>
{
	public void SetSpriteDestination(PolygonCollider2D destination)
	{
	}
}
