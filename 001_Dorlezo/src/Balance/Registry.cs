using System;
using System.Collections.Generic;

namespace Dorlezo.Balance
{
    /// <summary>
    /// The balance values of the game by key. A key keeps the same DynamicValue for the whole run:
    /// asking for it before Load gives that object early, and a later Load sets its base and drops
    /// its modifiers.
    /// </summary>
    public static class Registry
    {
        private static readonly Dictionary<string, GenericDynamicValue> values = new Dictionary<string, GenericDynamicValue>();

        internal static void Load(IRegistryData data)
        {
            foreach (var pair in data.BaseValues)
            {
                GenericDynamicValue value;
                if (!values.TryGetValue(pair.Key, out value))
                {
                    value = pair.Value.CreateDynamicValue();
                    values.Add(pair.Key, value);
                }
                value.SetBase(pair.Value);
            }
        }

        public static DynamicValue<T> GetValue<T>(string key)
        {
            GenericDynamicValue value;
            if (!values.TryGetValue(key, out value))
            {
                value = new DynamicValue<T>();
                values.Add(key, value);
            }
            var typed = value as DynamicValue<T>;
            if (typed == null)
                throw new InvalidCastException("Registry value " + key + " is a " + value.GetType().Name + ", not of " + typeof(T).Name);
            return typed;
        }

        public static GenericDynamicValue GetGenericValue(string key)
        {
            GenericDynamicValue value;
            if (!values.TryGetValue(key, out value))
                throw new KeyNotFoundException("No registry value " + key);
            return value;
        }
    }
}
