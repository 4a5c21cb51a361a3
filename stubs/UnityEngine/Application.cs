// Stands in for the Unity engine: Time (the simulated clock), Screen, Camera, Application, Profiler, Debug.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Engine.clock; } }
        /// <summary>
        /// Unity's realtimeSinceStartup is wall-clock time that ignores timeScale; here it is the
        /// simulated clock, so it always equals Time.time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.clock; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    /// <summary>An orthographic camera: 100 screen pixels per world unit, screen centre = world (0,0).</summary>
    public sealed class Camera : Behaviour
    {
        static Camera mainCamera;

        public static Camera main
        {
            get
            {
                // Unity returns the first enabled camera tagged MainCamera, or null when there is
                // none; this stub instead creates one on first use.
                if (!mainCamera) mainCamera = new GameObject("Main Camera", true, null, false).AddComponent<Camera>();
                return mainCamera;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 w) { return new Vector3(w.x * 100f + Screen.width / 2f, w.y * 100f + Screen.height / 2f, w.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return new Vector3((s.x - Screen.width / 2f) / 100f, (s.y - Screen.height / 2f) / 100f, s.z); }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string persistent;
        public static RuntimePlatform platform = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string dataPath = AppContext.BaseDirectory;
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                    persistent = Environment.GetEnvironmentVariable("SUPERMARKET_DATA") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                return persistent;
            }
            set { persistent = value; }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback h = logMessageReceived;
            if (h != null) h(condition, stackTrace, type);
        }
    }

    /// <summary>Memory figures from the .NET garbage collector.</summary>
    public static class Profiler
    {
        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemory() { return Math.Max(GC.GetGCMemoryInfo().TotalCommittedBytes, GC.GetTotalMemory(false)); }
        public static long GetTotalUnusedReservedMemory() { return GetTotalReservedMemory() - GetTotalAllocatedMemory(); }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Prints to Console.Out and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e)
        {
            Console.Out.WriteLine("[Exception] " + e);
            Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine((type == LogType.Warning ? "[Warning] " : type == LogType.Error ? "[Error] " : "") + text);
            Application.RaiseLog(text, type == LogType.Error ? Environment.StackTrace : "", type);
        }
    }
}
