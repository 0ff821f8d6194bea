using UnityEngine;

public class AdSystem : MonoBehaviour 
{
	/// <summary>
	/// Shows an ad through the Android interface class.
	/// </summary>
	public static void showAdd()
	{
		#if UNITY_ANDROID
		AndroidJavaClass jClass = AndroidJC.GetInterface();
		if(jClass != null)
			jClass.CallStatic("ShowAdd");  
		#endif
		
	}

	/// <summary>
	/// Initializes the adds .
	/// </summary>
	/// <param name='StartAppPublisherId'>
	/// The StartApp publisher id.
	/// </param>
	/// <param name='StartAppDeveloperId'>
	/// The StartApp developer id.
	/// </param>
	public static void InitializeAdds(string StartAppPublisherId,string StartAppDeveloperId)
	{
		#if UNITY_ANDROID
		AndroidJavaClass jClass = AndroidJC.GetInterface();
		if(jClass!= null)
		{
			jClass.SetStatic("StartAppDeveloperId",StartAppDeveloperId);
 			jClass.SetStatic("StartAppPublisherId",StartAppPublisherId);
			jClass.CallStatic("InitializeAdd");
		}
		#endif
 	}
}
