// The start: does Unity's part for the game. Builds the scene (Scene.cs), runs frames on the engine stand-in and
// reads typed commands from stdin; logs and sounds are printed by the engine, panels shown/hidden by this loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    static List<string> shown = new List<string>();

    public static void Main(string[] args)
    {
        if (args.Contains("--new"))
        {
            PlayerPrefs.DeleteAll();
        }
        Scene.Build();
        if (args.Contains("--fps"))
        {
            UnityEngine.Object.FindObjectOfType<FpsDisplayState>().ShowFPS = true;
        }
        Engine.Frame();
        Panels();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                continue;
            }
            string arg = w.Length > 1 ? w[1].Trim() : null;
            Console.WriteLine("> " + line.Trim());
            switch (w[0])
            {
                case "tap":
                    if (!Input(arg, Engine.Tap))
                    {
                        Console.WriteLine("not found or inactive: " + arg);
                    }
                    Wait(0);
                    break;
                case "drag":
                    // drag PATH X Y (screen point) or drag PATH TOPATH (to that object's screen point)
                    string[] d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameObject to = d.Length == 2 ? Engine.Find(d[1]) : null;
                    Vector3 p = to != null ? Camera.main.WorldToScreenPoint(to.transform.position) : d.Length == 3 ? new Vector3(Num(d[1]), Num(d[2])) : Vector3.zero;
                    if ((to == null && d.Length != 3) || !Input(d[0], x => Engine.Drag(x, p.x, p.y)))
                    {
                        Console.WriteLine("not found or inactive: " + arg);
                    }
                    Wait(0);
                    break;
                case "wait":
                    Wait(Num(arg));
                    break;
                case "tree":
                    Console.Write(Engine.Tree(arg));
                    foreach (string label in GUI.labels)
                    {
                        Console.WriteLine("[gui label] " + label.Replace("\n", " "));
                    }
                    break;
                case "gui":
                    Engine.Gui(arg);
                    Panels();
                    break;
                case "pause":
                    Engine.Pause();
                    break;
                case "resume":
                    Engine.Resume();
                    break;
                case "quit":
                    Engine.Quit();
                    return;
                default:
                    Console.WriteLine("commands: tap PATH | drag PATH X Y | drag PATH TOPATH | wait SECONDS | tree [PATH] | gui LABEL | pause | resume | quit");
                    break;
            }
        }
        Engine.Quit();
    }

    /// <summary>Runs a tap/drag on a path whose segments may pick the n-th of same-named siblings, "Goods/CheckItem(Clone)[2]/Good"
    /// (the object is renamed to the segment for the call).</summary>
    public static bool Input(string path, Func<string, bool> act)
    {
        List<KeyValuePair<GameObject, string>> undo = new List<KeyValuePair<GameObject, string>>();
        string[] parts = path.Split('/');
        for (int k = 1; k < parts.Length; k++)
        {
            Match m = Regex.Match(parts[k], @"^(.*)\[(\d+)\]$");
            GameObject parent = Engine.Find(string.Join("/", parts, 0, k));
            if (!m.Success || parent == null)
            {
                continue;
            }
            int n = int.Parse(m.Groups[2].Value);
            for (int c = 0; c < parent.transform.childCount; c++)
            {
                GameObject go = parent.transform.GetChild(c).gameObject;
                if (go.name == m.Groups[1].Value && n-- == 0)
                {
                    undo.Add(new KeyValuePair<GameObject, string>(go, go.name));
                    go.name = parts[k];
                    break;
                }
            }
        }
        bool ok = act(path);
        foreach (KeyValuePair<GameObject, string> u in undo)
        {
            u.Key.name = u.Value;
        }
        return ok;
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs frames for the given simulated time (at least one), reporting panels as they come and go.</summary>
    static void Wait(float seconds)
    {
        float end = Time.time + seconds;
        do
        {
            Engine.Frame();
            Panels();
        }
        while (Time.time < end);
    }

    static void Panels()
    {
        List<string> now = new List<string>();
        for (int i = 0; i < Scene.Canvas.childCount; i++)
        {
            Transform t = Scene.Canvas.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                now.Add(t.name);
            }
        }
        foreach (string p in shown.Except(now))
        {
            Console.WriteLine("[panel hidden] " + p);
        }
        foreach (string p in now.Except(shown))
        {
            Console.WriteLine("[panel shown] " + p);
        }
        shown = now;
    }
}
