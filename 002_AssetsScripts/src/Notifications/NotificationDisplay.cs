/*
 * Shows one notification at a time. LoadNotification fills in the icon and texts, marks the
 * display busy and starts Popup. Popup fires the show trigger and waits showTime plus duration, or
 * until Close sets hideNow. It then fires the hide trigger and waits hideTime. Last, it resets
 * Ready and hideNow and calls onComplete. Ready tells callers whether a new notification may be
 * loaded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Notifications
{
    [RequireComponent(typeof(Animator))]
    public class NotificationDisplay : MonoBehaviour
    {
        public bool Ready { get; private set; }

        [SerializeField, Header("Mecanim")]
        private string show;

        [SerializeField]
        private string hide;

        [SerializeField]
        private float showTime;

        [SerializeField]
        private float hideTime;

        [SerializeField, Header("Display")]
        private Image icon;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text message;

        private bool hideNow;
        private Animator animator;

        private void Awake()
        {
            Ready = true;
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Starts the notification sequence.
        /// </summary>
        /// <exception cref="Exception">An exception is thrown if the display is currently busy showing another notification.</exception>
        public void LoadNotification(Notification notification, float duration, Action onComplete)
        {
            if(!Ready)
            {
                throw new Exception("Notification display was not ready!");
            }

            icon.sprite = notification.icon;
            title.text = notification.title;
            message.text = notification.message;
            Ready = false;
            StartCoroutine(Popup(duration, onComplete));
        }

        public void Close()
        {
            if(Ready)
            {
                return;
            }

            // Close only has an effect while a notification is up. The wait loop sees hideNow at
            // its next frame check.
            hideNow = true;
        }

        private IEnumerator Popup(float duration, Action onComplete)
        {
            animator.SetTrigger(show);
            // With showTime 0.5 and duration 3, the hide trigger fires about 3.5 seconds after the
            // show trigger unless Close cuts the wait short.
            float timer = showTime + duration;

            while (timer > 0f && !hideNow)
            {
                timer -= Time.deltaTime;
                yield return 0;
            }

            animator.SetTrigger(hide);
            yield return new WaitForSeconds(hideTime);
            // Ready and hideNow are reset before onComplete is called. The callback can therefore
            // load the next notification at once, as NotificationManager.Show does.
            Ready = true;
            hideNow = false;
            onComplete();
        }
    }
}
