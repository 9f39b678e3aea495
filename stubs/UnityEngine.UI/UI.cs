// Stand-in for the engine's UI components (UnityEngine.UI): headless state holders (colour, sprite, text, interactable,
// scroll position) whose events run their listeners. Nothing is drawn; a test "clicks" with button.onClick.Invoke()
// or raises the pointer handlers (OnPointerClick, OnBeginDrag/OnDrag/OnEndDrag) with a PointerEventData.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3 }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;
        public virtual Color color { get { return _color; } set { _color = value; } }
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        // Text metrics without a font: a CJK glyph is one em wide, any other glyph 0.55 em; a line is 1.15 em high.
        // Rich-text tags take no room. preferredWidth is the widest line unwrapped; preferredHeight wraps at the
        // rect's width, and an empty text is one line high.
        public float preferredWidth { get { return Lines().Max(l => Width(l)); } }
        public float preferredHeight
        {
            get
            {
                if (fontSize <= 0) return 0;
                float w = rectTransform.rect.width;
                int lines = Lines().Sum(l => w > 0 ? Math.Max(1, Mathf.CeilToInt(Width(l) / w - 1e-4f)) : 1);
                return lines * fontSize * 1.15f;
            }
        }
        string[] Lines() { return Regex.Replace(_text, "<[^>]*>", "").Split('\n'); }
        float Width(string line) { return line.Sum(c => c >= '\u2e80' ? fontSize : fontSize * 0.55f); }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f),
                    pressedColor = new Color(0.784f, 0.784f, 0.784f), disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f)
                };
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public virtual bool IsInteractable() { return interactable; }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

        // A pointer click runs onClick only on an active, interactable button (onClick.Invoke() runs it regardless).
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string _text = "";
        SubmitEvent _onEndEdit = new SubmitEvent();
        OnChangeEvent _onValueChanged = new OnChangeEvent();
        public Text textComponent;
        public int characterLimit;
        public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        // Setting the text from code cuts it to characterLimit, shows it and runs onValueChanged (not onEndEdit),
        // as the engine does; a test "types" by setting text and then invoking onEndEdit.
        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    // Scrolling on the content's anchored position, with the content pinned at the viewport's top left as the
    // engine's scroll view sets it up: x runs from -(content width - view width) to 0, y from 0 (top) to
    // content height - view height. Each LateUpdate a released content coasts (inertia) or springs back inside
    // (Elastic), and any change of position, also one made by code, runs onValueChanged with normalizedPosition.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Elastic = 1, Clamped = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform _content, _viewport;
        ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        public bool horizontal = true, vertical = true, inertia = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f, decelerationRate = 0.135f, scrollSensitivity = 1f;
        public Vector2 velocity;
        bool dragging;
        Vector2 cursorStart, contentStart, prevPosition;

        public ScrollRectEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        // Placeholder content (no scene file holds it) stands for the usual scroll view: a viewport filling the
        // scroll rect with an empty content inside.
        public RectTransform viewport
        {
            get { if (_viewport == null && gameObject.isPlaceholder) _viewport = Part("Viewport", transform, GetComponent<RectTransform>().sizeDelta); return _viewport; }
            set { _viewport = value; }
        }
        public RectTransform content
        {
            get { if (_content == null && gameObject.isPlaceholder) _content = Part("Content", viewport, new Vector2(viewport.sizeDelta.x, 0)); return _content; }
            set { _content = value; }
        }
        static RectTransform Part(string name, Transform parent, Vector2 size)
        {
            var rt = GameObject.Placeholder(name, parent).AddComponent<RectTransform>();
            rt.sizeDelta = size;
            rt.pivot = rt.anchorMin = new Vector2(0, 1);
            rt.anchorMax = Vector2.one;
            return rt;
        }

        RectTransform viewRect { get { return viewport ?? GetComponent<RectTransform>(); } }
        Vector2 Range()
        {
            Vector2 view = viewRect.rect.size, size = content.rect.size;
            return new Vector2(Mathf.Max(0, size.x - view.x), Mathf.Max(0, size.y - view.y));
        }
        Vector2 Clamp(Vector2 p)
        {
            Vector2 r = Range();
            return new Vector2(Mathf.Clamp(p.x, -r.x, 0), Mathf.Clamp(p.y, 0, r.y));
        }

        public Vector2 normalizedPosition
        {
            get { Vector2 r = Range(), p = content.anchoredPosition; return new Vector2(r.x > 0 ? -p.x / r.x : 0, r.y > 0 ? 1 - p.y / r.y : 1); }
            set { Vector2 r = Range(); content.anchoredPosition = new Vector2(-value.x * r.x, (1 - value.y) * r.y); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            cursorStart = eventData.position;
            contentStart = content.anchoredPosition;
            dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 p = contentStart + (eventData.position - cursorStart);
            if (!horizontal) p.x = contentStart.x;
            if (!vertical) p.y = contentStart.y;
            Vector2 c = Clamp(p), view = viewRect.rect.size;
            if (movementType == MovementType.Clamped) p = c;
            // Pulled past an edge, the content follows less and less, at most half a view further.
            else if (movementType == MovementType.Elastic) p = c + new Vector2(Rubber(p.x - c.x, view.x), Rubber(p.y - c.y, view.y));
            content.anchoredPosition = p;
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) dragging = false;
        }
        public virtual void OnScroll(PointerEventData eventData)
        {
            if (!IsActive()) return;
            // Wheel up (positive y) shows what lies above.
            Vector2 d = new Vector2(eventData.scrollDelta.x, -eventData.scrollDelta.y);
            if (vertical && !horizontal) d = new Vector2(0, Mathf.Abs(d.x) > Mathf.Abs(d.y) ? d.x : d.y);
            if (horizontal && !vertical) d = new Vector2(Mathf.Abs(d.y) > Mathf.Abs(d.x) ? d.y : d.x, 0);
            Vector2 p = content.anchoredPosition + d * scrollSensitivity;
            content.anchoredPosition = movementType == MovementType.Clamped ? Clamp(p) : p;
        }
        static float Rubber(float over, float view) { return view <= 0 ? 0 : over * view / (view + 2 * Mathf.Abs(over)); }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            Vector2 p = content.anchoredPosition, c = Clamp(p);
            if (!dragging && dt > 0 && (p != c || velocity != Vector2.zero))
            {
                p = new Vector2(Coast(p.x, c.x, ref velocity.x, dt), Coast(p.y, c.y, ref velocity.y, dt));
                if (movementType == MovementType.Clamped) p = Clamp(p);
                content.anchoredPosition = p;
            }
            if (dragging && inertia && dt > 0) velocity = Vector2.Lerp(velocity, (p - prevPosition) / dt, dt * 10);
            if (p != prevPosition) { prevPosition = p; onValueChanged.Invoke(normalizedPosition); }
        }
        float Coast(float p, float edge, ref float v, float dt)
        {
            if (movementType == MovementType.Elastic && p != edge)
            {
                v = 0;
                float n = edge + (p - edge) * (float)Math.Exp(-dt / Mathf.Max(elasticity, 1e-3f));
                return Mathf.Abs(n - edge) < 0.5f ? edge : n;
            }
            if (!inertia) { v = 0; return p; }
            v *= Mathf.Pow(decelerationRate, dt);
            if (Mathf.Abs(v) < 1) v = 0;
            return p + v * dt;
        }
    }
}
