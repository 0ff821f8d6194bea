/*
 * On the AudioListener's object. StartRecording keeps the output mix from then on;
 * StopRecordingAndMakeRecordingAudioAndFile ends that, makes it this object's clip and writes it
 * as a WAV file at GetRecordPath(), in MainCharacter's format.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SaveListener : MonoBehaviour
{
    private static string RecordFileName = "fileinput.wav";
    /// <summary>
    /// Shared by every SaveListener and kept across recordings; it stays 0 until the first stop,
    /// then holds the last recording's length in seconds.
    /// </summary>
    private static float RecordedInterval = 0;

    private bool IsRecording = false;
    private List<float> RecordedSamples = new List<float>();

    public static string GetRecordPath()
    {
        return Application.persistentDataPath + "/" + RecordFileName;
    }

    public static float PlayInterval()
    {
        return RecordedInterval;
    }

    public void StartRecording()
    {
        RecordedSamples = new List<float>();
        IsRecording = true;
    }

    /// <summary>
    /// Unity calls this on its audio thread with the mix just produced, interleaved by channel;
    /// appending it whole keeps that interleaving in RecordedSamples.
    /// </summary>
    void OnAudioFilterRead(float[] data, int channels)
    {
        if (IsRecording)
        {
            RecordedSamples.AddRange(data);
        }
    }

    public void StopRecordingAndMakeRecordingAudioAndFile()
    {
        IsRecording = false;
        int Channels = MainCharacter.AudioRecordChunkChannels;
        int Frequency = MainCharacter.SamplesFrequency;
        float[] Samples = RecordedSamples.ToArray();
        // Seconds of sound: for example 88200 samples at 2 channels and 44100 Hz give 88200 /
        // 88200 = 1.
        RecordedInterval = (float)Samples.Length / (Channels * Frequency);

        // The length argument counts frames per channel, so the sample count is divided by
        // Channels; integer division drops any partial last frame.
        audio.clip = AudioClip.Create("record", Samples.Length / Channels, Channels, Frequency, false, false);
        audio.clip.SetData(Samples, 0);

        WriteWav(GetRecordPath(), Samples, Channels, Frequency);
    }

    public void PlayRecordedSound()
    {
        audio.Play();
    }

    public void StopPlayingRecordedSound()
    {
        audio.Stop();
    }

    public void Clean()
    {
        audio.Stop();
        audio.clip = null;
        RecordedSamples = new List<float>();
    }

    internal static void WriteWav(string Path, float[] Samples, int Channels, int Frequency)
    {
        using (BinaryWriter Writer = new BinaryWriter(File.Create(Path)))
        {
            Writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
            // RIFF size counts the 36 header bytes after this field plus 2 bytes per 16-bit
            // sample: 1000 samples give 2036.
            Writer.Write(36 + Samples.Length * 2);
            Writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
            Writer.Write(16);
            Writer.Write((short)1);
            Writer.Write((short)Channels);
            Writer.Write(Frequency);
            // Byte rate and then block align, both worked out for 16-bit samples.
            Writer.Write(Frequency * Channels * 2);
            Writer.Write((short)(Channels * 2));
            Writer.Write((short)16);
            Writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
            Writer.Write(Samples.Length * 2);
            foreach (float Sample in Samples)
            {
                // Values outside -1..1 are clamped first so the cast cannot wrap; 1 becomes 32767
                // and 0.5 becomes 16383, as the cast truncates.
                Writer.Write((short)(Mathf.Clamp(Sample, -1, 1) * 32767));
            }
        }
    }
}
