using UnityEngine;

/// <summary>Menu sounds and music (on the UIRoot object).</summary>
public class StrawberryInterfaceSounds : MonoBehaviour
{
	public void PlayClick()
	{
	}

	public void PlayPopBerry()
	{
	}

	public void PlaySwishTitle()
	{
	}

	public void PlayOffgameMusic()
	{
	}
}
