/*
 * Pairs an item definition with its saved state and keeps the definition's modifier in step with
 * the equipped flag. Equipping applies the modifier, unequipping removes it, and an item that
 * loads already equipped applies it in the constructor. Each change to the purchased or equipped
 * state fires OnStateChange.
 */
namespace Dorlezo.Items
{
    using Dorlezo.Balance;
    using Dorlezo.Managers;
    using Dorlezo.Util;
    using System;

    public class Item
    {
        /// <summary>
        /// Loaded from the definition's modifier the first time it is needed, then reused.
        /// </summary>
        private GenericDynamicValue value;
        /// <summary>
        /// Handle returned by Apply, kept so RemoveModification can take that same modifier back
        /// off the value.
        /// </summary>
        private RegistryValueModifier modifier;

        internal Item(IItemDefinition definition, ItemState state)
        {
            Definition = definition;
            State = state;
            OnStateChange = new DockyardEvent();
            if (State.Equiped)
            {
                ApplyModification();
            }
        }

        public IItemDefinition Definition
        {
            get;
            internal set;
        }

        public ItemState State
        {
            get;
            private set;
        }

        public DockyardEvent OnStateChange
        {
            get;
            private set;
        }

        internal bool IsAvailable
        {
            get
            {
                return !State.Purchased && Definition.Available;
            }
        }

        /// <summary>
        /// Buying twice does nothing and fires no event.
        /// </summary>
        internal void Purchase()
        {
            if (State.Purchased)
            {
                return;
            }
            State.Purchased = true;
            OnStateChange.Fire();
        }

        /// <summary>
        /// Throws when the item is already equipped or not purchased. Otherwise the modifier is
        /// applied before the flag is set and the event fires.
        /// </summary>
        internal void Equip()
        {
            if (State.Equiped)
            {
                throw new Exception("Item was already equiped! " + Definition.Name);
            }
            if (!State.Purchased)
            {
                throw new Exception("Attempted to equip item that was not purchased!");
            }
            ApplyModification();
            State.Equiped = true;
            OnStateChange.Fire();
        }

        internal void Unequip()
        {
            if (!State.Equiped)
            {
                throw new Exception("Item was not equiped! " + Definition.Name);
            }
            if (!State.Purchased)
            {
                throw new Exception("Attempted to unequip item that was not purchased!");
            }
            RemoveModification();
            State.Equiped = false;
            OnStateChange.Fire();
        }

        /// <summary>
        /// Empty modifiers are skipped, which leaves modifier null; RemoveModification skips them
        /// too, so the two methods stay in step.
        /// </summary>
        private void ApplyModification()
        {
            if (Definition.Modifier.IsEmpty)
            {
                return;
            }
            if (value == null)
            {
                value = Definition.Modifier.LoadValue();
            }
            modifier = Definition.Modifier.Apply();
        }

        private void RemoveModification()
        {
            if (Definition.Modifier.IsEmpty)
            {
                return;
            }
            // Throws when removal comes before any Apply.
            if (modifier == null)
            {
                throw new Exception("Modification has not yet been applied!");
            }
            if (value == null)
            {
                value = Definition.Modifier.LoadValue();
            }
            value.RemoveModifier(modifier);
        }
    }
}
