/*
 * A stand-in for Unity (not Unity): time, input, screen, application, saved preferences, logging
 * and the phone's handheld calls. What a player would see or hear and no screen shows here is
 * printed as one line on standard output; Debug's lines go to standard error, as on the phone
 * they go to the device's log.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public sealed class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string message) : base(message) { }
    }

    public sealed class WWW { }

    public static class Time
    {
        internal static double Now, Unscaled;
        internal static bool InFixedStep;
        static float Delta;
        public static float timeScale = 1;
        public static float fixedDeltaTime = Engine.FixedStep;
        public static float time { get { return (float)Now; } }
        public static float deltaTime { get { return InFixedStep ? fixedDeltaTime : Delta; } }
        public static float realtimeSinceStartup { get { return (float)Unscaled; } }
        internal static void Advance(float step)
        {
            Delta = step * timeScale;
            Now += Delta;
            Unscaled += step;
        }
        internal static void Reset() { Now = Unscaled = 0; Delta = 0; timeScale = 1; }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 Mouse, PreviousMouse;
        static bool[] Buttons = new bool[3], PreviousButtons = new bool[3];
        static HashSet<KeyCode> Keys = new HashSet<KeyCode>(), PreviousKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return Mouse; } }
        public static bool GetMouseButton(int button) { return Buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return Buttons[button] && !PreviousButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !Buttons[button] && PreviousButtons[button]; }
        public static bool GetKey(KeyCode key) { return Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Keys.Contains(key) && !PreviousKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !Keys.Contains(key) && PreviousKeys.Contains(key); }
        /// <summary>
        /// Only "Mouse X" is read here, as the raw change in mouse position since the last frame,
        /// and every other name gives 0; Unity reads whatever axes are set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axis)
        {
            if (axis == "Mouse X") return Mouse.x - PreviousMouse.x;
            return 0;
        }

        // The first finger is the mouse's first button, as on a phone.
        public static int touchCount { get { return Buttons[0] || PreviousButtons[0] ? 1 : 0; } }
        public static Touch[] touches
        {
            get
            {
                if (touchCount == 0) return new Touch[0];
                Touch t = new Touch { position = Mouse, deltaPosition = Mouse - PreviousMouse };
                t.phase = GetMouseButtonDown(0) ? TouchPhase.Began : GetMouseButtonUp(0) ? TouchPhase.Ended
                    : t.deltaPosition.x != 0 || t.deltaPosition.y != 0 ? TouchPhase.Moved : TouchPhase.Stationary;
                return new Touch[] { t };
            }
        }

        // Host side: the state for the next frame.
        public static void SetMouse(Vector3 position, bool pressed)
        {
            Mouse = position;
            Buttons[0] = pressed;
        }
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) Keys.Add(key); else Keys.Remove(key);
        }
        internal static void EndFrame()
        {
            PreviousMouse = Mouse;
            Array.Copy(Buttons, PreviousButtons, Buttons.Length);
            PreviousKeys = new HashSet<KeyCode>(Keys);
        }
        internal static void Reset()
        {
            Mouse = PreviousMouse = Vector3.zero;
            Buttons = new bool[3];
            PreviousButtons = new bool[3];
            Keys.Clear();
            PreviousKeys.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Here the size comes from two environment variables, or 800 by 480 when they are missing;
        /// Unity reports the real screen resolution.
        /// </summary>
        public static int width = Setting("UNITY_SCREEN_WIDTH", 800);
        public static int height = Setting("UNITY_SCREEN_HEIGHT", 480);
        /// <summary>
        /// Always 0 here; Unity gives the device's dpi and returns 0 only when it cannot read it.
        /// </summary>
        public static float dpi { get { return 0; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static bool showCursor = true;

        static int Setting(string name, int fallback)
        {
            int v;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : fallback;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always Android here, whatever machine runs the code; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void LoadLevel(int index)
        {
            string name = Engine.SceneName(index);
            if (name == null) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestLoad(name);
        }

        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            PlayerPrefs.Save();
            Console.WriteLine("[quit]");
            Engine.QuitRequested = true;
        }
    }

    // Kept in one file in persistentDataPath: a line a key, "kind key value", tab-separated.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> Strings;
        static Dictionary<string, int> Ints;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static void Load()
        {
            if (Strings != null) return;
            Strings = new Dictionary<string, string>();
            Ints = new Dictionary<string, int>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                if (p[0] == "i") Ints[p[1]] = int.Parse(p[2]);
                else Strings[p[1]] = p[2];
            }
        }

        internal static void Reload() { Strings = null; Ints = null; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            Load();
            int v;
            return Ints.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Load(); Strings.Remove(key); Ints[key] = value; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            Load();
            string v;
            return Strings.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Load(); Ints.Remove(key); Strings[key] = value; }

        public static void Save()
        {
            Load();
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> p in Ints) lines.Add("i\t" + p.Key + "\t" + p.Value);
            foreach (KeyValuePair<string, string> p in Strings) lines.Add("s\t" + p.Key + "\t" + p.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[vibrate]"); }
        /// <summary>
        /// Nothing plays here and true comes back at once; Unity pauses the game while the movie
        /// plays.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Console.WriteLine("[movie] " + path);
            return true;
        }
    }

    public static class QualitySettings
    {
        static int Level;
        public static void SetQualityLevel(int index) { Level = index; }
        public static int GetQualityLevel() { return Level; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                try { return File.ReadAllText("/etc/machine-id").Trim(); }
                catch (IOException) { return Environment.MachineName; }
            }
        }
    }

    public sealed class GUISkin : Object { }

    public static class GUI
    {
        public static GUISkin skin;
        // True in the frame the mouse is released inside the rectangle (GUI space: y from the top).
        public static bool Button(Rect position, string text)
        {
            // Nothing is drawn and the skin is not used here, and any caller gets this click test;
            // Unity draws the button and allows GUI calls only from inside OnGUI.
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }
}
