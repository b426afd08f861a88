// Stands in for the phone's local notifications plugin: scheduled notifications are shown to the person and kept in a list.
using System;
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		static readonly List<string> scheduled = new List<string>();

		public static int Send(TimeSpan delay, string title, string message)
		{
			UnityEngine.Host.Show("Notification in " + delay + ": " + title + " - " + message);
			scheduled.Add(title + " - " + message);
			return scheduled.Count;
		}

		public static void CancelAll()
		{
			scheduled.Clear();
			UnityEngine.Host.Show("All notifications cancelled");
		}
	}
}
