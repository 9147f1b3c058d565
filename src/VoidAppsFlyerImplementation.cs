/// <summary>
/// AppsFlyer interface whose methods all ignore their arguments, so any analytics call through it
/// has no effect.
/// </summary>
public class VoidAppsFlyerImplementation : UnityEngine.MonoBehaviour, AppsFlyerImplementation
{
	public void Initialize(string developerKey, string appleAppId)
	{
	}

	public void RequestConversionData(string gameObjectName, string callbackMethodName)
	{
	}
	
	public void TrackEvent(string eventName, string eventValue)
	{
	}
}
