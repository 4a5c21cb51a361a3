// Stands in for the Unity engine: the scene, the frame loop and the input the engine itself runs (stub-only API).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static double clock;
        internal static int frameCount;
        internal static bool inEndOfFrame;
        internal static string guiPending;

        internal interface ITicker { void Tick(float dt); }

        /// <summary>Length of one simulated frame in seconds.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>A new empty scene: every object not kept by DontDestroyOnLoad is destroyed. The clock keeps running.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) if (!root.dontDestroy) root.DestroyNow();
            pendingDestroy.RemoveAll(o => !o);
            coroutines.RemoveAll(c => !c.owner);
            guiPending = null;
            PlayerPrefs.Drop();
        }

        /// <summary>Runs frames until that much simulated time has passed.</summary>
        public static void Step(float seconds)
        {
            double end = clock + seconds;
            while (clock < end - 1e-6) Frame();
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Frame()
        {
            frameCount++;
            clock += FrameTime;
            Time.deltaTime = FrameTime;
            foreach (Component c in live.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.started && b.enabledCalled && !b.destroyed) { b.started = true; b.Message("Start"); }
            }
            Broadcast("Update");
            RunCoroutines(false);
            foreach (Component c in live.ToArray())
                if (c is ITicker && ((Behaviour)c).enabledCalled && !c.destroyed) ((ITicker)c).Tick(FrameTime);
            foreach (Component c in live.ToArray())
                if (c is GridLayoutGroup && ((Behaviour)c).enabledCalled) ((GridLayoutGroup)c).Layout();
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            GUI.labels.Clear();
            Broadcast("OnGUI");
            foreach (Object o in pendingDestroy.ToArray()) { pendingDestroy.Remove(o); Object.DestroyImmediate(o); }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in live.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.started && b.enabledCalled && !b.destroyed && b.HasMessage(message)) b.Message(message);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(endOfFrame) && c.owner && c.owner.gameObject.activeInHierarchy) c.Step();
        }

        // ---- bookkeeping used by the objects ----
        internal static void Refresh(GameObject root)
        {
            List<GameObject> all = new List<GameObject>(root.Walk());
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.destroyed) continue;
                    if (!b.awoken && g.activeInHierarchy)
                    {
                        b.awoken = true;
                        b.Message("Awake");
                    }
                    if (b.awoken) SetEnabledState(b, !b.destroyed && b.enabledField && g.activeInHierarchy);
                }
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (b.enabledCalled == on) return;
            b.enabledCalled = on;
            if (on) { b.EngineEnable(); b.Message("OnEnable"); return; }
            b.EngineDisable();
            b.Message("OnDisable");
            if (b is MonoBehaviour && !b.go.activeInHierarchy) ((MonoBehaviour)b).StopAllCoroutines();
        }

        internal static void ScheduleDestroy(Object obj)
        {
            pendingDestroy.Add(obj);
        }

        internal static void Forget(Component c)
        {
            coroutines.RemoveAll(co => { if (co.owner != (object)c) return false; co.done = true; return true; });
        }

        // ---- finding and input ----
        /// <summary>GameObject by hierarchy path from a root ("Canvas/GameUI/CloseBtn"), active or not; null if none.
        /// A segment "name[i]" picks the i-th of same-named siblings ("Goods/CheckItem(Clone)[2]/Good").</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            GameObject go = null;
            foreach (string part in path.Split('/'))
            {
                // "name[i]" picks the i-th of the siblings with that name.
                string name = part;
                int n = 0, b = part.LastIndexOf('[');
                if (b > 0 && part.EndsWith("]") && int.TryParse(part.Substring(b + 1, part.Length - b - 2), out n)) name = part.Substring(0, b);
                GameObject next = null;
                foreach (GameObject c in go == null ? roots : go.transform.children.ConvertAll(t => t.gameObject))
                    if (c.name == name && n-- == 0) { next = c; break; }
                if (next == null) return null;
                go = next;
            }
            return go;
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        static bool Live(Component c) { return !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled); }

        /// <summary>The nearest object up from go that has a live handler T.</summary>
        static GameObject HandlerUp<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components) if (c is T && Live(c)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject target, Action<T> call)
        {
            if (target == null) return;
            foreach (Component c in target.components.ToArray())
                if (c is T && Live(c))
                {
                    try { call((T)(object)c); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }

        /// <summary>What takes the pointer at the object's screen point, as Unity's raycaster picks it: the topmost live
        /// Graphic with raycastTarget on whose rect holds the point (later siblings over earlier ones, children over their
        /// parent). Null if the object is not found or inactive, its point is off the screen, or nothing is hit.</summary>
        public static GameObject Hit(string path)
        {
            GameObject go = Find(path), hit = null;
            if (go == null || !go.activeInHierarchy) return null;
            Vector2 p = ScreenPoint(go);
            if (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) return null;
            Vector3 w = Camera.main.ScreenToWorldPoint(p);
            foreach (GameObject r in roots)
                foreach (GameObject g in r.Walk())
                    if (g.activeInHierarchy && Holds(g, w)) hit = g;
            return hit;
        }

        static bool Holds(GameObject g, Vector3 world)
        {
            Graphic gr = g.GetComponent<Graphic>();
            Vector3 s = g.transform.lossyScale;
            if (gr == null || !Live(gr) || !gr.raycastTarget || s.x == 0 || s.y == 0) return false;
            Rect r = gr.rectTransform.rect;
            Vector3 l = g.transform.InverseTransformPoint(world);
            return l.x >= r.x && l.x <= r.x + r.width && l.y >= r.y && l.y <= r.y + r.height;
        }

        /// <summary>A tap on the object: pointer down, pointer up, click (Button.onClick), sent to what Hit finds and up
        /// to the handlers. False if not found or inactive, or if what takes the pointer is not the object or inside it.</summary>
        public static bool Tap(string path)
        {
            GameObject go = Find(path), hit = Hit(path);
            if (hit == null || !hit.transform.IsChildOf(go.transform)) return false;
            Vector2 p = ScreenPoint(go);
            PointerEventData e = new PointerEventData { position = p, pressEventCamera = Camera.main };
            Execute<IPointerDownHandler>(HandlerUp<IPointerDownHandler>(hit), h => h.OnPointerDown(e));
            Execute<IPointerUpHandler>(HandlerUp<IPointerUpHandler>(hit), h => h.OnPointerUp(e));
            Execute<IPointerClickHandler>(HandlerUp<IPointerClickHandler>(hit), h => h.OnPointerClick(e));
            return true;
        }

        /// <summary>Drags the object to screen point (x, y) over 10 frames, as Tap sends to what Hit finds. False as Tap.</summary>
        public static bool Drag(string path, float x, float y)
        {
            GameObject go = Find(path), hit = Hit(path);
            if (hit == null || !hit.transform.IsChildOf(go.transform)) return false;
            Vector2 start = ScreenPoint(go), end = new Vector2(x, y);
            PointerEventData e = new PointerEventData { position = start, pressEventCamera = Camera.main };
            Execute<IPointerDownHandler>(HandlerUp<IPointerDownHandler>(hit), h => h.OnPointerDown(e));
            GameObject drag = HandlerUp<IDragHandler>(hit);
            Execute<IBeginDragHandler>(HandlerUp<IBeginDragHandler>(hit), h => h.OnBeginDrag(e));
            for (int i = 1; i <= 10; i++)
            {
                e.position = Vector2.Lerp(start, end, i / 10f);
                if (drag != null) Execute<IDragHandler>(drag, h => h.OnDrag(e));
                Frame();
            }
            Execute<IEndDragHandler>(HandlerUp<IEndDragHandler>(hit), h => h.OnEndDrag(e));
            Execute<IPointerUpHandler>(HandlerUp<IPointerUpHandler>(hit), h => h.OnPointerUp(e));
            return true;
        }

        /// <summary>Clicks the IMGUI button with that label on the next OnGUI pass (runs one frame).</summary>
        public static void Gui(string label)
        {
            guiPending = label;
            Frame();
            guiPending = null;
        }

        public static void Pause() { SendPause(true); }
        public static void Resume() { SendPause(false); }
        static void SendPause(bool paused)
        {
            foreach (Component c in live.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).enabledCalled)
                    ((MonoBehaviour)c).CallByName("OnApplicationPause", t => t == typeof(bool) ? (object)paused : MonoBehaviour.NoArg);
        }
        public static void Quit()
        {
            foreach (Component c in live.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).enabledCalled) ((MonoBehaviour)c).Message("OnApplicationQuit");
        }

        /// <summary>The active objects under path (all roots if null), indented, with [sprite=NAME] and "text".</summary>
        public static string Tree(string path = null)
        {
            StringBuilder sb = new StringBuilder();
            if (path == null) foreach (GameObject r in roots) TreeLines(r.transform, 0, sb);
            else { GameObject go = Find(path); if (go != null) TreeLines(go.transform, 0, sb); }
            return sb.ToString();
        }

        static void TreeLines(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            Image img = t.GetComponent<Image>();
            if (img != null && img.enabled) sb.Append(" [sprite=").Append(img.sprite ? img.sprite.name : "").Append(']');
            Text txt = t.GetComponent<Text>();
            if (txt != null && txt.enabled) sb.Append(" \"").Append(txt.text).Append('"');
            sb.Append('\n');
            foreach (Transform c in t.children) TreeLines(c, depth + 1, sb);
        }
    }
}
