/*
 * Flies an effect object in a straight line toward the object tagged as the drop-in position,
 * speeding up and shrinking as it nears. On arrival it stops emitting, plays a landing clip once
 * and destroys itself after its particles die out.
 */
using UnityEngine;

public class DropInEffectController : MonoBehaviour
{
    private Vector3 TargetPosition;
    private Vector3 MoveDirection;
    private float DefaultDistance;
    public AudioClip DropInAudioClip;
    public float Speed = 30;
    public float Acceleration = 5;
    private Vector3 DefaultScale = Vector3.one;
    private bool AudioPlayed = false;

	// Use this for initialization
	void Start () {

        TargetPosition = GameObject.FindGameObjectWithTag(Tags.DropInPositionTag).transform.position;
        MoveDirection = (TargetPosition - transform.position).normalized;
        DefaultDistance = Vector3.Distance(transform.position, TargetPosition);
	}

	void FixedUpdate () {
        // Speed grows by Acceleration per second of simulated time.
        Speed += (Time.deltaTime * Acceleration);
        float d = Vector3.Distance(transform.position, TargetPosition);
        if (d <= 1.2f)
        {
            transform.position = TargetPosition;
            particleSystem.enableEmission = false;
            if (!AudioPlayed)
            {
                AudioPlayed = true;
                AudioSource.PlayClipAtPoint(DropInAudioClip, TargetPosition);

            }
            if(particleSystem.particleCount <= 0)
                Destroy(this.gameObject);
        }
        else
        {
            transform.position += MoveDirection * (Speed * Time.deltaTime);
            // Scale follows the remaining distance, e.g. starting 10 away, at 5 away the scale is
            // 0.5.
            transform.localScale = DefaultScale * (d / DefaultDistance);
        }
	}
}
