// Stands in for the Unity engine: Behaviour and MonoBehaviour (messages called by name, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken, enabledCalled, started;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value || destroyed) return;
                enabledField = value;
                Engine.Refresh(go);
            }
        }
        public bool isActiveAndEnabled { get { return enabledCalled; } }

        /// <summary>Engine components' own reactions (UI, animation, audio); user scripts use Unity messages.</summary>
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        /// <summary>Every instance method of that name up the class chain (public or not), most derived first.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] r;
            if (byName.TryGetValue(name, out r)) return r;
            List<MethodInfo> l = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1) l.Add(m);
            return byName[name] = l.ToArray();
        }

        internal bool HasMessage(string name) { return this is MonoBehaviour && Methods(GetType(), name).Length > 0; }

        /// <summary>Calls a Unity message (Awake, Update, ...) if the script has it; exceptions are logged as Unity does.</summary>
        internal void Message(string name)
        {
            if (this is MonoBehaviour) ((MonoBehaviour)this).CallByName(name, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly object NoArg = new object();

        /// <summary>Calls the first method of that name taking no argument or the one argFor gives for its parameter
        /// type (NoArg: not callable); a returned IEnumerator runs as a coroutine. Returns whether one was called.</summary>
        internal bool CallByName(string name, Func<Type, object> argFor)
        {
            foreach (MethodInfo m in Methods(GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object a = argFor == null ? NoArg : argFor(ps[0].ParameterType);
                    if (a == NoArg) continue;
                    args = new[] { a };
                }
                object result = null;
                try { result = m.Invoke(this, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                if (result is IEnumerator && go.activeInHierarchy) StartCoroutine((IEnumerator)result);
                return true;
            }
            return false;
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        /// <summary>Stops the coroutine running that very enumerator (a fresh enumerator matches nothing, as in Unity).</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == this && c.root == routine) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == this) c.Stop();
        }
    }
}
