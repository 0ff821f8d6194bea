/*
 * A stand-in for the phone's side (not the real plugins): the Java class that AndroidJC names,
 * which lives on the phone and is not here, and the StartApp ad SDK. Ads print a line and show
 * nothing; the gallery is a folder on this machine (setting ANDROID_EXTERNAL_STORAGE); the video
 * encoder runs ffmpeg from Debian's package on a thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        static Dictionary<string, Dictionary<string, object>> Statics = new Dictionary<string, Dictionary<string, object>>();
        Dictionary<string, object> Fields;

        public AndroidJavaClass(string className)
        {
            lock (Statics)
            {
                if (!Statics.TryGetValue(className, out Fields)) Statics[className] = Fields = new Dictionary<string, object>();
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            // While the encoder runs, a poll takes a frame of real time, as it does on the phone.
            if (fieldName == "IsRunning" && Running) Thread.Sleep(16);
            lock (Fields)
            {
                object v;
                if (fieldName == "ExternalStorage" && !Fields.ContainsKey(fieldName)) return (T)(object)ExternalStorage();
                // A field that was never set gives default(T) here, unlike Unity's
                // AndroidJavaClass, where reading a static field the Java class lacks throws.
                return Fields.TryGetValue(fieldName, out v) ? (T)v : default(T);
            }
        }

        bool Running { get { lock (Fields) return Fields.ContainsKey("IsRunning") && (bool)Fields["IsRunning"]; } }

        public void SetStatic<T>(string fieldName, T value)
        {
            lock (Fields) Fields[fieldName] = value;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "InitializeAdd":
                    Console.WriteLine("[ad] ads initialized for publisher " + GetStatic<string>("StartAppPublisherId"));
                    break;
                case "ShowAdd":
                    Console.WriteLine("[ad] an ad is shown");
                    break;
                case "publishScan":
                    Console.WriteLine("[gallery] " + GetStatic<string>("VideoOutput"));
                    break;
                case "StartShare":
                    Console.WriteLine("[share] " + GetStatic<string>("VideoOutput"));
                    break;
                case "StartRecordingThread":
                    StartRecordingThread();
                    break;
                default:
                    Debug.LogError("AndroidJavaClass: no static method " + methodName);
                    break;
            }
        }

        /// <summary>
        /// Nothing is released here, unlike Unity, where Dispose frees the reference to the Java
        /// class.
        /// </summary>
        public void Dispose() { }

        static string ExternalStorage()
        {
            string path = Environment.GetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Application.persistentDataPath, "sdcard");
            Directory.CreateDirectory(path);
            return path;
        }

        // Encodes ImagesPattern at FramesPerSecond with the sound AudioInput into VideoOutput.
        void StartRecordingThread()
        {
            string output = GetStatic<string>("VideoOutput");
            string arguments = "-y -loglevel error -framerate " + GetStatic<string>("FramesPerSecond") + " -i \"" + GetStatic<string>("ImagesPattern")
                + "\" -i \"" + GetStatic<string>("AudioInput") + "\" -r " + GetStatic<string>("TargetFramesPerSecond")
                + " -c:v libx264 -pix_fmt yuv420p -vf pad=ceil(iw/2)*2:ceil(ih/2)*2 -c:a aac \"" + output + "\"";
            SetStatic("IsRunning", true);
            SetStatic("IsEncodded", false);
            Thread worker = new Thread(delegate ()
            {
                bool done = false;
                try
                {
                    ProcessStartInfo info = new ProcessStartInfo("ffmpeg", arguments) { UseShellExecute = false, RedirectStandardError = true };
                    using (Process p = Process.Start(info))
                    {
                        string errors = p.StandardError.ReadToEnd();
                        p.WaitForExit();
                        done = p.ExitCode == 0 && File.Exists(output);
                        if (!done) Console.WriteLine("[error] ffmpeg: " + errors.Trim());
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("[error] ffmpeg: " + e.Message);
                }
                SetStatic("IsEncodded", done);
                SetStatic("IsRunning", false);
            });
            worker.IsBackground = true;
            worker.Start();
        }
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void loadAd() { Console.WriteLine("[ad] StartApp ad loaded"); }
        public static void doHome() { Console.WriteLine("[ad] StartApp home ad"); }
        public static void showAdAndExit()
        {
            Console.WriteLine("[ad] StartApp ad shown before exit");
            UnityEngine.Application.Quit();
        }
    }
}
