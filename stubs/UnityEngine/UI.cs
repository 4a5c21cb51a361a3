// Stands in for the Unity engine: UnityEngine.UI (Graphic, Image, Text, Button, GridLayoutGroup, ScrollRect) and Canvas.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color colorField = Color.white;
        [SerializeField] bool raycastTargetField = true;

        public virtual Color color { get { return colorField; } set { colorField = value; } }
        public bool raycastTarget { get { return raycastTargetField; } set { raycastTargetField = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite spriteField;

        public Sprite sprite { get { return spriteField; } set { spriteField = value; } }
        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (spriteField != null) rectTransform.sizeDelta = new Vector2(spriteField.rect.width, spriteField.rect.height);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string textField = "";

        public virtual string text { get { return textField; } set { textField = value ?? ""; } }
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent onClickField = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return onClickField; } }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Fires for any pointer button and has no interactable check; Unity's Button invokes
            // onClick only for a left click on an active, interactable button.
            if (IsActive()) onClickField.Invoke();
        }
    }

    /// <summary>Lays out its active children in rows, left to right from the top-left of its rect, each cellSize big,
    /// as many per row as fit its width; every frame while enabled.</summary>
    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] Vector2 cellSizeField = new Vector2(100, 100);
        [SerializeField] Vector2 spacingField = Vector2.zero;

        public Vector2 cellSize { get { return cellSizeField; } set { cellSizeField = value; } }
        public Vector2 spacing { get { return spacingField; } set { spacingField = value; } }

        /// <summary>
        /// Has no padding, constraint, start corner or child alignment, and fills from the top-left
        /// only; Unity's GridLayoutGroup offers all of these.
        /// </summary>
        internal void Layout()
        {
            RectTransform rt = (RectTransform)transform;
            Rect r = rt.rect;
            List<RectTransform> items = new List<RectTransform>();
            foreach (Transform c in rt.children) if (c.gameObject.activeSelf) items.Add((RectTransform)c);
            int cols = Math.Max(1, (int)Math.Floor((r.width + spacingField.x + 0.001f) / (cellSizeField.x + spacingField.x)));
            for (int i = 0; i < items.Count; i++)
            {
                RectTransform c = items[i];
                int col = i % cols, row = i / cols;
                c.sizeDelta = cellSizeField;
                float x = r.x + col * (cellSizeField.x + spacingField.x) + cellSizeField.x * c.pivot.x;
                float y = r.y + r.height - row * (cellSizeField.y + spacingField.y) - cellSizeField.y * (1 - c.pivot.y);
                c.localPosition = new Vector3(x, y, c.localPosition.z);
            }
        }
    }

    /// <summary>Holds the scrolled content; the game moves the content itself.</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
    }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }
}
