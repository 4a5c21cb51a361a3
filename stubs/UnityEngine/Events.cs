// Stands in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>A copy for Instantiate: listeners on components of the copied tree are bound to their copies.</summary>
        internal UnityEvent CloneFor(IDictionary<object, object> map)
        {
            UnityEvent n = (UnityEvent)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in listeners)
            {
                object target;
                if (d.Target != null && map.TryGetValue(d.Target, out target))
                    n.listeners.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else n.listeners.Add(d);
            }
            return n;
        }

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (Delegate d in listeners.ToArray())
            {
                try { d.DynamicInvoke(null); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }
}
