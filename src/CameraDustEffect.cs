using UnityEngine;

/// <summary>Dust particles in front of the camera, by environment.</summary>
public class CameraDustEffect : MonoBehaviour
{
	public enum DustType
	{
		None,
		Grass,
		Snow,
	}

	public void PlayDust(DustType dustType)
	{
	}

	public void StopAnyDust()
	{
	}
}
