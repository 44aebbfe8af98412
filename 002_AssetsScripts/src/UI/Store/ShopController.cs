/*
 * Opens and closes a shop by setting an Animator bool, firing events at the start and end of each
 * transition. openStore and closeStore flip Closed, enable the animator and set the bool.
 * storeOpened and StoreClosed mark the end of a transition: they disable the animator and fire the
 * finished events. Open and Close are public wrappers around the virtual pair.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Store
{
    public class ShopController : MonoBehaviour
    {
        [SerializeField] string shopMecanimOpen;
        [SerializeField] UnityEvent onStoreOpen;
        [SerializeField] UnityEvent onStoreOpened;
        [SerializeField] UnityEvent onStoreClose;
        [SerializeField] UnityEvent onStoreClosed;

        Animator anim;

        public bool Closed {
            get;
            private set;
        }

        protected virtual void Awake() {
            // The shop starts closed, so the first Open goes through.
            Closed = true;
            anim = GetComponent<Animator>();
        }

        void OnEnable() {
            // OnEnable can run before Awake has fetched the Animator, in which case there is
            // nothing to restore.
            if (anim == null) {
                return;
            }

            // An open shop that is re-enabled gets its animator turned back on and its open bool
            // set again.
            if (!Closed) {
                anim.enabled = true;
                anim.SetBool(shopMecanimOpen, true);
            }
        }

        protected virtual void openStore() {
            // Repeated opens are ignored. closeStore likewise ignores repeated closes, so subclass
            // overrides still run their own code after the base call.
            if (!Closed) { return; }
            Closed = false;
            anim.enabled = true;
            onStoreOpen.Invoke();
            anim.SetBool(shopMecanimOpen, true);
        }

        protected virtual void closeStore() {
            if (Closed) { return; }
            anim.enabled = true;
            Closed = true;
            anim.SetBool(shopMecanimOpen, false);
            onStoreClose.Invoke();
        }

        protected virtual void storeOpened() {
            anim.enabled = false;
            Closed = false;
            onStoreOpened.Invoke();
        }

        public virtual void StoreClosed() {
            anim.enabled = false;
            Closed = true;
            onStoreClosed.Invoke();
        }

        public void Close() {
            closeStore();
        }

        public void Open() {
            openStore();
        }
    }
}
