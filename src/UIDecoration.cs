using UnityEngine;

/// <summary>A decoration that can be dragged onto a cake.</summary>
public class UIDecoration : MonoBehaviour
{
	public UIDecorationPool Pool
	{
		get { return null; }
	}

	public UIDecorationPool GetDecorationPool()
	{
		return null;
	}
}
