/*
 * Loads a scene when a tap or click is released over a collider, using that object's name as the
 * scene name. The load waits one second so the selection sound can play, and IsSelected blocks any
 * second pick in that time.
 */
using UnityEngine;
using System.Collections;

public class MeinMenu : MonoBehaviour {

	private Vector3 previousPosition = Vector3.zero;
	private float MaxAverage;
	private float Average;
	private bool IsMoving;
	string selectedLevel;
	
	bool IsSelected;
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		previousPosition = Input.mousePosition;
		
		float HalfCentimeter = 0.5f;
		// Half a centimetre in pixels, with 160 dpi assumed when the dpi is unknown, which gives
		// 80.
		MaxAverage = Screen.dpi > 0f ? Screen.dpi * HalfCentimeter : (160 * HalfCentimeter);
	}
	
	IEnumerator StartCor()
	{
		yield return new WaitForSeconds(1);
		Application.LoadLevel(selectedLevel);
	}
	
	// Update is called once per frame
 	void Update () {
			if(Input.GetMouseButtonUp(0) && !IsSelected)
			{
				Debug.Log("up");
				RaycastHit hit;
				if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit)) 
				{
					Debug.Log("up before " + IsMoving);
					IsSelected = true;
					selectedLevel = hit.transform.name;
					audio.Play();
					StartCoroutine("StartCor");
				}
			}
	}
}
