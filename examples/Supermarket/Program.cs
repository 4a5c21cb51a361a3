// The start: does Unity's part for the game. Builds the scene (Scene.cs), runs frames on the engine stand-in and
// reads typed commands from stdin; logs and sounds are printed by the engine, panels shown/hidden by this loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
        if (args.Contains("--umeng-demo"))
        {
            // Umeng's stock sample, on an object of its own: it starts the SDK with its placeholder key.
            new GameObject("UmengDemo").AddComponent<Example>();
        }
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
                    if (!Engine.Tap(arg))
                    {
                        Console.WriteLine(Missed(arg));
                    }
                    Wait(0);
                    break;
                case "drag":
                    // drag PATH X Y (screen point) or drag PATH TOPATH (to that object's screen point)
                    string[] d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameObject to = d.Length == 2 ? Engine.Find(d[1]) : null;
                    Vector3 p = to != null ? Camera.main.WorldToScreenPoint(to.transform.position) : d.Length == 3 ? new Vector3(Num(d[1]), Num(d[2])) : Vector3.zero;
                    if (to == null && d.Length != 3)
                    {
                        Console.WriteLine("not found or inactive: " + arg);
                    }
                    else if (!Engine.Drag(d[0], p.x, p.y))
                    {
                        Console.WriteLine(Missed(d[0]));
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

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>Why a tap or drag on the object did nothing: it is not there, nothing drawn takes the pointer at its
    /// point, or what takes it (Engine.Hit) is another object.</summary>
    static string Missed(string path)
    {
        GameObject go = Engine.Find(path), hit = Engine.Hit(path);
        if (go == null || !go.activeInHierarchy)
        {
            return "not found or inactive: " + path;
        }
        return hit == null ? "nothing drawn there: " + path : "blocked by " + PathOf(hit.transform);
    }

    /// <summary>The object's path as the commands take it: "name[i]" for the i-th (from 0) of same-named siblings.</summary>
    static string PathOf(Transform t)
    {
        if (t.parent == null)
        {
            return t.name;
        }
        int same = 0;
        for (int i = 0; i < t.GetSiblingIndex(); i++)
        {
            same += t.parent.GetChild(i).name == t.name ? 1 : 0;
        }
        return PathOf(t.parent) + "/" + t.name + (same > 0 ? "[" + same + "]" : "");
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
