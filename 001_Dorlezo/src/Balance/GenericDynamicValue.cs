using System;

namespace Dorlezo.Balance
{
    /// <summary>
    /// The live value of a registry key: its base value with every added modifier applied.
    /// OnChange runs whenever either changes.
    /// </summary>
    public abstract class GenericDynamicValue
    {
        public event Action OnChange;

        public abstract void AddModifier(RegistryValueModifier modifier);

        /// <summary>
        /// Removes that very modifier instance; an equal one does not count.
        /// </summary>
        public abstract void RemoveModifier(RegistryValueModifier modifier);

        /// <summary>
        /// Replaces the base value and drops every modifier.
        /// </summary>
        internal abstract void SetBase(GenericRegistryValue value);

        protected void RaiseChange()
        {
            var handler = OnChange;
            if (handler != null) handler();
        }
    }
}
