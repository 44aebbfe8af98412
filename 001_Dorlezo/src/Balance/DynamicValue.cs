/*
 * Holds the live value of one registry key. SetBase stores the base and clears the modifiers, and
 * each later addition or removal rebuilds Value from that base before firing OnValueChange and
 * then OnChange.
 */
using System.Collections.Generic;
using System.Linq;
using Dorlezo.Util;

namespace Dorlezo.Balance
{
    /// <summary>
    /// A registry value of type T. Until the registry loads its base it reads default(T).
    /// </summary>
    public class DynamicValue<T> : GenericDynamicValue
    {
        public readonly DockyardEvent<T> OnValueChange = new DockyardEvent<T>();

        private RegistryValue<T> m_base;
        private readonly List<RegistryValueModifier> m_modifiers = new List<RegistryValueModifier>();

        public T Value { get; private set; }

        public static implicit operator T(DynamicValue<T> value)
        {
            return value.Value;
        }

        public override void AddModifier(RegistryValueModifier modifier)
        {
            m_modifiers.Add(modifier);
            Recalculate();
        }

        public override void RemoveModifier(RegistryValueModifier modifier)
        {
            // Only the first occurrence goes, so an instance added twice needs two removals.
            int index = m_modifiers.FindIndex(m => ReferenceEquals(m, modifier));
            if (index < 0)
                return;
            m_modifiers.RemoveAt(index);
            Recalculate();
        }

        internal override void SetBase(GenericRegistryValue value)
        {
            m_base = (RegistryValue<T>)value;
            m_modifiers.Clear();
            Recalculate();
        }

        private void Recalculate()
        {
            // Without a base, Value stays default(T) and no event fires, though the modifier is
            // still stored in the list.
            if (m_base == null)
                return;

            GenericRegistryValue value = m_base;
            // Kinds apply as Set, then Add, then Multiply, each in the order added: a base of 10
            // with Multiply 2 and Add 5 gives 10 + 5 = 15, then 15 × 2 = 30.
            foreach (var modification in new[] { Modification.Set, Modification.Add, Modification.Multiply })
            {
                foreach (var modifier in m_modifiers.Where(m => m.Modification == modification))
                    value = value.Modify(modification, modifier.Value);
            }

            // The Modify of each value type returns its own type, so the result is still a
            // RegistryValue<T>.
            Value = ((RegistryValue<T>)value).Value;
            OnValueChange.Fire(Value);
            RaiseChange();
        }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }
    }
}
