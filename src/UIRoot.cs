/// <summary>
/// Root of the UI; carries the interface sounds. While input is locked the UI handlers ignore
/// releases.
/// </summary>
public class UIRoot : Manager<UIRoot>
{
	public bool inputLocked;

	public bool IsInputLocked()
	{
		return inputLocked;
	}
}
