using UnityEngine;

/// <summary>The watering-can flower that carries the player on its head.</summary>
public class StrawberrySpringFlower : MonoBehaviour
{
	public Transform head;

	public void Spawn(Vector3 position, Quaternion rotation)
	{
	}

	public void Remove()
	{
	}
}
