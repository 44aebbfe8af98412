/*
 * Base component for a popup driven by Lightbox. Awake caches the first child as Root, along with
 * the animator and the canvas group. Start registers the popup by name. OpenSelf and CloseSelf set
 * the animator's Open or Close trigger. lightboxShown and closedLightbox finish each transition
 * and raise AnimationOpened or AnimationClosed. Subclass hooks run in this order: firstOpening
 * once, opening, opened, then closing and closed.
 */
using System;
using Assets.Scripts.Pickups;
using Dorlezo.Management;
using Dorlezo.Timing;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Lightbox
{
    public class LightboxObject : MonoBehaviour
    {
        [SerializeField]
        private bool fullscreen;

		[SerializeField]
		private Button closeButton;

        [SerializeField]
		private UnityEvent onOpen;

        [SerializeField]
		private UnityEvent onClose;

        private CanvasGroup group;

        /// <summary>
        /// Empty default handlers mean raising the events never meets a null delegate.
        /// </summary>
        public event Action<LightboxObject> AnimationOpened = l => { };

        public event Action<LightboxObject> AnimationClosed = l => { };

        private Animator animator;

		protected virtual void Awake()
        {
            // The first child must exist; it is the part that is shown and hidden.
            Root = transform.GetChild(0);
            animator = GetComponent<Animator>();
            group = GetComponent<CanvasGroup>();
        }

        protected virtual void Start()
        {
            Lightbox.RegisterLightbox(this);
        }

        protected virtual void Update()
        {
            // Escape is handled only while Root is shown and only if the close button is
            // interactable.
            if(!Root.gameObject.activeInHierarchy)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (closeButton.interactable)
                {
                    Close();
                }
            }
        }

        public bool Fullscreen
        {
            get
            {
                return fullscreen;
            }
        }

        protected Transform Root{get; private set;}

        protected bool Loaded{get; private set;}

        public void OpenSelf()
        {
            animator.enabled = true;
            animator.SetTrigger("Open");
            Root.gameObject.SetActive(true);

            // Loaded makes firstOpening run once per object, before that first opening call.
            if(!Loaded)
            {
                Loaded = true;
                firstOpening();
            }
            opening();
        }

        public void CloseSelf()
        {
            // Without an animator the error is logged and closing is skipped, so the closing hook
            // doesn't run.
            if(animator == null)
            {
                Debug.LogError("Null animator on " + name + ", " + GetType().FullName);
                return;
            }

            animator.enabled = true;
            animator.SetTrigger("Close");
			closing();
        }

        private void lightboxShown()
        {
            animator.enabled = false;
            group.alpha = 1f;
            group.blocksRaycasts = true;

            // The scale is forced to one once the popup is open.
            transform.localScale = Vector3.one;

            opened();
            AnimationOpened(this);
        }

        private void closedLightbox()
        {
            animator.enabled = false;
            group.alpha = 0f;
            group.blocksRaycasts = false;

			// Root is hidden before closed runs and before Lightbox hears AnimationClosed, which
			// may open the next lightbox.
			Root.gameObject.SetActive(false);
            closed();
            AnimationClosed(this);
        }

        protected virtual void opening()
        {
            // The onOpen event fires only if an override calls base.
            onOpen.Invoke();
        }
		
        protected virtual void opened()
        {
        }

        protected virtual void firstOpening()
        {
        }

        protected virtual void closing()
        {
        }

        protected virtual void closed()
        {
            // The onClose event fires only if an override calls base.
            onClose.Invoke();
        }

        public virtual void Close()
        {            
            Lightbox.Instance.Close();
        }

    }
}
