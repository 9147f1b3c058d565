using UnityEngine;

/// <summary>The in-game UI page.</summary>
public class UIIngamePage : MonoBehaviour
{
	public Component GetCountdown()
	{
		return null;
	}
}
