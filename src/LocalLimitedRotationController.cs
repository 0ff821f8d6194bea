/*
 * Swings each transform in ObjectsToRotate back and forth between two local-angle limits, indexing
 * every other array by the same i. While Targets[i] is Max, the object turns by OffsetRotation
 * degrees per second. Once its x, y and z angles all reach MaxRotation, Targets[i] switches to Min
 * and the object turns back until all three reach MinRotation.
 */
using UnityEngine;

public class LocalLimitedRotationController : MonoBehaviour {

    public Vector3[] MinRotation;
    public Vector3[] MaxRotation;

    public Vector3[] OffsetRotation;

    public Transform[] ObjectsToRotate;

    public TargetOperation[] Targets;
	void Start () {
	
	}
	
	void FixedUpdate () {

        // MinRotation, MaxRotation, OffsetRotation and Targets are read at each index, so each
        // needs at least as many entries as ObjectsToRotate.
        for (int i = 0; i < ObjectsToRotate.Length; i++)
        {

            if (Targets[i] == TargetOperation.Max)
            {
                ObjectsToRotate[i].Rotate(OffsetRotation[i] * Time.deltaTime);
                // DeltaAngle(0, angle) maps the 0–360 Euler reading to a signed -180..180 value,
                // so 350 becomes -10 and can be compared with negative limits.
                if (Mathf.DeltaAngle(0, ObjectsToRotate[i].localEulerAngles.x) >= MaxRotation[i].x)
                {
                    if (Mathf.DeltaAngle(0, ObjectsToRotate[i].localEulerAngles.y) >= MaxRotation[i].y)
                    {
                        if (Mathf.DeltaAngle(0, ObjectsToRotate[i].localEulerAngles.z) >= MaxRotation[i].z)
                        {
                            Targets[i] = TargetOperation.Min;
                        }
                    }
                }
                
            }
            else
            {
                ObjectsToRotate[i].Rotate(-OffsetRotation[i] * Time.deltaTime);
                // The flip back to Max needs all three axes at or below their minimum, so an axis
                // with zero offset must already sit within its limit.
                if (Mathf.DeltaAngle(0, ObjectsToRotate[i].localEulerAngles.x) <= MinRotation[i].x)
                {
                    if (Mathf.DeltaAngle(0, ObjectsToRotate[i].localEulerAngles.y) <= MinRotation[i].y)
                    {
                        if (Mathf.DeltaAngle(0, ObjectsToRotate[i].localEulerAngles.z) <= MinRotation[i].z)
                        {
                            Targets[i] = TargetOperation.Max;
                        }
                    }
                }
            }
        }

	}
    public enum TargetOperation { Max, Min };
}
