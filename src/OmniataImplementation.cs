/*
 * Analytics backend contract: initialize with a key and user id, begin a session, and send events
 * with string parameters.
 */
using System.Collections.Generic;
using DALTETEC.Norronor;

public interface OmniataImplementation
{
	bool ProcessEvents { get; set; }
	
	void Initialize(string apiKey, string userId);
	void TrackSessionBegin();
	
	void TrackEvent(string eventName, Dictionary<string, string> parameters);
}
