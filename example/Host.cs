/*
 * The host's part of what Unity does: it registers the scenes built in code, runs frames and
 * turns typed commands into taps, drags and keys:
 *   tap NAME | tap X Y, drag FROM TO [SECONDS], key KEYCODE, wait SECONDS, pause, resume,
 *   show [NAME]
 * A NAME stands for the screen point of the first active object of that name.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Host
{
    public Host(string scene)
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(Engine.HasScene(scene) ? scene : "MainMenu");
        Engine.Frame();
    }

    public void Run(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null) Execute(line);
        Application.Quit();
    }

    public void Execute(string line)
    {
        string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "tap":
                Vector3 at = words.Length > 2 ? Point(words[1] + "," + words[2]) : Point(words[1]);
                Press(at, true);
                Press(at, false);
                break;
            case "drag":
                Vector3 from = Point(words[1]), to = Point(words[2]);
                float seconds = words.Length > 3 ? Number(words[3]) : 0.3f;
                int steps = Math.Max(1, (int)(seconds / Engine.FrameStep));
                Press(from, true);
                for (int i = 1; i <= steps; i++) Press(from + (to - from) * ((float)i / steps), true);
                Press(to, false);
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                Input.SetKey(key, true);
                Frame();
                Input.SetKey(key, false);
                Frame();
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                Frame();
                break;
            case "show":
                GameObject root = words.Length > 1 ? GameObject.Find(words[1]) : null;
                if (words.Length > 1 && root == null) Console.WriteLine("[host] nothing named " + words[1]);
                else Show(root);
                break;
            default:
                Console.WriteLine("[host] unknown command: " + line);
                break;
        }
    }

    void Frame()
    {
        if (!Engine.QuitRequested) Engine.Frame();
    }

    void Press(Vector3 at, bool pressed)
    {
        Input.SetMouse(at, pressed);
        Frame();
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    // X,Y on the screen, or the screen point of the first active object of that name: its
    // collider's centre, else its position.
    Vector3 Point(string word)
    {
        string[] xy = word.Split(',');
        if (xy.Length == 2) return new Vector3(Number(xy[0]), Number(xy[1]), 0);
        GameObject target = GameObject.Find(word);
        if (target == null || Camera.main == null)
        {
            Console.WriteLine("[host] nothing named " + word);
            return Input.mousePosition;
        }
        Vector3 world = target.collider ? target.collider.bounds.center : target.transform.position;
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        return new Vector3(screen.x, screen.y, 0);
    }

    // Each active object under root, or in the scene, that shows something: its text, else its
    // texture's name.
    static void Show(GameObject root)
    {
        foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>())
        {
            if (!r.enabled || (root != null && !r.transform.IsChildOf(root.transform))) continue;
            TextMesh text = r.GetComponent<TextMesh>();
            if (text != null) Console.WriteLine("[show] " + r.name + ": " + text.text);
            else if (r.material.mainTexture != null) Console.WriteLine("[show] " + r.name + ": [" + r.material.mainTexture.name + "]");
        }
    }
}
