/// <summary>
/// Flying objects the player can use.
/// </summary>
public enum FlyObjectType
{
	Umbrella,
	Cloud,
}
