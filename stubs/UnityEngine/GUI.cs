// Stands in for the Unity engine: the immediate-mode GUI. Nothing is drawn; a button "is clicked" when
// Engine.Gui(label) asked for it on this OnGUI pass; labels keeps the texts drawn on the last pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;

        public static bool Button(Rect position, string text)
        {
            if (Engine.guiPending == null || Engine.guiPending != text) return false;
            Engine.guiPending = null;
            return true;
        }
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text) { labels.Add(text); }
    }
}
