using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the windows as its children, inactive until shown. Shown windows stack up and close
/// from the top; each may have an action run when it closes. While any is up, touches don't reach
/// the game behind it.
/// </summary>
public class WindowManager : MonoBehaviour
{
	public static WindowManager instance;

	Stack<KeyValuePair<WindowBase, Action>> shown = new Stack<KeyValuePair<WindowBase, Action>>();

	void Awake() {
		instance = this;
		InputManager.disable = false;
	}

	public static bool AnyWindowShowed() {
		return instance != null && instance.shown.Count > 0;
	}

	public T GetWindow<T>() where T : WindowBase {
		foreach (Transform child in transform) {
			T window = child.GetComponent<T>();
			if (window != null)
				return window;
		}
		return null;
	}

	public void ShowWindow<T>(T window, Action onClose = null) where T : WindowBase {
		window.gameObject.SetActive(true);
		foreach (var entry in shown)
			if (entry.Key == window)
				return;
		shown.Push(new KeyValuePair<WindowBase, Action>(window, onClose));
		InputManager.disable = true;
	}

	public void CloseTopmost() {
		var top = shown.Pop();
		top.Key.gameObject.SetActive(false);
		InputManager.disable = shown.Count > 0;
		if (top.Value != null)
			top.Value();
	}
}
