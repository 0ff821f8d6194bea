/*
 * After ChakramFired, repeatedly blasts nearby bags and breakers. Every ExplosionInterval seconds
 * it spawns an explosion effect at the chakram and calls StartDestruction on each collected target
 * within range of this object, passing the chakram's velocity scaled by ExplosionVelocity. After
 * MaxExplosionsCount blasts the component removes itself.
 */
using System.Collections;
using UnityEngine;

public class ContinuesExploding : MonoBehaviour {

    public int MaxExplosionsCount = 20;
    private ArrayList Targets = new ArrayList();
    public float ExplosionVelocity = 200;
    public float ExplosionRange = 5;
    public float ExplosionInterval = 1f;
    public GameObject ExplosionPref;
    private bool IsStart;
    private float ExplosionTimer ;
    private int ExplosionsCount;
    private GameObject Chakram;
	void Start () {
	   
        // Targets are collected once at start; an object with both components is added twice, and
        // objects destroyed later fail the null check in FixedUpdate and are skipped.
        foreach (GameObject obj in GameObject.FindObjectsOfType(typeof(GameObject)))
        {
            if (obj.GetComponent<BagController>())
                Targets.Add(obj);
            if (obj.GetComponent<ConnectionBreakerController>())
                Targets.Add(obj);
        }
	}
	
	void FixedUpdate () {

        if (IsStart)
        {
            // The timer starts at zero, so the first blast happens on the first fixed step after
            // firing.
            if (ExplosionTimer <= 0)
            {
                ExplosionsCount++;
                // With the default of 20, the 21st tick removes this component and leaves its
                // GameObject in place.
                if (ExplosionsCount > MaxExplosionsCount)
                {
                    Destroy(this);
                    return;
                }

                ExplosionTimer = ExplosionInterval;
                if (ExplosionPref)
                    GameObject.Instantiate(ExplosionPref, Chakram.transform.position, Chakram.transform.rotation);

                for (int i = 0; i < Targets.Count; i++)
                {
                    // Range is measured from this object's position, not the chakram's.
                    if ((GameObject)Targets[i] && Vector3.Distance(((GameObject)Targets[i]).transform.position, transform.position) <= ExplosionRange)
                    {
                        BagController controller = ((GameObject)Targets[i]).GetComponent<BagController>();
                        if (controller)
                            controller.StartDestruction(Chakram.rigidbody.velocity * ExplosionVelocity);

                        ConnectionBreakerController cntr = ((GameObject)Targets[i]).GetComponent<ConnectionBreakerController>();
                        if (cntr)
                            cntr.StartDestruction(Chakram.rigidbody.velocity * ExplosionVelocity);
                    }
                }
            }
            else
                ExplosionTimer -= Time.deltaTime;
        }
	}

    public void ChakramFired(GameObject Chakram)
    {
        this.Chakram = Chakram;
        IsStart = true;
    }
}
