using UnityEngine;

/// <summary>The cook-lab page where cakes are decorated.</summary>
public class UICookLabPage : MonoBehaviour
{
	public bool labInputEnabled;

	public void OnDecorationAdded()
	{
	}

	public void OnDecorationRemoved()
	{
	}

	public void OnColorChanged()
	{
	}
}
