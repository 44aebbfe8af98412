/*
 * A shop that pops up over the tabbed shop. Opening it closes the tabbed shop, if open, and
 * remembers its tab. Closing it reopens that tab. Popup reaches the last instance to wake, through
 * a static field.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Store {
    public class PopupShop : ShopController {

        private static PopupShop instance;

        [SerializeField] private TabbedShop otherShop;

        private bool otherOpen;
        private StoreTab openTab;

        protected override void Awake() {
            base.Awake();
            instance = this;
        }

        public static void Popup() {
            instance.openStore();
        }

        protected override void openStore() {
            // The tab is remembered only when the tabbed shop was open, so a closed tabbed shop
            // stays closed afterwards.
            if (!otherShop.Closed) {
                otherOpen = true;
                openTab = otherShop.Tab;
                otherShop.Close();
            }

            base.openStore();
        }

        protected override void closeStore() {
            base.closeStore();

            // otherOpen is reset here, so only the close after it restores that tab.
            if (otherOpen) {
                otherOpen = false;
                otherShop.openTabIfClosed(openTab);
            }
        }

    }
}
