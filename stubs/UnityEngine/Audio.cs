/*
 * A stand-in for Unity (not Unity): clips, sources, the listener and the microphone. Each frame
 * the playing sources are mixed into that frame's share of output and handed to the scripts'
 * OnAudioFilterRead on the listener's object. The microphone hears a WAV file named by the
 * setting UNITY_MICROPHONE_WAV: what the room sounds like from the program's start.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] Data;
        int Samples, Channels, Frequency;

        public int samples { get { return Samples; } }
        public int channels { get { return Channels; } }
        public int frequency { get { return Frequency; } }
        public float length { get { return Frequency > 0 ? (float)Samples / Frequency : 0; } }
        public bool isReadyToPlay { get { return true; } }

        /// <summary>
        /// _3D and stream are ignored here; every clip is held whole in memory.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip c = new AudioClip { Samples = lengthSamples, Channels = channels, Frequency = frequency };
            c.name = name;
            c.Data = new float[lengthSamples * channels];
            return c;
        }

        // A silent clip of a set length, for placeholders: it holds no samples.
        public static AudioClip Silent(string name, float seconds)
        {
            AudioClip c = new AudioClip { Samples = (int)(seconds * 8000), Channels = 1, Frequency = 8000 };
            c.name = name;
            return c;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (Data == null || Data.Length == 0) { Array.Clear(data, 0, data.Length); return true; }
            int start = offsetSamples * Channels;
            for (int i = 0; i < data.Length; i++) data[i] = Data[(start + i) % Data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (Data == null) Data = new float[Samples * Channels];
            int start = offsetSamples * Channels;
            for (int i = 0; i < data.Length && Data.Length > 0; i++) Data[(start + i) % Data.Length] = data[i];
            return true;
        }

        internal float Sample(int frame, int channel)
        {
            if (Data == null || frame < 0 || frame >= Samples) return 0;
            return Data[frame * Channels + (Channels > 1 ? channel : 0)];
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Fixed at 44100 here, while Unity reports the rate its mixer really runs at.
        /// </summary>
        public static int outputSampleRate = 44100;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        internal Audio.Voice Voice;

        public bool isPlaying { get { return Voice != null && !Voice.Finished; } }

        public void Play()
        {
            Stop();
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            Voice = Audio.Start(this, clip, 1, name + ": " + clip.name);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            Audio.Start(this, clip, volumeScale, name + ": " + clip.name).OneShot = true;
        }

        public void Stop()
        {
            if (Voice != null) Voice.Finished = true;
            Voice = null;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // The position is ignored here, as this stub has no 3D sound; Unity plays the clip
            // from a temporary object placed at that point.
            if (clip != null) Audio.Start(null, clip, volume, clip.name);
        }

        internal override void Wake() { if (playOnAwake && enabled) Play(); }
        internal override void OnEnabledChanged()
        {
            if (!enabled) Stop();
            else if (playOnAwake && Awoken) Play();
        }
        internal override Component CloneFor(GameObject target, Func<object, object> remap)
        {
            AudioSource a = (AudioSource)base.CloneFor(target, remap);
            a.Voice = null;
            return a;
        }
    }

    // The mixer: sources play in real time, unscaled by Time.timeScale.
    internal static class Audio
    {
        internal class Voice
        {
            public AudioSource Source;
            public AudioClip Clip;
            public float Scale;
            public double Position;
            public bool Finished, OneShot, Heard;
            public string What;
        }

        static List<Voice> Voices = new List<Voice>();
        static double Carry;

        internal static void Reset() { Voices.Clear(); Carry = 0; }

        internal static Voice Start(AudioSource source, AudioClip clip, float scale, string what)
        {
            Voice v = new Voice { Source = source, Clip = clip, Scale = scale, What = what };
            Voices.Add(v);
            return v;
        }

        /// <summary>
        /// Unity calls OnAudioFilterRead on its audio thread with buffers of a set size; here it
        /// runs on the caller's thread with rate times dt frames, the fraction carried to the next
        /// call: dt 0.016 at 44100 gives 705 frames and 0.6 carried.
        /// </summary>
        internal static void Mix(float dt)
        {
            int rate = AudioSettings.outputSampleRate;
            Carry += rate * dt;
            int frames = (int)Carry;
            Carry -= frames;
            float[] output = new float[frames * 2];
            foreach (Voice v in new List<Voice>(Voices))
            {
                AudioSource s = v.Source;
                if (v.Finished || v.Clip.Destroyed || (s != null && (s.Destroyed || !s.enabled)))
                {
                    v.Finished = true;
                    continue;
                }
                float pitch = s != null ? s.pitch : 1, gain = v.Scale * (s != null ? s.volume : 1) * AudioListener.volume;
                bool loop = s != null && s.loop && !v.OneShot;
                float length = v.Clip.length;
                if (length <= 0) { v.Finished = true; continue; }
                // A sound prints its line when it is first heard: in the mix with a gain above zero.
                if (gain > 0 && !v.Heard) Console.WriteLine("[sound] " + v.What);
                v.Heard |= gain > 0;
                if (v.Clip.Data != null && gain != 0)
                    for (int k = 0; k < frames; k++)
                    {
                        double t = v.Position + (double)k * pitch / rate;
                        if (t >= length) { if (loop) t %= length; else break; }
                        // Nearest sample, with no interpolation or 3D placement; a mono clip is
                        // heard on both sides, and only a clip's first two channels are mixed.
                        int frame = (int)(t * v.Clip.frequency);
                        output[2 * k] += v.Clip.Sample(frame, 0) * gain;
                        output[2 * k + 1] += v.Clip.Sample(frame, 1) * gain;
                    }
                v.Position += (double)frames * pitch / rate;
                if (v.Position >= length)
                {
                    if (loop) v.Position %= length;
                    else v.Finished = true;
                }
            }
            Voices.RemoveAll(v => v.Finished);
            foreach (AudioListener l in Engine.FindAll<AudioListener>())
            {
                if (!l.enabled) continue;
                // Only the first enabled listener's scripts get the buffer, as stereo; what they
                // write into it is not played, unlike Unity, where a listener's filter shapes what
                // is heard.
                foreach (MonoBehaviour b in l.gameObject.GetComponents<MonoBehaviour>()) Engine.InvokeFilter(b, output);
                break;
            }
        }
    }

    public static class Microphone
    {
        class Recording
        {
            public AudioClip Clip;
            public double StartedAt;
            public int Filled;
            public bool Loop;
        }

        static Dictionary<string, Recording> Recordings = new Dictionary<string, Recording>();
        static float[] Room;
        static int RoomRate;
        static string RoomFile;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
            Recordings[deviceName ?? ""] = new Recording { Clip = clip, StartedAt = Time.Unscaled, Loop = loop };
            return clip;
        }

        public static void End(string deviceName) { Recordings.Remove(deviceName ?? ""); }
        public static bool IsRecording(string deviceName) { return Recordings.ContainsKey(deviceName ?? ""); }

        internal static void Reset() { Recordings.Clear(); }

        /// <summary>
        /// Unity fills the clip from a device; here each elapsed sample of unscaled time is copied
        /// from the room file at the same moment since start, with silence past its end or when no
        /// file is set.
        /// </summary>
        internal static void Update()
        {
            if (Recordings.Count == 0) return;
            LoadRoom();
            foreach (KeyValuePair<string, Recording> p in new List<KeyValuePair<string, Recording>>(Recordings))
            {
                Recording r = p.Value;
                int rate = r.Clip.frequency, total = r.Clip.samples;
                int target = (int)((Time.Unscaled - r.StartedAt) * rate);
                if (!r.Loop && target > total) target = total;
                float[] data = new float[1];
                for (; r.Filled < target; r.Filled++)
                {
                    double roomTime = r.StartedAt + (double)r.Filled / rate;
                    int at = (int)(roomTime * RoomRate);
                    data[0] = Room != null && at < Room.Length ? Room[at] : 0;
                    r.Clip.SetData(data, r.Filled % total);
                }
                if (!r.Loop && r.Filled >= total) Recordings.Remove(p.Key);
            }
        }

        static void LoadRoom()
        {
            string file = Environment.GetEnvironmentVariable("UNITY_MICROPHONE_WAV");
            if (file == RoomFile) return;
            RoomFile = file;
            Room = null;
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            Room = Wav.Read(File.ReadAllBytes(file), out RoomRate);
        }
    }

    // Reads a PCM WAV file (8, 16 or 32 bits, or 32-bit float) as mono samples.
    internal static class Wav
    {
        internal static float[] Read(byte[] b, out int rate)
        {
            rate = 0;
            int channels = 1, bits = 16, format = 1, at = 12;
            while (at + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, at, 4);
                int size = BitConverter.ToInt32(b, at + 4);
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(b, at + 8);
                    channels = BitConverter.ToInt16(b, at + 10);
                    rate = BitConverter.ToInt32(b, at + 12);
                    bits = BitConverter.ToInt16(b, at + 22);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, b.Length - at - 8);
                    int step = bits / 8, frames = size / (step * channels);
                    float[] mono = new float[frames];
                    for (int f = 0; f < frames; f++)
                    {
                        float sum = 0;
                        for (int c = 0; c < channels; c++)
                        {
                            int p = at + 8 + (f * channels + c) * step;
                            sum += bits == 8 ? (b[p] - 128) / 128f
                                : bits == 16 ? BitConverter.ToInt16(b, p) / 32768f
                                : format == 3 ? BitConverter.ToSingle(b, p) : BitConverter.ToInt32(b, p) / 2147483648f;
                        }
                        mono[f] = sum / channels;
                    }
                    return mono;
                }
                at += 8 + size + (size & 1);
            }
            return null;
        }
    }
}
