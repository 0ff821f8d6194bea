/*
 * Plays feedback when a chakram or an object tagged OtherTag hits this object: a sound, optional
 * particles and, for a positive PenaltyBonus, a score change reported to GameManagerController
 * with a vibration.
 */
using UnityEngine;

public class CollisionEffectController : MonoBehaviour {
	public GameObject AudioClipPref;
	public GameObject ParticlePref;
	public Transform ParticlePrefTransform;
	public int PenaltyBonus;
	public string OtherTag;
	void OnCollisionEnter(Collision c)
	{
		// Collisions use the first contact point; triggers use the other object's position.
		StartEffect (c.transform.tag, c.contacts [0].point);
	}
	void OnTriggerEnter (Collider c) {
		StartEffect (c.transform.tag, c.transform.position);
	}
	void StartEffect(string tag, Vector3 point) {
		if (tag == Tags.ChakramTag || tag == OtherTag) {
			// Without a sound prefab the object's own AudioSource plays, and is not restarted
			// while still playing.
			if(AudioClipPref == null){
				if(!audio.isPlaying) audio.Play ();
			}
			else
				Instantiate (AudioClipPref, point, Quaternion.identity);
			if(ParticlePref)
			{
				if(ParticlePrefTransform)
					Instantiate (ParticlePref, ParticlePrefTransform.position, ParticlePrefTransform.rotation);
				else Instantiate (ParticlePref, point, Quaternion.identity);
			}
			if(PenaltyBonus > 0)
			{
				GameObject GameManager = GameObject.FindGameObjectWithTag (Tags.GameManagerTag);
				GameManager.GetComponent<GameManagerController>().AddPenaltyBonus(PenaltyBonus,point);
				SettingsController.Vibrate();
			}
		}
	}
}
