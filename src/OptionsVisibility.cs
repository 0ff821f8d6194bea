/*
 * Hides every child mesh at start. Running ShowOptions later shows or hides them all after a short
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class OptionsVisibility : MonoBehaviour {
    public float ShowInterval = 0.15f;
    public float HideInterval = 0.2f;
	// Use this for initialization
	void Start () {
        foreach (MeshRenderer Renderer in GetComponentsInChildren<MeshRenderer>())
        {
            Renderer.enabled = false;
        }
	}
	
	void FixedUpdate () {
	
	}

    /// <summary>
    /// Waits ShowInterval to show or HideInterval to hide, 0.15 s and 0.2 s by default, then sets
    /// every child mesh renderer to Show.
    /// </summary>
    public IEnumerator ShowOptions(bool Show)
    {
        yield return new WaitForSeconds(Show ? ShowInterval : HideInterval);
        foreach (MeshRenderer Renderer in GetComponentsInChildren<MeshRenderer>())
        {
            Renderer.enabled = Show;
        }
        yield return false;
    }
    
}
