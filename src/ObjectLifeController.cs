/*
 * Destroys its own object on the first physics step where its audio source isn't playing, so the
 * object lives only as long as its sound.
 */
using UnityEngine;

public class ObjectLifeController : MonoBehaviour {
    void FixedUpdate()
    {
        if (!audio.isPlaying) 
        {
            Destroy(gameObject);
        }
    }
	
}
