/*
 * Gives other code one public call that plays this object's audio source.
 */
using UnityEngine;

public class PlaySoundClip : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Play()
	{
		audio.Play();
	}
}
