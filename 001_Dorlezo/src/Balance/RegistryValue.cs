/*
 * The typed base of every registry value: it holds a Value fixed at construction and creates the
 * matching DynamicValue<T> that Registry.Load uses for a new key.
 */
namespace Dorlezo.Balance
{
    public abstract class RegistryValue<T> : GenericRegistryValue
    {
        protected RegistryValue(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        internal override GenericDynamicValue CreateDynamicValue()
        {
            return new DynamicValue<T>();
        }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }
    }
}
