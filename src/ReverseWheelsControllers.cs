/*
 * A component whose only method, Start, is empty.
 */
using UnityEngine;

public class ReverseWheelsControllers : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
