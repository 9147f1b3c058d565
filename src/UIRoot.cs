/// <summary>Root of the UI; carries the interface sounds.</summary>
public class UIRoot : Manager<UIRoot>
{
	public bool IsInputLocked()
	{
		return false;
	}
}
