/*
 * A shop with several tabs that share one ScrollRect, whose content points at the open tab's
 * options. openTab toggles. Choosing the tab already shown in an open shop closes the shop.
 * Otherwise it opens the shop, swaps the scroll content, opens the tab, reveals its cards
 * (animated if the shop was closed, instantly if switching tabs) and closes the other visible
 * tabs. Closing hides the current tab's cards, then runs StoreClosed, which closes every tab.
 */
using Assets.Scripts.Effects.CardEffects;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Store {
    public class TabbedShop : ShopController {

        [SerializeField] protected StoreTab[] m_tabs;
        [SerializeField] protected ScrollRect m_scroll_rect;

        /// <summary>
        /// SoloTab can be set from outside but read only here. While set, only that tab can be
        /// opened, and only from a closed shop.
        /// </summary>
        public StoreTab SoloTab { private get; set; }
        public StoreTab Tab { get; private set; }

        public void ClearSolo() {
            SoloTab = null;
        }

        public override void StoreClosed() {
            foreach (StoreTab tab in m_tabs) {
                tab.Close();
            }
            base.StoreClosed();
        }

        public void openTabIfClosed(StoreTab tab) {
            // Unlike openTab, this never closes the shop: it does nothing when the tab is already
            // shown in an open shop.
            if (m_scroll_rect.content == tab.Options && !Closed) {
                return;
            }

            openTab(tab);
        }

        protected override void closeStore() {
            base.closeStore();

            if (Tab != null) {
                var revealer = Tab.Options.GetComponent<CardRevealSequencer>();
                // Every tab's options must carry a CardRevealSequencer. When Tab is still null,
                // StoreClosed is not reached from here.
                Assert.NotNull( revealer, "Unable to find sequencer on " + Tab.Options );
                revealer.Hide( StoreClosed );
            }
        }

        public void openTab(StoreTab tab) {
            if (SoloTab != null) {
                if (tab != SoloTab) {
                    return;
                }
                if (!Closed ) {
                    return;
                }
            }

            // Close store if this is the current tab
            if (m_scroll_rect.content == tab.Options && !Closed) {
                closeStore();
                return;
            }

            // Captured before openStore, which sets Closed to false, so it tells whether this open
            // started from closed.
            bool wasClosed = Closed;
            openStore();

            m_scroll_rect.content = tab.Options;
            if (!tab.Options.gameObject.activeSelf) {
                tab.Options.gameObject.SetActive(true);
            }
            tab.Open();

            var seq = tab.Options.GetComponent<CardRevealSequencer>();
            if (wasClosed) {
                seq.Reveal();
            }
            else {
                seq.RevealInstantly();
            }
            // Tab keeps pointing at the last opened tab after the shop closes, and PopupShop reads
            // it from there.
            Tab = tab;

            // Close other tabs
            for (int i = 0; i < m_tabs.Length; i++) {
                if (m_tabs[i] != tab && m_tabs[i].Options.gameObject.activeSelf) {
                    m_tabs[i].Close();
                }
            }
        }

    }
}
