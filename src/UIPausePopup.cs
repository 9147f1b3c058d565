using UnityEngine;

/// <summary>
/// The pause popup. The game's master clock is paused while it shows.
/// </summary>
[AddComponentMenu("TorroVex/UI/UIPausePopup")]
public class UIPausePopup : MonoBehaviour
{
	void OnShow(UIPopup popup)
	{
		TimeManager.Instance.MasterSource.Pause();
	}

	/// <summary>
	/// Popped by Resume, the back key or a warning answer: the game goes on.
	/// </summary>
	void OnDisable()
	{
		// The time manager can already be gone when this runs during teardown.
		if (TimeManager.Instance != null)
		{
			TimeManager.Instance.MasterSource.Resume();
		}
	}

	void Signal_OnResumeRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PopPopup();
	}

	/// <summary>
	/// The warning popup opens over this one; its OK answers with the handler named after the button.
	/// </summary>
	void Signal_OnAnswerRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PushPopup("WarningPopup");
		Transform warning = Manager<UIManager>.Get().transform.FindChild("WarningPopup");
		warning.FindChild("PopupElements/OkButton").GetComponent<UIButton>().onReleaseEvent.AddTarget(warning.gameObject, "Signal_On" + button.name);
	}

	/// <summary>
	/// The Android back button acts as resume.
	/// </summary>
	void OnAndroidBackButtonRelease()
	{
		Signal_OnResumeRelease(null);
	}
}
