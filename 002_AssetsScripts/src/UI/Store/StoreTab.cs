/*
 * One tab of a tabbed shop. Open shows the tab's option list, makes the linked shop visible if one
 * is set, and fires the open event; Close reverses all three. Unless it was opened before its
 * first frame passed, the tab registers to close itself when the game starts, and it unregisters
 * when destroyed.
 */
using System.Collections;
using Assets.Scripts.Effects.CardEffects;
using Assets.Scripts.Shop;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Store
{
    public class StoreTab : MonoBehaviour
    {
        /// <summary>
        /// Set by any Open and checked one frame after Start. A tab opened that early skips the
        /// close-on-game-start hook.
        /// </summary>
        bool openedOnStart;

        [SerializeField] protected RectTransform m_options;
        [SerializeField] private Shop.Shop shop;
        [SerializeField] private UnityEvent m_onOpen;
        [SerializeField] private UnityEvent m_onClose;

        public RectTransform Options {
            get { return m_options; }
        }

        public void Open() {
            openedOnStart = true;

            Options.gameObject.SetActive(true);
            if (shop != null) { shop.SetVisible(true); }
            m_onOpen.Invoke();
        }

        public void Close() {
            if (shop != null) { shop.SetVisible(false); }
            Options.gameObject.SetActive(false);
            m_onClose.Invoke();
        }

        IEnumerator Start() {
            yield return 0;
            if (openedOnStart) { yield break; }
            GameManager.OnGameStart += Init;
        }

        private void OnDestroy() {
            GameManager.OnGameStart -= Init;
        }

        private void Init() {
            Close();
        }

        /// <summary>
        /// Scales the tab uniformly on all three axes.
        /// </summary>
        public void UpdateScale(float scale) {
            transform.localScale = Vector3.one * scale;
        }

    }
}
