using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PushNotificationsManager : Manager<PushNotificationsManager> 
{
	protected const int DayInSeconds = 24 * 60 * 60;
	
	public static PushNotificationsManager Instance
	{
		get { return Manager<PushNotificationsManager>.Get(); }
	}
	
	protected int numDelayedNotifications = 0;
	protected List<string> notificationStrings = new List<string>();

	/// <summary>
	/// Must run before the first pause. With the list empty, pausing only cancels notifications and
	/// schedules none.
	/// </summary>
	public void Init()
	{
		notificationStrings.Add(StrawberryDataLoader.Instance.GetLocaleString("pushnotification_notification1"));
		notificationStrings.Add(StrawberryDataLoader.Instance.GetLocaleString("pushnotification_notification2"));
		notificationStrings.Add(StrawberryDataLoader.Instance.GetLocaleString("pushnotification_notification3"));
		notificationStrings.Add(StrawberryDataLoader.Instance.GetLocaleString("pushnotification_notification4"));
		notificationStrings.Add(StrawberryDataLoader.Instance.GetLocaleString("pushnotification_notification5"));
		notificationStrings.Add(StrawberryDataLoader.Instance.GetLocaleString("pushnotification_notification6"));
	}
	
	protected void ScheduleNotificationWithSafeTimeSpan(string notificationString, int secondsDelay)
	{
		DateTime pushDate = DateTime.Now.AddSeconds(secondsDelay);

		// Hours 22:00–06:59 count as night. A push that lands then is moved to the next 07:00,
		// plus 30 minutes for each push already moved in this pass. Example: pushes due at 23:10
		// and 23:40 become 07:00 and 07:30 the next day; one due at 01:00 becomes 07:00 that day.
		if (pushDate.TimeOfDay.Hours >= 22 || pushDate.TimeOfDay.Hours < 7)
		{
			var date = pushDate.Date.AddDays(pushDate.TimeOfDay.Hours < 7 ? 0 : 1).AddHours(7);
			pushDate = date.AddMinutes(30 * this.numDelayedNotifications);

			this.numDelayedNotifications++;
		}

		// Rounded up to whole seconds, so the push never fires before the computed time.
		var newSecondsDelay = Mathf.CeilToInt((float)(pushDate - DateTime.Now).TotalSeconds);

		LocalNotifications.Schedule(notificationString, "View", newSecondsDelay, "Berry Rush");
	}
	
	protected void ScheduleLocalNotifications()
	{
		if (this.notificationStrings == null)
		{
			return;
		}

		// Clears out any notifications that we didn't cancel from last time.
		// It's entirely feasible for the user to restart our app and never get a chance for the notifications to get cancelled again.
		LocalNotifications.CancelAll();

		// Reset so the 30-minute stagger restarts with each scheduling pass.
		this.numDelayedNotifications = 0;

		// The integer Range excludes its upper bound, so any of the strings can be picked, and the
		// same one may repeat.
		if (this.notificationStrings.Count > 0)
		{
			// One day later.
			ScheduleNotificationWithSafeTimeSpan(this.notificationStrings[UnityEngine.Random.Range(0, this.notificationStrings.Count)], DayInSeconds);
			// Three days later.
			ScheduleNotificationWithSafeTimeSpan(this.notificationStrings[UnityEngine.Random.Range(0, this.notificationStrings.Count)], 3 * DayInSeconds);
			// 10 days later.
			ScheduleNotificationWithSafeTimeSpan(this.notificationStrings[UnityEngine.Random.Range(0, this.notificationStrings.Count)], 10 * DayInSeconds);
		}
	}
	
	private void TestNotifications()
	{
	}
	
	protected new void Awake()
	{
		base.Awake();
	}
	
	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			// Sets up the Schedule upon pausing, because OnApplicationQuit is not guaranteed to get called!
			ScheduleLocalNotifications();
		}
		else
		{
			// Clear the push notifications from the status bar upon resuming the app.
			LocalNotifications.CancelAll();
		}
	}
}
