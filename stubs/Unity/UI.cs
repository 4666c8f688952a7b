// Stand-in for the Unity engine's UnityEngine.UI widgets: Graphic, Text, Image, Selectable, Button and
// ScrollRect (the normalized positions move the content by its size beyond the view's; onValueChanged
// fires once a frame after the content moved). Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material = new Material();
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        [NonSerialized] Sprite overrideValue;

        public Sprite overrideSprite { get { return overrideValue != null ? overrideValue : sprite; } set { overrideValue = value; } }
    }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;

        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here because eventData is ignored; Unity's Button reacts
            // to the left button only.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class ScrollRect : UIBehaviour, IEngineLayout
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        [NonSerialized] public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector2 lastPosition;
        [NonSerialized] bool seen;

        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

        public float horizontalNormalizedPosition { get { return Get(0); } set { Set(0, value); } }

        public float verticalNormalizedPosition { get { return Get(1); } set { Set(1, value); } }

        // Where the view's low edge stands in the content, over the content's size beyond the view's.
        float Get(int axis)
        {
            Rect view = ((RectTransform)transform).rect, r = content.rect;
            float over = axis == 0 ? r.width - view.width : r.height - view.height;
            float low = axis == 0 ? view.xMin - content.anchoredPosition.x - r.xMin : view.yMin - content.anchoredPosition.y - r.yMin;
            // Content no larger than the view gives 0 in this stub, while Unity's ScrollRect gives
            // 1 or 0 depending on whether the view's low edge lies beyond the content's.
            return over > 0 ? low / over : 0;
        }

        void Set(int axis, float value)
        {
            Rect view = ((RectTransform)transform).rect, r = content.rect;
            Vector2 p = content.anchoredPosition;
            if (axis == 0) p.x = view.xMin - r.xMin - value * Math.Max(0, r.width - view.width);
            else p.y = view.yMin - r.yMin - value * Math.Max(0, r.height - view.height);
            content.anchoredPosition = p;
        }

        public void DoLayout()
        {
            if (content == null) return;
            Vector2 p = content.anchoredPosition;
            if (seen && !p.Equals(lastPosition)) onValueChanged.Invoke(normalizedPosition);
            lastPosition = p;
            seen = true;
        }
    }
}
