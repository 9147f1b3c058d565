using UnityEngine;

/// <summary>
/// The in-game UI page and its countdown object.
/// </summary>
public class UIIngamePage : MonoBehaviour
{
	public Transform countdown;

	public Component GetCountdown()
	{
		return countdown;
	}
}
