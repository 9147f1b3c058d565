/// <summary>
/// Holds Unity's "Player" tag name as one shared string constant.
/// </summary>
public static class Tags
{
	public const string player = "Player";
}
