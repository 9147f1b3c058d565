using UnityEngine;

/// <summary>
/// Menu sounds and music (on the UIRoot object): each call plays its audio source.
/// </summary>
public class StrawberryInterfaceSounds : MonoBehaviour
{
	public AudioSource click;
	public AudioSource popBerry;
	public AudioSource swishTitle;
	public AudioSource offgameMusic;

	public void PlayClick()
	{
		click.Play();
	}

	public void PlayPopBerry()
	{
		popBerry.Play();
	}

	public void PlaySwishTitle()
	{
		swishTitle.Play();
	}

	public void PlayOffgameMusic()
	{
		offgameMusic.Play();
	}
}
