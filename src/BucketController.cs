/*
 * Moves and scales the moneyTop sprites to show a fill ratio, and switches their renderers on or
 * off.
 */
using UnityEngine;

public class BucketController : MonoBehaviour
{
	public Transform moneyTop;

	public void SetRatio(float ratio) {
		var l = moneyTop.localPosition;
		// Ratio 0 gives y -0.255 and scale 0.8; ratio 1 gives y 0.325 and scale 1.
		moneyTop.localPosition = new Vector3(l.x, -0.255f + ratio * 0.58f, l.z);

		var s = 0.8f + ratio * 0.2f;
		moneyTop.localScale = new Vector3(s, s, 1);
	}

	public void Hide() {
		foreach(var spr in moneyTop.GetComponentsInChildren<SpriteRenderer>()) {
			spr.enabled = false;
		}
	}

	public void Show() {
		foreach(var spr in moneyTop.GetComponentsInChildren<SpriteRenderer>()) {
			spr.enabled = true;
		}
	}
}
