// Stand-in for Unity engine: UI controls (Selectable, Button, Toggle, InputField, ScrollRect) holding their values; a click reaches Button/Toggle through IPointerClickHandler.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        bool m_Interactable = true;
        Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>The graphic set, else the first Graphic on this object (what the editor assigns).</summary>
        public Graphic targetGraphic { get => m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

        /// <summary>Interactable, and no CanvasGroup above forbids it (up to one that ignores its parents).</summary>
        public bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }

        protected bool IsActiveAndInteractable() => isActiveAndEnabled && IsInteractable();
    }

    // A button made by wiring or AddComponent gets the Image every button prefab has (its targetGraphic).
    [RequireComponent(typeof(Image))]
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick ??= new ButtonClickedEvent(); set => m_OnClick = value; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActiveAndInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn = true;
        ToggleEvent m_OnValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => m_OnValueChanged ??= new ToggleEvent(); set => m_OnValueChanged = value; }

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActiveAndInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        Graphic m_Placeholder;

        public string text { get => m_Text; set => m_Text = value ?? ""; }

        /// <summary>The placeholder label; when none is set, a child "Placeholder" Text is made, as in the editor's default field.</summary>
        public Graphic placeholder
        {
            get
            {
                if (m_Placeholder == null)
                {
                    var go = new GameObject("Placeholder");
                    go.transform.SetParent(transform, false);
                    m_Placeholder = go.AddComponent<Text>();
                }
                return m_Placeholder;
            }
            set => m_Placeholder = value;
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content;
        // Content starts at the left and the top.
        Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged ??= new ScrollRectEvent(); set => m_OnValueChanged = value; }

        /// <summary>Scroll position, 0..1 on each axis (0 = left / bottom).</summary>
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                var clamped = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (clamped == m_NormalizedPosition) return;
                m_NormalizedPosition = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
    }
}
