/// <summary>Runs the in-game and cook-lab tutorials.</summary>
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

	public void StartTutorialAction(TutorialActions action)
	{
	}

	public void ActionDone()
	{
	}

	public void CakePartChanged(UICakePart.Type partType)
	{
	}
}
