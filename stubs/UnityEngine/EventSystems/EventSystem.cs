// Stand-in for UnityEngine.EventSystems (Unity UI): UIBehaviour, the event system, its event data and
// handler interfaces, and EventTrigger. No input module runs: the driver (console player, tests) taps
// an object with EventSystem.Click, which sends pointer down, up and click each to the nearest object
// up the hierarchy that handles it, as Unity's input module does. RaycastAll finds the shown graphics
// whose screen rectangle holds the point.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public abstract class AbstractEventData
    {
        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public int depth { get; set; }
    }

    // The base of the UI components: the messages they take, overridable as in Unity.
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnCanvasGroupChanged() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
                current = null;
        }

        // Deselects the selected object's selectables and selects the new one's.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            var previous = currentSelectedGameObject;
            if (previous == selected)
                return;
            currentSelectedGameObject = selected;
            if (previous != null)
                foreach (var selectable in previous.GetComponents<Selectable>())
                    selectable.OnDeselect(pointer);
            if (selected != null)
                foreach (var selectable in selected.GetComponents<Selectable>())
                    selectable.OnSelect(pointer);
        }

        // The shown graphics under the point, the deepest in the hierarchy (drawn last) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var graphic in FindObjectsOfType<Graphic>())
            {
                if (graphic.IsActive() && ScreenRect(graphic.rectTransform).Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject, depth = Depth(graphic.transform) });
            }
            raycastResults.Sort((a, b) => b.depth.CompareTo(a.depth));
        }

        // Driver hook: a tap on the object (at the centre of its rectangle), as the input module
        // sends it.
        public static void Click(GameObject target)
        {
            var position = ScreenRect((RectTransform)target.transform).center;
            var data = new PointerEventData(current) { position = position, pressPosition = position };
            Execute<IPointerDownHandler>(target, handler => handler.OnPointerDown(data));
            Execute<IPointerUpHandler>(target, handler => handler.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, handler => handler.OnPointerClick(data));
        }

        // Calls the handlers on the nearest object up from target that has an active one.
        static void Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handled = false;
                foreach (var handler in t.GetComponents<T>())
                {
                    var behaviour = handler as Behaviour;
                    if (behaviour != null && !behaviour.isActiveAndEnabled)
                        continue;
                    handled = true;
                    call(handler);
                }
                if (handled)
                    return;
            }
        }

        // UI is on a screen-space canvas: world corners are screen points.
        static Rect ScreenRect(RectTransform rect)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            float xMin = Math.Min(corners[0].x, corners[2].x), yMin = Math.Min(corners[0].y, corners[2].y);
            return new Rect(xMin, yMin, Math.Abs(corners[2].x - corners[0].x), Math.Abs(corners[2].y - corners[0].y));
        }

        static int Depth(Transform transform)
        {
            var depth = 0;
            for (var t = transform.parent; t != null; t = t.parent)
                depth++;
            return depth;
        }
    }

    // Runs the callbacks of its entries for an event; entries are added in code (scenes are built in
    // code, so there are none from an inspector).
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.Submit;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnSubmit(BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == EventTriggerType.Submit && entry.callback != null)
                    entry.callback.Invoke(eventData);
        }
    }

    public enum EventTriggerType
    {
        Submit = 15
    }
}
