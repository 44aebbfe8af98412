using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Assets.Scripts.GameInput
{
    /// <summary>
    /// An attack event which is used by the Unity engine to trigger events for the game.
    /// </summary>
    [System.Serializable]
    public class AttackEvent : UnityEvent<Vector2>
    { }

    public class AttackRecognizer : MonoBehaviour, IPointerDownHandler
    {
        #region Serialized Properties

        /// <summary>
        /// This is the cooldown of the player attack, in seconds.
        /// </summary>
        [SerializeField]
        private float minimumPeriod;

        /// <summary>
        /// This is the callback which will be triggered when the player attacks.
        /// </summary>
        [SerializeField]
        private AttackEvent onAccepted;

        /// <summary>
        /// This the autotap in the editor.
        /// </summary>
        [SerializeField]
        private float autoTapPeriod;

        /// <summary>
        /// The autotap key used in the editor.
        /// </summary>
        [SerializeField]
        private KeyCode autoTapKey;

        #endregion

        /// <summary>
        /// Auto tap timer.
        /// </summary>
        private float previousAttack;

        /// <summary>
        /// Current element rectangular bounds.
        /// </summary>
        private RectTransform rect;

        /// <summary>
        /// Converting a tap into a world position needs this element's RectTransform.
        /// </summary>
        private void Awake()
        {
            rect = GetComponent<RectTransform>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A strictly greater comparison means a tap landing exactly when the cooldown ends is
            // still rejected.
            if (Time.time > previousAttack + minimumPeriod)
                Attack(eventData.pressPosition);
        }

        private void Attack(Vector3 location)
        {
            previousAttack = Time.time;
            // The result is a world point on this element's plane, seen from the main camera; the
            // out parameter overwrites the screen location.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, location, Camera.main, out location);
            onAccepted.Invoke(location);
        }

        /// <summary>
        /// In debug builds, holding the middle mouse button attacks automatically every
        /// autoTapPeriod at screen point zero.
        /// </summary>
        private void Update()
        {
            if (Debug.isDebugBuild && Input.GetMouseButton(2) && Time.time > previousAttack + autoTapPeriod)
                Attack(Vector3.zero);
        }
    }
}
