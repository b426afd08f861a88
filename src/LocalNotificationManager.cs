/// <summary>
/// Forwards notification scheduling and cancelling to one static manager, the Android
/// implementation.
/// </summary>
public static class LocalNotificationManager {
	static INotificationManager manager = new AndroidNotificationManager();

	public static void SetNotification(string body, int delaySeconds, string title) {
		manager.SetNotification(body, delaySeconds, title);
	}

	public static void CancelAllNotification() {
		manager.CancelAllNotification();
	}
}
