/// <summary>
/// Knows the cake being decorated in the cook lab (null outside it).
/// </summary>
public class UIDecorationsManager : Manager<UIDecorationsManager>
{
	public UICake CurrentCake { get; private set; }

	public void SetCurrentCake(UICake cake)
	{
		CurrentCake = cake;
	}
}
