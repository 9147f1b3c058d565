// Stand-in for the publisher's news-feed SDK component (outside service, not reached): the totals are set by the host.
public class NorronorNewsManager : UnityEngine.MonoBehaviour
{
	private static NorronorNewsManager instance;

	public int totalNews;
	public int unreadNews;

	public static NorronorNewsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<NorronorNewsManager>(true);
			}
			return instance;
		}
	}

	public int TotalNews
	{
		get { return totalNews; }
	}

	public int UnreadNews
	{
		get { return unreadNews; }
	}
}
