using UnityEngine;

public class StartAppBackPlugin : MonoBehaviour {
	
	// Use this for initialization
	void Start()
	{
		// Preload an ad
		StartApp.StartAppWrapper.loadAd();
	}

	void Update()
	{
		#if UNITY_ANDROID
		if (Input.GetKeyUp(KeyCode.Escape))
		{
		    showAdAndExit();
		}
		#endif
	}
	
	
	private void showAdAndExit()
	{
		// To support back button you have to add this implementation.
		// Shows the ad and closes the application on close.
		StartApp.StartAppWrapper.showAdAndExit();
	}
}
