/*
 * Base for a store panel that clones a slot prefab once per slot under its own transform, then
 * fills each slot from a backend item and its definition. setSlots must run before setup or
 * updateSlot, which index the array it builds, and subclasses wire each new slot in hookupSlot.
 */
using Dorlezo.Util.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Store
{
	public abstract class StoreOptions<T1, T2, T4> : MonoBehaviour where T1 : StoreSlot where T2 : IStoreItem where T4 : IStoreDefinition
    {
        [SerializeField]
        protected T1 m_slot_type;
        protected T1[] m_slots;
        [SerializeField]
        protected T4[] m_definitions;

        #region implemented
        protected abstract void hookupSlot(int index, T1 slot);
        #endregion

        public RectTransform RectTransform
        {
            get { return this.transform as RectTransform; }
        }

        public T4[] Definitions
        {
            get { return this.m_definitions; }
        }

        /// <summary>
        /// Replaces the slot array but does not destroy earlier slot objects, so calling it again
        /// leaves old slots under the transform.
        /// </summary>
        public void setSlots(int slot_count, string slot_name)
        {
            m_slots = new T1[slot_count];

            for (int i = 0; i < slot_count; i++)
            {
                // Clones the prefab's GameObject and parents it with worldPositionStays false, so
                // the clone keeps its local layout under this panel.
                T1 slot = GameObject.Instantiate(m_slot_type.gameObject).GetComponent<T1>();
                slot.transform.SetParent(this.transform, false);
                this.m_slots[i] = slot.GetComponent<T1>();
                // Example: slot_name "Upgrade" with 3 slots names the second one "Upgrade_2_of_3".
                slot.name = string.Format("{0}_{1}_of_{2}", slot_name, i + 1, slot_count);

                this.hookupSlot(i, slot);
            }
        }

        /// <summary>
        /// index must be below the slot_count given to setSlots.
        /// </summary>
        public virtual void setup(int index, T2 backend_base, T4 definition)
        {
            this.m_slots[index].setName(backend_base.Name);
            this.m_slots[index].setIcon(definition.StoreIcon);
        }

        /// <summary>
        /// Passes an empty unit string to the slot.
        /// </summary>
        public virtual void updateSlot(int index, T2 backend_base)
        {
            m_slots[index].updateItem(backend_base, string.Empty);
        }
    }
}
