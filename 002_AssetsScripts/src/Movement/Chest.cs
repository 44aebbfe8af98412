/*
 * Drives a chest that falls, lands and opens. Deploy places it, stores the open callback, applies
 * an optional skin, loops the falling animation and hooks a SpriteButton click if one is present.
 * The first collision starts LandSequence, which waits until the body comes to rest, fires
 * onChestLand, shows the closed idle animation and waits openDelay. A tap skips straight to
 * OpenSequence. OpenSequence disables the button and plays the open animation. Trigger then passes
 * the position to the callback, fires onChestOpen and destroys the object one second later. Only
 * Deploy sets body and OnOpen, so it must run before the chest lands or opens.
 */
using Assets.Scripts.Utilities;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Movement
{
    public class Chest : MonoBehaviour
    {
        [SerializeField]
        private float openDelay;

        [SerializeField]
        private SkeletonAnimation skeleton;

        [SerializeField]
        private float restVelocity;

        [SerializeField]
        private UnityEvent onChestLand;

        [SerializeField]
        private UnityEvent onChestOpen;

        [SpineAnimation, SerializeField]
        private string open;

        [SpineAnimation, SerializeField]
        private string openIdle;

        [SpineAnimation, SerializeField]
        private string falling;

        [SpineAnimation, SerializeField]
        private string closedIdle;

        private Action<Vector3> OnOpen;

        private Rigidbody2D body;

        /// <summary>
        /// Set once landing or a tap starts, so a later collision does not start a second
        /// LandSequence.
        /// </summary>
        private bool waitingToOpen;

        private SpriteButton button;
        
        public void Deploy(Vector2 position, Action<Vector3> onOpen, string skin = null)
        {
            transform.position = position;
            OnOpen = onOpen;
            body = GetComponent<Rigidbody2D>();

            if (skin != null)
            {
                skeleton.Skeleton.SetSkin(skin);
            }

            skeleton.state.SetAnimation(0, falling, true);

            button = GetComponent<SpriteButton>();
            if (button != null)
            {
                button.OnClick += ManualClick;
            }
        }

        private void ManualClick()
        {
            // A tap cancels the running landing wait, and a later landing starts none, so the open
            // sequence is not started twice.
            waitingToOpen = true;
            StopAllCoroutines();
            StartCoroutine(OpenSequence());
        }

        private void OnCollisionEnter2D(Collision2D c)
        {
            if(!waitingToOpen)
            {
                StartCoroutine(LandSequence());
            }
        }

        private IEnumerator LandSequence()
        {
            waitingToOpen = true;
            // The squared speed is compared with restVelocity directly, so restVelocity is a
            // squared value. A value of 0.01 waits until the speed is at most 0.1.
            while (body.velocity.sqrMagnitude > restVelocity)
            {
                yield return 0;
            }

            onChestLand.Invoke();
            skeleton.state.SetAnimation(0, closedIdle, true);

            yield return new WaitForSeconds(openDelay);

            StartCoroutine(OpenSequence());
        }

        private IEnumerator OpenSequence()
        {
            if(button != null)
            {
                button.enabled = false;
            }

            var entry = skeleton.state.SetAnimation(0, open, false);

            // The entry's EndTime is used as the wait in seconds before the chest switches to the
            // open idle animation and fires.
            yield return new WaitForSeconds(entry.EndTime);

            skeleton.state.SetAnimation(0, openIdle, false);

            Trigger();
        }

        private IEnumerator EndSequence()
        {
            yield return new WaitForSeconds(1f);
            Destroy(gameObject);
        }

        private void Trigger()
        {
            OnOpen(transform.position);
            onChestOpen.Invoke();
            StartCoroutine(EndSequence());
        }
    }
}
