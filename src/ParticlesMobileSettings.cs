/*
 * On iPhone and Android only, replaces this object's particle limit and emission rate with the set
 * values. The component then removes itself, so this applies once.
 */
using UnityEngine;
public class ParticlesMobileSettings : MonoBehaviour {
    public int MaxParticles = 1000;
    public float Rate = 50.0f;

    // Use this for initialization
    void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            particleSystem.maxParticles = MaxParticles;
            particleSystem.emissionRate = Rate;
        }
        Destroy(this);
    }
   
}
