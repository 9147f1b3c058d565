using UnityEngine;

/// <summary>UI navigation: pages by name and a stack of popups; has its own clock.</summary>
public class UIManager : Manager<UIManager>
{
	public Camera UICamera;
	public LayerMask uiLayers;

	public TimeSource UITimeSource { get; } = new TimeSource();

	public Transform ActivePage
	{
		get { return null; }
	}

	public void GoToPage(string pageName)
	{
	}

	public void PushPopup(string popupName)
	{
	}

	public void PopPopup()
	{
	}

	public bool IsPopupInStack(string popupName)
	{
		return false;
	}

	public void RemovePopupFromStack(string popupName)
	{
	}

	public Vector3 GetScaling(UILayoutAndScaling.ScalingType scalingType)
	{
		return Vector3.one;
	}
}
