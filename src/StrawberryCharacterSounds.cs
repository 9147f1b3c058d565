using UnityEngine;

/// <summary>
/// The runner's sounds (on the player object): hears the moves StrawberryCharacter sends and plays
/// each move's audio source; the two side steps share one.
/// </summary>
public class StrawberryCharacterSounds : MonoBehaviour
{
	public AudioSource landing;
	public AudioSource jump;
	public AudioSource flourishJump;
	public AudioSource evade;
	public AudioSource evadeDown;

	void OnLanding()
	{
		SoundsManager.Instance.PlaySource(landing);
	}

	void OnJump()
	{
		SoundsManager.Instance.PlaySource(jump);
	}

	void OnFlourishJump()
	{
		SoundsManager.Instance.PlaySource(flourishJump);
	}

	void OnEvadeLeft()
	{
		SoundsManager.Instance.PlaySource(evade);
	}

	void OnEvadeRight()
	{
		SoundsManager.Instance.PlaySource(evade);
	}

	void OnEvadeDown()
	{
		SoundsManager.Instance.PlaySource(evadeDown);
	}
}
