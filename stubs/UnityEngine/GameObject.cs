// Stands in for the Unity engine: GameObject and Component (hierarchy membership, active flags, components).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroy;
        readonly RectTransform rectTransform;

        public GameObject(string name) : this(name, true, null) { }

        internal GameObject(string name, bool active, Transform parent, bool inScene = true)
        {
            this.name = name;
            activeSelfField = active;
            // Every object here gets a RectTransform as its transform, even outside any UI, while
            // in Unity a plain new GameObject has an ordinary Transform.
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
                // Only the exact name is compared, so a name containing slashes matches nothing
                // here, while Unity's GameObject.Find reads such a name as a path down the
                // hierarchy.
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
