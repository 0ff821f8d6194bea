using UnityEngine;


public class StartAppBackAndHomePlugin : MonoBehaviour {
	
	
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

    void OnApplicationPause(bool pauseStatus)
    {
		#if UNITY_ANDROID
		if (pauseStatus) // App going to background
		{
			StartApp.StartAppWrapper.doHome();
		}
		else // App comes to foreground
		{
			StartApp.StartAppWrapper.loadAd();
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
