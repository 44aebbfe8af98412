// Stand-in for the controls of UnityEngine.UI (Unity UI): Selectable, Button, InputField and
// ScrollRect, as plain state. A tap (EventSystem.Click) selects a selectable and clicks a button,
// which invokes onClick; an input field is focused while selected and ends its edit (onEndEdit) when
// deselected, submitted or disabled; a scroll rect moves its content to the normalized position set.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            // Unity deselects the object when this turns false while it is selected; this setter
            // only stores the flag.
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Unity also requires each CanvasGroup above the object to allow interaction; this stub
        /// looks only at its own flag.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Unity selects only on a left-button press; this stub selects on a press of any
            // pointer button.
            if (IsActive() && IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores all but the left button; this one invokes onClick for a
            // click of any button.
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        // The on-screen keyboard; the player has none.
        protected TouchScreenKeyboard m_Keyboard;
        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = value;
                PlayerLoop.ReportText(this, m_Text);
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused { get; private set; }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            isFocused = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            EndEdit();
            base.OnDeselect(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            EndEdit();
        }

        // Takes the keys typed while selected; the player types none.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
        }

        protected override void OnDisable()
        {
            EndEdit();
            base.OnDisable();
        }

        private void EndEdit()
        {
            if (!isFocused)
                return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Nothing drags the content, so it never moves by itself.
        public Vector2 velocity { get; set; }

        // (0, 0) shows the content's bottom left corner, (1, 1) its top right.
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (m_NormalizedPosition == value)
                    return;
                m_NormalizedPosition = value;
                if (m_Content != null)
                {
                    var hidden = m_Content.rect.size - ((RectTransform)transform).rect.size;
                    m_Content.anchoredPosition = new Vector2(-Math.Max(0f, hidden.x) * value.x, Math.Max(0f, hidden.y) * (1f - value.y));
                }
                m_OnValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }
    }
}
