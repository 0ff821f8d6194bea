/*
 * On start, asks the game manager to fade out this object after StartFadeOut seconds over
 * FadeOutInterval.
 */
using UnityEngine;

public class FadeOutDestruction : MonoBehaviour {
    public float FadeOutInterval = 2;
    public float StartFadeOut = 1;
	// Use this for initialization
	void Start () {
        GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>().StartFading(this.gameObject, StartFadeOut, FadeOutInterval);
	}
}
