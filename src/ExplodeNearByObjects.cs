/*
 * When a chakram enters this trigger, pushes every ConnectionBreakerController and BagController
 * within ExplosionRange into destruction and spawns an explosion effect at the chakram.
 */
using UnityEngine;

public class ExplodeNearByObjects : MonoBehaviour
{

    public ParticleSystem ExplosionEffect;
    public float ExplosionRange = 5f;
    public float ExplosionForce = 1500;
    void Start()
    {

    }

    void OnTriggerEnter(Collider c)
    {

        if (c.tag == Tags.ChakramTag)
        {

            foreach (ConnectionBreakerController Controller in GameObject.FindObjectsOfType(typeof(ConnectionBreakerController)))
            {
                Vector3 v = Controller.transform.position - transform.position;
                if (v.magnitude <= ExplosionRange)
                {
                    // The force points away from this object and falls linearly to zero at the
                    // range edge, e.g. range 5 and force 1500 at distance 2 give 900.
                    Vector3 BreakerForce = v.normalized * (ExplosionForce * (1 - (v.magnitude / ExplosionRange)));
                    Controller.StartDestruction(BreakerForce);
                }
            }
            foreach (BagController Controller in GameObject.FindObjectsOfType(typeof(BagController)))
            {
                Vector3 v = Controller.transform.position - transform.position;
                if (v.magnitude <= ExplosionRange)
                {
                    Vector3 BreakerForce = v.normalized * (ExplosionForce * (1 - (v.magnitude / ExplosionRange)));
                    Controller.StartDestruction(BreakerForce);
                }
            }

            GameObject.Instantiate(ExplosionEffect, c.transform.position, Quaternion.identity);

        }
    }
}
