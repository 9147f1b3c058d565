/*
 * The scene's single manager through which the runner's move sounds play their audio sources.
 */
using UnityEngine;

public class SoundsManager : Manager<SoundsManager>
{
	public void PlaySource(AudioSource source)
	{
		source.Play();
	}
}
