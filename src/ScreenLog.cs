/*
 * Each message goes to the Unity log and to one static list capped at five, oldest dropped first,
 * which the awake instance shows newest last.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The last five log messages, on screen.
/// </summary>
public class ScreenLog : MonoBehaviour
{
	public TextMesh text;

	static ScreenLog instance;
	static List<string> lines = new List<string>();

	void Awake() {
		instance = this;
	}

	public static void AddMessage(string message) {
		Debug.Log(message);
		lines.Add(message);
		if (lines.Count > 5)
			lines.RemoveAt(0);
		// Messages added before any ScreenLog wakes are still kept and appear with the next
		// message.
		if (instance != null)
			instance.text.text = string.Join("\n", lines);
	}
}
