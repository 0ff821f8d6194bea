/*
 * The wind of a level, on the object tagged Wind. Each new chakram asks UpdateWind for a new wind,
 * which pushes it sideways during the first second of its throw; the object turns to show it.
 */
using UnityEngine;

public class WindDirection : MonoBehaviour
{
    public float MinWindForce = 2;
    public float MaxWindForce = 10;

    private Vector3 Wind = Vector3.zero;

    public Vector3 UpdateWind()
    {
        float Direction = Random.Range(0, 2) == 0 ? -1 : 1;
        Wind = Vector3.right * (Direction * Random.Range(MinWindForce, MaxWindForce));
        transform.rotation = Quaternion.LookRotation(Wind);
        return Wind;
    }
}
