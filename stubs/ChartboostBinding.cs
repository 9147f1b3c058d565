// Stand-in for the Chartboost ads binding (ad service, not rebuilt): counts the interstitials asked for.
public static class ChartboostBinding
{
	public static int InterstitialsShown;

	public static void ShowInterstitial()
	{
		++InterstitialsShown;
	}
}
