using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A test on the scene the start builds: a fresh scene and saved data, the log and sounds collected, and
/// taps by path (a segment "name[i]" picks the i-th of same-named siblings).
/// </summary>
public abstract class SceneTest : System.IDisposable
{
    protected readonly List<string> log = new List<string>();
    readonly string dataPath = Directory.CreateTempSubdirectory("scene").FullName;

    protected SceneTest()
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        PlayerPrefs.DeleteAll();
        Application.logMessageReceived += Log;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        Directory.Delete(dataPath, true);
    }

    void Log(string condition, string stackTrace, LogType type)
    {
        log.Add(type == LogType.Exception ? "Exception: " + condition : condition);
    }

    protected static GameObject Go(string path)
    {
        GameObject go = Engine.Find(path);
        Assert.True(go != null, path);
        return go;
    }

    protected static bool Shown(string path)
    {
        GameObject go = Engine.Find(path);
        return go != null && go.activeInHierarchy;
    }

    protected static string Sprite(string path)
    {
        return Go(path).GetComponent<Image>().sprite.name;
    }

    protected static void Tap(string path, float wait = 0.1f)
    {
        Assert.True(Engine.Tap(path), path);
        Engine.Step(wait);
    }

    /// <summary>The shop of that day with its list flown in (the day-1 tutorial only when asked for).</summary>
    protected static void Shop(int day, bool tutorial = false)
    {
        PlayerUtils.Save("GameDate", day);
        PlayerUtils.Save("IsToturial", tutorial ? 0 : 1);
        Scene.Build();
        Engine.Step(0.5f);
        Tap("Canvas/MainsUI/StartBtn", 5);
    }

    /// <summary>The shop of that day, then the shelf opened by its category button, the aisle first scrolled with its
    /// left arrow until the button takes the tap.</summary>
    protected static void Open(string category, int day = 1, bool tutorial = false)
    {
        Shop(day, tutorial);
        for (int i = 0; !Engine.Tap("Canvas/GameUI/Shop/Content/" + category); i++)
        {
            Assert.True(i < 6, category);
            Tap("Canvas/GameUI/Menu/LeftBtn", 1.1f);
        }
        Engine.Step(1);
        Assert.False(Shown("Canvas/GameUI"));
    }

    protected static string Praise(string panel)
    {
        Text t = Go("Canvas/" + panel + "/Tips").GetComponentInChildren<Text>();
        return t == null ? null : t.text;
    }
}
