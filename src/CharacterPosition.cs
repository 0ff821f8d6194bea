/*
 * Moves Character back toward its start position at 0.8 units per second, but only on frames when
 * Choose is between 0.05 and 0.2 units from this object. At 60 frames per second that is about
 * 0.013 units a frame.
 */
using UnityEngine;

public class CharacterPosition : MonoBehaviour {
	
	public Transform Character;
	public Transform Choose;
	Vector3 DefaultPosition;
	Vector3 DefaultForward;
	float TranslationSpeed = 0.8f;
	float RotationSpeed = 0.1f;
	float MinDistance = 0.1f;
	
	// Use this for initialization
	void Start () {
		// Start captures the pose that Update steers back toward, so Character must be placed
		// before Start runs.
		DefaultPosition = Character.position;
		DefaultForward = Character.forward;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Vector3.Distance(Choose.position, transform.position) <= 0.2f && Vector3.Distance(Choose.position, transform.position) >= 0.05f)
		{
			Character.position += (DefaultPosition - Character.transform.position).normalized * TranslationSpeed * Time.deltaTime;
		}
		
		Debug.Log("difference " + Vector3.Angle(Character.forward, DefaultForward) + " distance " + Vector3.Distance(Choose.transform.position, transform.position));
	}
}
