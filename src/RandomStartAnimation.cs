/*
 * Plays the object's animation once, after a random delay between MinInterval and MaxInterval
 * seconds, then removes this component.
 */
using UnityEngine;
using System.Collections;

public class RandomStartAnimation : MonoBehaviour {

	public float MinInterval;
	public float MaxInterval=2;

	// Use this for initialization
	void Start () {


		StartCoroutine("StartAnimation");
	}

	IEnumerator StartAnimation()
	{

		yield return new WaitForSeconds(Random.Range(MinInterval,MaxInterval));

		animation.Play();

		Destroy(this);

	}

}
