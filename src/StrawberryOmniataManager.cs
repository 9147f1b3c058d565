using System.Collections.Generic;

/// <summary>
/// Analytics: builds the game's events (names and parameters from OmniataIds) and hands them to the
/// OmniataImplementation on its object.
/// </summary>
public class StrawberryOmniataManager : Manager<StrawberryOmniataManager>
{
	public void TrackUiMenu(string menu)
	{
		Track(OmniataIds.Evt_UiMenu, OmniataIds.Param_Menu, menu);
	}

	public void TrackUiPopup(string popup)
	{
		Track(OmniataIds.Evt_UiPopup, OmniataIds.Param_Popup, popup);
	}

	void Track(string eventName, string parameter, string value)
	{
		OmniataImplementation implementation = (OmniataImplementation)GetComponent(typeof(OmniataImplementation));
		implementation.TrackEvent(eventName, new Dictionary<string, string> { { parameter, value } });
	}
}
