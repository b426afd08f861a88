/*
 * Base for windows. Show only activates the object, so WindowManager neither stacks it nor blocks
 * input.
 */
using UnityEngine;

public class WindowBase : MonoBehaviour
{
	public WindowManager managerInstance {
		get { return WindowManager.instance; }
	}

	public void Show() {
		gameObject.SetActive(true);
	}
}
