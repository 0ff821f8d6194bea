/*
 * Helpers that build scene objects in code, as Unity's scene files would: art is a blank
 * placeholder (named textures, silent clips of a set length).
 */
using UnityEngine;

public static class Build
{
    public static GameObject Object(string name, Vector3 position, Transform parent)
    {
        GameObject g = new GameObject(name);
        // The parent is attached before the position is set, so the given position is always in
        // world space, even for children; the scene builders pass absolute coordinates for child
        // objects too.
        if (parent != null) g.transform.parent = parent;
        g.transform.position = position;
        return g;
    }

    public static GameObject Visible(string name, Vector3 position, Transform parent)
    {
        GameObject g = Object(name, position, parent);
        g.AddComponent<MeshRenderer>();
        return g;
    }

    // A visible box with a collider, on a layer, for taps and hits.
    public static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent, int layer)
    {
        GameObject g = Visible(name, position, parent);
        g.layer = layer;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    public static GameObject Text(string name, Vector3 position, Transform parent, string text)
    {
        GameObject g = Visible(name, position, parent);
        g.AddComponent<TextMesh>().text = text;
        return g;
    }

    public static Texture2D Texture(string name)
    {
        Texture2D t = new Texture2D(4, 4);
        t.name = name;
        return t;
    }

    public static AudioSource Sound(GameObject g, string clip, float seconds, bool playOnAwake, bool loop)
    {
        // Every sound is made the same way: a clip from AudioClip.Silent with the clip name and
        // length, and playOnAwake and loop passed straight through, so music uses true and true
        // while one-shot clicks use false and false.
        AudioSource source = g.AddComponent<AudioSource>();
        source.clip = AudioClip.Silent(clip, seconds);
        source.playOnAwake = playOnAwake;
        source.loop = loop;
        return source;
    }

    public static Animation Clip(GameObject g, string clip, float seconds)
    {
        // An Animation already on the object is reused, so several clips, such as OpenMenu and
        // CloseMenu on the options menu, end up on one component, each registered under its clip
        // name.
        Animation a = g.animation ?? g.AddComponent<Animation>();
        a.AddClip(new AnimationClip(clip, seconds), clip);
        return a;
    }

    public static ParticleSystem Particles(GameObject g, bool playOnAwake)
    {
        ParticleSystem p = g.AddComponent<ParticleSystem>();
        p.playOnAwake = playOnAwake;
        // Looping starts off; callers that want a continuous effect, such as the drop-in effect or
        // the smoke, set loop on the returned system afterwards.
        p.loop = false;
        g.AddComponent<ParticleRenderer>();
        return p;
    }

    public static Camera MainCamera(Vector3 position)
    {
        GameObject g = Object("Main Camera", position, null);
        g.tag = "MainCamera";
        g.AddComponent<AudioListener>();
        return g.AddComponent<Camera>();
    }

    public static GameObject Prefab(GameObject g)
    {
        return Engine.Prefab(g);
    }
}
