using UnityEngine;

/// <summary>Spawns the decorations of one kind for a cake.</summary>
public class UIDecorationPool : MonoBehaviour
{
	/// <summary>Sent with "OnSpawn" to a spawned decoration.</summary>
	public struct SpawnData
	{
	}

	public Color color;

	public void SetCake(UICake cake)
	{
	}

	public void Reset()
	{
	}

	public void OnConfirmCookLab()
	{
	}

	public void OnDecorationUndo()
	{
	}

	public void Free(UIDecoration decoration)
	{
	}
}
