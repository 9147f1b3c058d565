// Stand-in for the native local-notifications plugin (device service, not rebuilt): keeps the scheduled list.
using System.Collections.Generic;

public static class LocalNotifications
{
	public class Notification
	{
		public string text;
		public string action;
		public int secondsFromNow;
		public string title;
	}

	public static readonly List<Notification> Scheduled = new List<Notification>();

	public static void Schedule(string text, string action, int secondsFromNow, string title)
	{
		Scheduled.Add(new Notification { text = text, action = action, secondsFromNow = secondsFromNow, title = title });
	}

	public static void CancelAll()
	{
		Scheduled.Clear();
	}
}
