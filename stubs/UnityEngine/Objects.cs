/*
 * A stand-in for Unity (not Unity): objects, components, the transform hierarchy, messages and
 * coroutines, written from what the scripts call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string ObjectName = "";
        internal bool Destroyed;

        public virtual string name { get { return ObjectName; } set { ObjectName = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.Destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { Engine.Destroy(o); }
        /// <summary>
        /// The delay t is ignored in this stub, so the object goes through the same immediate path
        /// as Destroy(o), unlike Unity, which destroys it after t seconds.
        /// </summary>
        public static void Destroy(Object o, float t) { Engine.Destroy(o); }
        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in Engine.ActiveObjects())
            {
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(g);
                else foreach (Component c in g.Components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal bool InScene;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            Components.Add(transform);
            Engine.Register(this);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            if (register) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (ActiveSelf == value) return;
            ActiveSelf = value;
            if (value) Engine.Activated(this);
            else Engine.StopCoroutines(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
        public Component GetComponent(Type type)
        {
            foreach (Component c in Components) if (!c.Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() where T : class
        {
            List<T> l = new List<T>();
            foreach (Component c in Components) if (!c.Destroyed && c is T) l.Add(c as T);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() where T : class
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            List<T> l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool includeInactive) where T : class
        {
            if (!includeInactive && !g.ActiveSelf) return;
            foreach (Component c in g.Components) if (!c.Destroyed && c is T) l.Add(c as T);
            foreach (Transform child in g.transform) Collect(child.gameObject, l, includeInactive);
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public void SendMessage(string method) { Engine.Send(this, method, null, false, true); }
        public void SendMessage(string method, object value) { Engine.Send(this, method, value, true, true); }
        public void SendMessage(string method, SendMessageOptions options)
        {
            Engine.Send(this, method, null, false, options == SendMessageOptions.RequireReceiver);
        }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            Engine.Send(this, method, value, true, options == SendMessageOptions.RequireReceiver);
        }
        public void BroadcastMessage(string method) { Broadcast(method, null, false, true); }
        public void BroadcastMessage(string method, object value) { Broadcast(method, value, true, true); }
        public void BroadcastMessage(string method, SendMessageOptions options)
        {
            Broadcast(method, null, false, options == SendMessageOptions.RequireReceiver);
        }
        public void BroadcastMessage(string method, object value, SendMessageOptions options)
        {
            Broadcast(method, value, true, options == SendMessageOptions.RequireReceiver);
        }
        void Broadcast(string method, object value, bool hasValue, bool require)
        {
            bool received = false;
            foreach (GameObject g in Engine.Hierarchy(this))
                if (g.activeInHierarchy) received |= Engine.Send(g, method, value, hasValue, false);
            if (require && !received) Debug.LogError("BroadcastMessage " + method + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only whole names are compared in this stub, so a name containing '/' is looked up as
            // a single name, unlike Unity's GameObject.Find, which follows it as a path through
            // the hierarchy.
            foreach (GameObject g in Engine.ActiveObjects()) if (g.name == name) return g;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, because it has no list of defined
            // tags, unlike Unity, which throws for an undefined tag.
            foreach (GameObject g in Engine.ActiveObjects()) if (g.tag == tag) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            foreach (GameObject g in Engine.ActiveObjects()) if (g.tag == tag) l.Add(g);
            return l.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public AudioSource audio { get { return gameObject.audio; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public Collider collider { get { return gameObject.collider; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Animation animation { get { return gameObject.animation; } }
        public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
        public Camera camera { get { return gameObject.camera; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string method) { gameObject.SendMessage(method); }
        public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
        public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
        public void BroadcastMessage(string method) { gameObject.BroadcastMessage(method); }
        public void BroadcastMessage(string method, object value) { gameObject.BroadcastMessage(method, value); }
        public void BroadcastMessage(string method, SendMessageOptions options) { gameObject.BroadcastMessage(method, options); }
        public void BroadcastMessage(string method, object value, SendMessageOptions options)
        {
            gameObject.BroadcastMessage(method, value, options);
        }

        internal bool Awoken;
        // Called once when the component first wakes in the scene.
        internal virtual void Wake() { }
        // Copies the engine's own state into a clone made by Instantiate.
        internal virtual Component CloneFor(GameObject target, Func<object, object> remap)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = target;
            c.Awoken = false;
            c.Destroyed = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool Enabled = true;
        public bool enabled { get { return Enabled; } set { if (Enabled != value) { Enabled = value; OnEnabledChanged(); } } }
        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
            return Engine.StartCoroutine(this, (IEnumerator)r, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }

        internal override Component CloneFor(GameObject target, Func<object, object> remap)
        {
            MonoBehaviour c = (MonoBehaviour)Activator.CreateInstance(GetType());
            c.gameObject = target;
            c.enabled = enabled;
            // The clone copies every public instance field declared below MonoBehaviour, including
            // those marked [NonSerialized], and skips private fields marked [SerializeField],
            // unlike Unity's Instantiate, which copies serialized fields only.
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    f.SetValue(c, remap(f.GetValue(this)));
            return c;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Name;
        internal double ResumeAt;
        internal int LastStepFrame;
        internal bool Done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 LocalPos = Vector3.zero;
        Quaternion LocalRot = Quaternion.identity;
        Vector3 LocalScl = Vector3.one;
        Transform Parent;
        internal List<Transform> Children = new List<Transform>();

        public Vector3 localPosition { get { return LocalPos; } set { LocalPos = value; } }
        public Quaternion localRotation { get { return LocalRot; } set { LocalRot = value; } }
        public Vector3 localScale { get { return LocalScl; } set { LocalScl = value; } }
        public Vector3 lossyScale { get { return Parent == null ? LocalScl : Vector3.Scale(Parent.lossyScale, LocalScl); } }

        public Vector3 position
        {
            get { return Parent == null ? LocalPos : Parent.TransformPoint(LocalPos); }
            set { LocalPos = Parent == null ? value : Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return Parent == null ? LocalRot : Parent.rotation * LocalRot; }
            set { LocalRot = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// This property is read-only in this stub, unlike Unity, where localEulerAngles can also
        /// be set.
        /// </summary>
        public Vector3 localEulerAngles { get { return LocalRot.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0 ? l.x / s.x : 0, s.y != 0 ? l.y / s.y : 0, s.z != 0 ? l.z / s.z : 0);
        }

        public Transform parent
        {
            get { return Parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (Parent != null) Parent.Children.Remove(this);
                Parent = value;
                if (value != null) value.Children.Add(this);
                if (value != null && !value.gameObject.InScene && gameObject.InScene) Engine.Unregister(gameObject);
                position = p;
                rotation = r;
            }
        }
        internal void SetParentLocal(Transform p)
        {
            Parent = p;
            if (p != null) p.Children.Add(this);
        }

        public void Rotate(Vector3 eulers) { LocalRot = LocalRot * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public int childCount { get { return Children.Count; } }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.Children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.Parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() { return new List<Transform>(Children).GetEnumerator(); }

        internal override Component CloneFor(GameObject target, Func<object, object> remap)
        {
            Transform t = (Transform)base.CloneFor(target, remap);
            t.Parent = null;
            t.Children = new List<Transform>();
            return t;
        }
    }
}
