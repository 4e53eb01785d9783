using UnityEngine;

public class LookAt : MonoBehaviour {
	public Transform target;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so the object keeps facing a moving target.
		transform.LookAt (target.position);
	}
}
