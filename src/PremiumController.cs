/*
 * Runs an upgrade screen. After interval seconds, or when the object named Escape is tapped, it
 * shows an ad and loads the scene named in the static NextLevel. Tapping GoPremium opens the paid
 * URL instead. Taps are raycast against layer 8 only. Each tap first plays this object's sound.
 * IsEscape and clicked block repeat taps until Update sees the sound stop and then acts.
 */
using UnityEngine;
using System.Collections;

public class PremiumController : MonoBehaviour {

	public static string ProductsLink	="http://www.developer.example/products.html";
	public static string AndroidPaidLink="http://www.developer.example/game/mobile/android/paid.html";
	public static string AndroidFreeLink="http://www.developer.example/game/mobile/android/free.html";

	bool IsEscape=false;

	public static string NextLevel;

	bool clicked=false;

	public float interval=15.0f;

	// Use this for initialization
	void Start () {

		StartCoroutine("startAddCoroutine");
	
	
	}

	IEnumerator startAddCoroutine()
	{
		yield return new WaitForSeconds(interval);

		startAdd();

	}
	// Update is called once per frame
	void Update () {
	
		if(Input.GetMouseButtonUp(0)||(Input.GetMouseButtonUp(1)&&Input.GetKeyDown(KeyCode.Escape))){

			RaycastHit RayHit;

			if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out RayHit,Mathf.Infinity,1<<8))
			{

				if(RayHit.collider.transform.name=="Escape"&&!IsEscape){

					IsEscape=true;
					audio.Play();

				}
				else if(RayHit.collider.transform.name=="GoPremium"&&!clicked)
				{

					clicked=true;
					audio.Play();
				}
			}

		}

		// Acting only after the sound has stopped means the scene does not change while the tap
		// sound is still playing.
		if(IsEscape&&!audio.isPlaying){

			IsEscape=false;
			startAdd();

		}

		if(clicked&&!audio.isPlaying){
			clicked=false;
			GoPremium();
		}

	}
			              

	void startAdd()
	{
		AdSystem.showAdd();
		Application.LoadLevel(NextLevel);
	}

	public static void GoPremium()
	{
		Application.OpenURL(PremiumController.AndroidPaidLink);
	}	
				

}
