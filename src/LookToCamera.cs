/*
 * Each physics step, turns every transform in Refs so its forward axis faces the main camera.
 */
using UnityEngine;

public class LookToCamera : MonoBehaviour {
    public Transform[] Refs;
	void Start () {
	
	}
	
	void FixedUpdate () {
        foreach (Transform it in Refs)
        {
            it.rotation = Quaternion.LookRotation((Camera.main.transform.position - it.position).normalized);
        }
	}
}
