/*
 * Contract for scheduling a notification after a delay and cancelling all pending ones.
 */
using UnityEngine;

interface INotificationManager  {
	void SetNotification (string body, int delay, string title);
	void CancelAllNotification();
}
