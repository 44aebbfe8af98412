using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorlezo.Util
{
    /// <summary>
    /// Picks items at random without repeating any of the last minBetween picks; 0 allows an
    /// immediate repeat. When every item was picked too recently, any item may come.
    /// </summary>
    public class NonRepeatingRandom<T>
    {
        private static readonly Random random = new Random();

        private readonly int m_min_between;
        private readonly T[] m_items;
        private readonly Queue<T> m_recent = new Queue<T>();

        public NonRepeatingRandom(int minBetween, IEnumerable<T> items)
        {
            m_min_between = minBetween;
            m_items = items.ToArray();
        }

        public T GetRandom()
        {
            var candidates = m_items.Where(i => !m_recent.Contains(i)).ToArray();
            if (candidates.Length == 0)
                candidates = m_items;

            T pick = candidates[random.Next(candidates.Length)];
            m_recent.Enqueue(pick);
            while (m_recent.Count > m_min_between)
                m_recent.Dequeue();
            return pick;
        }
    }
}
