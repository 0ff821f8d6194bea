/*
 * Spawns prefabs at set positions and times, pushing each one with force and torque. Once no
 * BagController is left in the scene, it destroys its own object. The arrays are read in parallel
 * by index, so Positions, Prefabs, Force and TorqueForce must each be at least as long as
 * TimeLine.
 */
using UnityEngine;
using System.Collections;

public class PrefCreatorController : MonoBehaviour {

	public Transform[] Positions;
	public GameObject[] Prefabs;
	public float[] TimeLine;
	public float[] Force;
	public float[] TorqueForce;
	bool IsPlay=true;
	// Use this for initialization
	void Start () {

		StartCoroutine("CreatePrefabsCoroutine");
	
	}

	IEnumerator CreatePrefabsCoroutine()
	{
		for (int i=0; i<TimeLine.Length; i++) 
		{

			// TimeLine holds absolute times, so each wait is the gap from the previous entry;
			// times 1, 3 and 4 give waits of 1, 2 and 1 seconds.
			yield return new WaitForSeconds((i>0)?TimeLine[i]-TimeLine[i-1]:TimeLine[i]);

			// While Play(false) is in effect, spawning is held and rechecked once a second.
			while(!IsPlay){yield return new WaitForSeconds(1);}

			GameObject Instance=(GameObject)Instantiate(Prefabs[i],Positions[i].position,Quaternion.identity);

			if(Instance.rigidbody)
			{
				Instance.rigidbody.AddForce(Positions[i].forward*Force[i]);
				Instance.rigidbody.AddTorque(Positions[i].eulerAngles*TorqueForce[i]);
			}

		}

		while(BagExist()){

			yield return new WaitForSeconds(1);
		
		}

		Destroy(gameObject);

	}

	bool BagExist()
	{
		if(FindObjectOfType(typeof(BagController))==null)
			return false;
		else
			return true;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Play(bool Enable)
	{
		IsPlay=Enable;
	}
}
