using System.Collections.Generic;

namespace Dorlezo.Util
{
    /// <summary>
    /// A dictionary of lists. Reading an absent key gives an empty list that is not stored; Add
    /// appends one value to its key's list.
    /// </summary>
    public class Listionary<TKey, TValue> : Dictionary<TKey, List<TValue>>
    {
        public new List<TValue> this[TKey key]
        {
            get
            {
                List<TValue> list;
                return TryGetValue(key, out list) ? list : new List<TValue>();
            }
            set { base[key] = value; }
        }

        public void Add(TKey key, TValue value)
        {
            List<TValue> list;
            if (!TryGetValue(key, out list))
            {
                list = new List<TValue>();
                base[key] = list;
            }
            list.Add(value);
        }
    }
}
