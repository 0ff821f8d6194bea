/*
 * Cycles emission among a set of particle systems. Every Interval seconds it turns on one system
 * picked at random and turns the rest off. StartEffect reads a PlayerPrefs key that defaults to 1.
 * On 1 it restarts the loop; on anything else it stops the loop and switches off every system.
 */
using UnityEngine;
using System.Collections;

public class RandomParticlesController : MonoBehaviour {
	
	public bool PlayAutomatically;

	public float Interval=0.1f;

	public ParticleSystem[] Particles;

	int counter = 0;

	public string SettingsKeyToEnable=null;

	// Use this for initialization
	public void Start () {
		
		if(PlayAutomatically)
			StartCoroutine("StartEffectCoroutine");
				
	}
	
	public void StartEffect()
	{

		if(PlayerPrefs.GetInt(SettingsKeyToEnable,1)==1){
			PlayAutomatically=true;
			StopCoroutine("StartEffectCoroutine");
			StartCoroutine("StartEffectCoroutine");
		}
		else
		{
			StopEffect();
		}
	} 
	
	IEnumerator StartEffectCoroutine()
	{
		while(PlayAutomatically)
		{
			yield return new WaitForSeconds(Interval);

			// Checked again after the wait, so a stop during the delay does not turn a system back
			// on.
			if(PlayAutomatically)
			{

				// The int overload excludes the maximum, so the index runs from 0 to Length-1.
				int Random_Index=Random.Range(0,Particles.Length);

				for(int i=0;i<Particles.Length;i++)
				{

					Particles[i].enableEmission=i==Random_Index;
				}
			}

		}


	}

	public void StopEffect()
	{
		PlayAutomatically=false;
		
		StopCoroutine("StartEffectCoroutine");

		for(int i=0;i<Particles.Length;i++)
		{
			Particles[i].enableEmission=false;
		}
		

	}
	
}
