/*
 * Drives the start screen. Its Signal_On...Release handlers each return early when UIRoot reports
 * input locked; otherwise they play the click sound and then switch page, push a popup, open a
 * link or refresh the news button. Awake sets up the language selector, the more-games icon, two
 * button positions and any store panel. OnEnable restarts the title animation and star particles,
 * turns the game camera off and finds the parallax anchors that Update moves every frame. OnShow
 * reports the page to analytics when that manager exists and hides most buttons on a first
 * tutorial run, and OnDisable undoes OnEnable.
 */
using System;
using UnityEngine;
using Ionic.Zip;

[AddComponentMenu("TorroVex/UI/UIStartpage")]
public class UIStartPage : MonoBehaviour

{
    //[Header("Buttons")]
    public UIButton cookbookButton;
    public UIButton optionsButton;
    public UIButton norronorButton;
    public UIButton newsButton;
    public UIButton shopButton;
    public UIButton inAppButton;
    public UIButton highscoresButton;
    public UIButton helpButton;

    //[Header("Particles")]
    public ParticleSystem fxStarsRight;
    public ParticleSystem fxStarsLeft;
    public ParticleSystem fxStarsBottomRight;
    public ParticleSystem fxStarsBottomLeft;

    //[Header("Languages")]
    public GameObject AGLogo;
    public GameObject rightBerry;
    public GameObject leftBerry;
    public UILanguageSelector languageSelector;
    public SpriteRenderer gameLogoSpriteRenderer;

    protected bool blinkActive = false;

    private GameObject title;

    /// <summary>
    /// Reads total and unread counts from NorronorNewsManager. With any news, the button is set
    /// Active and the badge shows only while unread is above zero, with the count as its text. With
    /// no news, the badge is hidden and the button is set Desactive. Example: total 5 and unread 0
    /// give an active button without a badge; total 5 and unread 2 show a badge reading 2.
    /// </summary>
    public void UpdateNewsfeedButton()
    {
        int total = NorronorNewsManager.Instance.TotalNews;
        int unread = NorronorNewsManager.Instance.UnreadNews;

        Transform newsTransform = newsButton.transform;

        if (total > 0)
        {
            newsTransform.gameObject.GetComponent<UIButton>().State =  UIButton.StateType.Active;
            newsTransform.FindChild("notificationsBadge").gameObject.SetActive(unread > 0);
            if (unread > 0)
            {
                newsTransform.FindChild("notificationsBadge/text").GetComponent<UITextField>().text = unread.ToString ();
            }
        }
        else
        {
            newsTransform.FindChild("notificationsBadge").gameObject.SetActive(false);
            newsTransform.gameObject.GetComponent<UIButton>().State =  UIButton.StateType.Desactive;
        }
    }

    /// <summary>
    /// It switches to the in-game page first and then starts the game with true, whereas the
    /// warning popup's restart handlers pass false.
    /// </summary>
    void Signal_OnPlayRelease(UIButton button)
    {
		
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().GoToPage("IngamePageWEB");
        Manager<StrawberryGame>.Get().StartGame(true);
    }
	
    void Signal_OnCakesButtonRelease(UIButton button)
    {
		
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().GoToPage("CookCategoriesPage");
		
    }
	
    void Signal_OnShopButtonRelease(UIButton button)
    {
		
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().GoToPage("ShopPage");
		
    }
	
    void Signal_OnInAppButtonRelease(UIButton button)
    {
		
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        // The category is set before GoToPage, so the page opens on Characters. The search
        // includes inactive children, and if UIManager has no UIInAppPage under it, indexing [0]
        // throws.
        Manager<UIManager>.Get().GetComponentsInChildren<UIInAppPage>(true)[0].currentCategory = UIInAppPage.InAppCategories.Characters;
        Manager<UIManager>.Get().GoToPage("InAppPage");
		
    }
	
    void Signal_OnHelpRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        // Help and options are pushed as popups over this page instead of replacing it through
        // GoToPage.
        Manager<UIManager>.Get().PushPopup("HelpPopup");
    }
	
    void Signal_OnOptionsButtonRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        Manager<UIManager>.Get().PushPopup("OptionsPopupWeb");
		// The analytics manager may be absent; tracking is then skipped, but the popup still
		// opens.
		if(StrawberryOmniataManager.Instance != null)
		{
			StrawberryOmniataManager.Instance.TrackUiPopup(OmniataIds.Popup_Options);
		}
    }
	
    void Signal_OnNewsButtonRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
        {
            return;
        }
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        // The news button only refreshes its own state and badge; it opens nothing.
        UpdateNewsfeedButton();
    }

    void Signal_OnNorronorButtonRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
            return;
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
		
        // Both calls run: the script opens a new browser tab, and then the bindings call runs as
        // well.
        Application.ExternalEval("window.open('http://www.moregames.example','_blank')");
        MCUtilsBindings.ShowMoreGames();
    }
	
    void Signal_OnHighscoresButtonRelease(UIButton button)
    {
        if (Manager<UIRoot>.Get().IsInputLocked())
            return;
		
        Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
        // Needs an object tagged "NorronorAPI" in the scene; with none, the lookup returns null
        // and this line throws.
        GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>().ShowHighscores();
        Debug.Log("SHOW HIGHSCORES");
    }

    void OnEnable()
    {
        // Resets the title clip: Play with StopAll, rewind to normalized time 0 and Sample, so the
        // first frame is applied before the object is shown.
        title = transform.FindChild("TopCenterAnchor/Background/animation_title").gameObject;
        title.animation.Play("strawberry_title_anim", PlayMode.StopAll);
        title.animation["strawberry_title_anim"].normalizedTime = 0F;
        title.animation.Sample();
        title.SetActive(true);

        // The left stars go one sorting step below the Characters sprite so they draw behind it,
        // and the next line copies that order to all four systems. Example: Characters at 10 puts
        // every star system at 9.
        fxStarsLeft.renderer.sortingOrder = transform.FindChild("CenterAnchor/Characters").GetComponent<SpriteRenderer>().sortingOrder - 1;
               
        fxStarsRight.renderer.sortingOrder = fxStarsBottomRight.renderer.sortingOrder = fxStarsBottomLeft.renderer.sortingOrder = fxStarsRight.renderer.sortingOrder = fxStarsLeft.renderer.sortingOrder;
			
        fxStarsLeft.gameObject.SetActive(true);
        fxStarsLeft.Play();
        fxStarsRight.gameObject.SetActive(true);
        fxStarsRight.Play();
        fxStarsBottomLeft.gameObject.SetActive(true);
        fxStarsBottomLeft.Play();
        fxStarsBottomRight.gameObject.SetActive(true);
        fxStarsBottomRight.Play();

        // The game camera stays off while the start page is enabled; OnDisable turns it back on.
        StrawberryGame.Instance.DisableCamera();

        parallaxOffset = Vector2.zero;
        parallaxPos = transform.FindChild("SpotsBG");
        parallaxNeg0 = transform.FindChild("TopCenterAnchor");
        // The start position is captured so UpdateParallax can offset the top anchor around it and
        // OnDisable can put it back.
        parallaxNeg0StartPos = parallaxNeg0.localPosition;
        parallaxNeg1 = transform.FindChild("CenterAnchor");
        // A rate of 60 makes the first step close most or all of the gap. At 60 frames a second,
        // 60 × 1/60 = 1, so the offset snaps straight to the target.
        UpdateParallax(60f);
    }

    void OnDisable()
    {
        // The null checks let this run during teardown, when the game instance or the referenced
        // objects may already be gone.
        if(StrawberryGame.Instance != null)
        {
            StrawberryGame.Instance.EnableCamera();
        }


        if (fxStarsLeft != null)
        {
            fxStarsLeft.gameObject.SetActive(false);
            fxStarsLeft.Stop();

            fxStarsRight.gameObject.SetActive(false);
            fxStarsRight.Stop();

            fxStarsBottomLeft.gameObject.SetActive(false);
            fxStarsBottomLeft.Stop();

            fxStarsBottomRight.gameObject.SetActive(false);
            fxStarsBottomRight.Stop();
        }

        if (title != null)
        {
            // Rewinds the title to its first frame before hiding it, so it is in its starting pose
            // when shown again.
            title.animation.Play("strawberry_title_anim", PlayMode.StopAll);
            title.animation["strawberry_title_anim"].normalizedTime = 0F;
            title.animation.Sample();
            title.SetActive(false);
        }

        if (parallaxNeg0 != null)
        {
            parallaxNeg0.localPosition = parallaxNeg0StartPos;
        }
    }

    void OnShow(UIPage page)
    {
		if(StrawberryOmniataManager.Instance != null)
		{
			StrawberryOmniataManager.Instance.TrackUiMenu(OmniataIds.Page_StartPage);
		}

        StrawberryTutorialManager tm = Manager<StrawberryTutorialManager>.Get();

		// A stored value of 0 or below counts as the first tutorial run. Options, more-games,
		// shop, highscores and help are then hidden. Cookbook, news, in-app and both berries are
		// hidden either way, and the logo is always shown.
		bool isFirstTimeTutorial = EncryptedPlayerPrefs.GetInt("firstTimeTutorial") <=0;

        optionsButton.gameObject.SetActive(!isFirstTimeTutorial);
        norronorButton.gameObject.SetActive(!isFirstTimeTutorial);
        shopButton.gameObject.SetActive(!isFirstTimeTutorial);
        cookbookButton.gameObject.SetActive(false);
        newsButton.gameObject.SetActive(false);
        inAppButton.gameObject.SetActive(false);
        highscoresButton.gameObject.SetActive(!isFirstTimeTutorial);
        helpButton.gameObject.SetActive(!isFirstTimeTutorial);
        rightBerry.SetActive(false);
        leftBerry.SetActive(false);
        AGLogo.SetActive(true);

        UpdateNewsfeedButton();

        // The logo sprite follows the current language; OnLanguageChanged repeats this so a
        // language switch updates it.
        gameLogoSpriteRenderer.sprite = Manager<UIDatas>.Get().GetGameLogoLocalizedSprite(StrawberryDataLoader.CurrentLanguage);
    }
	
	public void OnLanguageChanged() {
		gameLogoSpriteRenderer.sprite = Manager<UIDatas>.Get().GetGameLogoLocalizedSprite(StrawberryDataLoader.CurrentLanguage);
	}
	
	void Update() {
		// A rate of 16 per second: with a 0.02 s frame, each frame closes 0.32 of the gap to the
		// target offset.
		UpdateParallax(16f);
	}
	
	/// <summary>
	/// These are assigned in OnEnable, which Unity runs before the first Update, so UpdateParallax
	/// finds them set.
	/// </summary>
	private Vector2 parallaxOffset = Vector2.zero;
	private Transform parallaxPos, parallaxNeg0, parallaxNeg1;
	private Vector3 parallaxNeg0StartPos;
	
	/// <summary>
	/// The target offset comes from input. Horizontal is doubled, clamped to ±0.8 and negated;
	/// vertical is clamped to [-1, 0.2]; both are then scaled by 0.25. Example: horizontal 0.5 and
	/// vertical 1 give (-0.2, 0.05). The current offset eases toward the target by min(1, lerp ×
	/// delta), using TimeManager's master delta time.
	/// </summary>
	void UpdateParallax(float lerp)
	{
		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		Vector2 newParallaxOffset = new Vector2(-Mathf.Clamp(Input.GetAxis("Horizontal")*2, -0.8f, 0.8f), Mathf.Clamp(Input.GetAxis("Vertical"), -1f, 0.2f)) * 0.25f;
		parallaxOffset = Vector2.Lerp(parallaxOffset, newParallaxOffset, Mathf.Min(1f, lerp * deltaTime));

		//Neg 1 is on the front and <1 is quicker
		parallaxPos.localPosition = parallaxOffset;
		// The top anchor moves half as far as the background, in the opposite direction and around
		// its start position. The center anchor moves the full amount in the opposite direction.
		parallaxNeg0.localPosition = parallaxNeg0StartPos+(Vector3)(-parallaxOffset/2);
		parallaxNeg1.localPosition = -parallaxOffset;
	}
	
	void Awake()
	{
		Debug.Log("Awake DI UISTARTPAGE");
		
		// The selector is initialized before the current language is forced again. It stays
		// visible unless both its embedded and default languages are en.
		languageSelector.Initialize();
		StrawberryDataLoader.Instance.ForceChangeLanguage(StrawberryDataLoader.CurrentLanguage);
		languageSelector.gameObject.SetActive(!(languageSelector.EmbeddedLanguage.Equals("en") && languageSelector.DefaultLanguage.Equals("en")));
		
		// Shows the more-games icon instead of the Norronor one, and places the more-games and
		// shop buttons at fixed local positions.
		transform.FindChild("TopLeftAnchor/NorronorButton/icon_moregames").gameObject.SetActive(true);
		transform.FindChild("TopLeftAnchor/NorronorButton/icon_norronor").gameObject.SetActive(false);
		norronorButton.transform.localPosition = new Vector3(0.58f, -8.6f, 0f);
		shopButton.transform.localPosition = new Vector3(shopButton.transform.localPosition.x, 9.03f, 0f);
		
		// Refills the first active store panel found, so its text is looked up after the language
		// has been forced. If there is no panel, nothing happens.
		UIStorePanel storePanel = UnityEngine.Object.FindObjectOfType<UIStorePanel>();
		if(storePanel != null)
		{
			storePanel.FillPanel();
			
		}
	}
}
