// Stand-in for the AppsFlyer attribution SDK (outside service, not reached): keeps what it is given.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static string AppsFlyerKey;
	public static string AppId;
	public static int LaunchesTracked;
	public static string ConversionCallbackObject;
	public static string ConversionCallbackMethod;
	public static readonly List<KeyValuePair<string, string>> TrackedEvents = new List<KeyValuePair<string, string>>();

	public static void setAppsFlyerKey(string key)
	{
		AppsFlyerKey = key;
	}

	public static void setAppID(string appleAppId)
	{
		AppId = appleAppId;
	}

	public static void trackAppLaunch()
	{
		++LaunchesTracked;
	}

	/// <summary>
	/// Only stores the names; unlike the SDK, this stub never calls them back with conversion data.
	/// </summary>
	public static void loadConversionData(string callbackObject, string callbackMethod)
	{
		ConversionCallbackObject = callbackObject;
		ConversionCallbackMethod = callbackMethod;
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		TrackedEvents.Add(new KeyValuePair<string, string>(eventName, eventValue));
	}
}
