/*
 * On Start, fills the sibling TextMesh with the text stored under key, or with key itself when no
 * such text exists.
 */
using UnityEngine;

public class LocalizedTextSetter : MonoBehaviour
{
	public string key;

	void Start() {
		GetComponent<TextMesh>().text = LocalizationManager.GetString(key);
	}
}
