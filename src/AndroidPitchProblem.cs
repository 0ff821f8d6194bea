using UnityEngine;

public class AndroidPitchProblem : MonoBehaviour {

	public static float Gain = 1.7f;
	public static float Max = 3;
	
	void Start()
	{
		#if UNITY_ANDROID
		audio.pitch = audio.pitch*Gain > Max?Max:audio.pitch*Gain;
		
		//and we dont need this script any more
		audio.enabled = true;  
		Destroy(this);
		enabled = false;
		#endif
	}

	static bool IsDone;
}
