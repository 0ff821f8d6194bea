/*
 * Moves this object to one of five preset positions, chosen by the main camera's aspect ratio. The
 * check runs only when the screen size changes. FixedUpdate keeps the last width and height it
 * saw. Both start at zero, so the first call always places the object.
 */
using UnityEngine;

public class PositionResolutionController : MonoBehaviour {
	
	int ScreenWidth   ;
	int ScreenHeight  ;
	
	public Transform HD_16_9_Position;
	public Transform HD_16_10_Position;
	public Transform Normal_3_2_Position;
	public Transform Normal_5_4_Position;
	public Transform Normal_4_3_Position;
	
	float HD_16_9_Resolution=1.7777778f;
	float HD_16_10_Resolution=1.6f;
	float Normal_3_2_Resolution=1.5f;
	float Normal_5_4_Resolution=1.25f;
	float Normal_4_3_Resolution=1.3333334f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void FixedUpdate()
	{
		if(Screen.width!=ScreenWidth||Screen.height  != ScreenHeight)
		{
			ScreenWidth   =Screen.width;
			ScreenHeight  =Screen.height;
			
			float Aspect=Camera.main.aspect;
			
			// Thresholds are tested from widest down. An aspect of 1.55 fails 16:9 and 16:10 but
			// passes 3:2. 4:3 (1.333) is tested before 5:4 (1.25) because it is larger. Anything
			// below 1.25 also falls back to the 5:4 position.
			if(Aspect>=HD_16_9_Resolution)
			{
				transform.position=HD_16_9_Position.position;
			}
			else if(Aspect>=HD_16_10_Resolution)
			{
				transform.position=HD_16_10_Position.position;
			}
			else if(Aspect>=Normal_3_2_Resolution)
			{
				transform.position=Normal_3_2_Position.position;
			}
			else if(Aspect>=Normal_4_3_Resolution)
			{
				
				transform.position=Normal_4_3_Position.position;
			}
			else if(Aspect>=Normal_5_4_Resolution)
			{
				
				transform.position=Normal_5_4_Position.position;
			}
			else
			{
				transform.position=Normal_5_4_Position.position;
			}
		}
	}
}
