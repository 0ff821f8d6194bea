/*
 * A stand-in for Unity (not Unity): colliders as boxes along the world axes, rays, bodies that
 * move under forces and gravity, and the trigger and collision messages when two colliders start
 * to overlap. There is no collision response.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.gameObject.rigidbody;
                    if (r) return r;
                }
                return null;
            }
        }

        // The box in the object's own space.
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        /// <summary>
        /// Every collider without its own override, MeshCollider included, is a unit box on the
        /// world axes in this stub, unlike Unity, where a MeshCollider follows its mesh and
        /// colliders turn with their object.
        /// </summary>
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = LocalCenter, h = LocalSize / 2;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 w = transform.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
        }

        public Bounds bounds
        {
            get { Vector3 min, max; Bounds(out min, out max); return new Bounds((min + max) / 2, max - min); }
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public Vector3 angularVelocity = Vector3.zero;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// The torque is divided by mass here, unlike Unity, which divides it by the body's inertia
        /// tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * Time.fixedDeltaTime; }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<long> Touching = new HashSet<long>();
        static Dictionary<Collider, Vector3[]> LastBounds = new Dictionary<Collider, Vector3[]>();
        static Dictionary<Collider, long> Ids = new Dictionary<Collider, long>();

        internal static void Reset()
        {
            Touching.Clear();
            LastBounds.Clear();
            Ids.Clear();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            float best = distance;
            bool found = false;
            foreach (Collider c in Engine.FindAll<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 min, max;
                c.Bounds(out min, out max);
                float t;
                // A ray whose origin lies inside a box hits that box at distance 0 here, unlike
                // Unity, where a raycast does not detect colliders that contain its origin.
                if (Slab(ray.origin, ray.direction, min, max, out t) && t <= best)
                {
                    best = t;
                    found = true;
                    hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
                }
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float near = 0, far = float.MaxValue;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
                if (a > b) { float s = a; a = b; b = s; }
                near = Math.Max(near, a);
                far = Math.Min(far, b);
                if (near > far) return false;
            }
            t = near;
            return true;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody r in Engine.FindAll<Rigidbody>())
            {
                if (r.isKinematic) continue;
                if (r.useGravity) r.velocity += gravity * dt;
                r.transform.position += r.velocity * dt;
                if (r.angularVelocity.sqrMagnitude > 0) r.transform.rotation = Quaternion.Euler(r.angularVelocity * (dt * 57.29578f)) * r.transform.rotation;
            }
            List<Collider> colliders = new List<Collider>();
            List<Vector3[]> boxes = new List<Vector3[]>();
            Dictionary<Collider, Vector3[]> now = new Dictionary<Collider, Vector3[]>();
            foreach (Collider c in Engine.FindAll<Collider>())
            {
                if (!c.enabled) continue;
                Vector3 min, max;
                c.Bounds(out min, out max);
                now[c] = new Vector3[] { min, max };
                Vector3[] last;
                // A moving box sweeps the space between its last place and this one.
                if (LastBounds.TryGetValue(c, out last) && c.attachedRigidbody && !c.attachedRigidbody.isKinematic)
                {
                    min = Vector3.Min(min, last[0]);
                    max = Vector3.Max(max, last[1]);
                }
                colliders.Add(c);
                boxes.Add(new Vector3[] { min, max });
                if (!Ids.ContainsKey(c)) Ids[c] = Ids.Count + 1;
            }
            LastBounds = now;
            HashSet<long> touching = new HashSet<long>();
            List<Collider[]> entered = new List<Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((!ra && !rb) || (ra && ra == rb)) continue;
                    if (!Overlap(boxes[i], boxes[j])) continue;
                    long key = Math.Min(Ids[a], Ids[b]) * 1000003 + Math.Max(Ids[a], Ids[b]);
                    touching.Add(key);
                    if (!Touching.Contains(key)) entered.Add(new Collider[] { a, b });
                }
            Touching = touching;
            foreach (Collider[] pair in entered) Enter(pair[0], pair[1]);
        }

        static bool Overlap(Vector3[] a, Vector3[] b)
        {
            return a[0].x <= b[1].x && b[0].x <= a[1].x && a[0].y <= b[1].y && b[0].y <= a[1].y && a[0].z <= b[1].z && b[0].z <= a[1].z;
        }

        /// <summary>
        /// Only enter messages are ever sent, unlike Unity, which also sends OnTriggerStay,
        /// OnTriggerExit, OnCollisionStay and OnCollisionExit.
        /// </summary>
        static void Enter(Collider a, Collider b)
        {
            if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) return;
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (a.isTrigger || b.isTrigger)
            {
                Deliver(a, "OnTriggerEnter", b);
                Deliver(b, "OnTriggerEnter", a);
            }
            else if ((ra && !ra.isKinematic) || (rb && !rb.isKinematic))
            {
                Deliver(a, "OnCollisionEnter", Contact(a, b));
                Deliver(b, "OnCollisionEnter", Contact(b, a));
            }
        }

        static void Deliver(Collider self, string message, object value)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            Engine.Send(self.gameObject, message, value, true, false);
            Rigidbody r = self.attachedRigidbody;
            if (r && r.gameObject != self.gameObject) Engine.Send(r.gameObject, message, value, true, false);
        }

        // The contact as seen from self: the point between the two boxes, the normal pointing from
        // the other box toward self along the axis of least overlap.
        static Collision Contact(Collider self, Collider other)
        {
            Vector3 amin, amax, bmin, bmax;
            self.Bounds(out amin, out amax);
            other.Bounds(out bmin, out bmax);
            Vector3 lo = Vector3.Max(amin, bmin), hi = Vector3.Min(amax, bmax);
            Vector3 ac = (amin + amax) / 2, bc = (bmin + bmax) / 2;
            int axis = 0;
            float least = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float depth = Math.Min(amax[i], bmax[i]) - Math.Max(amin[i], bmin[i]);
                if (depth < least) { least = depth; axis = i; }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = ac[axis] >= bc[axis] ? 1 : -1;
            return new Collision { collider = other, contacts = new ContactPoint[] { new ContactPoint { point = (lo + hi) / 2, normal = normal } } };
        }
    }
}
