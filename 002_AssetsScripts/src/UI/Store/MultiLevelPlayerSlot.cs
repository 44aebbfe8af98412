/*
 * A store slot for player upgrades with several levels. It exposes its purchase buttons and has
 * setters for the level, description and current-value texts. The generic updateItem acts only on
 * IPlayerAttribute<BigInteger> items, passing them to the buttons with a formatter that shows
 * costs as readable numbers. Other item types, and the unit argument, are ignored.
 */
using Dorlezo.GameMath;
using Assets.Scripts.Store;
using Dorlezo.Util.Store;
using UnityEngine;
using UnityEngine.UI;
using Dorlezo.PlayerAbilities.Attriubtes;

namespace Assets.Scripts.UI.Store {
    public class MultiLevelPlayerSlot : StoreSlot {

        [SerializeField] private MultiLevelStoreButtons m_purchase_buttons;
        [SerializeField] private Text m_level_text;
        [SerializeField] private Text m_description;
        [SerializeField] private Text m_current;

        public MultiLevelStoreButtons Purchase {
            get { return m_purchase_buttons; }
        }

        public override void updateItem<T>(T item, string unit) {
            if(item is IPlayerAttribute<BigInteger>) {
                updateItem(item as IPlayerAttribute<BigInteger>);
            }
        }

        private void updateItem(IPlayerAttribute<BigInteger> item) {
            // The formatter decides how each cost appears on the buttons.
            m_purchase_buttons.updateCost(item, (BigInteger integer) => {
                return integer.ToReadable();
            });
        }

        public void setLevel(string level) {
            m_level_text.text = level;
        }

        public void setDescription(string description) {
            m_description.text = description;
        }

        public void setCurrent(string current) {
            m_current.text = current;
        }
    }
}
