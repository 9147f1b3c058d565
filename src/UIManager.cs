using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI navigation. Its pages (children with a UIPage) are shown one at a time by name; its popups
/// (children with a UIPopup) form a stack over the page. Each shown page or popup gets OnShow.
/// </summary>
public class UIManager : Manager<UIManager>
{
	public Camera UICamera;
	public LayerMask uiLayers;
	/// <summary>
	/// The screen size the UI was laid out for.
	/// </summary>
	public Vector2 referenceResolution = new Vector2(1024f, 768f);

	private readonly List<UIPopup> popups = new List<UIPopup>();

	/// <summary>
	/// The UI clock: real time, whatever the game's clock does.
	/// </summary>
	public TimeSource UITimeSource
	{
		get { return TimeManager.Instance.UISource; }
	}

	public Transform ActivePage { get; private set; }

	/// <summary>
	/// The popups shown, bottom first.
	/// </summary>
	public IList<UIPopup> PopupStack
	{
		get { return popups.AsReadOnly(); }
	}

	/// <summary>
	/// The UI starts on the start page.
	/// </summary>
	void Start()
	{
		GoToPage("StartPage");
	}

	/// <summary>
	/// The back key (Escape) released: the top popup hears OnAndroidBackButtonRelease.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && popups.Count > 0)
			popups[popups.Count - 1].SendMessage("OnAndroidBackButtonRelease", SendMessageOptions.DontRequireReceiver);
	}

	public void GoToPage(string pageName)
	{
		UIPage page = transform.Find(pageName).GetComponent<UIPage>();
		foreach (UIPage other in GetComponentsInChildren<UIPage>(true))
		{
			if (other != page)
				other.gameObject.SetActive(false);
		}
		ActivePage = page.transform;
		page.gameObject.SetActive(true);
		page.SendMessage("OnShow", page, SendMessageOptions.DontRequireReceiver);
	}

	public void PushPopup(string popupName)
	{
		UIPopup popup = transform.Find(popupName).GetComponent<UIPopup>();
		popups.Remove(popup);
		popups.Add(popup);
		popup.gameObject.SetActive(true);
		popup.SendMessage("OnShow", popup, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Hides the top popup.
	/// </summary>
	public void PopPopup()
	{
		if (popups.Count > 0)
			Hide(popups[popups.Count - 1]);
	}

	public bool IsPopupInStack(string popupName)
	{
		return popups.Exists(p => p.name == popupName);
	}

	public void RemovePopupFromStack(string popupName)
	{
		UIPopup popup = popups.Find(p => p.name == popupName);
		if (popup != null)
			Hide(popup);
	}

	void Hide(UIPopup popup)
	{
		popups.Remove(popup);
		popup.gameObject.SetActive(false);
	}

	/// <summary>
	/// AspectRatioScalingLocal: a uniform scale by the UI camera's aspect over the reference
	/// aspect.
	/// </summary>
	public Vector3 GetScaling(UILayoutAndScaling.ScalingType scalingType)
	{
		float scale = (UICamera.pixelWidth / (float)UICamera.pixelHeight) / (referenceResolution.x / referenceResolution.y);
		return new Vector3(scale, scale, scale);
	}
}
