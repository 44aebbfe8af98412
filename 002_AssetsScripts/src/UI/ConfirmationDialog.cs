/*
 * A single modal dialog opened through the static ShowDialog calls, which forward to the instance
 * that woke most recently. Awake wires the confirm button and every cancel button, then starts the
 * dialog closed. Showing fills the title and message, stores the two callbacks and opens the root.
 * A click on confirm or any cancel button closes the dialog, clears the callbacks and then invokes
 * the matching one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ConfirmationDialog : MonoBehaviour
    {

        #region Inspector Variables
        
        [SerializeField]
        private Transform m_root;

        [SerializeField]
        private Text m_title;

        [SerializeField]
        private Text m_message;

        [SerializeField]
        private Button m_confirmButton;

        [SerializeField]
        private Button[] m_cancelButtons;

        #endregion

        #region Private Variables

        private Action m_onConfirm;
        private Action m_onCancel;

        private bool m_showing;

        #endregion

        #region Properties

        /// <summary>
        /// Set by Awake; with several dialogs in a scene, the last one to wake is used.
        /// </summary>
        private static ConfirmationDialog Instance
        {
            get;
            set;
        }

        #endregion

        #region Methods

        public static bool ShowDialog(string message, Action onConfirm, Action onCancel)
        {
            return ShowDialog("Confirmation", message, onConfirm, onCancel);
        }

        public static bool ShowDialog(string title, string message, Action onConfirm, Action onCancel)
        {
            // Needs some dialog to have woken first; otherwise Instance is null and this call
            // throws.
            return Instance._ShowDialog(title, message, onConfirm, onCancel);
        }

        #endregion

        #region Initialization

        public void Awake()
        {
            Instance = this;

            m_confirmButton.onClick.AddListener(Confirm);

            foreach (Button button in m_cancelButtons)
            {
                button.onClick.AddListener(Cancel);
            }

            // Resets the state and hides the root, so the dialog starts closed whatever its state
            // in the scene.
            Cleanup();
        }

        #endregion

        #region Functionality

        private bool _ShowDialog(string title, string message, Action onConfirm, Action onCancel)
        {
            // Only one dialog can be open; a second request gets false and leaves the open dialog
            // and its callbacks untouched.
            if (m_showing)
            {
                Debug.LogWarning("Confirmation Dialog is already open.");
                return false;
            }
        
            m_title.text = title;
            m_message.text = message;
            m_onConfirm = onConfirm;
            m_onCancel = onCancel;
            m_root.gameObject.SetActive(true);
            m_showing = true;

            return true;
        }

        private void Confirm()
        {
            // Cleanup runs before the callback, so a callback can open a new dialog.
            var onConfirm = m_onConfirm;
            Cleanup();
            if (onConfirm != null)
            {
                onConfirm();
            }
            else
            {
                // A missing confirm callback is logged as an error, while a missing cancel
                // callback is only a warning.
                Debug.LogError($"Action is null. Could not propagate confirmation");
            }
        }

        private void Cancel()
        {
            var onCancel = m_onCancel;
            Cleanup();
            if (onCancel != null)
            {
                onCancel();
            }
            else
            {
                Debug.LogWarning($"Action is null. Could not propagate cancel");
            }
        }

        private void Cleanup()
        {
            m_showing = false;
            m_onConfirm = null;
            m_onCancel = null;
            m_root.gameObject.SetActive(false);
        }

        #endregion

    }
}
