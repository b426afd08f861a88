using UnityEngine;

/// <summary>
/// One line of text on screen for three seconds; a new message replaces the old one.
/// </summary>
public class MessageScreen : MonoBehaviour
{
	public enum Type { UpgradePurchased }

	public TextMesh text;

	static MessageScreen instance;
	float hideTime;

	void Awake() {
		instance = this;
	}

	void Update() {
		if (hideTime > 0 && Time.time >= hideTime) {
			hideTime = 0;
			text.text = string.Empty;
		}
	}

	public static void ShowTextMessage(string message) {
		if (instance == null) {
			Debug.Log("Message: " + message);
			return;
		}
		instance.text.text = message;
		instance.hideTime = Time.time + 3;
	}

	public static void ShowErrorMessage() {
		ShowTextMessage(LocalizationManager.GetString("error_message"));
	}

	public static void ShowMessage(Type type) {
		if (type == Type.UpgradePurchased)
			ShowTextMessage(string.Format(LocalizationManager.GetString("upgrade_purchased"), GlobalStat.inst.GetLastUpgradeName()));
	}
}
