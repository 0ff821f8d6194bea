/*
 * A stand-in for Unity (not Unity): the one static world of the loaded scene and its frame loop.
 * The host (the example, the tests) registers scenes built in code, feeds input and runs frames
 * through the public members of Engine; game time moves by a fixed step each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;
        public const float FixedStep = 0.02f;

        internal static List<GameObject> Objects = new List<GameObject>();
        static List<Coroutine> Coroutines = new List<Coroutine>();
        static List<Object> PendingDestroy = new List<Object>();
        static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        static List<string> SceneOrder = new List<string>();
        static string PendingLoad;
        static bool Building;
        static Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        static double FixedAccumulator;
        internal static int FrameCount;

        public static bool QuitRequested { get; internal set; }

        // Host side: scenes, frames, pause.
        public static void AddScene(string name, Action build)
        {
            if (!Scenes.ContainsKey(name)) SceneOrder.Add(name);
            Scenes[name] = build;
        }

        public static bool HasScene(string name) { return Scenes.ContainsKey(name); }

        public static void LoadScene(string name)
        {
            foreach (GameObject g in new List<GameObject>(Objects)) Remove(g);
            Objects.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            Physics.Reset();
            Audio.Reset();
            Application.loadedLevelName = name;
            Application.loadedLevel = SceneOrder.IndexOf(name);
            Console.WriteLine("[scene] " + name);
            Building = true;
            try { Scenes[name](); }
            finally { Building = false; }
            foreach (GameObject g in new List<GameObject>(Objects)) if (g.activeInHierarchy) WakeAll(g);
        }

        internal static void RequestLoad(string name)
        {
            if (!Scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            PendingLoad = name;
        }

        internal static string SceneName(int index) { return index >= 0 && index < SceneOrder.Count ? SceneOrder[index] : null; }

        // Makes the object and its children a prefab: out of the scene, never woken or updated.
        public static GameObject Prefab(GameObject g)
        {
            Unregister(g);
            return g;
        }

        internal static void Unregister(GameObject g)
        {
            foreach (GameObject o in Hierarchy(g)) { Objects.Remove(o); o.InScene = false; }
        }

        public static void Pause(bool paused)
        {
            foreach (GameObject g in ActiveObjects()) Send(g, "OnApplicationPause", paused, true, false);
        }

        // Forgets the whole world, for a fresh start in the same process.
        public static void Reset()
        {
            Objects.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            Scenes.Clear();
            SceneOrder.Clear();
            PendingLoad = null;
            QuitRequested = false;
            FixedAccumulator = 0;
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Audio.Reset();
            Microphone.Reset();
            PlayerPrefs.Reload();
            AudioListener.volume = 1;
            AudioSettings.outputSampleRate = 44100;
            Random.InitState(0);
        }

        public static void Frame()
        {
            FrameCount++;
            // Game time advances by the fixed FrameStep on every frame, whatever the wall-clock
            // time; Unity instead measures each frame's real duration.
            Time.Advance(FrameStep);
            RunStarts();
            FixedAccumulator += Time.deltaTime;
            while (FixedAccumulator >= FixedStep - 1e-9)
            {
                FixedAccumulator -= FixedStep;
                Time.InFixedStep = true;
                Call("FixedUpdate");
                Physics.Step(FixedStep);
                Time.InFixedStep = false;
                RunStarts();
            }
            Call("Update");
            RunCoroutines();
            foreach (Animator a in FindAll<Animator>()) a.Evaluate();
            Call("LateUpdate");
            foreach (Camera c in FindAll<Camera>())
                if (c.enabled) foreach (MonoBehaviour b in c.gameObject.GetComponents<MonoBehaviour>()) Invoke(b, "OnPostRender");
            Microphone.Update();
            Audio.Mix(FrameStep);
            // OnGUI runs once per frame here, while Unity calls it several times per frame, once
            // for each GUI event such as layout, repaint and input.
            Call("OnGUI");
            foreach (Object o in new List<Object>(PendingDestroy)) DestroyNow(o);
            PendingDestroy.Clear();
            Input.EndFrame();
            if (PendingLoad != null)
            {
                string name = PendingLoad;
                PendingLoad = null;
                LoadScene(name);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // The scene.
        internal static void Register(GameObject g)
        {
            g.InScene = true;
            Objects.Add(g);
        }

        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in Objects) if (!g.Destroyed && g.activeInHierarchy) l.Add(g);
            return l;
        }

        internal static List<T> FindAll<T>() where T : Component
        {
            List<T> l = new List<T>();
            foreach (GameObject g in ActiveObjects())
                foreach (Component c in g.Components) if (c is T && !c.Destroyed) l.Add((T)c);
            return l;
        }

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> l = new List<GameObject>();
            l.Add(root);
            for (int i = 0; i < l.Count; i++) foreach (Transform c in l[i].transform.Children) l.Add(c.gameObject);
            return l;
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.InScene && !Building && c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Activated(GameObject g)
        {
            if (g.InScene && !Building && g.activeInHierarchy) WakeAll(g);
        }

        static void WakeAll(GameObject g)
        {
            foreach (GameObject o in Hierarchy(g))
                if (o.activeInHierarchy) foreach (Component c in new List<Component>(o.Components)) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.Awoken || c.Destroyed) return;
            c.Awoken = true;
            if (c is MonoBehaviour) Serialize(c);
            if (c is MonoBehaviour) Invoke((MonoBehaviour)c, "Awake");
            else c.Wake();
        }

        // As Unity serializes them, a script's public arrays and strings are never null.
        static void Serialize(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null || f.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(string)) f.SetValue(c, "");
            }
        }

        // Destruction at the end of the frame, as in Unity.
        internal static void Destroy(Object o)
        {
            if (o && !PendingDestroy.Contains(o)) PendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject) Remove((GameObject)o);
            else if (o is Component)
            {
                Component c = (Component)o;
                // OnDestroy is sent here even to a script that never received Awake.
                if (c is MonoBehaviour) Invoke((MonoBehaviour)c, "OnDestroy");
                c.Destroyed = true;
                c.gameObject.Components.Remove(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                if (c is AudioSource) ((AudioSource)c).Stop();
            }
            else o.Destroyed = true;
        }

        static void Remove(GameObject g)
        {
            if (g.Destroyed) return;
            foreach (GameObject o in Hierarchy(g))
            {
                o.Destroyed = true;
                foreach (Component c in o.Components)
                {
                    // OnDestroy goes to every script of an object in the scene, even one that
                    // never woke. Unity sends OnDestroy only to scripts on objects that have been
                    // active.
                    if (c is MonoBehaviour && o.InScene) Invoke((MonoBehaviour)c, "OnDestroy");
                    c.Destroyed = true;
                    if (c is AudioSource) ((AudioSource)c).Stop();
                }
                Objects.Remove(o);
            }
            if (g.transform.parent != null) g.transform.parent.Children.Remove(g.transform);
            StopCoroutines(g);
        }

        // Instantiate: the whole hierarchy with its components; references into the original
        // hierarchy point into the clone.
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject clone = (GameObject)Instantiate(c.gameObject, position, rotation);
                return clone.Components[c.gameObject.Components.IndexOf(c)];
            }
            // Anything that is neither a GameObject nor a Component comes back here as the same
            // instance. Unity's Instantiate returns a new copy of it.
            if (!(original is GameObject)) return original;
            GameObject source = (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<GameObject> sources = Hierarchy(source);
            foreach (GameObject s in sources)
            {
                GameObject copy = new GameObject(s == source ? s.name + "(Clone)" : s.name, false);
                copy.tag = s.tag;
                copy.layer = s.layer;
                copy.ActiveSelf = s.ActiveSelf;
                map[s] = copy;
            }
            Func<object, object> remap = null;
            remap = delegate (object v)
            {
                if (v == null) return null;
                object mapped;
                if (map.TryGetValue(v, out mapped)) return mapped;
                Array a = v as Array;
                if (a != null)
                {
                    Array n = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < n.Length; i++) n.SetValue(remap(a.GetValue(i)), i);
                    return n;
                }
                return v;
            };
            foreach (GameObject s in sources)
            {
                GameObject copy = (GameObject)map[s];
                foreach (Component c in s.Components) if (!c.Destroyed) copy.Components.Add(null);
                int k = 0;
                foreach (Component c in s.Components)
                    if (!c.Destroyed)
                    {
                        Component placeholder = (Component)FormatterServices(c.GetType());
                        map[c] = placeholder;
                        copy.Components[k++] = placeholder;
                    }
                copy.transform = (Transform)map[s.transform];
            }
            foreach (GameObject s in sources)
            {
                GameObject copy = (GameObject)map[s];
                int k = 0;
                foreach (Component c in s.Components)
                    if (!c.Destroyed)
                    {
                        Component made = c.CloneFor(copy, remap);
                        Component placeholder = copy.Components[k];
                        Adopt(placeholder, made);
                        k++;
                    }
            }
            foreach (GameObject s in sources)
            {
                GameObject copy = (GameObject)map[s];
                Transform parent = s == source ? null : (Transform)map[s.transform.parent];
                copy.transform.SetParentLocal(parent);
                copy.transform.localPosition = s.transform.localPosition;
                copy.transform.localRotation = s.transform.localRotation;
                copy.transform.localScale = s.transform.localScale;
            }
            GameObject root = (GameObject)map[source];
            if (position.HasValue) root.transform.position = position.Value;
            else root.transform.position = source.transform.position;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            else root.transform.rotation = source.transform.rotation;
            foreach (GameObject s in sources) Register((GameObject)map[s]);
            if (!Building && root.activeInHierarchy) WakeAll(root);
            return root;
        }

        // The clone's components exist before their fields are filled, so that references between
        // them can be remapped; Adopt moves the filled fields into the object that was handed out.
        static object FormatterServices(Type t)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static void Adopt(Component target, Component made)
        {
            for (Type t = made.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(target, f.GetValue(made));
        }

        // Messages: methods called by name, private ones too.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (Methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
            Methods[key] = m;
            return m;
        }

        internal static bool Invoke(MonoBehaviour b, string name) { return Invoke(b, name, null, false); }

        internal static bool Invoke(MonoBehaviour b, string name, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            try
            {
                object r = m.Invoke(b, args);
                if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return true;
        }

        static Dictionary<Type, MethodInfo> Filters = new Dictionary<Type, MethodInfo>();

        internal static void InvokeFilter(MonoBehaviour b, float[] data)
        {
            MethodInfo m;
            if (!Filters.TryGetValue(b.GetType(), out m))
            {
                foreach (MethodInfo c in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (c.Name == "OnAudioFilterRead" && c.GetParameters().Length == 2) m = c;
                Filters[b.GetType()] = m;
            }
            // The channel count passed is always 2 in this stub. Unity passes the channel count of
            // the actual audio output and calls the method on its audio thread, not inline in the
            // frame.
            try { if (m != null) m.Invoke(b, new object[] { data, 2 }); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }

        static void Report(Exception e)
        {
            string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
        }

        internal static bool Send(GameObject g, string method, object value, bool hasValue, bool require)
        {
            bool received = false;
            foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) received |= Invoke(b, method, value, hasValue);
            if (require && !received) Debug.LogError("SendMessage " + method + " has no receiver!");
            return received;
        }

        static void Call(string method)
        {
            foreach (GameObject g in ActiveObjects())
                foreach (Component c in new List<Component>(g.Components))
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.Destroyed && b.enabled && b.Started && !g.Destroyed && g.activeInHierarchy) Invoke(b, method);
                }
        }

        static void RunStarts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (GameObject g in ActiveObjects())
                    foreach (Component c in new List<Component>(g.Components))
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b == null || b.Started || b.Destroyed || !b.enabled || !g.activeInHierarchy) continue;
                        if (!b.Awoken) Wake(b);
                        b.Started = true;
                        more = true;
                        Invoke(b, "Start");
                    }
            }
        }

        // Coroutines.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            Coroutine c = new Coroutine { Owner = owner, Routine = routine, Name = name, LastStepFrame = FrameCount };
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.Routine.MoveNext()) { c.Done = true; return; }
            }
            catch (Exception e)
            {
                c.Done = true;
                Report(e);
                return;
            }
            object y = c.Routine.Current;
            // Only WaitForSeconds delays a coroutine here, and any other yielded value resumes it
            // on the next frame. That includes a nested Coroutine, WaitForFixedUpdate and
            // WaitForEndOfFrame, where Unity waits for the nested coroutine to finish or for that
            // point in the frame.
            c.ResumeAt = y is WaitForSeconds ? Time.Now + ((WaitForSeconds)y).Seconds - 1e-6 : 0;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in new List<Coroutine>(Coroutines))
            {
                if (c.Done || !c.Owner || !c.Owner.gameObject.activeInHierarchy) { c.Done = true; continue; }
                if (c.LastStepFrame == FrameCount || Time.Now < c.ResumeAt) continue;
                c.LastStepFrame = FrameCount;
                Step(c);
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in Coroutines) if (c.Owner == owner && c.Name == name) c.Done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in Coroutines) if (ReferenceEquals(c.Owner, owner)) c.Done = true;
        }

        internal static void StopCoroutines(GameObject g)
        {
            List<GameObject> all = Hierarchy(g);
            foreach (Coroutine c in Coroutines) if (all.Contains(c.Owner.gameObject)) c.Done = true;
        }
    }
}
