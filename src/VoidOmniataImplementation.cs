/*
 * Omniata interface that does nothing: every call returns without effect, and ProcessEvents always
 * reads false and ignores writes.
 */
using System.Collections.Generic;

public class VoidOmniataImplementation : UnityEngine.MonoBehaviour, OmniataImplementation 
{
	public bool ProcessEvents
	{
		get
		{
			return false;
		}
		set
		{
		}
	}
	
	public void Initialize(string apiKey, string userId)
	{
	}
	
	public void TrackSessionBegin()
	{
	}
	
	public void TrackEvent(string eventName, Dictionary<string, string> parameters)
	{
	}
}
