/*
 * Spins each transform at its RotationAngles rate in degrees per second, and can reverse every
 * spin after each ReverseInterval seconds.
 */
using UnityEngine;

public class LocalRotationController : MonoBehaviour {

    public Transform[] ObjectsToRotate;
    public Vector3[] RotationAngles;

    public bool EnableReverseDirection;
    public float ReverseInterval = 10f;
   
    private float Timer;
	void Start () {
	
	}
	
	void FixedUpdate () {
        if (EnableReverseDirection)
        {
            Timer += Time.deltaTime;
            if (Timer >= ReverseInterval)
            {
                // Resetting to zero drops any time past the interval.
                Timer = 0;
                for (int i = 0; i < RotationAngles.Length; i++)
                {
                    // Negating every rate reverses all spins together.
                    RotationAngles[i] *= -1;
                }
            }
        }

        for (int i = 0; i < ObjectsToRotate.Length; i++)
        {
            ObjectsToRotate[i].Rotate(RotationAngles[i] * Time.deltaTime);
        }
	}
}
