/*
 * A hazard that switches on and off and shatters chakrams entering its trigger. When MaxInterval
 * is positive, the EnableDisable coroutine toggles the collider and child particle systems after
 * random waits and replays a quiet blast sound whenever it turns on. A chakram entering the
 * trigger is destroyed and replaced by a broken prefab whose rigidbodies are pushed apart and
 * faded through GameManagerController, and a delayed respawn check is scheduled.
 */
using UnityEngine;
using System.Collections;
public class ChakramDestroyerController : MonoBehaviour {
	public float MinInterval = 1;
	public float MaxInterval = 5;
	public AudioClip FlameBlastPref;
	bool IsEnabled = true;
	public float MinExplosionForce = 200;
	public float MaxExplosionForce = 1000;
	public GameObject BrokenChakramPref;
	// Use this for initialization
	void Start () {
		PlayAudio ();
		// A MaxInterval of 0 or less keeps the hazard permanently on.
		if(MaxInterval > 0)
			StartCoroutine ("EnableDisable");
	}
	void FixedUpdate () {
	
	}
	IEnumerator EnableDisable()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(MinInterval, MaxInterval));
			IsEnabled = !IsEnabled;
			collider.enabled = IsEnabled;
			foreach(ParticleSystem P in GetComponentsInChildren<ParticleSystem>()){
				P.enableEmission = IsEnabled;
				if(IsEnabled)
					P.Play();
				else P.Stop();
			}
			PlayAudio ();
		}
	}
	void PlayAudio ()
	{
		// Plays at volume 0.03, only while enabled and when both the clip and an AudioSource
		// exist.
		if (IsEnabled && FlameBlastPref && audio)
			audio.PlayOneShot(FlameBlastPref, 0.03f);
	}
	IEnumerator CreateNewChakram () {
		yield return new WaitForSeconds(3);
		// After 3 seconds a new chakram is made only if none exists and neither the options nor
		// the pause menu is open.
		if(GameObject.FindGameObjectWithTag(Tags.ChakramTag) == null && GameObject.FindGameObjectWithTag (Tags.OptionsTag) == null && GameObject.FindGameObjectWithTag (Tags.PauseMenuTag) == null){
			GameObject GameManager = GameObject.FindGameObjectWithTag(Tags.GameManagerTag);
			GameManager.GetComponent<GameManagerController>().CreateChakram();
		}
	}
	
	void OnTriggerEnter (Collider c) {
		if (c.tag == Tags.ChakramTag) {
			Destroy (c.gameObject);
			Instantiate (DestructionEffect, c.transform.position, Quaternion.identity);
			if(audio)
				audio.Play();
			GameObject NewChakram = (GameObject)Instantiate(BrokenChakramPref, c.transform.position, c.transform.rotation);
			GameObject GameManager = GameObject.FindGameObjectWithTag (Tags.GameManagerTag);
			GameManager.GetComponent<GameManagerController>().StartFading(NewChakram, 4, 1);
			foreach(Rigidbody R in NewChakram.GetComponentsInChildren<Rigidbody>())
				R.AddForce(new Vector3(Random.Range(0, 1f), Random.Range (0, 1f), Random.Range (0, 1f)).normalized * Random.Range(MinExplosionForce, MaxExplosionForce));
			// Stopping then starting restarts the 3-second wait, so several hits in quick
			// succession lead to one check.
			StopCoroutine ("CreateNewChakram");
			StartCoroutine ("CreateNewChakram");
		}
	}
	public ParticleSystem DestructionEffect;
}
