/*
 * Each call makes a new handle to one fixed Java class.
 */
using UnityEngine;

public class AndroidJC : MonoBehaviour {
	
	public static AndroidJavaClass GetInterface()
	{
		AndroidJavaClass jClass= new AndroidJavaClass("com.raldatro.talkingguy.TalkingGuy");
		return jClass;
	}
}
