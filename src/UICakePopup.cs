using DALTETECApp;
using DALTETEC.Core;
using UnityEngine;

/// <summary>
/// Cake popup class. Add this component on a popup gameobject that shows some cake and voice boy 
/// regarding the recipe.
/// </summary>
[AddComponentMenu("TorroVex/UI/UICakePopup")]
public class UICakePopup : MonoBehaviour
{
    protected const float cakePopupDuration = 3.0f; // 3 seconds (refer to TT4500)
    protected float cakePopupTimer;

    // Event called when the victory popup has been displayed
    void OnShow(UIPopup popup)
    {
        // The popup start time is taken from the UI clock, which keeps running while the master
        // time is paused.
        cakePopupTimer = Manager<UIManager>.Get().UITimeSource.TotalTime;
        TimeManager.Instance.MasterSource.Pause();
    }


    // execute by Unitys
    // Called once per frame before rendering 
    void Update()
    {
        float curTime = UIManager.Instance.UITimeSource.TotalTime;
        // A timer of zero or less means it is not running; setting it to -1 makes the close happen
        // only once.
        if (cakePopupTimer > 0.0f && curTime - cakePopupTimer > cakePopupDuration)
        {
            cakePopupTimer = -1.0f;
            TimeManager.Instance.MasterSource.Resume();
            Manager<UIManager>.Get().PopPopup();
        }
    }
}
