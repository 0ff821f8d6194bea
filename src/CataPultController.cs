/*
 * Drives a catapult that launches a fixed number of projectiles on a randomized schedule. Start
 * takes the Animator and starts the StartThrowing coroutine by name. Each loop sets the "Throw"
 * animator integer to 1 while waiting, then to 2 for the throw, spawns the prefab at
 * ThrowingDirection with random force and torque, and updates an optional on-screen counter. After
 * the loop the parameter returns to 0 and the child named "Target" is destroyed.
 */
using UnityEngine;
using System.Collections;

public class CataPultController : MonoBehaviour {
	public float ThrowMinInterval = 1;
	public float ThrowMaxInterval = 2;
	public int Count = 5;
	public float WaitMinInterval = 3;
	public float WaitMaxInterval = 6;
	public GameObject throwingObjectsCounter;
	TextMesh Counter;
	Animator anim;
	public Transform ThrowingDirection;
	public GameObject ThrowObjectPref;
	string CName = "StartThrowing";
	public float ThrowForceMin = 500;
	public float ThrowForceMax = 1000;
	public float ThrowTorqueForceMin = 100;
	public float ThrowTorqueForceMax = 200;
	string ThrowKey = "Throw";
	public AudioClip ResetPosition;
	// Use this for initialization
	void Start () {
		anim = gameObject.GetComponent<Animator>();
		StartCoroutine(CName);
		if(throwingObjectsCounter)
		{
			foreach(Renderer R in throwingObjectsCounter.GetComponentsInChildren<Renderer>())
				R.enabled = true;
			Counter = throwingObjectsCounter.GetComponentInChildren<TextMesh>();
			// Shows Count + 1 because the loop also runs when Count is 0, so Count 5 gives six
			// throws.
			Counter.text = (Count + 1).ToString ();
		}
	}
	bool IsPlay;
	IEnumerator StartThrowing()
	{
		// With Count 5 the loop runs for 5, 4, 3, 2, 1 and 0, six iterations.
		while(Count >= 0)
		{
			anim.SetInteger (ThrowKey, 1);
			yield return new WaitForSeconds(Random.Range(WaitMinInterval, WaitMaxInterval));
			anim.SetInteger(ThrowKey, 2);
			audio.Play();
			yield return new WaitForSeconds(Random.Range(ThrowMinInterval, ThrowMaxInterval));
			GameObject ThrowObject = (GameObject)Instantiate(ThrowObjectPref, ThrowingDirection.transform.position, ThrowingDirection.transform.rotation);
			ThrowObject.rigidbody.AddForce(ThrowingDirection.forward * Random.Range (ThrowForceMin, ThrowForceMax));
			// The torque axis is a random vector with non-negative components, not normalized,
			// scaled by a random torque strength.
			ThrowObject.rigidbody.AddTorque(new Vector3(Random.Range (0f, 1f), Random.Range (0f, 1f), Random.Range (0f, 1f)) *
			       				Random.Range (ThrowTorqueForceMin, ThrowTorqueForceMax));
			if(Counter)
				Counter.text = Count.ToString ();
			Count--;
			yield return new WaitForSeconds (.5f);
			audio.PlayOneShot(ResetPosition);
			yield return new WaitForSeconds (1.5f);
		}
		anim.SetInteger(ThrowKey, 0);
		Destroy (transform.Find("Target").gameObject);
	}
	void Update () {
	
	}
	public void Pause()
	{
		IsPlay = false;
	}
	public void Play()
	{
		if (!IsPlay)
			IsPlay = true;
	}
}
