// Stands in for the Unity engine: Animator, legacy Animation and AnimationClip. Clips have no curves here, only a
// length and events; an event calls a method by name on the object's scripts when the clip reaches its time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float length { get; set; }
        public WrapMode wrapMode;
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
        public AnimationEvent[] events { get { return eventList.ToArray(); } }
        public void AddEvent(AnimationEvent e) { eventList.Add(e); eventList.Sort((a, b) => a.time.CompareTo(b.time)); }
    }

    /// <summary>A clip being played on a GameObject: advances time and fires the clip's events it passes.</summary>
    internal sealed class ClipPlayer
    {
        AnimationClip current;
        public float time;
        float lastFired = -1f;
        int generation;

        public AnimationClip clip { get { return current; } set { current = value; generation++; } }
        public void Start(AnimationClip c) { clip = c; time = 0; lastFired = -1f; }

        /// <summary>Advances; returns false once a non-looping clip has ended. An event that starts another clip ends this pass.</summary>
        public bool Advance(GameObject go, float dt)
        {
            if (current == null) return false;
            int gen = generation;
            time += dt;
            while (true)
            {
                float end = Math.Min(time, current.length);
                foreach (AnimationEvent e in current.events)
                    if (e.time > lastFired && e.time <= end)
                    {
                        lastFired = e.time;
                        Fire(go, e);
                        if (gen != generation) return current != null;
                    }
                lastFired = end;
                if (time < current.length) return true;
                if (!current.isLooping || current.length <= 0) { current = null; return false; }
                time -= current.length;
                lastFired = -1f;
            }
        }

        static void Fire(GameObject go, AnimationEvent e)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) found |= ((MonoBehaviour)c).CallByName(e.functionName, null);
            if (!found) Debug.LogError("'" + go.name + "' AnimationEvent '" + e.functionName + "' has no receiver!");
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<string, AnimationClip> triggers = new Dictionary<string, AnimationClip>();
        internal AnimationClip entry;

        /// <summary>Stub-only: the clip plays on SetTrigger of any of the triggers; a clip added with
        /// no trigger is the entry state, played when the Animator is enabled.</summary>
        public void AddClip(AnimationClip clip, params string[] triggerNames)
        {
            foreach (string t in triggerNames) triggers[t] = clip;
            if (triggerNames.Length == 0 && entry == null) entry = clip;
        }
    }

    public sealed class Animator : Behaviour, Engine.ITicker
    {
        [SerializeField] RuntimeAnimatorController controller;
        readonly ClipPlayer player = new ClipPlayer();

        public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; } }
        /// <summary>Name of the clip playing now, or null (stub-only).</summary>
        public string CurrentClip { get { return player.clip != null ? player.clip.name : null; } }

        public void SetTrigger(string name)
        {
            AnimationClip c;
            if (controller != null && controller.triggers.TryGetValue(name, out c)) player.Start(c);
            else Debug.LogWarning("Parameter '" + name + "' does not exist.");
        }

        internal override void EngineEnable() { if (controller != null && controller.entry != null) player.Start(controller.entry); }
        void Engine.ITicker.Tick(float dt) { player.Advance(go, dt); }
    }

    public sealed class Animation : Behaviour, Engine.ITicker
    {
        [SerializeField] AnimationClip defaultClip;
        [SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
        [SerializeField] List<string> names = new List<string>();
        public bool playAutomatically = true;
        readonly ClipPlayer player = new ClipPlayer();

        public void AddClip(AnimationClip c, string newName)
        {
            clips.Add(c); names.Add(newName);
            if (defaultClip == null) defaultClip = c;
        }
        AnimationClip Get(string name) { int i = names.IndexOf(name); return i < 0 ? null : clips[i]; }
        public bool Play() { return defaultClip != null && Start(defaultClip); }
        public bool Play(string name)
        {
            AnimationClip c = Get(name);
            if (c == null) { Debug.LogWarning("The AnimationClip '" + name + "' could not be played because it couldn't be found!"); return false; }
            return Start(c);
        }
        bool Start(AnimationClip c)
        {
            if (!isActiveAndEnabled) return false;
            player.Start(c);
            return true;
        }

        internal override void EngineEnable() { if (playAutomatically) Play(); }
        void Engine.ITicker.Tick(float dt) { player.Advance(go, dt); }
    }
}
