// Stands in for the Unity engine: GameObject and Component (hierarchy membership, active flags, components, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroy;
        readonly RectTransform rectTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, null) { }
        public GameObject(string name, params Type[] components) : this(name, true, null)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool active, Transform parent, bool inScene = true)
        {
            this.name = name;
            activeSelfField = active;
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            if (parent != null) { rectTransform.parentT = parent; parent.children.Add(rectTransform); }
            else if (inScene) Engine.roots.Add(this);
        }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return activeSelfField && !destroyed && (rectTransform.parentT == null || rectTransform.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfField || destroyed) return;
            activeSelfField = value;
            Engine.Refresh(this);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string p = name.TrimStart('/');
                    int i = p.IndexOf('/');
                    if (root.name != (i < 0 ? p : p.Substring(0, i))) continue;
                    Transform t = i < 0 ? root.transform : root.transform.Find(p.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    continue;
                }
                foreach (GameObject go in root.Walk())
                    if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        /// <summary>This object and every descendant, parents before children.</summary>
        internal IEnumerable<GameObject> Walk()
        {
            yield return this;
            foreach (Transform c in rectTransform.children.ToArray())
                foreach (GameObject g in c.gameObject.Walk()) yield return g;
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return rectTransform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = AddComponentRaw(type);
            Engine.Refresh(this);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.live.Add(c);
            return c;
        }

        public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> r = new List<T>();
            foreach (Component c in components) if (c is T && !c.destroyed) r.Add((T)(object)c);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> r = new List<T>();
            foreach (GameObject go in Walk())
                if (includeInactive || go.activeInHierarchy) r.AddRange(go.GetComponents<T>());
            return r.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) found |= ((MonoBehaviour)c).CallByName(methodName,
                        t => value == null ? (t.IsValueType ? MonoBehaviour.NoArg : null) : t.IsInstanceOfType(value) ? value : MonoBehaviour.NoArg);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- destruction ----
        internal void DestroyNow()
        {
            if (destroyed) return;
            Transform p = rectTransform.parentT;
            // Unity sends OnDisable to the whole subtree before OnDestroy.
            bool was = activeSelfField;
            activeSelfField = false;
            Engine.Refresh(this);
            activeSelfField = was;
            List<GameObject> all = new List<GameObject>(Walk());
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray()) c.Dispose();
            foreach (GameObject go in all) go.destroyed = true;
            if (p != null) p.children.Remove(rectTransform);
            else Engine.roots.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go != null ? go.name : ""; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

        /// <summary>Removes a component on its own: OnDisable, OnDestroy, gone.</summary>
        internal void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) go.DestroyNow();
            else Dispose();
        }

        internal void Dispose()
        {
            if (destroyed) return;
            if (this is Behaviour)
            {
                Behaviour b = (Behaviour)this;
                Engine.SetEnabledState(b, false);
                if (b.awoken) b.Message("OnDestroy");
            }
            destroyed = true;
            go.components.Remove(this);
            Engine.live.Remove(this);
            Engine.Forget(this);
        }
    }
}
