// Stand-in for UnityEngine.UI's Selectable, Button, Toggle and ScrollRect (engine UI, not rebuilt): clicks and state, no visuals.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        // A left click reaching an enabled, interactable control.
        protected bool Clicked(PointerEventData eventData)
        {
            // eventData is never read, so a click with any pointer button counts here, unlike
            // Unity, whose Button and Toggle ignore clicks that are not from the left button.
            return isActiveAndEnabled && IsInteractable();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clicked(eventData))
                m_OnClick.Invoke();
        }

        public override string Summary()
        {
            return base.Summary() + (interactable ? " interactable=true" : " interactable=false");
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // Setting a new value sends onValueChanged.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clicked(eventData))
                isOn = !isOn;
        }

        public override string Summary()
        {
            return base.Summary() + (m_IsOn ? " isOn=true" : " isOn=false") + (interactable ? " interactable=true" : " interactable=false");
        }
    }

    // Keeps the scroll positions (0..1); it does not move its content.
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        float m_H, m_V = 1;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public float horizontalNormalizedPosition { get { return m_H; } set { m_H = Mathf.Clamp01(value); } }
        public float verticalNormalizedPosition { get { return m_V; } set { m_V = Mathf.Clamp01(value); } }

        public override string Summary()
        {
            return base.Summary() + Fmt.F(" h={0:0.00} v={1:0.00}", m_H, m_V);
        }
    }
}
