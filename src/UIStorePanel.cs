/*
 * Store panel that fills its title and optional description from locale strings, sets its
 * particles behind the title sprite and starts them, and opens store or more-games links in the
 * browser. FillPanel runs in Start and is also called from UIStartPage.Awake. Each store handler
 * reads its address from the object tagged NorronorAPI and passes it through EscapeForScript
 * before building the window.open script.
 */
using System;
using UnityEngine;
using UnityEngine.Internal;


public class UIStorePanel : MonoBehaviour
{
    public UITextField tfTitle;
    public UITextField tfDescription;
    public SpriteRenderer BerryRushTitle;

    public Transform rays;
    public Transform graphicsAnchor;
    /// <summary>
    /// With no data loader instance, both texts are left as they are. The description field is
    /// optional and is skipped when unassigned.
    /// </summary>
    public void FillPanel()
    {

        if (StrawberryDataLoader.Instance != null)
        {
            string s = StrawberryDataLoader.Instance.GetLocaleString("web_get_now");
			Debug.Log ("********* UIStorePanel *** FillPanel "+s+" "+StrawberryDataLoader.CurrentLanguage);

            tfTitle.text = StrawberryDataLoader.Instance.GetLocaleString("web_get_now");//"Get on your mobile now!"
            if (tfDescription != null)
            {
                tfDescription.text = StrawberryDataLoader.Instance.GetLocaleString("web_mobile_version");
            }
        }
		
    }
	
    // Use this for initialization
    void Start()
    {
        FillPanel();

        // Each active particle system under graphicsAnchor, nested ones included, goes one sorting
        // step below BerryRushTitle and starts playing.
        ParticleSystem[] particles = graphicsAnchor.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; ++i)
        {
			particles[i].renderer.sortingOrder = BerryRushTitle.sortingOrder-1;
            particles[i].Play();
        }
    }
	
	void Signal_OnNorronorButtonRelease(UIButton button)
	{
		if (Manager<UIRoot>.Get().IsInputLocked())
			return;
		
		Manager<UIRoot>.Get().GetComponent<StrawberryInterfaceSounds>().PlayClick();
		
		Application.ExternalEval("window.open('http://www.moregames.example','_blank')");
		MCUtilsBindings.ShowMoreGames();
	}

    /// <summary>
    /// Unlike the more-games handler, the store handlers make no input-lock check and play no click
    /// sound.
    /// </summary>
    void Signal_AndroidButtonRelease(UIButton button)
    {
        // Store URLs come from the NorronorAPIManager and are escaped before they are placed
        // inside a single-quoted script string.
        NorronorAPIManager norronorAPI = GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>();
        Application.ExternalEval("window.open('"+EscapeForScript(norronorAPI.Url_Google)+"','_blank')");
    }
	
	void Signal_AmazonButtonRelease(UIButton button) 
	{	
            NorronorAPIManager norronorAPI = GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>();
			Application.ExternalEval("window.open('"+EscapeForScript(norronorAPI.Url_Amazon)+"','_blank')");
	}
	
	void Signal_IOSButtonRelease(UIButton button) 
	{
            NorronorAPIManager norronorAPI = GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>();
			Application.ExternalEval("window.open('"+EscapeForScript(norronorAPI.Url_IOS)+"','_blank')");
	}
	
	void Signal_WP8ButtonRelease(UIButton button)
	{
            NorronorAPIManager norronorAPI = GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>();
			Application.ExternalEval("window.open('"+EscapeForScript(norronorAPI.Url_Windows)+"','_blank')");
	}

	/// <summary>
	/// Backslashes are doubled before quotes are escaped; the reverse order would double the
	/// backslash added for each quote. Example: it's becomes it\'s, and a null URL becomes an empty
	/// string, so window.open receives ''.
	/// </summary>
	private static string EscapeForScript(string value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		return value.Replace("\\", "\\\\").Replace("'", "\\'");
	}
}
