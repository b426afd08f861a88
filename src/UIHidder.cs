using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Hides its children while a condition holds and shows them again when it ends.
/// </summary>
public class UIHidder : MonoBehaviour
{
	public void StartMultiplierWatcher() {
		StartCoroutine(Watch(() => GameController.instance.multiplier > 1));
	}

	public void StartMenuWatcher() {
		StartCoroutine(Watch(() => GameController.instance.activeMenu != GameController.ActiveMenu.PlayWindow));
	}

	IEnumerator Watch(Func<bool> hide) {
		bool hidden = false;
		while (true) {
			// Children are only touched when the state changes, so other code may still show or hide them.
			if (hide() != hidden) {
				hidden = !hidden;
				foreach (Transform child in transform)
					child.gameObject.SetActive(!hidden);
			}
			yield return null;
		}
	}
}
