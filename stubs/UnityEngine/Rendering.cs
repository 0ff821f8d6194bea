/*
 * A stand-in for Unity (not Unity): cameras, renderers, materials, textures, text, particles and
 * animations. Nothing is drawn; the state that a screen would show is kept for the host to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindAll<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float x = (p.x / Screen.width * 2 - 1) * TanHalf * aspect, y = (p.y / Screen.height * 2 - 1) * TanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 v)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (v - transform.position);
            if (Math.Abs(l.z) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            return new Vector3((l.x / (l.z * TanHalf * aspect) + 1) / 2 * Screen.width, (l.y / (l.z * TanHalf) + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap flag are ignored here; Unity uses them to lay out the texture's
        /// pixel data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>
        /// Both do nothing here; in Unity, ReadPixels copies from the active render target into the
        /// texture and Apply uploads the changes to the graphics card.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A valid PNG of the texture's size, blank, since nothing is drawn.
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here; Unity uses it for the bit count of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            shader = source.shader;
        }
        /// <summary>
        /// Answers from a fixed pair of names, whatever the shader; Unity asks the material's
        /// shader.
        /// </summary>
        public bool HasProperty(string property) { return property == "_Color" || property == "_MainTex"; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material Own;
        public Material material
        {
            get { if (Own == null) Own = new Material(Shader.Find("Diffuse")); return Own; }
            set { Own = value == null ? null : new Material(value); }
        }

        internal override Component CloneFor(GameObject target, Func<object, object> remap)
        {
            Renderer r = (Renderer)base.CloneFor(target, remap);
            if (Own != null) r.Own = new Material(Own);
            return r;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] Positions = new Vector3[0];
        public void SetVertexCount(int count) { Array.Resize(ref Positions, count); }
        public void SetPosition(int index, Vector3 position) { Positions[index] = position; }
    }

    public class MeshFilter : Component { }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool loop = true;
        public bool playOnAwake = true;
        public float duration = 1;
        public int maxParticles = 1000;
        public float emissionRate = 10;
        bool Playing, Cleared;
        double StartedAt;

        public void Play() { Playing = true; Cleared = false; StartedAt = Time.Now; }
        public void Stop() { Playing = false; }
        public void Clear() { Cleared = true; }
        public float time
        {
            get
            {
                float t = (float)(Time.Now - StartedAt);
                return loop ? t % duration : Math.Min(t, duration);
            }
        }
        public bool isPlaying { get { return Playing && (loop || Time.Now - StartedAt < duration); } }
        /// <summary>
        /// Only 1 while emitting, else 0, here; Unity counts the particles actually alive, up to
        /// maxParticles.
        /// </summary>
        public int particleCount { get { return isPlaying && enableEmission && !Cleared ? 1 : 0; } }
        internal override void Wake() { if (playOnAwake) Play(); }
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    // A clip plays for its length, which the host gives.
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> Clips = new Dictionary<string, AnimationClip>();
        public AnimationClip clip;
        AnimationClip Current;
        double StartedAt;

        public void AddClip(AnimationClip clip, string newName)
        {
            Clips[newName] = clip;
            if (this.clip == null) this.clip = clip;
        }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationClip c;
            if (!Clips.TryGetValue(animation, out c))
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            Current = c;
            StartedAt = Time.Now;
            return true;
        }
        public bool isPlaying { get { return Current != null && Time.Now - StartedAt < Current.length; } }
        public bool IsPlaying(string name) { return isPlaying && Clips.ContainsKey(name) && Clips[name] == Current; }

        internal override Component CloneFor(GameObject target, Func<object, object> remap)
        {
            Animation a = (Animation)base.CloneFor(target, remap);
            a.Clips = new Dictionary<string, AnimationClip>(Clips);
            a.Current = null;
            return a;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        public bool IsName(string name) { return Name == name; }
    }

    // The current state comes from a table the host gives, from the value of the int parameter
    // "State" to a state name; an entry may name a method of the object to call when the state
    // starts, as an animation event.
    public class Animator : Behaviour
    {
        Dictionary<string, float> Floats = new Dictionary<string, float>();
        Dictionary<string, int> Ints = new Dictionary<string, int>();
        Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        Dictionary<int, string[]> States = new Dictionary<int, string[]>();
        string Current;

        public void AddState(int state, string name, string eventMethod)
        {
            States[state] = new string[] { name, eventMethod };
        }
        public void AddState(int state, string name) { AddState(state, name, null); }

        public void SetInteger(string name, int value) { Ints[name] = value; }
        public int GetInteger(string name) { int v; return Ints.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { Floats[name] = value; }
        public float GetFloat(string name) { float v; return Floats.TryGetValue(name, out v) ? v : 0; }
        public void SetBool(string name, bool value) { Bools[name] = value; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { Name = Current }; }

        internal void Evaluate()
        {
            string[] entry;
            if (!enabled || !States.TryGetValue(GetInteger("State"), out entry) || entry[0] == Current) return;
            Current = entry[0];
            if (entry[1] != null) Engine.Send(gameObject, entry[1], null, false, true);
        }

        internal override Component CloneFor(GameObject target, Func<object, object> remap)
        {
            Animator a = (Animator)base.CloneFor(target, remap);
            a.Floats = new Dictionary<string, float>(Floats);
            a.Ints = new Dictionary<string, int>(Ints);
            a.Bools = new Dictionary<string, bool>(Bools);
            a.Current = null;
            return a;
        }
    }
}
