using UnityEngine;

/// <summary>The big butterfly the player rides.</summary>
public class StrawberryBigButterfly : MonoBehaviour
{
	public void OnQuitGame()
	{
	}
}
