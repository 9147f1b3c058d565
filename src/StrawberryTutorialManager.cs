/// <summary>
/// Runs the in-game and cook-lab tutorials. The in-game one is active until it is finished once
/// (saved as "firstTimeTutorial", which the start page reads too).
/// </summary>
public class StrawberryTutorialManager : Manager<StrawberryTutorialManager>
{
	public enum TutorialActions
	{
		SwipeUp,
		SwipeDown,
		SwipeRight,
		SwipeLeft,
	}

	public bool ingameTutorialActive;
	public bool cooklabTutorialActive;

	/// <summary>The move the runner is prompted to make, or null.</summary>
	public TutorialActions? Prompt { get; private set; }

	new void Awake()
	{
		base.Awake();
		ingameTutorialActive = EncryptedPlayerPrefs.GetInt("firstTimeTutorial") <= 0;
	}

	public void StartTutorialAction(TutorialActions action)
	{
		Prompt = action;
	}

	public void ActionDone()
	{
		Prompt = null;
	}

	void FinishIngameTutorial()
	{
		ingameTutorialActive = false;
		EncryptedPlayerPrefs.SetInt("firstTimeTutorial", 1);
		EncryptedPlayerPrefs.Save();
	}

	public void CakePartChanged(UICakePart.Type partType)
	{
	}
}
