/*
 * Each frame copies Target's world position and rotation onto this object.
 */
using UnityEngine;

public class SetPosition : MonoBehaviour {
	
	public Transform Target;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Target.position;
		transform.rotation = Target.rotation;
	}
}
