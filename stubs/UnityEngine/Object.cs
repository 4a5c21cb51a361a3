// Stands in for the Unity engine: UnityEngine.Object (identity, destroyed-equals-null, Instantiate/Destroy) and the
// serialization attributes. Instantiate deep-copies an object tree the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || other == null && destroyed; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // ---- destruction ----
        /// <summary>Destroys obj at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj);
        }
        /// <summary>
        /// Only a GameObject can be destroyed immediately here: a component passed in fails the
        /// cast and throws, while Unity's DestroyImmediate removes just that component.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            ((GameObject)obj).DestroyNow();
        }
        public static void DontDestroyOnLoad(Object target)
        {
            // A component passed in gives null here, so nothing is kept, while Unity also keeps
            // the GameObject of a component passed to DontDestroyOnLoad.
            GameObject go = target as GameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        // ---- finding ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindObjectsOfType(type)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (GameObject root in Engine.roots.ToArray())
                foreach (GameObject go in root.Walk())
                {
                    if (!go.activeInHierarchy) continue;
                    // Only components are collected, so asking for typeof(GameObject) gives an
                    // empty array here, while Unity's FindObjectsOfType returns the active
                    // GameObjects.
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) r.Add(c);
                }
            return r.ToArray();
        }

        // ---- instantiation ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }

        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Instantiating a component throws here because this cast fails, while Unity's
            // Instantiate copies the component's whole GameObject and returns the matching
            // component of the copy.
            GameObject src = (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            foreach (KeyValuePair<object, object> kv in map)
            {
                Component from = kv.Key as Component;
                if (from == null || from is Transform) continue;
                if (from is Behaviour) ((Behaviour)kv.Value).enabledField = ((Behaviour)from).enabledField;
                CopyFields(from, kv.Value, from.GetType(), map);
            }
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            if (parent != null && worldStays)
            {
                t.position = src.transform.position; t.rotation = src.transform.rotation;
                t.SetLossyScale(src.transform.lossyScale);
            }
            copy.SetActive(src.activeSelf);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name, parent == null ? false : src.activeSelf, parent);
            map[src] = dst;
            dst.transform.CopyPose(src.transform);
            map[src.transform] = dst.transform;
            foreach (Component c in src.components)
                if (!(c is Transform)) map[c] = dst.AddComponentRaw(c.GetType());
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        static readonly object Skip = new object();

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                object v = CopyValue(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object)
            {
                object m;
                return map.TryGetValue(v, out m) ? m : v;
            }
            if (v is UnityEvent) return ((UnityEvent)v).CloneFor(map);
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map);
                    if (e == Skip) return Skip;
                    n.SetValue(e, i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v)
                {
                    object e = CopyValue(o, map);
                    if (e == Skip) return Skip;
                    n.Add(e);
                }
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System."))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, t, map);
                return n;
            }
            return Skip;
        }
    }
}
