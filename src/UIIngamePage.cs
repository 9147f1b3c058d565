using UnityEngine;

/// <summary>
/// The in-game UI page, its countdown object and its pause button.
/// </summary>
public class UIIngamePage : MonoBehaviour
{
	public Transform countdown;

	public Component GetCountdown()
	{
		return countdown;
	}

	void Signal_OnPauseRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PushPopup("PausePopup");
	}
}
