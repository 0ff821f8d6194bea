/*
 * Records the audio passing through this object into a clip that is filled chunk by chunk.
 * OnAudioFilterRead scales every sample by the sine of the time of the last Update, and while
 * recording it copies the chunk and flags it. Update writes the most recent chunk at the current
 * frame offset and stops when the clip is full.
 */
using UnityEngine;

public class Mix : MonoBehaviour
{

    private bool IsStart = false;
    private int index;

    public AudioSource AudioSourceRef;
    private float[] buffer;
    private bool hasNew = false;
    private float Timer;
    private float LastCall;
    private float LastCallDiff;
    private float value = 0;
    private float Interval = 0.2f;

    void Awake()
    {
        // Sets the output sample rate to match the clip frequency used below.
        AudioSettings.outputSampleRate = MainCharacter.SamplesFrequency;

    }

    public void StartRecording()
    {
        LastCall = Time.time;
        index = 0;
        IsStart = true;
       
            hasNew = false;
          
            // The clip holds SamplesFrequency × RecordingInterval frames.
            AudioSourceRef.clip = AudioClip.Create("record", MainCharacter.SamplesFrequency * MainCharacter.RecordingInterval, MainCharacter.AudioRecordChunkChannels, MainCharacter.SamplesFrequency, false, false);
            Timer = 0;
       
    }

    public void CancelRecording()
    {
        IsStart = false;
        Destroy(AudioSourceRef.clip);
    }

    public void StopRecording()
    {
        IsStart = false;
    }



    void Update()
    {

        

        value = Time.time;


        if (IsStart && hasNew)
        {
   
            Debug.Log("has new " + buffer.Length);

            int size = (int)((Time.time - LastCall) * (AudioSourceRef.clip.channels * AudioSourceRef.clip.frequency));
            Debug.Log("size :" + size);
            if (size > buffer.Length)
            {
                size = buffer.Length;
                Debug.Log("greater");

            }
            AudioSourceRef.clip.SetData(buffer, index);
            // Advances by frames, meaning samples divided by channels.
            index += buffer.Length / AudioSourceRef.clip.channels;

            if (index >= AudioSourceRef.clip.samples - 1)
            {
                IsStart = false;
                Debug.Log("done" + AudioSourceRef.clip.length);
            }
            hasNew = false;

        }

        LastCall = Time.time;
    }

    /// <summary>
    /// Runs on the audio thread; only the latest chunk is kept until Update reads it.
    /// </summary>
    void OnAudioFilterRead(float[] data, int channels)
    {
        for (int i = 0; i < data.Length; i++)
            data[i] = data[i] * Mathf.Sin(value);
        if (IsStart)
        {
            buffer = (float[])data.Clone();
            hasNew = true;
        }
    }
    void OnGUI()
    {
        if (GUI.Button(new Rect(200, 400, 100, 200), "play"))
        {
            AudioSourceRef.Play();
        }
    }
}
