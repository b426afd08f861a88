using UnityEngine;

public class SetLayer : MonoBehaviour {
	public int layer;
	// Use this for initialization
	void Start () {
		Set();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Set()
	{
		GetComponent<MeshRenderer>().sortingOrder =layer;
	}
}
