/*
 * When a collider named "Head" enters this trigger, shows the Birds renderers and plays both
 * sounds, then hides and silences Birds after 2.5 seconds.
 */
using UnityEngine;

public class Ground : MonoBehaviour {
	float EnableBirdsInterval = 2.5f;
	float EnableBirdsTimer;
	bool EnableBirds;
	public GameObject Birds;
	
	// Use this for initialization
	void Start () {
		SetVisible(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(EnableBirds)
		{
			// The timer counts only while the birds are shown, and it is zeroed when they are
			// hidden.
			EnableBirdsTimer += Time.deltaTime;
			if(EnableBirdsTimer >= EnableBirdsInterval)
			{
				EnableBirds = false;
				EnableBirdsTimer = 0;
				SetVisible(false);
				Birds.audio.Stop();
			}
		}
	}
	
	void SetVisible(bool show)
	{
		foreach(Renderer renderer in Birds.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = show;
		}
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.name == "Head")
		{
			EnableBirds = true;
			SetVisible(true);
			Birds.audio.Play();
			audio.Play();
		}
	}
}
