using UnityEngine;

/// <summary>Plays sounds.</summary>
public class SoundsManager : Manager<SoundsManager>
{
	public void PlaySource(AudioSource source)
	{
		source.Play();
	}
}
