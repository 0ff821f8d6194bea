/*
 * Replays the attached AudioSource every Interval seconds unless its clip already loops, and lets
 * other code change its pitch.
 */
using UnityEngine;
using System.Collections;

public class GenerealAudioEffect : MonoBehaviour
{
    public float Interval = 5;

    // Use this for initialization
    void Start()
    {
        if (!audio.loop)
            StartCoroutine(RepeatAudio());
    }

    IEnumerator RepeatAudio()
    {
        while (true)
        {
            audio.Play();
            yield return new WaitForSeconds(Interval);
        }
    }

    public void SetAudioPitch(float NewPitch)
    {
        audio.pitch = NewPitch;
    }
}
