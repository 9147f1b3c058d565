using UnityEngine;

/// <summary>
/// In-game sounds (on the StrawberryGame object): the crash jingle is the clip of this object's
/// audio source.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class StrawberryIngameSounds : MonoBehaviour
{
	public void PlayJingle()
	{
		GetComponent<AudioSource>().Play();
	}
}
