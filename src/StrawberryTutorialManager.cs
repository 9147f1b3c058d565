/// <summary>
/// Runs the in-game and cook-lab tutorials. The in-game one is active until it is finished once
/// (saved as "firstTimeTutorial", which the start page reads too); the cook-lab one until a
/// decoration is placed once ("firstTimeCooklab").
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

	/// <summary>
	/// The move the runner is prompted to make, or null.
	/// </summary>
	public TutorialActions? Prompt { get; private set; }

	new void Awake()
	{
		base.Awake();
		ingameTutorialActive = EncryptedPlayerPrefs.GetInt("firstTimeTutorial") <= 0;
		cooklabTutorialActive = EncryptedPlayerPrefs.GetInt("firstTimeCooklab") <= 0;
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

	/// <summary>
	/// Cook-lab tutorial: a colour change unghosts the decoration pools; a placed decoration ends
	/// it.
	/// </summary>
	public void CakePartChanged(UICakePart.Type partType)
	{
		if (!cooklabTutorialActive)
			return;
		if (partType != UICakePart.Type.Decoration)
		{
			UIDecorationsManager.Instance.CurrentCake.EnableDecorationsButtons();
			return;
		}
		cooklabTutorialActive = false;
		EncryptedPlayerPrefs.SetInt("firstTimeCooklab", 1);
		EncryptedPlayerPrefs.Save();
	}
}
