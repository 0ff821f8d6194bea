/*
 * Gives other code one public call that plays this object's audio source.
 */
using UnityEngine;

public class PlayAudioClip : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

	public void StartPlay()
	{
		audio.Play();
	}

}
