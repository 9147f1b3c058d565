using UnityEngine;

/// <summary>In-game sounds (on the StrawberryGame object).</summary>
public class StrawberryIngameSounds : MonoBehaviour
{
	public void PlayJingle()
	{
	}
}
