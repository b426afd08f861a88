/*
 * Implements INotificationManager with the SimpleAndroidNotifications library, scheduling each
 * notification delay seconds from now.
 */
using System;
using Assets.SimpleAndroidNotifications;

class AndroidNotificationManager : INotificationManager {
	public void SetNotification(string body, int delay, string title) {
		NotificationManager.Send(TimeSpan.FromSeconds(delay), title, body);
	}

	public void CancelAllNotification() {
		NotificationManager.CancelAll();
	}
}
