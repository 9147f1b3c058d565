/*
 * Binding contract: initialize with keys, request conversion data through a named callback, send
 * named events.
 */
using DALTETEC.Norronor;

public interface AppsFlyerImplementation {
    void Initialize(string developerKey, string appleAppId);
    void RequestConversionData(string gameObjectName, string callbackMethodName);
    void TrackEvent(string eventName, string eventValue);
}
