/// <summary>
/// Forwards analytics calls directly to the AppsFlyer plugin: Initialize sets the developer key and
/// app id and then reports an app launch, and conversion data is returned through a named object's
/// callback.
/// </summary>
public class UnitySdkAppsFlyerImplementation : UnityEngine.MonoBehaviour, AppsFlyerImplementation
{
	public void Initialize(string developerKey, string appleAppId)
	{
		AppsFlyer.setAppsFlyerKey(developerKey);
		AppsFlyer.setAppID(appleAppId);
		AppsFlyer.trackAppLaunch();
	}

	public void RequestConversionData(string gameObjectName, string callbackMethodName)
	{
		AppsFlyer.loadConversionData(gameObjectName, callbackMethodName);
	}	
	
	public void TrackEvent(string eventName, string eventValue)
	{
		AppsFlyer.trackEvent (eventName, eventValue);
	}
}
