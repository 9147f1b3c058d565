// Stand-in for the native "more games" binding (device feature, not rebuilt): counts the calls.
public static class MCUtilsBindings
{
	public static int MoreGamesShown;

	public static void ShowMoreGames()
	{
		++MoreGamesShown;
	}
}
