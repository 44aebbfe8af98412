/*
 * Singleton that shows one lightbox at a time. Lightboxes register by name, and their open and
 * close animation events come back here. enableLightbox opens one, pauses pickups, raises onOpen
 * and starts the background fade. Close starts the active lightbox's close animation. When that
 * animation ends, closedLightbox resumes pickups, opens the next queued one, clears the
 * background, raises onClose and runs a one-shot callback. A solo lightbox makes showNext and
 * Close do nothing until ClearSolo releases it.
 */
using UnityEngine;
using System.Collections;
using Dorlezo.Util;
using System.Collections.Generic;
using UnityEngine.Events;
using Assets.Scripts.Pickups;
using System;
using UnityEngine.UI;
using Dorlezo.Timing;

namespace Assets.Scripts.Lightbox {
    public class Lightbox : MonoBehaviour {

        [SerializeField]
        PickupDealer pickups;

        [SerializeField, Tooltip("This object will be disabled when fullscreen lightboxes are open")]
        GameObject backScreen;

        /// <summary>
        /// Keyed by GameObject name, so a second lightbox with the same name replaces the first in
        /// the map, though both stay subscribed.
        /// </summary>
        Dictionary<string, LightboxObject> m_lightboxes = new Dictionary<string, LightboxObject>();

        Queue<LightboxObject> m_object_queue = new Queue<LightboxObject>();

        /// <summary>
        /// While set, showNext and Close return early, so ClearSolo is the way out.
        /// </summary>
        LightboxObject soloLightbox;

        LightboxObject m_active_object;

        public static Lightbox Instance{
            get;
            private set;
        }

        public static void RegisterLightbox(LightboxObject ob)
        {
            // Needs Instance, which Awake sets. LightboxObject calls this from Start, which Unity
            // runs after the scene's Awake calls.
            Instance.m_lightboxes[ob.name] = ob;
            ob.AnimationOpened += Instance.lightboxShown;
            ob.AnimationClosed += Instance.closedLightbox;
        }

        [SerializeField]
        private float m_background_fade;

        [SerializeField]
        private Button m_background_button;

        [SerializeField]
        private Animator m_background_animator;

        [SerializeField]
        private Image m_backgroundImage;

        [SerializeField]
        private UnityEvent onOpen;

        [SerializeField]
        private UnityEvent onClose;

        public void Awake()
        {
            Instance = this;
            // The background button stays off until a lightbox finishes opening. onClose fires
            // once here so listeners start in the closed state.
            m_background_button.interactable = false;

			onClose.Invoke();
        }

        void lightboxShown(LightboxObject target)
        {
            // Runs when the open animation ends; m_active_object must still be the lightbox that
            // was opened.
            Assert.Equal(target.gameObject, m_active_object.gameObject, "Wrong lightbox shown! Expecting " + m_active_object + ", received " + target);

            // Fullscreen lightboxes hide the back screen; Close shows it again.
            if (m_active_object.Fullscreen)
            {
                backScreen.SetActive(false);
            }
            m_background_button.interactable = true;
            m_background_animator.enabled = false;
            m_backgroundImage.enabled = true;
            // The animator is stopped so this fixed dim color holds: m_background_fade of 0.6
            // gives black at 60 percent alpha.
            m_backgroundImage.color = new Color(0f, 0f, 0f, m_background_fade);
        }

        private Action OnClosedCallback;

        void closedLightbox(LightboxObject target)
        {
            // Close events that arrive with no active lightbox are ignored.
            if (m_active_object == null) return;
            Assert.Equal(target.gameObject, m_active_object.gameObject, "Wrong lightbox closed! Expecting " + m_active_object + ", received " + target);

            // Cleared before dequeuing so the next lightbox passes enableLightbox's active check.
            m_active_object = null;
            pickups.Resume();

            if (m_object_queue.Count > 0)
            {
                enableLightbox(m_object_queue.Dequeue());
            }

            m_background_animator.enabled = false;
            m_backgroundImage.enabled = false;
            m_backgroundImage.color = new Color(0f, 0f, 0f, 0f);

			onClose.Invoke();

            // The callback fires once and is then dropped.
            if(OnClosedCallback != null)
            {
                OnClosedCallback();
                OnClosedCallback = null;
            }
        }

        private void enableLightbox(LightboxObject target)
        {
            // Does nothing while another lightbox is active; the target is not queued.
            if (m_active_object != null) return;

            target.OpenSelf();

            pickups.Pause();

            m_active_object = target;
            onOpen.Invoke();

            // Restarts the fade only when the background is not already in its Faded In state.
            if (!m_background_animator.GetCurrentAnimatorStateInfo(0).IsName("Faded In"))
            {
                m_background_animator.enabled = true;
                m_background_animator.SetTrigger("FadeIn");
            }
        }

        public void SoloLightbox(LightboxObject target)
        {
            soloLightbox = target;
            // Stored even while another lightbox is active, so it blocks showNext at once. It
            // opens now only when nothing is active.
            if (m_active_object != null) return;
            enableLightbox(soloLightbox);
        }

        //Shortcut method to free a solo lightbox and optionally close the active one
        //Callback will be called after the lightbox animates out
        public void ClearSolo(bool close = true, Action callback = null)
        {
            // Replaces any pending callback. With close false, it runs on the next close of
            // whichever lightbox is active.
            this.OnClosedCallback = callback;
            soloLightbox = null;
            if (close)
            {
                Close();
            }
        }

        public void showNext(LightboxObject target)
        {
            if (soloLightbox != null)
            {
                return;
            }
            enableLightbox(target);
        }

        public void Close()
        {
            // Returns early while a solo lightbox is held.
            if (soloLightbox != null)
            {
                return;
            }

            if (m_active_object == null) return;

            m_active_object.CloseSelf();

            m_background_animator.enabled = true;

            // FadeOut is triggered only when nothing is queued.
            if (m_object_queue.Count == 0)
            {
                m_background_animator.SetTrigger("FadeOut");
            }

            if (m_active_object.Fullscreen)
            {
				backScreen.SetActive(true);
            }

            // The background button stays off while the close animation plays.
            m_background_button.interactable = false;
        }

    }
}
