using UnityEngine;

/// <summary>The in-game UI page; its countdown object is shown while a run is counted back in.</summary>
public class UIIngamePage : MonoBehaviour
{
	public Transform countdown;

	public Component GetCountdown()
	{
		return countdown;
	}
}
