/*
 * Scrolls three background layers to the left. Each layer is a pair of side-by-side sprites that
 * wrap around, moving at a speed eased toward a target, with textures chosen by city level.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlaneInfo {
	public float speedCoeff;
	public Transform node;
	public Transform node2;
}

public class CityNode : MonoBehaviour {

	public List<PlaneInfo> planes;

	public static string path = "Textures/City/";

    void Start () {
	    SetCityLevel(1);
		speedLevel = 0.1f;
    }
	

	private float speedBase = 6;

	private float startTime;
	private float width = 4.8f;

	public float speedLevel;
	public float duration; // duration of 'speed change animation', in second

	private float targetSpeedLevel;
	private float start_change_time;

	void Update () {

	    // The lerp weight grows from 0 to 1 over duration seconds after SetCitySpeed, so
	    // speedLevel reaches the target by then.
	    speedLevel = Mathf.Lerp(speedLevel, targetSpeedLevel, Mathf.Clamp01((Time.time - start_change_time)/duration));
		
		var delta = speedLevel * speedBase * Time.deltaTime;

		foreach(var plane in planes) {
			var p = plane.node.localPosition;
			p.x -= delta * plane.speedCoeff;
			// node2 stays one width to the right of node: x -4.75 moved by 0.1 gives -4.85, which
			// wraps to -0.05, with node2 at 4.75.
			if(p.x <= -width) {
				p.x += width;
			}
			plane.node.localPosition = p;
			p.x += width;
			plane.node2.localPosition = p;
		}

	}

	public void SetCitySpeed(float speed) {
		start_change_time = Time.time;
		targetSpeedLevel = speed;
	}

	public void SetCityLevel(int level) {
		// Level 12 becomes 9, so the first three planes get the Resources sprites
		// Textures/City/9/1 to 3.
		level = Mathf.Clamp(level, 1, 9);

		var pfx = path + level.ToString() + "/";
		for(int i=1; i<=3; ++i) {
			var plane = planes[i-1];

			var sprite = Resources.Load<Sprite>(pfx + i.ToString());

			plane.node.GetComponent<SpriteRenderer>().sprite = sprite;
			plane.node2.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}
}
