/*
 * Writes the given string into the TextMesh on its own object.
 */
using UnityEngine;

public class Counter : MonoBehaviour
{
	public void SetText(string s) {
		GetComponent<TextMesh>().text = s;
	}
}
