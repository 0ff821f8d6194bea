/*
 * Plays a staged explosion: each particle node flies forward for a random time, then bursts,
 * starting its particles and sound and sending StartDestruction to collected bags and breakers
 * within ExplosionDistance. Done is recomputed every fixed step and is true only when no node is
 * still flying or playing. Once it holds, the object waits AfterWaiting seconds and destroys
 * itself.
 */
using System.Collections;
using UnityEngine;

public class ExplosionController : MonoBehaviour {

    public GameObject[] ParticlesNodes;
    float[] Intervals;
    public float MaxFlarenterval = 4;
    public float MinFlareInterval = 1;
    float[] Speeds;
    public float MaxSpeed = 10;
    public float MinSpeed = 4;
    float AfterWaitingTimer;
    public float AfterWaiting = 4;
    bool Done;
    public float ExplosionDistance = 3;
    ArrayList TargetObjects = new ArrayList();
    public float DestructionVelocity = 2000;
	// Use this for initialization
	void Start () {
        foreach (GameObject obj in GameObject.FindObjectsOfType(typeof(GameObject)))
        {
            if (obj)
            {
                if (obj.GetComponent<BagController>())
                    TargetObjects.Add(obj);
                if (obj.GetComponent<ConnectionBreakerController>())
                    TargetObjects.Add(obj);
            }
        }

        // Each node gets its own random delay and speed, in arrays sized to match ParticlesNodes.
        Intervals = new float[ParticlesNodes.Length];
        for (int i = 0; i < Intervals.Length; i++)
        {
            Intervals[i] = Random.Range(MinFlareInterval, MaxFlarenterval);
        }

        Speeds = new float[ParticlesNodes.Length];
        for (int i = 0; i < Speeds.Length; i++)
        {
            Speeds[i] = Random.Range(MinSpeed, MaxSpeed);
        }
	}
	
	void FixedUpdate () {
        // The previous step's result is kept so that, once everything has finished, node updates
        // stop and only the final wait runs.
        bool WasDone = Done;
        Done = true;
        for (int i = 0; i < ParticlesNodes.Length; i++)
        {
            if (!WasDone)
            {
                Intervals[i] -= Time.deltaTime;
                if (Intervals[i] <= 0)
                {
                    // Emission being off marks a node that has not burst yet, so each node bursts
                    // only once; after that, the node keeps Done false until its particle system's
                    // time reaches its duration.
                    if (!ParticlesNodes[i].particleSystem.enableEmission)
                    {
                        ParticlesNodes[i].particleSystem.enableEmission = true;
                        ParticlesNodes[i].particleSystem.Play();
                        foreach (ParticleSystem pc in ParticlesNodes[i].GetComponentsInChildren<ParticleSystem>())
                        {
                            pc.enableEmission = true;
                            pc.Play();
                        }
                        ParticlesNodes[i].audio.Play();
                        Done = false;
                        ExplodeNearByObjects(ParticlesNodes[i].transform);
                        
                    }
                    else if (ParticlesNodes[i].particleSystem.time < ParticlesNodes[i].particleSystem.duration)
                        Done = false;
                }
                else// fly to target
                {
                    // Movement is per fixed step and not scaled by time, e.g. speed 4 moves 4
                    // units each step.
                    ParticlesNodes[i].transform.position += (ParticlesNodes[i].transform.forward * Speeds[i]);
                    Done = false;
                }
            }
            
        }
        if (Done)
        {
            // AfterWaitingTimer advances only while Done holds.
            if (AfterWaitingTimer >= AfterWaiting)
            {
                Destroy(this.gameObject);
            }
            else
            {
                AfterWaitingTimer += Time.deltaTime;
            }
        }

	}

    /// <summary>
    /// BroadcastMessage reaches the target and its children, and DontRequireReceiver lets objects
    /// without StartDestruction ignore it. The push is the node's forward direction times
    /// DestructionVelocity.
    /// </summary>
    void ExplodeNearByObjects(Transform ExplosionNode)
    {
        for (int i = 0; i < TargetObjects.Count; i++)
        {
            if ((GameObject)TargetObjects[i] && Vector3.Distance(ExplosionNode.position, ((GameObject)TargetObjects[i]).transform.position) <= ExplosionDistance)
            {
                ((GameObject)TargetObjects[i]).BroadcastMessage("StartDestruction", ExplosionNode.forward * DestructionVelocity, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
