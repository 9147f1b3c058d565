using UnityEngine;

/// <summary>A dress model worn by the player.</summary>
public class StrawberryDress : MonoBehaviour
{
	public void AttachToPlayer()
	{
	}
}
