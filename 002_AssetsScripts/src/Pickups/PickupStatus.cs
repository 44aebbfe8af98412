/*
 * Singleton overlay that shows the current reward's name and, unless the reward hides it, a
 * whole-second countdown of its Duration, fading both texts in at the start and out at the end.
 * Prestige stops any running display, clears the texts and switches the object off until the next
 * DisplayReward.
 */
using Dorlezo.Player;
using Dorlezo.Util;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Pickups
{
    public class PickupStatus : MonoBehaviour
    {
        [SerializeField]
        private Text description;
        [SerializeField]
        private Text time;

        [SerializeField]
        private float displaySpeed;
        [SerializeField]
        private float hideSpeed;

        [SerializeField]
        private Color descriptionColor;
        [SerializeField]
        private Color timeColor;

        public static PickupStatus Instance { get; private set; }

        void Awake()
        {
            // Only one instance is expected, and the assertion checks that Instance is still
            // unset.
            Assert.Null(Instance, "Singleton duplicate");
            Instance = this;
            PlayerManager.OnPrestige.Event += Prestige;
        }

        /// <summary>
        /// Reactivation by DisplayReward runs this first, so both texts start clear before Display
        /// fades them in.
        /// </summary>
        void OnEnable()
        {
            time.color = Color.clear;
            description.color = Color.clear;
        }

        void OnDisable()
        {
            time.color = Color.clear;
            description.color = Color.clear;
        }

        void Prestige()
        {
            StopAllCoroutines();
            time.color = Color.clear;
            description.color = Color.clear;
            
            gameObject.SetActive(false);
        }

        public void DisplayReward(PickupDefinition reward)
        {
            // The object may have been switched off by a prestige, and must be active again for
            // Display and the coroutines it starts to run.
            gameObject.SetActive(true);
            StartCoroutine(Display(reward));
        }

        IEnumerator Display(PickupDefinition reward)
        {
            StartCoroutine(Transition(description, Color.clear, descriptionColor, displaySpeed));
            if (!reward.HideTimer)
                StartCoroutine(Transition(time, Color.clear, timeColor, displaySpeed));

            description.text = reward.DisplayName;
            float timer = reward.Duration;
            // Counts down with frame time and shows whole seconds, such as 2s, 1s, 0s for a
            // Duration of 2. A Duration of zero or less skips straight to hiding.
            while (timer > 0.0f)
            {
                timer -= Time.deltaTime;
                time.text = timer.ToString("F0") + "s";
                yield return 0;
            }

            // The fade-out starts from the current colors, whatever the fade-in left them at.
            StartCoroutine(Transition(description, description.color, Color.clear, hideSpeed));
            if (!reward.HideTimer)
                StartCoroutine(Transition(time, time.color, Color.clear, hideSpeed));
        }

        /// <summary>
        /// Waits one frame before applying target, so a color set here lands on the next frame.
        /// </summary>
        public static IEnumerator Transition(Text text, Color start, Color target, float speed)
        {
            yield return 0;
            text.color = target;
        }
    }
}
