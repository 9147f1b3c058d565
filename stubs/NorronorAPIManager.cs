// Stand-in for the publisher's platform SDK component (outside service, not reached): store URLs are set by the host, calls are counted.
public class NorronorAPIManager : UnityEngine.MonoBehaviour
{
	public string Url_Google;
	public string Url_Amazon;
	public string Url_IOS;
	public string Url_Windows;
	public int HighscoresShown;

	public void ShowHighscores()
	{
		++HighscoresShown;
	}
}
