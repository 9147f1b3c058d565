/// <summary>Analytics: tracks shown menus and popups.</summary>
public class StrawberryOmniataManager : Manager<StrawberryOmniataManager>
{
	public void TrackUiMenu(string menu)
	{
	}

	public void TrackUiPopup(string popup)
	{
	}
}
