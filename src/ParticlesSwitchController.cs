/*
 * Flickers a particle system: emission is on for a random 0.15 to 0.5 s, then the particles are
 * cleared and emission is off for 0.01 to 0.05 s. This repeats while PlayAutomatically is true.
 * StartEffect turns the flicker on or off from a PlayerPrefs setting, and StopEffect ends it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ParticlesSwitchController : MonoBehaviour {
    public bool PlayAutomatically;
    private float MaxOnInterval = 0.5f;
    private float MinOnInterval = 0.15f;
    private float MaxOffInterval = 0.05f;
    private float MinOffInterval = 0.01f;
    public ParticleSystem Particles;
    public string SettingsKeyToEnable;
	// Use this for initialization
	public void Start () {
        // Starts only if PlayAutomatically is set; the PlayerPrefs setting is not checked here.
        if (PlayAutomatically)
        {
            StartCoroutine("StartEffectCoroutine");
        }
	}
    public void StartEffect()
    {
        // A missing key counts as enabled. Only a stored 1 enables the effect; any other value
        // stops it. The coroutine is stopped before it is started, so two loops never run at once.
        int SwitchValue = PlayerPrefs.GetInt(SettingsKeyToEnable,1) == 1 ? 1 : 0;
        if (SwitchValue == 1)
        {
            PlayAutomatically = true;
            StopCoroutine("StartEffectCoroutine");
            StartCoroutine("StartEffectCoroutine");
        }
        else
        {
            StopEffect();
        }
    }
    private IEnumerator StartEffectCoroutine() 
    {
        while (PlayAutomatically)
        {
            Particles.enableEmission = true;
            yield return new WaitForSeconds(UnityEngine.Random.Range(MinOnInterval, MaxOnInterval));
            Particles.Clear();
            Particles.enableEmission = false;
            yield return new WaitForSeconds(UnityEngine.Random.Range(MinOffInterval , MaxOffInterval));
        }
    }
    /// <summary>
    /// Emission stops at once, but particles already emitted stay, unlike in the loop's off phase.
    /// </summary>
    public void StopEffect()
    {
        PlayAutomatically = false;
        StopCoroutine("StartEffectCoroutine");
        Particles.enableEmission = false;
    }
}
