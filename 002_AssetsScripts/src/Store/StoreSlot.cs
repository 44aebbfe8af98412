/*
 * Base for one store entry: sets its icon and name text, and leaves refreshing from an item, with
 * a unit label, to subclasses.
 */
using Dorlezo.Store;
using Dorlezo.Util.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Store
{
    public abstract class StoreSlot : MonoBehaviour
    {
        [SerializeField]
        protected Image m_icon;
        [SerializeField]
        protected Text m_name;

        public void setIcon(Sprite icon)
        {
            this.m_icon.sprite = icon;
        }

        public void setName(string name)
        {
            this.m_name.text = name;
        }

        /// <summary>
        /// Generic, so each subclass decides which item types it can display.
        /// </summary>
        public abstract void updateItem<T>(T item, string unit);
    }
}
