/// <summary>Holds the cake being decorated.</summary>
public class UIDecorationsManager : Manager<UIDecorationsManager>
{
	public void SetCurrentCake(UICake cake)
	{
	}
}
