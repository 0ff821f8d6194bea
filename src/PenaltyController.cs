/*
 * Adds a fixed penalty score through the game manager, at the hit position, whenever a thrown
 * object enters this trigger, and plays the attached sound unless it is already playing.
 */
using UnityEngine;

public class PenaltyController : MonoBehaviour {
	
	GameManagerController gameManagerController;
	
	public int PenltyScore=250;


	// Use this for initialization
	void Start () {
		gameManagerController=GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>();
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.transform.tag==Tags.ThrowingObjectTag)
		{
			
			gameManagerController.AddPenaltyBonus(PenltyScore,c.transform.position);
			
			if(audio)
				if(!audio.isPlaying)
					audio.Play();
			
		}
	}
	
}
