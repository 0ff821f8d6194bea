using UnityEngine;

public class StartAppHomePlugin : MonoBehaviour {
	
	// Use this for initialization
	void Start()
	{
		// Preload an ad
		StartApp.StartAppWrapper.loadAd();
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
}
